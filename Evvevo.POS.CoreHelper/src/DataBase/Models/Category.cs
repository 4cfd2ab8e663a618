/*
 * Maps a product category, with its status, display order, item count and maximum volume quantity,
 * to a SQLite row and a JSON object under matching camelCase names.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLite;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    [JsonObject]
    public class Category:ICategory
    {
        [Column("id")]
        [JsonProperty("id"), PrimaryKey]
        public long Id { get; set; }

        [Column("name")]
        [JsonProperty("name")]
        public string Name { get; set; }

        [Column("status")]
        [JsonProperty("status")]
        public string Status { get; set; }

        [Column("displayOrder")]
        [JsonProperty("displayOrder")]
        public int DisplayOrder { get; set; }

        [Column("syncTS")]
        [JsonProperty("syncTS")]
        public long SyncTS { get; set; }

        [Column("itemCount")]
        [JsonProperty("itemCount")]
        public int ItemCount { get; set; }

        /// <summary>
        /// This is stored in SQLite but skipped by Json.NET. A category parsed from JSON therefore
        /// starts at true, and only local code can change it.
        /// </summary>
        [Column("shouldDisplayCategory")]
        [JsonIgnore]
        public bool ShouldDisplayCategory { get; set; } = true;

        [Column("maximumQuantityInVolume"), JsonProperty("maximumQuantityInVolume")]
        public double MaximumQuantityInVolume { get; set; }
    }
}
