/*
 * Json.NET shapes for server replies, where each root type wraps its body under a result key.
 * ResultRoot and Result carry a status, an invoice-restriction flag and a list of ids, each id
 * with optional Data such as an IRN, a QR code and an invoice number. SingleIdResultRoot carries
 * one string id, and ResultSORoot carries a numeric id and an entity number. ValueResult has no
 * JSON mapping, and RrnCnDetails holds reference amounts tied to a customer code.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace Evvevo.POS.CoreHelper.HelperModels
{
    [JsonObject]
    public class ResultRoot
    {
        [JsonProperty("result")]
        public Result Result { get; set; }
    }
    [JsonObject]
    public class Result : IResult<Id>
    {
        [JsonProperty("status")]
        public string Status { get; set; }
        [JsonProperty("ids")]
        public List<Id> Ids { get; set; }
        /// <summary>
        /// Defaults to false, so a reply without isInvoiceRestricted reads as unrestricted.
        /// </summary>
        [JsonProperty("isInvoiceRestricted")]
        public bool IsInvoiceRestricted { get; set; } = false;
    }

    [JsonObject]
    public class Id : IId
    {
        /// <summary>
        /// The id is kept as a string here, while ResultSO reads its id as a long, so the two
        /// replies need different root types.
        /// </summary>
        [JsonProperty("id")]
        public string IdValue { get; set; }
        [JsonProperty("data")]
        public Data Data { get; set; }
    }

    [JsonObject]
    public class SingleIdResultRoot
    {
        [JsonProperty("result")]
        public SingleIdResult Result { get; set; }
    }
    [JsonObject]
    public class SingleIdResult
    {
        [JsonProperty("status")]
        public string Status { get; set; }
        [JsonProperty("id")]
        public string IdValue { get; set; }
    }

    public class ValueResult
    {
        /// <summary>
        /// Both properties are JsonIgnore, so this object is used in memory and serialises to an
        /// empty JSON object.
        /// </summary>
        [JsonIgnore]
        public bool Status { get; set; }
        [JsonIgnore]
        public string Value { get; set; }
    }

    public class Data
    {
        [JsonProperty("irn")]
        public string Irn { get; set; }

        [JsonProperty("qrCode")]
        public string QrCode { get; set; }

        [JsonProperty("eInvoiceStatus")]
        public string EInvoiceStatus { get; set; }

        [JsonProperty("invoiceNo")]
        public long InvoiceNo { get; set; }

        [JsonProperty("signedInvoice")]
        public string SignedInvoice { get; set; }

        [JsonProperty("transactionPrefix")]
        public string TransactionPrefix { get; set; }

        [JsonProperty("expiryDate")]
        public string ExpiryDate { get; set; }

        [JsonProperty("addonName")]
        public string AddonName { get; set; }
    }

    public class ResultSORoot
    {
        [JsonProperty("result")]
        public ResultSO Result { get; set; }
    }
    [JsonObject]
    public class ResultSO
    {
        [JsonProperty("status")]
        public string Status { get; set; }
        /// <summary>
        /// Despite the plural name, this holds a single long read from the id key. An id that is
        /// not numeric makes deserialisation throw.
        /// </summary>
        [JsonProperty("id")]
        public long Ids { get; set; }
        [JsonProperty("entityNo")]
        public string EntityNO { get; set; }
    }

    [JsonObject]
    public class RrnCnDetails : IRrnCnDetails
    {
        [JsonProperty("type")]
        public string Type { get; set; }
        [JsonProperty("customerCode")]
        public long CustomerCode { get; set; }
        [JsonProperty("amount")]
        public double Amount { get; set; }
        [JsonProperty("redeemedAmount")]
        public double RedeemedAmount { get; set; }
        [JsonProperty("refNo")]
        public string RefNo { get; set; }
        [JsonProperty("refAmount")]
        public double RefAmount { get; set; }
        [JsonProperty("rrnCnPk")]
        public long RrnCnPk { get; set; }
        [JsonProperty("rrnCnNo")]
        public string RrnCnNo { get; set; }
        [JsonProperty("cnParentBillNo")]
        public int CnParentBillNo { get; set; }
        /// <summary>
        /// This amount is never read from or written to JSON and exists only in memory beside the
        /// amount and redeemed amount from the server.
        /// </summary>
        [JsonIgnore]
        public double AdjustedAmount { get; set; }
    }
}
