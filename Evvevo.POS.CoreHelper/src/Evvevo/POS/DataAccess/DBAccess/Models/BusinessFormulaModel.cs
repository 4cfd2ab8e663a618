/*
 * JSON-mapped business formula settings: an items string, a maximum discount percentage as a
 * double and a round-off digit count.
 */
using Newtonsoft.Json;

namespace Evvevo.POS.DataAccess.DBAccess.Models
{
    [JsonObject]
    public class BusinessFormulaModel
    {
        [JsonProperty("items")]
        public string Items { get; set; }
        [JsonProperty("maxDiscountPercentage")]
        public double MaxDiscountPercentage { get; set; }
        [JsonProperty("roundOffDigit")]
        public int RoundOffDigit { get; set; }
    }
}
