/*
 * Holds the identifiers of one saved bill: session, register, order, user, sale date and invoice
 * number. Each property's attributes map it to a SQLite column and a JSON key of the same name.
 */
using Newtonsoft.Json;
using SQLite;


namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public class OrderBillSave
    {
        [Column("sessionId"), JsonProperty("sessionId")]
        public long SessionId { get; set; }

        [Column("registerId"), JsonProperty("registerId")]
        public long RegisterId { get; set; }
   
        [Column("orderId"), JsonProperty("orderId")]
        public long OrderId { get; set; }

        [Column("userId"), JsonProperty("userId")]
        public string UserId { get; set; }

        /// <summary>
        /// The sale date is kept as text, and nothing here parses or checks its format.
        /// </summary>
        [Column("saleDate"), JsonProperty("saleDate")]
        public string SaleDate { get; set; }

        [Column("invoiceNo"), JsonProperty("invoiceNo")]
        public string InvoiceNo { get; set; }

    }
}
