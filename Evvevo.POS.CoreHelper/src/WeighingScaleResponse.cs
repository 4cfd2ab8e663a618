/*
 * Request and response shapes for a weighing scale exchanged as JSON. The reading, status, unit
 * and message all arrive as strings, so the weight value is not converted to a number here.
 */
using Newtonsoft.Json;

namespace Evvevo.POS.CoreHelper
{

    public class WeighingScaleRequest
    {
        [JsonProperty("deviceType")]
        public string DeviceType { get; set; }

        [JsonProperty("actionCode")]
        public string ActionCode { get; set; }        
    }

    public class WeighingScaleResponse
    {
        [JsonProperty("value")]
        public string Value { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("unit")]
        public string Unit { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }
    }
}
