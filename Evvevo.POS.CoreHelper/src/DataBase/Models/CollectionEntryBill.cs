/*
 * Represents one bill settled by a collection entry. Only BillPk reaches JSON, under the key id,
 * while every other field stays local.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLite;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    [JsonObject]
    public class CollectionEntryBill : ICollectionEntryBill
    {
        [Column("id")]
        [JsonProperty("id")]
        public long BillPk { get; set; }

        [Column("dueBillId")]
        [JsonProperty("dueBillId")]
        [JsonIgnore]
        public long DueBillId { get; set; }

        [Column("billType")]
        [JsonProperty("billType")]
        [JsonIgnore]

        public string BillType { get; set; }

        [Column("customerId")]
        [JsonProperty("customerId")]
        [JsonIgnore]
        public long CustomerId { get; set; }

        [Column("paidAmount")]
        [JsonProperty("paidAmount")]
        [JsonIgnore]
        public double PaidAmount { get; set; }

        /// <summary>
        /// These last four have no Column attribute, yet sqlite-net still maps public read-write
        /// properties. They are therefore stored under their property names, while JsonIgnore keeps
        /// them out of JSON.
        /// </summary>
        [JsonIgnore]
        public long InvoiceNo { get; set; }

        [JsonIgnore]
        public string InvoiceNoWithPrefix { get; set; }

        [JsonIgnore]
        public double BillAmt { get; set; }

        [JsonIgnore]
        public double TotalQuantity { get; set; }
    }
}
