/*
 * Feedback payload for Json.NET that uses snake_case keys, unlike the camelCase keys of the other
 * models here.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;

namespace Evvevo.POS.CoreHelper.HelperModels
{
    [JsonObject]
    public class Feedback : IFeedback
    {
        [JsonProperty("purpose")]
        public string Purpose { get; set; }
        /// <summary>
        /// CustomerId and ProductCode are strings, so numeric identifiers must be converted before
        /// they are assigned.
        /// </summary>
        [JsonProperty("customer_id")]
        public string CustomerId { get; set; }
        [JsonProperty("product_code")]
        public string ProductCode { get; set; }
        [JsonProperty("complaint_status")]
        public string ComplaintStatus { get; set; }
        [JsonProperty("complaint_type")]
        public string ComplaintType { get; set; }
        [JsonProperty("description")]
        public string Description { get; set; }
    }
}
