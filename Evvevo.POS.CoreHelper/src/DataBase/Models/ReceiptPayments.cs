/*
 * Holds one payment line of a receipt, with its type, amount, transaction date and id. Rows live
 * in a child table linked to Receipts by ReceiptId and are sent in the parent's payments JSON
 * list.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    [JsonObject]
    public class ReceiptPayments : IReceiptPayments
    {
        [Column("id"), AutoIncrement, PrimaryKey]
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonIgnore]
        [Column("receiptId"), ForeignKey(typeof(Receipts))]
        [JsonProperty("receiptId")]
        public long ReceiptId { get; set; }

        [Column("type")]
        [JsonProperty("type")]
        public string Type { get; set; }

        [Column("amount")]
        [JsonProperty("amount")]
        public double Amount { get; set; }

        /// <summary>
        /// Held as text, so comparing or parsing it depends on the format the writer used.
        /// </summary>
        [Column("txnDate")]
        [JsonProperty("txnDate")]
        public string TxnDate { get; set; }

        [Column("txnId")]
        [JsonProperty("txnId")]
        public string TxnId { get; set; }
    }
}
