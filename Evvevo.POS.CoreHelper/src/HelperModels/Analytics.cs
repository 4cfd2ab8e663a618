/*
 * Binds one analytics entry's category, date text and single SubCategory detail to JSON keys; the
 * date stays an unparsed string.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;

namespace Evvevo.POS.CoreHelper.HelperModels
{
    [JsonObject]
    public class Analytics : IAnalytics<SubCategory>
    {
        [JsonProperty(PropertyName = "category")]
        public string Category { get; set; }

        [JsonProperty(PropertyName = "date")]
        public string PostDate { get; set; }

        [JsonProperty(PropertyName = "subcategory")]
        public SubCategory Subcategory { get; set; }
    }
}
