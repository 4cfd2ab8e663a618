/*
 * Holds a cash drawer request that OpenCashDrawer serializes to JSON with the keys deviceType,
 * actionCode, deviceName and content.
 */
using Newtonsoft.Json;

namespace Evvevo.POS.DataAccess.BusinessAccess
{
    public class CashDrawerRequest
    {
        [JsonProperty("deviceType")]
        public string DeviceType { get; set; }

        [JsonProperty("actionCode")]
        public string ActionCode { get; set; }

        [JsonProperty("deviceName")]
        public string DeviceName { get; set; }

        [JsonProperty("content")]
        public string Content { get; set; }
    }
}
