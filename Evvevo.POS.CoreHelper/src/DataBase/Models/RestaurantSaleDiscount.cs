/*
 * A child row of RestaurantSale.Discounts, stored in its own SQLite-net table and linked by the
 * ClientUID foreign key; both keys are JsonIgnore, which overrides their JsonProperty.
 */
using Evvevo.POS.Core.Domain.Interfaces.RestaurantSale;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public class RestaurantSaleDiscount : IRestaurantDiscount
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
