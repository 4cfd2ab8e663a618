/*
 * Represents one unpaid bill and is the element type of CustomerOutstanding's outstandingBills
 * array. The JSON-mapped part carries the id, age, bill-type flag, discount, company, amount,
 * balance, customer, date, invoice number and sync timestamp. The JsonIgnore members are never
 * read from or written to JSON. They start at default values and hold the adjustment figures,
 * receivable amount, currency-formatted strings, a formatted date and a check flag, all set
 * locally.
 */
using Newtonsoft.Json;
using System;
using Evvevo.POS.Core.Domain.Interfaces;

namespace Evvevo.POS.CoreHelper.HelperModels
{
    public class OutstandingBill : IOutstandingBill
    {
        [JsonProperty("id")]
        public long Id
        {
            get;
            set;
        }

        [JsonProperty("age")]
        public long Age
        {
            get;
            set;
        }

        /// <summary>
        /// A long rather than a bool, so the JSON value is read as a number.
        /// </summary>
        [JsonProperty("isSalesBill")]
        public long IsSalesBill
        {
            get;
            set;
        }

        [JsonProperty("discountAmount")]
        public double DiscountAmount
        {
            get;
            set;

        }

        [JsonProperty("discountPercent")]
        public double DiscountPercent
        {
            get;
            set;

        }

        [JsonProperty("companyCode")]
        public string CompanyCode
        {
            get; 
            set;
        }

        [JsonProperty("companyId")]
        public long CompanyId
        {
            get;
            set;
        }
        
        [JsonProperty("amount")]
        public double Amount
        {
            get;
            set;
        }

        [JsonProperty("balance")]
        public double Balance
        {
            get;
            set;
        }

        [JsonProperty("customerId")]
        public long CustomerId
        {
            get;
            set;
        }        

        /// <summary>
        /// Read as a DateTimeOffset; FormattedDate below is a separate string and does not follow
        /// changes to this value.
        /// </summary>
        [JsonProperty("date")]
        public DateTimeOffset Date
        {
            get;
            set;
        }

        [JsonProperty("invoiceNumber")]
        public string InvoiceNumber
        {
            get;
            set;
        }

        [JsonProperty("syncTS")]
        public long SyncTs
        {
            get;
            set;
        }

        [JsonIgnore]
        public double AdjustmentAmount
        {
            get;
            set;
        }

        [JsonIgnore]
        public long Adjustment
        {
            get;
            set;
        }

        [JsonIgnore]
        public double ReceivableAmount
        {
            get;
            set;
        }

        [JsonIgnore]
        public string AmountWithCurrency
        {
            get;
            set;
        }

        [JsonIgnore]
        public string BalanceWithCurrency
        {
            get;
            set;
        }

        [JsonIgnore]
        public string FormattedDate
        {
            get;
            set;
        }
        /// <summary>
        /// False for every freshly parsed bill, since JSON never sets it.
        /// </summary>
        [JsonIgnore]
        public bool CheckStatus
        {
            get;
            set;
        }
    }
}
