/*
 * Three record shapes for integrated-payment results. Each ties an invoice number to a payment id
 * and a transaction id. The QR shape adds an image path, and the PayU shape adds a message.
 */
using Newtonsoft.Json;
using SQLite;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    /// <summary>
    /// None of these classes declares a primary key, so sqlite-net can insert and query them but
    /// cannot update or delete one by object.
    /// </summary>
    public class IntegratedPaymentQR
    {
        [SQLite.Column("invoiceNo")]
        [JsonProperty("invoiceNo")]
        public string InvoiceNo { get; set; }

        [SQLite.Column("paymentUniqueId")]
        [JsonProperty("paymentUniqueId")]
        public string PaymentUniqueId { get; set; }

        /// <summary>
        /// The property is named TransactionId, but both the column and the JSON key are txnId; the
        /// other two classes follow the same mapping.
        /// </summary>
        [SQLite.Column("txnId")]
        [JsonProperty("txnId")]
        public string TransactionId { get; set; }

        [SQLite.Column("qrPath")]
        [JsonProperty("qrPath")]
        public string QrPath { get; set; }
    }

    public class IntegratedPaymentTerminal
    {
        [SQLite.Column("invoiceNo")]
        [JsonProperty("invoiceNo")]
        public string InvoiceNo { get; set; }

        [SQLite.Column("paymentUniqueId")]
        [JsonProperty("paymentUniqueId")]
        public string PaymentUniqueId { get; set; }

        [SQLite.Column("txnId")]
        [JsonProperty("txnId")]
        public string TransactionId { get; set; }
    }

    public class IntegratedPaymentPayU
    {
        [SQLite.Column("invoiceNo")]
        [JsonProperty("invoiceNo")]
        public string InvoiceNo { get; set; }
        [SQLite.Column("paymentUniqueId")]
        [JsonProperty("paymentUniqueId")]
        public string PaymentUniqueId { get; set; }
        [SQLite.Column("txnId")]
        [JsonProperty("txnId")]
        public string TransactionId { get; set; }
        [SQLite.Column("message")]
        [JsonProperty("message")]
        public string Message { get; set; }
    }
}
