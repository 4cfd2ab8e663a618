/*
 * Maps a snake_case JSON object with purpose, customer, product, complaint and description fields
 * onto the IIotModel properties.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;

namespace Evvevo.POS.CoreHelper.HelperModels
{
    public class IotModel : IIotModel
    {
        [JsonProperty("purpose")]
        public string Purpose { get; set; }

        [JsonProperty("customer_id")]
        public string CustomerId { get; set; }

        [JsonProperty("product_code")]
        public int ProductCode { get; set; }

        [JsonProperty("complaint_status")]
        public string ComplaintStatus { get; set; }

        [JsonProperty("complaint_type")]
        public int ComplaintType { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }
        /// <summary>
        /// Summary is bound to the JSON key page, not summary, so renaming either side changes what
        /// is read and written.
        /// </summary>
        [JsonProperty("page")]
       
        public string Summary { get; set; }
        [JsonProperty("base_product_id")]
        public string BaseProductId { get; set; }

    }
}
