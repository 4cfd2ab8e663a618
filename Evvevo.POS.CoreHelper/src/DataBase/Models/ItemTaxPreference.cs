/*
 * Holds one named tax setting for a product, persisted in SQLite and mapped to JSON with matching
 * key names.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    [JsonObject]
    public class ItemTaxPreference : IItemTaxPreference
    {
        /// <summary>
        /// Not the table key: rows are told apart by AId, so several rows may carry the same Id.
        /// </summary>
        [Column("id")]
        [JsonProperty("id")]
        public long Id { get; set; }

        [Column("specification")]
        [JsonProperty("specification")]
        public string Specification { get; set; }

        [Column("name")]
        [JsonProperty("name")]
        public string Name { get; set; }

        [Column("value")]
        [JsonProperty("value")]
        public long Value { get; set; }

        [PrimaryKey, AutoIncrement]
        [Column("aId")]
        [JsonProperty("aId")]
        public int AId { get; set; }

        /// <summary>
        /// Marks the owning Product for SQLiteNetExtensions relationship operations; one product
        /// can have many tax preference rows.
        /// </summary>
        [ForeignKey(typeof(Product))]
        [Column("itemId")]
        [JsonProperty("itemId")]
        public long ItemId { get; set; }

    }
}
