/*
 * Holds one ingredient line of a sale as a SQLite row, keyed by an auto-increment Id and tied to
 * its Sale by ClientUID. Only the product, ingredient, quantity, batch, location and row fields go
 * into JSON.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public class SaleIngredient : ISaleIngredient
    {
        [JsonIgnore]
        [Column("clientUID"), JsonProperty("clientUID"), ForeignKey(typeof(Sale))]
        public string ClientUID { get; set; }

        [Column("productCode"), JsonProperty("productCode")]
        public long ProductCode { get; set; }

        [Column("ingredientProductCode"), JsonProperty("ingredientProductCode")]
        public int IngredientProductCode { get; set; }

        [Column("description"), JsonProperty("description")]
        public string Description { get; set; }

        [Column("quantity"), JsonProperty("quantity")]
        public double Quantity { get; set; }

        [Column("batchNo"), JsonProperty("batchNo")]
        public int BatchNo { get; set; }

        [Column("locationId"), JsonProperty("locationId")]
        public long LocationId { get; set; }

        [Column("rowNumber"), JsonProperty("rowNumber")]
        public int RowNumber { get; set; }

        /// <summary>
        /// Id and ClientUID are JsonIgnore, so an ingredient built from JSON has Id 0 and a null
        /// ClientUID until they are set.
        /// </summary>
        [JsonIgnore]
        [PrimaryKey, AutoIncrement]
        [Column("id"), JsonProperty("id")]
        public int Id { get; set; }
    }
}
