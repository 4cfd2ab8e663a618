using Newtonsoft.Json;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    /// <summary>
    /// The status change of a saved invoice or order (confirm or void) that is sent to the server.
    /// </summary>
    [JsonObject]
    public class ConfirmInvoice
    {
        [JsonProperty("clientUID")]
        public string ClientUID { get; set; }

        [JsonProperty("registerId")]
        public string RegisterId { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("sessionId")]
        public string SessionId { get; set; }

        [JsonProperty("locationId")]
        public string LocationId { get; set; }

        [JsonProperty("reasonForVoid")]
        public string ReasonForVoid { get; set; }
    }
}
