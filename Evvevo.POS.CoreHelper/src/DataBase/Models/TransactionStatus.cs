/*
 * Defines the shapes of payment transaction results as JSON-mapped classes. TransactionStatus and
 * Terminals also carry sqlite-net Column names, and Terminals is keyed by its string Id. The two
 * Root classes unwrap a JSON object that holds a single named property. IntegratedPaymentResult
 * gathers the possible outcome objects side by side, and nothing in it limits how many are set.
 */
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    [JsonObject]
    public class TransactionStatus
    {
        [Column("invoiceNo")]
        [JsonProperty("invoiceNo")]
        public string InvoiceNo { get; set; }

        [Column("txnId")]
        [JsonProperty("txnId")]
        public string TransactionId { get; set; }

        [Column("status")]
        [JsonProperty("status")]
        public string Status { get; set; }

        //ErrorMessage
        [Column("errorMessage")]
        [JsonProperty("errorMessage")]
        public string ErrorMessage { get; set; }
    }

    [JsonObject]
    public class Terminals
    {
        /// <summary>
        /// The key is a string taken from the input, so there is no auto-increment.
        /// </summary>
        [PrimaryKey]
        [Column("id")]
        [JsonProperty("id")]
        public string Id { get; set; }

        /// <summary>
        /// Read and stored as tid.
        /// </summary>
        [Column("tid")]
        [JsonProperty("tid")]
        public string TerminalId { get; set; }

        [Column("paymentProvider")]
        [JsonProperty("paymentProvider")]
        public string PaymentProvider { get; set; }

        [Column("name")]
        [JsonProperty("name")]
        public string Name { get; set; }

        [Column("status")]
        [JsonProperty("status")]
        public string Status { get; set; }
    }

    public class TransactionStatusRoot
    {
        [JsonProperty("transactionStatus")]
        public TransactionStatus TransactionStatus { get; set; }
    }

    /// <summary>
    /// terminalsList maps to one Terminals object, so the JSON value there must be an object.
    /// Newtonsoft.Json cannot read an array into it.
    /// </summary>
    public class TerminalsRoot
    {
        [JsonProperty("terminalsList")]
        public Terminals TerminalsList { get; set; }
    }

    /// <summary>
    /// Has no attributes, so Newtonsoft.Json uses the property names as they stand.
    /// </summary>
    public class IntegratedPaymentResult
    {
        public IntegratedPaymentTerminal IntegratedPaymentTerminal { get; set; }

        public IntegratedPaymentQR IntegratedPaymentQR { get; set; }

        public IntegratedPaymentPayU IntegratedPaymentPayU { get; set; }

        public TransactionError TransactionError { get; set; }

        public CancelledTransaction CancelledTransaction { get; set; }

        public TransactionStatus TransactionStatus { get; set; }
    }

    [JsonObject]
    public class TransactionError
    {
        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        /// <summary>
        /// Read from isInvoiceRestricted; a missing key leaves it false.
        /// </summary>
        [JsonProperty("isInvoiceRestricted")]
        public bool IsInvoiceRestricted { get; set; }
    }

    public class CancelledTransaction
    {
        [JsonProperty("status")]
        public string Status { get; set; }

        /// <summary>
        /// Read from the JSON key txnId, as in TransactionStatus.
        /// </summary>
        [JsonProperty("txnId")]
        public string TransactionId { get; set; }
    }
}
