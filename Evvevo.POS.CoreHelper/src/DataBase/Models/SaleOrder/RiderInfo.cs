using Newtonsoft.Json;

namespace Evvevo.POS.CoreHelper.DataBase.Models.SaleOrder
{
    /// <summary>
    /// Rider details read from JSON only; there are no SQLite attributes here.
    /// </summary>
    public class RiderInfo
    {
        /// <summary>
        /// true - Available / false - Busy
        /// </summary>
        
        [JsonProperty("status")]
        public string Status { get; set; }

        /// <summary>
        /// Rider Name
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Rider Phone
        /// </summary>
        [JsonProperty("phone")]
        public string Phone { get; set; }
    }
}
