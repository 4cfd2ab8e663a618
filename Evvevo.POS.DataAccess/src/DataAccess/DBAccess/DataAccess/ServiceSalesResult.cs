/*
 * Holds the fields read from the sync endpoint's JSON reply, each mapped by JsonProperty to its
 * same-named key.
 */
namespace Evvevo.POS.DataAccess.DBAccess.DataAccess
{
    using Newtonsoft.Json;

    public class ServiceSalesResult
    {
        [JsonProperty("IN")]
        public string IN { get; set; }

        [JsonProperty("VerificationQRCode")]
        public string VerificationQRCode { get; set; }

        [JsonProperty("Journal")]
        public string Journal { get; set; }
    }
}
