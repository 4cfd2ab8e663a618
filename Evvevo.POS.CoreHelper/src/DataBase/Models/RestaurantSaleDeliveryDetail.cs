/*
 * A child row of RestaurantSale.DeliveryDetails, stored in its own SQLite-net table and tied to
 * the sale by the ClientUID foreign key, with an auto-increment PrimaryKey; both keys stay out of
 * JSON because JsonIgnore overrides JsonProperty.
 */
using Evvevo.POS.Core.Domain.Interfaces.RestaurantSale;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public class RestaurantSaleDeliveryDetail : IRestaurantDeliveryDetail
    {
        [ForeignKey(typeof(RestaurantSale))]
        [Column("clientUID")]
        [JsonProperty("clientUID")]
        [JsonIgnore]
        public string ClientUID { get; set; }

        [Column("primaryKey")]
        [JsonProperty("primaryKey")]
        [PrimaryKey, AutoIncrement]
        [JsonIgnore]
        public long PrimaryKey { get; set; }

        /// <summary>
        /// An ordinary column that the relationship does not use; the link to the sale comes only
        /// from ClientUID.
        /// </summary>
        [Column("saleClientUID")]
        [JsonProperty("saleClientUID")]
        public string SaleClientUID { get; set; }

        [Column("kitchenStatus")]
        [JsonProperty("kitchenStatus")]
        public string KitchenStatus { get; set; }

        [Column("userId")]
        [JsonProperty("userId")]
        public string UserId { get; set; }

        [Column("registerId")]
        [JsonProperty("registerId")]
        public long RegisterId { get; set; }
    }
}
