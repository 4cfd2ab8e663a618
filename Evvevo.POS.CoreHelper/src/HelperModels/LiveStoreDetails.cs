/*
 * Binds a store's identity, address, tax numbers, order and product details and three URL fields
 * to camelCase JSON keys through JsonProperty. Unlike the other models here, it implements no
 * interface. Every field is a string, so nothing is parsed or validated on read, and an absent key
 * leaves its property null.
 */
using Newtonsoft.Json;

namespace Evvevo.POS.CoreHelper.HelperModels
{
    public class LiveStoreDetails
    {
        [JsonProperty(PropertyName = "customerId")]
        public string CustomerId { get; set; }

        [JsonProperty(PropertyName = "corporateCustomerId")]
        public string CorporateCustomerId { get; set; }

        [JsonProperty(PropertyName = "shopName")]
        public string ShopName { get; set; }

        [JsonProperty(PropertyName = "shopLocation")]
        public string ShopLocation { get; set; }

        [JsonProperty(PropertyName = "custStreetName")]
        public string CustStreetName { get; set; }

        /// <summary>
        /// Pincode, like OrderNo below, is a string, so leading zeros survive a round trip through
        /// JSON.
        /// </summary>
        [JsonProperty(PropertyName = "pincode")]
        public string Pincode { get; set; }

        [JsonProperty(PropertyName = "state")]
        public string State { get; set; }

        [JsonProperty(PropertyName = "country")]
        public string Country { get; set; }

        [JsonProperty(PropertyName = "gstin")]
        public string Gstin { get; set; }

        [JsonProperty(PropertyName = "panno")]
        public string Panno { get; set; }

        [JsonProperty(PropertyName = "orderNo")]
        public string OrderNo { get; set; }

        [JsonProperty(PropertyName = "productCode")]
        public string ProductCode { get; set; }

        [JsonProperty(PropertyName = "productSkew")]
        public string ProductSkew { get; set; }

        [JsonProperty(PropertyName = "outletUrl")]
        public string OutletUrl { get; set; }

        [JsonProperty(PropertyName = "internetUrl")]
        public string InternetUrl { get; set; }

        [JsonProperty(PropertyName = "intranetUrl")]
        public string IntranetUrl { get; set; }
    }
}
