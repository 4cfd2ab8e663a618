/*
 * Holds one field of a weighable barcode profile as a SQLite row parsed from JSON.
 * BarcodeProfileId ties each field to its owning WeighableBarcodeProfile, which lists its fields
 * through a cascading OneToMany relation.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public class WeighableBarcodeField : IWeighableBarcodeField
    {
        [PrimaryKey]
        [Column("id")]
        [JsonProperty("id")]
        public long Id { get; set; }

        /// <summary>
        /// SQLiteNetExtensions uses this foreign key to match fields to their profile's id when it
        /// loads or saves the profile with its children.
        /// </summary>
        [ForeignKey(typeof(WeighableBarcodeProfile))]
        [Column("barcodeProfileId")]
        [JsonProperty("barcode_profile_id")]
        public long BarcodeProfileId { get; set; }

        [Column("name")]
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// The JSON key start_at is stored in the column position, and kept as a string.
        /// </summary>
        [Column("position")]
        [JsonProperty("start_at")]
        public string Start { get; set; }

        /// <summary>
        /// The JSON key end_at is stored in the column length, also kept as a string, so SQL must
        /// use length for the end.
        /// </summary>
        [Column("length")]
        [JsonProperty("end_at")]
        public string End { get; set; }

        [Column("precisionValue")]
        [JsonProperty("precision")]
        public string PrecisionValue { get; set; }

        /// <summary>
        /// The JSON key value is stored in the column prefixValue.
        /// </summary>
        [Column("prefixValue")]
        [JsonProperty("value")]
        public string PrefixValue { get; set; }

        [Column("status")]
        [JsonProperty("status")]
        public string Status { get; set; }

        [Column("field_type")]
        [JsonProperty("field_type")]
        public string FieldType { get; set; }
    }
}
