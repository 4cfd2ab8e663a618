/*
 * A tax line of RestaurantSale.ModifierTaxes, stored in its own SQLite-net table and joined to its
 * sale by the ClientUID foreign key. The auto-increment PrimaryKey identifies the row and, like
 * ClientUID, is left out of JSON because JsonIgnore overrides JsonProperty.
 */
using Evvevo.POS.Core.Domain.Interfaces.RestaurantSale;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public class RestaurantSaleModifierTax : IRestaurantModifierTax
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

        /// <summary>
        /// RowNo, ItemId, GroupId and ModifierId are plain int columns with no foreign key
        /// attribute.
        /// </summary>
        [Column("rowNo")]
        [JsonProperty("rowNo")]
        public int RowNo { get; set; }

        [Column("itemId")]
        [JsonProperty("itemId")]
        public int ItemId { get; set; }

        [Column("groupId")]
        [JsonProperty("groupId")]
        public int GroupId { get; set; }

        [Column("modifierId")]
        [JsonProperty("modifierId")]
        public int ModifierId { get; set; }

        [Column("amount")]
        [JsonProperty("amount")]
        public double Amount { get; set; }

        [Column("taxType")]
        [JsonProperty("taxType")]
        public string TaxType { get; set; }

        [Column("goodsAmount")]
        [JsonProperty("goodsAmount")]
        public double GoodsAmount { get; set; }

        /// <summary>
        /// A data column separate from PrimaryKey, so it is serialized and carries no uniqueness
        /// rule.
        /// </summary>
        [Column("id")]
        [JsonProperty("id")]
        public long Id { get; set; }

        [Column("percentage")]
        [JsonProperty("percentage")]
        public double Percentage { get; set; }
    }
}
