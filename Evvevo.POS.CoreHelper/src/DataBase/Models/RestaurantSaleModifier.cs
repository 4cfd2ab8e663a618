/*
 * A modifier line of RestaurantSale.Modifiers, stored as its own SQLite-net row and carried inside
 * the sale's JSON. Unlike the other child rows, its auto-increment key is the property Id, mapped
 * to the column id. ClientUID is the foreign key that SQLiteNetExtensions fills from the owning
 * sale. The remaining properties are plain columns, serialized under the same camel-case names.
 */
using Evvevo.POS.Core.Domain.Interfaces.RestaurantSale;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public class RestaurantSaleModifier : IRestaurantSaleModifier
    {
        /// <summary>
        /// Because of JsonIgnore, a modifier read from JSON keeps Id at 0; with AutoIncrement,
        /// SQLite-net assigns the real value when the row is inserted.
        /// </summary>
        [Column("id")]
        [JsonIgnore]
        [PrimaryKey, AutoIncrement]
        public long Id { get; set; }

        /// <summary>
        /// Also JsonIgnore, so the nested JSON never names its sale; the link exists only in the
        /// database.
        /// </summary>
        [ForeignKey(typeof(RestaurantSale))]
        [Column("clientUID")]
        [JsonProperty("clientUID")]
        [JsonIgnore]
        public string ClientUID { get; set; }

        [Column("name")]
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// ItemRowNo and ItemRefId are plain long columns; no foreign key attribute ties them to
        /// another table.
        /// </summary>
        [Column("itemRowNo")]
        [JsonProperty("itemRowNo")]
        public long ItemRowNo { get; set; }

        [Column("itemRefId")]
        [JsonProperty("itemRefId")]
        public long ItemRefId { get; set; }

        [Column("preparationStatus")]
        [JsonProperty("preparationStatus")]
        public string PreparationStatus { get; set; }

        [Column("variantId")]
        [JsonProperty("variantId")]
        public long VariantId { get; set; }

        [Column("configQuantity")]
        [JsonProperty("configQuantity")]
        public double ConfigQuantity { get; set; }

        [Column("groupId")]
        [JsonProperty("groupId")]
        public long GroupId { get; set; }

        [Column("itemId")]
        [JsonProperty("itemId")]
        public long ItemId { get; set; }

        [Column("cost")]
        [JsonProperty("cost")]
        public double Cost { get; set; }

        [Column("price")]
        [JsonProperty("price")]
        public double Price { get; set; }

        [Column("quantity")]
        [JsonProperty("quantity")]
        public double Quantity { get; set; }

        [Column("amount")]
        [JsonProperty("amount")]
        public double Amount { get; set; }

        [Column("originalPrice")]
        [JsonProperty("originalPrice")]
        public double OriginalPrice { get; set; }

        [Column("taxAmount")]
        [JsonProperty("taxAmount")]
        public double TaxAmount { get; set; }

        [Column("billDiscountAmount")]
        [JsonProperty("billDiscountAmount")]
        public double BillDiscountAmount { get; set; }

        [Column("billDiscountPercentage")]
        [JsonProperty("billDiscountPercentage")]
        public double BillDiscountPercentage { get; set; }

        [Column("serviceChargeAmount")]
        [JsonProperty("serviceChargeAmount")]
        public double ServiceChargeAmount { get; set; }

        [Column("cgstAmount")]
        [JsonProperty("cgstAmount")]
        public double CgstAmount { get; set; }

        [Column("sgstAmount")]
        [JsonProperty("sgstAmount")]
        public double SgstAmount { get; set; }

        /// <summary>
        /// IgstAmount and CessAmount are text columns, while CgstAmount and SgstAmount are doubles,
        /// so any total across these parts needs parsing first.
        /// </summary>
        [Column("igstAmount")]
        [JsonProperty("igstAmount")]
        public string IgstAmount { get; set; }

        [Column("cessAmount")]
        [JsonProperty("cessAmount")]
        public string CessAmount { get; set; }

        [Column("freeQuantity")]
        [JsonProperty("freeQuantity")]
        public double FreeQuantity { get; set; }
    }
}
