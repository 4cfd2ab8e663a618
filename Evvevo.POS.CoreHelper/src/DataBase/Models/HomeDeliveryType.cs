/*
 * Holds one home delivery type with its status, DeliveryType and RegionalLangDelivType text, as a
 * sqlite-net row with matching JSON keys. Its int Id is a primary key supplied by the data.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLite;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public class HomeDeliveryType : IDeliveryType
    {
        [Column("id")]
        [PrimaryKey]
        [JsonProperty("id")]
        public int Id { get; set; }
        [Column("syncTS")]
        [JsonProperty("syncTS")]
        public long SyncTS { get; set; }
        [Column("status")]
        [JsonProperty("status")]
        public string Status { get; set; }
        [Column("regionalLangDelivType")]
        [JsonProperty("regionalLangDelivType")]
        public string RegionalLangDelivType { get; set; }
        [Column("deliveryType")]
        [JsonProperty("deliveryType")]
        public string DeliveryType { get; set; }
    }
}
