/*
 * Stores a product's modifier group, linked to Product through ItemId.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public class ModifierGroup
    {
        [JsonProperty("id")]
        [Column("id")]
        public int Id { get; set; }

        /// <summary>
        /// AutoId, not Id, is the primary key, and it has no AutoIncrement, so its value comes from
        /// the payload's "autoId" and two groups with the same autoId cannot both be stored.
        /// </summary>
        [PrimaryKey]
        [JsonProperty("autoId")]
        [Column("autoId")]
        public int AutoId { get; set; }


        [ForeignKey(typeof(Product))]
        [JsonProperty("itemId")]
        [Column("itemId")]
        public long ItemId { get; set; }

        [JsonProperty("status")]
        [Column("status")]
        public string Status { get; set; }

        [JsonProperty("isDeleted")]
        [Column("isDeleted")]
        public bool IsDeleted { get; set; }
    }
}
