/*
 * A recipe line for a product, stored as a SQLite row and exchanged as JSON; each stored field
 * uses the same name in both, and only IsChecked is left out of both.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    [JsonObject]
    public class Ingredient : IIngredient
    {
        [Column("id"), PrimaryKey]
        [JsonProperty("id")]
        public string Id { get; set; }

        /// <summary>
        /// Links this row to its owning Product for SQLiteNetExtensions relationship loading.
        /// </summary>
        [Column("productCode")]
        [JsonProperty("productCode")]
        [ForeignKey(typeof(Product))]
        public long ProductCode { get; set; }

        [Column("ingredientProductCode")]
        [JsonProperty("ingredientProductCode")]
        public int IngredientProductCode { get; set; }

        [Column("description")]
        [JsonProperty("description")]
        public string Description { get; set; }

        [Column("quantity")]
        [JsonProperty("quantity")]
        public double Quantity { get; set; }

        [Column("batchNo")]
        [JsonProperty("batchNo")]
        public int BatchNo { get; set; }

        [Column("availableStock")]
        [JsonProperty("availableStock")]
        public double AvailableStock { get; set; }

        [Column("locationId")]
        [JsonProperty("locationId")]
        public long LocationId { get; set; }

        /// <summary>
        /// Kept only in memory: it is neither stored nor serialized, so it reads false after
        /// loading or deserializing.
        /// </summary>
        [Ignore, JsonIgnore]
        public bool IsChecked { get; set; }
    }
}
