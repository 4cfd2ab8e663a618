/*
 * Holds one tax line of a sale, stored in SQLite against its Sale through ClientUID and exchanged
 * as JSON. Some members live only in the table and others only in JSON.
 */
using System;
using Newtonsoft.Json;
using Evvevo.POS.Core.Domain.Interfaces;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    [JsonObject]
    public class SaleTax : ISaleTax
    {
        [Column("clientUID")]
        [JsonIgnore]
        [ForeignKey(typeof(Sale))]
        [JsonProperty("clientUID")]
        public string ClientUID { get; set; }

        /// <summary>
        /// AutoId is stored but not sent, as is Percentage below. AutoIncId is the actual row key.
        /// </summary>
        [Column("autoId")]
        [JsonIgnore]
        [JsonProperty("autoId")]
        public int AutoId { get; set; }

        [Column("id")]
        [JsonProperty("id")]
        public long Id { get; set; }

        [Column("amount")]
        [JsonProperty("amount")]
        public double Amount { get; set; }

        [Column("type")]
        [JsonProperty("type")]
        public string Type { get; set; }

        [Column("value")]
        [JsonProperty("value")]
        public double Value { get; set; }

        [AutoIncrement]
        [Column("autoIncId")]
        [PrimaryKey]
        [JsonIgnore]
        [JsonProperty("autoIncId")]
        public int AutoIncId { get; set; }

        [Column("taxGroupPk")]
        [JsonProperty("taxGroupPk")]
        public long TaxGroupPk { get; set; }

        [JsonIgnore]
        public int Percentage { get; set; }

        /// <summary>
        /// Ignore keeps BillId out of the table, while JSON still carries it as billId. A row
        /// reloaded from SQLite therefore has BillId at its default of 0.
        /// </summary>
        [Ignore]
        [JsonProperty("billId")]
        public long BillId { get; set; }
    }
}
