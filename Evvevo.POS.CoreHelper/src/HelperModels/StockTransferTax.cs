/*
 * One tax row from a stock transfer's "taxes" list, with an id, an amount, a type string and a
 * numeric value.
 */
using Newtonsoft.Json;

namespace Evvevo.POS.CoreHelper.HelperModels
{
    public class StockTransferTax
    {
        [JsonProperty("id")]
        public long Id { get; set; }
        [JsonProperty("amount")]
        public double Amount { get; set; }
        [JsonProperty("type")]
        public string Type { get; set; }
        [JsonProperty("value")]
        public double Value { get; set; }
    }
}
