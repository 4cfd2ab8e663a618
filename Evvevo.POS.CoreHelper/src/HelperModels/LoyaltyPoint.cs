/*
 * Maps a customer's loyalty balance from JSON: the loyalty code, points and amount as doubles, and
 * the customer.
 */
using Newtonsoft.Json;
using Evvevo.POS.Core.Domain.Interfaces;

namespace Evvevo.POS.CoreHelper.HelperModels
{
    [JsonObject]
    public class LoyaltyPoint : ILoyaltyPoint
    {
        [JsonProperty("loyaltyCode")]
        public long LoyaltyCode
        {
            get;
            set;
        }

        [JsonProperty("loyaltyPoints")]
        public double LoyaltyPoints
        {
            get;
            set;
        }

        [JsonProperty("loyaltyAmount")]
        public double LoyaltyAmount
        {
            get;
            set;
        }

        /// <summary>
        /// The JSON key is customerCode even though the property is named CustomerId.
        /// </summary>
        [JsonProperty("customerCode")]
        public long CustomerId
        {
            get;
            set;
        }
    }
}
