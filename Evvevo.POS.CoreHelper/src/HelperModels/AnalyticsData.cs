/*
 * Top-level analytics payload: purpose, product code and group, and customer id, plus a list of
 * Analytics entries that each carry one SubCategory. A missing analytics array leaves the list
 * null.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Evvevo.POS.CoreHelper.HelperModels
{
    [JsonObject]
    public class AnalyticsData : IAnalyticsData
    {
        [JsonProperty(PropertyName = "purpose")]
        public string Purpose { get; set; }
        [JsonProperty(PropertyName = "productCode")]
        public string ProductCode { get; set; }
        [JsonProperty(PropertyName = "productGroup")]
        public string ProductGroup { get; set; }
        [JsonProperty(PropertyName = "customerId")]
        public string CustomerId { get; set; }
        [JsonProperty(PropertyName = "analytics")]
        public List<Analytics> Analytics { get; set; }
    }
}
