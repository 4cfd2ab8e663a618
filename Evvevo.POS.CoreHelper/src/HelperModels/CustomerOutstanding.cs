/*
 * Holds a customer's outstanding position as received in JSON: the total balance, salesman id,
 * sales bill count, sync timestamp, company identifiers and the unpaid bills as OutstandingBill
 * objects. It implements ICustomerOutstanding over OutstandingBill, so shared code can read the
 * bills without this type. The company is given both as a string code and as a numeric id,
 * matching the two keys in the payload.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using Evvevo.POS.Core.Domain.Interfaces;

namespace Evvevo.POS.CoreHelper.HelperModels
{
    public class CustomerOutstanding : ICustomerOutstanding<OutstandingBill>
    {
        [JsonProperty("id")]
        public long Id
        {
            get;
            set;
        }

        [JsonProperty("totalBalance")]
        public double TotalBalance
        {
            get;
            set;
        }

        [JsonProperty("salesmanId")]
        public long SalesmanId
        {
            get;
            set;
        }

        [JsonProperty("totalSalesBills")]
        public long TotalSalesBills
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


        [JsonProperty("outstandingBills")]
        public List<OutstandingBill> OutstandingBills
        {
            get;
            set;
        }


        /// <summary>
        /// Never serialized; it stays null until local code sets it.
        /// </summary>
        [JsonIgnore]
        public string TotalBalanceWithCurrency
        {
            get;
            set;
        }

    }
}
