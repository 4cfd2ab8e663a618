/*
 * A tax line of RestaurantSale.ItemTaxes, stored in its own SQLite-net table and linked to its
 * sale by ClientUID. The auto-increment PrimaryKey identifies the row, and both keys stay out of
 * JSON because JsonIgnore wins over JsonProperty whatever the attribute order.
 */
using Evvevo.POS.Core.Domain.Interfaces.RestaurantSale;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public class RestaurantSaleItemTax : IRestaurantItemTax
    {
        [ForeignKey(typeof(RestaurantSale))]
        [Column("clientUID")]
        [JsonIgnore]
        [JsonProperty("clientUID")]
        public string ClientUID { get; set; }


        [Column("primaryKey")]
        [JsonProperty("primaryKey")]
        [PrimaryKey, AutoIncrement]
        [JsonIgnore]
        public long PrimaryKey { get; set; }

        /// <summary>
        /// Only a data column, not the key, so the same Id may appear on many stored rows.
        /// </summary>
        [Column("id")]
        [JsonProperty("id")]
        public long Id { get; set; }


        [Column("itemId")]
        [JsonProperty("itemId")]
        public int ItemId { get; set; }

        [Column("rowNo")]
        [JsonProperty("rowNo")]
        public int RowNo { get; set; }

        [Column("amount")]
        [JsonProperty("amount")]
        public double Amount { get; set; }

        [Column("taxType")]
        [JsonProperty("taxType")]
        public string TaxType { get; set; }

        [Column("goodsAmount")]
        [JsonProperty("goodsAmount")]
        public double GoodsAmount { get; set; }

        [Column("percentage")]
        [JsonProperty("percentage")]
        public double Percentage { get; set; }
    }
}
