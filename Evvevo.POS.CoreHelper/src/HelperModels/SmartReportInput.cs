/*
 * Login payload that serialises a capitalised CustomerID key alongside lowercase username and
 * password keys.
 */
using Newtonsoft.Json;

namespace Evvevo.POS.CoreHelper.HelperModels
{
    public  class SmartReportInput
    {
        [JsonProperty("CustomerID")]
        public string CustomerId { get; set; }
        [JsonProperty("username")]
        public string UserName { get; set; }
        [JsonProperty("password")]
        public string Password { get; set; }
    }
}
