/*
 * Shapes a JSON result for one DoNumber. Status defaults to false, and Error carries a message and
 * a description. Neither class has column or key attributes.
 */
using Newtonsoft.Json;
using SQLite;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public class DoFailure
    {
        [JsonProperty(PropertyName = "doNumber")]
        public string DoNumber { get; set; }

        [JsonProperty(PropertyName = "status")]
        public bool Status { get; set; } = false;

        [JsonProperty(PropertyName = "error")]
        public Error Error { get; set; }
    }

     public class  Error
    {
        [JsonProperty(PropertyName = "message")]
        public string Message { get; set; }

        [JsonProperty(PropertyName = "description")]
        public string Description { get; set; }
    }
}
