/*
 * Request body for pole display writes, serialized by SendPoleDisplayMessage with the keys
 * deviceType, actionCode and content.
 */
using Newtonsoft.Json;

namespace Evvevo.POS.DataAccess.BusinessAccess
{
    public class PoleDislay
    {
        [JsonProperty("deviceType")]
        public string DeviceType { get; set; }

        [JsonProperty("actionCode")]
        public string ActionCode { get; set; }

        [JsonProperty("content")]
        public string Content { get; set; }
    }
}
