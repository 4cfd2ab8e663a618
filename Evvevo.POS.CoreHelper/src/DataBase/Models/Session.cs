/*
 * Represents a cash-register session as a SQLite row and a JSON object. It carries sequence
 * counters, sales, order, refund and discount totals, and the opening, expected, actual and
 * closing cash figures. Payment summaries, denominations and session denominations are child lists
 * that SQLiteNetExtensions stores and loads with the session, with every operation cascading.
 * Properties marked Ignore and JsonIgnore are display values and are neither stored nor sent. Some
 * are plain strings that are set from outside. Others are computed on each read, either as
 * currency text through DoubleHelper or as a WPF Visibility from IsAutoMode or AppSettings.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;
using System;
using System.Collections.Generic;
using System.Windows;
namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    [JsonObject]
    public class Session : ISession<PaymentSummary, Denomination>
    {
        /// <summary>
        /// This is display text that is set from outside; it is neither a column nor part of the
        /// JSON.
        /// </summary>
        [JsonIgnore]
        [Ignore]
        public string OtherInfoEndTimeUI { get; set; }

        /// <summary>
        /// This primary key has no AutoIncrement, so the id must be set before insert.
        /// </summary>
        [Column("id")]
        [PrimaryKey]
        [JsonProperty("id")]
        public long Id { get; set; }

        [Column("userName")]
        [JsonProperty("userName")]
        public string UserName { get; set; }

        [Column("userId")]
        [JsonProperty("userId")]
        public long UserId { get; set; }

        [Column("invoiceSequence")]
        [JsonProperty("invoiceSequence")]
        public long InvoiceSequence { get; set; }

        [Column("orderSequence")]
        [JsonProperty("orderSequence")]
        public long SalesActAsOrderSequence { get; set; }

        [Column("status")]
        [JsonProperty("status")]
        public string Status { get; set; }

        /// <summary>
        /// Only the exact value Open is renamed: a Status of Open shows as In-Progress, while
        /// Closed or null pass through unchanged.
        /// </summary>
        [JsonIgnore]
        [Ignore]
        public string StatusUI
        {
            get
            {
                return Status == "Open" ? "In-Progress" : Status;
            }
        }

        [Column("registerName")]
        [JsonProperty("registerName")]
        public string RegisterName { get; set; }

        /// <summary>
        /// Start and end times are kept as strings. StartTimeUI, SessionTimeUI and EndTimeUI below
        /// are separate display values that nothing in this class fills.
        /// </summary>
        [Column("startTime")]
        [JsonProperty("startTime")]
        public string StartTime { get; set; }

        [Column("endTime")]
        [JsonProperty("endTime")]
        public string EndTime { get; set; }

        [Ignore]
        [JsonIgnore]
        public string StartTimeUI { get; set; }

        [Ignore]
        [JsonIgnore]
        public string SessionTimeUI { get; set; }

        [Ignore]
        [JsonIgnore]
        public string EndTimeUI { get; set; }

        [Column("openingCash")]
        [JsonProperty("openingCash")]
        public double OpeningCash { get; set; }

        [Column("settlementDate")]
        [JsonProperty("settlementDate")]
        public DateTime SettlementDate { get; set; }

        [Column("settlementStatus")]
        [JsonProperty("settlementStatus")]
        public string SettlementStatus { get; set; }

        /// <summary>
        /// This is recomputed from OpeningCash on every read, so it follows any change to the
        /// amount.
        /// </summary>
        [JsonIgnore]
        [Ignore]
        public string OpeningCashWithCurrency { get { return DoubleHelper.RoundedStringWithCurrency(OpeningCash); } }

        /// <summary>
        /// SalesAmount is a string while the other totals are doubles, so it is not formatted
        /// through DoubleHelper here.
        /// </summary>
        [Column("salesAmount")]
        [JsonProperty("salesAmount")]
        public string SalesAmount { get; set; }

        [Column("salesCount")]
        [JsonProperty("salesCount")]
        public double SalesCount { get; set; }
        [Column("totalSalesValue")]
        [JsonProperty("totalSalesValue")]
        public double TotalSalesValue { get; set; }

        [Column("ordersCount")]
        [JsonProperty("ordersCount")]
        public double OrdersCount { get; set; }

        [Column("totalOrdersValue")]
        [JsonProperty("totalOrdersValue")]
        public double TotalOrdersValue { get; set; }
        [Column("refundCount")]
        [JsonProperty("refundCount")]
        public double RefundCount { get; set; }

        [Column("discountCount")]
        [JsonProperty("discountCount")]
        public double DiscountCount { get; set; }

        [Column("discountAmount")]
        [JsonProperty("discountAmount")]
        public double DiscountAmount { get; set; }

        [Column("registerId")]
        [JsonProperty("registerId")]
        public long RegisterId { get; set; }

        [Column("refundAmount")]
        [JsonProperty("refundAmount")]
        public double RefundAmount { get; set; }

        [Column("registerKey")]
        [JsonProperty("registerKey")]
        public string RegisterKey { get; set; }

        [Column("remarks")]
        [JsonProperty("remarks")]
        public string Remarks { get; set; }

        [Column("cashIn")]
        [JsonProperty("cashIn")]
        public double CashIn { get; set; }

        [Column("cashOut")]
        [JsonProperty("cashOut")]
        public double CashOut { get; set; }

        /// <summary>
        /// Cash out is shown as a deduction. A positive 25 becomes a minus sign followed by the
        /// formatted 25, while zero or a negative value is formatted with no added sign.
        /// </summary>
        [JsonIgnore]
        public String CashOutWithCurrency
        {
            get
            {
                return CashOut > 0 ? "-" + DoubleHelper.RoundedStringWithCurrency(CashOut) : DoubleHelper.RoundedStringWithCurrency(CashOut);
            }
        }

        /// <summary>
        /// session actual cash.
        /// </summary>
        [Column("actualCash")]
        [JsonProperty("actualCash")]
        public double ActualCash { get; set; }

        /// <summary>
        /// Expected cash value
        /// </summary>
        [Column("expectedCash")]
        [JsonProperty("expectedCash")]
        public double ExpectedCash { get; set; }

        /// <summary>
        /// The sign is removed before formatting and a minus is put back in front. For example,
        /// -12.5 reads as a minus sign plus the formatted 12.5, and 0 gets no sign.
        /// </summary>
        [JsonIgnore]
        public String ExpectedCashWithCurrency
        {
            get
            {
                return ((ExpectedCash < 0 ? "-" : string.Empty) + DoubleHelper.RoundedStringWithCurrency(Math.Abs(ExpectedCash)));
            }
        }

        [Column("shortage")]
        [JsonProperty("shortage")]
        public double Shortage { get; set; }

        [JsonIgnore]
        public String ShortageWithCurrency { get { return DoubleHelper.RoundedStringWithCurrency(Shortage); } }

        [Column("syncTS")]
        [JsonProperty("syncTS")]
        public long SyncTS { get; set; }

        [Column("isAutoMode")]
        [JsonProperty("isAutoMode")]
        public bool IsAutoMode { get; set; }

        /// <summary>
        /// With CascadeOperation.All, SQLiteNetExtensions inserts, reads and deletes these children
        /// together with the session when its WithChildren calls are used.
        /// </summary>
        [Column("paymentSummaries")]
        [JsonProperty("paymentSummaries")]
        [OneToMany(CascadeOperations = CascadeOperation.All)]
        public List<PaymentSummary> PaymentSummaries { get; set; }

        [Column("denominations")]
        [JsonProperty("denominations")]
        [OneToMany(CascadeOperations = CascadeOperation.All)]
        public List<Denomination> Denominations { get; set; }

        [Column("closeCashInHand")]
        [JsonProperty("closeCashInHand")]
        [JsonIgnore]
        public double CloseCashInHand { get; set; }

        [Column("sessionNumber")]
        [JsonProperty("sessionNumber")]
        public string SessionNo { get; set; }

        [Column("previousSessionClosure")]
        [JsonProperty("previousSessionClosure")]
        public double PreviousSessionClosure { get; set; }

        [JsonIgnore]
        public String CloseCashInHandWithCurrency
        {
            get
            {
                return DoubleHelper.RoundedStringWithCurrency(CloseCashInHand);
            }
        }

        /// <summary>
        /// The column and JSON key are cashDenominations, unlike the property name. This list
        /// cascades like the other child lists.
        /// </summary>
        [Column("cashDenominations")]
        [JsonProperty("cashDenominations")]
        [OneToMany(CascadeOperations = CascadeOperation.All)]
        public List<SessionDenomination> SessionDenominations { get; set; }

        [JsonIgnore]
        [Ignore]
        public String CashShowcaseText { get; set; }

        /// <summary>
        /// Collapsed is used rather than Hidden, so the element takes no layout space when the
        /// session is not in auto mode.
        /// </summary>
        [JsonIgnore]
        [Ignore]
        public Visibility AutoSession { get { return IsAutoMode ? Visibility.Visible : Visibility.Collapsed; } }

        /// <summary>
        /// ShowSessionId and ShowSessionNo read the same ThirdPartyLoginAccess flag with opposite
        /// results, so exactly one of the two is visible. The flag is read again on every get.
        /// </summary>
        [JsonIgnore]
        [Ignore]
        public Visibility ShowSessionId { get { return !AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? Visibility.Visible : Visibility.Collapsed; } }


        [JsonIgnore]
        [Ignore]
        public Visibility ShowSessionNo { get { return AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? Visibility.Visible : Visibility.Collapsed; } }
    }
}
