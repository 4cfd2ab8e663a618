/*
 * Maps a customer credit record from JSON, exposing the customer code, company id, overdue and
 * outstanding amounts and the custAge value through ICreditInfo.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;

namespace Evvevo.POS.CoreHelper.HelperModels
{
    [JsonObject]
    public class CreditInfo : ICreditInfo
    {
        [JsonProperty("customerCode")]
        public long CustomerCode
        {
            get;
            set;
        }

        [JsonProperty("companyId")]
        public string CompanyId
        {
            get;
            set;
        }

        [JsonProperty("overDueAmount")]
        public double OverDueAmount
        {
            get;
            set;
        }

        [JsonProperty("outstanding")]
        public double Outstanding
        {
            get;
            set;
        }

        /// <summary>
        /// Filled from the JSON key custAge; an absent key leaves 0.
        /// </summary>
        [JsonProperty("custAge")]
        public int CustomerAge
        {
            get;
            set;
        }

    }
}
