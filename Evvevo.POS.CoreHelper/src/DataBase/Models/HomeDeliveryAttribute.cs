/*
 * Holds a delivery date, time and type as plain strings plus a numeric DeliveryId. The row is
 * stored by sqlite-net under a string primary key and attached to a Hold through the HoldId
 * foreign key.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public class HomeDeliveryAttribute : IHomeDeliveryAttribute
    {
        [Column("id")]
        [PrimaryKey]
        [JsonProperty("id")]
        public string Id { get; set; }
        [Column("deliveryDate")]
        [JsonProperty("deliveryDate")]
        public string DeliveryDate { get; set; }
        [Column("deliveryTime")]
        [JsonProperty("deliveryTime")]
        public string DeliveryTime { get; set; }
        [Column("deliveryType")]
        [JsonProperty("deliveryType")]
        public string DeliveryType { get; set; }
        [Column("deliveryId")]
        [JsonProperty("deliveryId")]
        public int DeliveryId { get; set; }
        /// <summary>
        /// HoldId is marked JsonIgnore, so it is set locally and never read from or written to
        /// JSON.
        /// </summary>
        [Column("holdId")]
        [JsonIgnore]
        [ForeignKey(typeof(Hold))]
        public string HoldId { get; set; }
    }
}
