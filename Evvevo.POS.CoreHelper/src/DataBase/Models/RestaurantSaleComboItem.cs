/*
 * A child row of RestaurantSale.ComboItems, stored in its own SQLite-net table with an
 * auto-increment key and linked by the ClientUID foreign key; JsonIgnore overrides JsonProperty,
 * so neither key appears in JSON.
 */
using Evvevo.POS.Core.Domain.Interfaces.RestaurantSale;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public class RestaurantSaleComboItem : IRestaurantSaleComboItem
    {
        [Column("primaryKey")]
        [JsonProperty("primaryKey")]
        [PrimaryKey, AutoIncrement]
        [JsonIgnore]
        public long PrimaryKey { get; set; }

        [ForeignKey(typeof(RestaurantSale))]
        [Column("clientUID")]
        [JsonProperty("clientUID")]
        [JsonIgnore]
        public string ClientUID { get; set; }
    }
}
