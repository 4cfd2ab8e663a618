/*
 * Maps a reprint request's print number, counter name and auto-cut flag to camelCase JSON keys;
 * the flag is an int, so JSON carries a number.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;

namespace Evvevo.POS.CoreHelper.HelperModels
{
    [JsonObject(Title = "reprint")]
    public class Reprint : IReprint
    {
        [JsonProperty(PropertyName = "printNo")]
        public string PrintNo { get; set; }

        [JsonProperty(PropertyName = "disableAutocut")]
        public int DisableAutocut { get; set; }
         
        [JsonProperty(PropertyName = "counterName")]
        public string CounterName { get; set; }
    }
}
