/*
 * Describes one payment toward a collection entry, such as its type, amount, reference, ledger
 * code, transaction id and the balance given back. Each field is tagged for both SQLite and JSON,
 * but the JsonIgnore and Ignore attributes decide what actually travels. Only Id, Type, Amount,
 * ReferenceId, LedgerCode, TxnId, BalanceGiven and TotalAmountGiven are serialized.
 */
using SQLite;
using System;
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    [JsonObject]
    public class CollectionEntryPayment : ISalePayment
    {
        [Column("id")]
        [JsonProperty("id")]
        public long Id { get; set; }

        /// <summary>
        /// JsonIgnore overrides the JsonProperty name here and on the other JSON-hidden fields.
        /// These fields are saved to SQLite but are neither sent nor read as JSON.
        /// </summary>
        [Column("dueBillId")]
        [JsonProperty("dueBillId")]
        [JsonIgnore]
        public long DueBillId { get; set; }

        /// <summary>
        /// Ignore and JsonIgnore together drop this field from both the table and JSON, so its
        /// value lives only in memory and is lost after a save and reload. The same holds for
        /// ClientUID, AutoId and AutoIncId.
        /// </summary>
        [Column("billId")]
        [JsonProperty("billId")]
        [JsonIgnore,Ignore]
        public long BillId { get; set; }

        [Column("groupId")]
        [JsonProperty("groupId")]
        [JsonIgnore]
        public long GroupId { get; set; }

        [Column("type")]
        [JsonProperty("type")]
        public String Type { get; set; }

        [Column("processingType")]
        [JsonProperty("processingType")]
        [JsonIgnore]
        public String ProcessingType { get; set; }

        [Column("amount")]
        [JsonProperty("amount")]
        public double Amount { get; set; }

        [Column("referenceId")]
        [JsonProperty("referenceId")]
        public String ReferenceId { get; set; }

        [Column("referenceDate")]
        [JsonProperty("referenceDate")]
        [JsonIgnore]
        public String ReferenceDate { get; set; }

        [Column("ledgerCode")]
        [JsonProperty("ledgerCode")]
        public long LedgerCode { get; set; }

        [Column("txnId")]
        [JsonProperty("txnId")]
        public String TxnId { get; set; }

        [Column("serviceCharge")]
        [JsonProperty("serviceCharge")]
        [JsonIgnore]
        public double ServiceCharge { get; set; }

        /// <summary>
        /// Stored exactly as assigned; nothing in this class derives it from TotalAmountGiven and
        /// Amount.
        /// </summary>
        [Column("balanceGiven")]
        [JsonProperty("balanceGiven")]
        public double BalanceGiven { get; set; }

        [Column("totalAmountGiven")]
        [JsonProperty("totalAmountGiven")]
        public double TotalAmountGiven { get; set; }

        [Column("clientUID")]
        [JsonProperty("clientUID")]
        [JsonIgnore,Ignore]
        public string ClientUID { get; set; }

        [Column("autoId")]
        [JsonProperty("autoId")]
        [JsonIgnore,Ignore]
        public int AutoId { get; set; }

        [Column("note")]
        [JsonProperty("note")]
        [JsonIgnore]
        public String Note { get; set; }

        [Column("currencyId")]
        [JsonProperty("currencyId")]
        [JsonIgnore]
        public long CurrencyId { get; set; }

        [Column("currencyAmount")]
        [JsonProperty("currencyAmount")]
        [JsonIgnore]
        public double CurrencyAmount { get; set; }

        /// <summary>
        /// Stored alongside CurrencyAmount and Amount, but nothing in this class converts between
        /// them.
        /// </summary>
        [Column("exchangeRate")]
        [JsonProperty("exchangeRate")]
        [JsonIgnore]
        public double ExchangeRate { get; set; }

        [Column("isNewTender")]
        [JsonProperty("isNewTender")]
        [JsonIgnore]
        public bool IsNewTender { get; set; }

        [Column("autoIncId")]
        [JsonProperty("autoIncId")]
        [JsonIgnore,Ignore]
        public int AutoIncId { get; set; }

        [Column("serviceChargePercentage")]
        [JsonProperty("serviceChargePercentage")]
        [JsonIgnore]
        public double ServiceChargePercentage { get; set; }
    }
}
