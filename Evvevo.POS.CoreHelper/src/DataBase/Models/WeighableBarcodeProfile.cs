/*
 * Holds one weighable barcode profile as a SQLite row and a JSON object, with its fields arriving
 * in the same JSON object and stored as linked rows.
 */
using System.Collections.Generic;
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public class WeighableBarcodeProfile : IWeighableBarcodeProfile<WeighableBarcodeField>
    {
        [PrimaryKey]
        [Column("id")]
        [JsonProperty("id")]
        public long Id { get; set; }

        [Column("length")]
        [JsonProperty("length")]
        public long Length { get; set; }

        [Column("status")]
        [JsonProperty("status")]
        public string Status { get; set; }

        /// <summary>
        /// The JSON updated_at value is held as a whole number.
        /// </summary>
        [Column("updated_at")]
        [JsonProperty("updated_at")]
        public long updated_at { get; set; }

        /// <summary>
        /// The JSON key is fields. OneToMany keeps this list out of the table's columns and
        /// cascades every operation to WeighableBarcodeField rows whose BarcodeProfileId equals
        /// this Id.
        /// </summary>
        [Column("weighableBarcodeFields")]
        [JsonProperty("fields")]
        [OneToMany(CascadeOperations = CascadeOperation.All)]
        public List<WeighableBarcodeField> WeighableBarcodeFields { get; set; }
    }
}
