/*
 * One line of a client audit, carrying product, price and quantity as JSON.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;

namespace Evvevo.POS.CoreHelper.HelperModels
{
    [JsonObject]
    public class AuditDetail : IAuditDetail
    {
        /// <summary>
        /// JsonIgnore takes precedence over JsonProperty, so Id and AuditId are never written or
        /// read as JSON.
        /// </summary>
        [JsonIgnore]
        [JsonProperty("id")]
        public int Id { get; set; }
        [JsonProperty("productId")]
        public long ProductId { get; set; }
        [JsonProperty("price")]
        public double Price { get; set; }
        [JsonProperty("quantity")]
        public double Quantity { get; set; }
        [JsonIgnore]
        [JsonProperty("clientId")]
        public int AuditId { get; set; }
    }
}
