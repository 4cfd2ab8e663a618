/*
 * Records one tender of a sale in SQLite, linked to its Sale by ClientUID and keyed by the
 * auto-increment AutoIncId rather than by Id. Newtonsoft serialization sends the amount, type,
 * reference, transaction, ledger, date, collector, change, currency and service-charge fields.
 * JsonIgnore removes the local keys, billId and the register, group, customer, location, session
 * and device ids. PaymentName and CurrencyString carry [Ignore], so they live only in memory and
 * are neither stored nor serialized.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public class SalePayment : ISalePayment
    {
        [JsonIgnore]
        [Column("clientUID"), JsonProperty("clientUID"), ForeignKey(typeof(Sale))]
        public string ClientUID { get; set; }

        /// <summary>
        /// AutoId is a stored column kept out of JSON, and it is separate from AutoIncId, which is
        /// the table key.
        /// </summary>
        [JsonIgnore]
        [Column("autoId"), JsonProperty("autoId")]
        public int AutoId { get; set; }

        /// <summary>
        /// Id is an ordinary long column, not the key, and no attribute here makes it unique. It is
        /// the payment id that JSON carries.
        /// </summary>
        [Column("id"), JsonProperty("id")]
        public long Id { get; set; }

        [JsonIgnore]
        [Column("billId"), JsonProperty("billId")]
        public long BillId { get; set; }

        [Column("type"), JsonProperty("type")]
        public string Type { get; set; }

        [JsonIgnore]
        [Column("registerId"), JsonProperty("registerId")]
        public long RegisterId { get; set; }

        [JsonIgnore]
        [Column("groupId"), JsonProperty("groupId")]
        public long GroupId { get; set; }

        [JsonIgnore]
        [Column("processingType"), JsonProperty("processingType")]
        public string ProcessingType { get; set; }

        [Column("amount"), JsonProperty("amount")]
        public double Amount { get; set; }

        [Column("referenceId"), JsonProperty("referenceId")]
        public string ReferenceId { get; set; }

        [JsonIgnore]
        [Column("note"), JsonProperty("note")]
        public string Note { get; set; }

        [Column("txnId"), JsonProperty("txnId")]
        public string TxnId { get; set; }

        [Column("ledgerCode"), JsonProperty("ledgerCode")]
        public long LedgerCode { get; set; }

        [Column("referenceDate"), JsonProperty("referenceDate")]
        public string ReferenceDate { get; set; }

        [Column("tranDate"), JsonProperty("tranDate")]
        public string TranDate { get; set; }

        [Column("collectedBy"), JsonProperty("collectedBy")]
        public string CollectedBy { get; set; }

        /// <summary>
        /// SQLite fills AutoIncId on insert, and because it is JsonIgnore, a payment read from JSON
        /// starts at 0.
        /// </summary>
        [JsonIgnore]
        [PrimaryKey, AutoIncrement]
        [Column("autoIncId"), JsonProperty("autoIncId")]
        public int AutoIncId { get; set; }

        /// <summary>
        /// BalanceGiven and TotalAmountGiven are stored as given, and nothing in this class derives
        /// them from Amount.
        /// </summary>
        [Column("balanceGiven"), JsonProperty("balanceGiven")]
        public double BalanceGiven { get; set; }

        [Column("totalAmountGiven"), JsonProperty("totalAmountGiven")]
        public double TotalAmountGiven { get; set; }

        [Column("currencyId"), JsonProperty("currencyId")]
        public long CurrencyId { get; set; }

        [Column("currencyAmount"), JsonProperty("currencyAmount")]
        public double CurrencyAmount { get; set; }

        /// <summary>
        /// CurrencyAmount and ExchangeRate are plain stored values, and this class computes neither
        /// from Amount.
        /// </summary>
        [Column("exchangeRate"), JsonProperty("exchangeRate")]
        public double ExchangeRate { get; set; }

        [JsonIgnore]
        [Column("isNewTender"), JsonProperty("isNewTender")]
        public bool IsNewTender { get; set; }

        [JsonIgnore]
        [Column("customerId"), JsonProperty("customerId")]
        public long CustomerId { get; set; }

        [JsonIgnore]
        [Column("locationId"), JsonProperty("locationId")]
        public long LocationId { get; set; }

        [JsonIgnore]
        [Column("sessionId"), JsonProperty("sessionId")]
        public string SessionId { get; set; }

        [JsonIgnore]
        [Column("deviceId"), JsonProperty("deviceId")]
        public string DeviceId { get; set; }

        [JsonIgnore]
        [Ignore]
        public string PaymentName { get; set; }

        /// <summary>
        /// The property name differs from its key, because ServiceChargeAmount maps to
        /// "serviceCharge" in both the column and JSON.
        /// </summary>
        [Column("serviceCharge"), JsonProperty("serviceCharge")]
        public double ServiceChargeAmount { get; set; }

        [Column("serviceChargePercentage"), JsonProperty("serviceChargePercentage")]
        public double ServiceChargePercentage { get; set; }

        [JsonIgnore]
        [Ignore]
        public string CurrencyString { get; set; }
    }
}
