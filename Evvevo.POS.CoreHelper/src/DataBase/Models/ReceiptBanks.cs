/*
 * Holds the bank details recorded on a receipt, in a child table linked to Receipts by ReceiptId.
 * Rows are sent as items of the parent's banks JSON list.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    [JsonObject]
    public class ReceiptBanks : IReceiptBanks
    {
        [Column("id"), AutoIncrement, PrimaryKey]
        [JsonProperty("id")]
        public long Id { get; set; }

        /// <summary>
        /// Filled from the parent Receipts Id on cascade save and omitted from JSON.
        /// </summary>
        [JsonIgnore]
        [Column("receiptId"), ForeignKey(typeof(Receipts))]
        [JsonProperty("receiptId")]
        public long ReceiptId { get; set; }

        [Column("branch")]
        [JsonProperty("branch")]
        public string Branch { get; set; }        

        [Column("name")]
        [JsonProperty("name")]
        public string Name { get; set; }

        [Column("shortName")]
        [JsonProperty("shortName")]
        public string ShortName { get; set; }

        /// <summary>
        /// The property BarCode maps to the bsrCode column and JSON key.
        /// </summary>
        [Column("bsrCode")]
        [JsonProperty("bsrCode")]
        public string BarCode { get; set; }
    }
}
