/*
 * Holds a payment group row that SQLite-net stores and Json.NET reads or writes. Every property
 * carries matching Column and JsonProperty attributes, so the table and the JSON use the same
 * lower-camel names.
 */
using SQLite;
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    [JsonObject]
    public class AccountPaymentGroup : IPaymentGroup
    {
        [PrimaryKey]
        [Column("id")]
        [JsonProperty("id")]
        public long Id { get; set; }
        [Column("name")]
        [JsonProperty("name")]
        public string Name { get; set; }
        [Column("status")]
        [JsonProperty("status")]
        public string Status { get; set; }
        [Column("syncTs")]
        [JsonProperty("syncTs")]
        public long SyncTs { get; set; }
        [Column("processingType")]
        [JsonProperty("processingType")]
        public string ProcessingType { get; set; }
        [Column("invoicePrefix")]
        [JsonProperty("invoicePrefix")]
        public string InvoicePrefix { get; set; } = null;
        /// <summary>
        /// The stored column and JSON key are orderPrefix, not the property name, so renaming
        /// either attribute breaks existing rows or payloads.
        /// </summary>
        [Column("orderPrefix")]
        [JsonProperty("orderPrefix")]
        public string SalesActAsOrderPrefix { get; set; } = null;
    }
}
