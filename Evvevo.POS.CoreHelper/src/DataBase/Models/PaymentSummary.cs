/*
 * Holds one payment total for a session, stored in SQLite and exchanged as JSON under matching
 * names, and linked to Session through SessionPaymentSummaryId. Amount is the stored figure, and
 * the two JsonIgnore members add chart and display values that never travel in JSON.
 */
using System;
using Newtonsoft.Json;
using SQLite;
using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.Core.Helpers;

using SQLiteNetExtensions.Attributes;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    [JsonObject]
    public class PaymentSummary : IPaymentSummary
    {
        /// <summary>
        /// This primary key has no AutoIncrement, so each row is written with whatever AutoId the
        /// caller set.
        /// </summary>
        [ColumnAttribute("autoId")]
        [JsonProperty("autoId")]
        [PrimaryKey]
        public long AutoId { get; set; }

        [ColumnAttribute("id")]
        [JsonProperty("id")]
        public long Id { get; set; }

        [ColumnAttribute("transactionType")]
        [JsonProperty("transactionType")]
        public string TransactionType { get; set; }

        [ColumnAttribute("sessionPaymentSummaryId")]
        [JsonProperty("sessionPaymentSummaryId")]
        [ForeignKey(typeof(Session))]
        public long SessionPaymentSummaryId { get; set; }

        [ColumnAttribute("type")]
        [JsonProperty("type")]
        public string Type { get; set; }

        [ColumnAttribute("name")]
        [JsonProperty("name")]
        public string Name { get; set; }

        [ColumnAttribute("amount")]
        [JsonProperty("amount")]
        public double Amount { get; set; }

        /// <summary>
        /// Only JsonIgnore applies here, so SQLite-net still maps this value as a column.
        /// </summary>
        [JsonIgnore]
        public double AmountForChart { get; set; }

        /// <summary>
        /// It has no setter, so SQLite-net does not map it. The text is rebuilt from Amount on
        /// every read.
        /// </summary>
        [JsonIgnore]
        public string AmountWithCurrency
        {
            get
            {
                return DoubleHelper.RoundedStringWithCurrency(this.Amount);
            }
        }
    }
}
