/*
 * Records one cash movement of a session, with its type, amount, user, payment and time, stored in
 * SQLite with ClientUID as the key and exchanged as JSON. Remarks reads back "-" when empty.
 * Because SQLite-net and Json.NET both read through the getter, that dash is what gets stored and
 * sent. AmountWithCurrency and TxnDateTimeUI are neither sent nor stored.
 */
using System;
using Newtonsoft.Json;
using SQLite;
using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.Core.Helpers;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    [JsonObject]
    public class SessionCashTransactions : ISessionCashTransactions
    {
        [ColumnAttribute("sessionId")]
        [JsonProperty("sessionId")]
        public long SessionId
        {
            get;
            set;
        }

        [ColumnAttribute("type")]
        [JsonProperty("type")]
        public string Type
        {
            get;
            set;
        }

        [ColumnAttribute("amount")]
        [JsonProperty("amount")]
        public double Amount
        {
            get;
            set;
        }

        [JsonIgnore]
        public string AmountWithCurrency
        {
            get
            {
                return DoubleHelper.RoundedStringWithCurrency(this.Amount);
            }
        }

        /// <summary>
        /// The backing field lets the getter substitute a dash while the setter keeps the raw
        /// value.
        /// </summary>
        private string remarks;

        [ColumnAttribute("remarks")]
        [JsonProperty("remarks")]
        public string Remarks
        {
            get
            {
                // Null and empty both map to "-". Setting "" reads back as "-", so a saved row
                // holds "-" rather than null.
                if (string.IsNullOrEmpty(this.remarks))
                {
                    return "-";
                }
                else
                    return this.remarks;
            }
            set
            {
                this.remarks = value;
            }
        }

        [ColumnAttribute("userName")]
        [JsonProperty("userName")]
        public string UserName
        {
            get;
            set;
        }

        [ColumnAttribute("paymentId")]
        [JsonProperty("paymentId")]
        public int PaymentId
        {
            get;
            set;
        }

        [ColumnAttribute("txnDateTime")]
        [JsonProperty("txnDateTime")]
        public string TxnDateTime
        {
            get;
            set;
        }

        [Ignore]
        [JsonIgnore]
        public string TxnDateTimeUI
        {
            get;
            set;
        }

        /// <summary>
        /// This is a string primary key with no auto-increment fallback, so each row needs its own
        /// ClientUID.
        /// </summary>
        [ColumnAttribute("clientUID")]
        [PrimaryKey]
        [JsonProperty("clientUID")]
        public string ClientUID
        {
            get;
            set;
        }

        /// <summary>
        /// Status is stored in the table but kept out of JSON.
        /// </summary>
        [ColumnAttribute("status")]
        [JsonIgnore]
        public string Status
        {
            get;
            set;
        }
    }
}
