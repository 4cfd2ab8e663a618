/*
 * Holds one delivery mode with its default delivery charge as a sqlite-net row also read from
 * JSON; the int Id is a primary key taken from the data, not generated on insert.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLite;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public class DeliveryMode : IDeliveryMode
    {
        [Column("id")]
        [PrimaryKey]
        [JsonProperty("id")]
        public int Id { get; set; }
        [Column("deliveryMode")]
        [JsonProperty("deliveryMode")]
        public string DeliveryModeName { get; set; }
        [Column("defaultDeliveryCharge")]
        [JsonProperty("defaultDeliveryCharge")]
        public double DefaultDeliveryCharge { get; set; }
        [Column("syncTS")]
        [JsonProperty("syncTS")]
        public long SyncTS { get; set; }
    }
}
