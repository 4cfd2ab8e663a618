/*
 * Holds the customer name, address lines and mobile number recorded on a receipt, in a child table
 * linked to Receipts by ReceiptId. Rows are sent in the parent's customers JSON list.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    [JsonObject]
    public class ReceiptCustomers : IReceiptCustomers
    {
        /// <summary>
        /// SQLite assigns this id on insert; unlike the ReceiptId link, it is included in the JSON.
        /// </summary>
        [Column("id"), AutoIncrement, PrimaryKey]
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonIgnore]
        [Column("receiptId"), ForeignKey(typeof(Receipts))]
        [JsonProperty("receiptId")]
        public long ReceiptId { get; set; }

        [Column("name")]
        [JsonProperty("name")]
        public string Name { get; set; }

        [Column("address1")]
        [JsonProperty("address1")]
        public string Address1 { get; set; }

        [Column("address2")]
        [JsonProperty("address2")]
        public string Address2 { get; set; }

        [Column("mobile")]
        [JsonProperty("mobile")]
        public string Mobile { get; set; }        
    }
}
