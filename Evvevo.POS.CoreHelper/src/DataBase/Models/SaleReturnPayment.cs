/*
 * Carries a returned payment in the ISalePayment shape for JSON, with no SQLite column, key or
 * foreign-key attributes. Unlike SalePayment it sends billId, while it still hides clientUID,
 * autoId, note and autoIncId.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLite;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public class SaleReturnPayment : ISalePayment
    {
        [JsonIgnore]
        [JsonProperty("clientUID")]
        public string ClientUID { get; set; }

        [JsonIgnore]
        [JsonProperty("autoId")]
        public int AutoId { get; set; }

        [JsonProperty("id")]
        public long Id { get; set; }

        /// <summary>
        /// BillId is serialized here, whereas SalePayment marks the same field JsonIgnore.
        /// </summary>
        [JsonProperty("billId")]
        public long BillId { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("amount")]
        public double Amount { get; set; }

        [JsonProperty("referenceId")]
        public string ReferenceId { get; set; }

        [JsonIgnore]
        [JsonProperty("note")]
        public string Note { get; set; }

        [JsonProperty("txnId")]
        public string TxnId { get; set; }

        [JsonProperty("ledgerCode")]
        public long LedgerCode { get; set; }

        [JsonIgnore]
        [JsonProperty("autoIncId")]
        public int AutoIncId { get; set; }
    }
}
