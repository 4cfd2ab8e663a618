/*
 * Holds a product's name in a local script with its plain name and hex code, keyed by item id.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLite;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    [JsonObject]
    public class UnicodeProduct : IUnicodeProduct
    {

        [Column("itemId")]
        [JsonProperty("itemId")]
        [PrimaryKey]
        public long ItemId { get; set; }

        [Column("itemName")]
        [JsonProperty("itemName")]
        public string ItemName { get; set; }

        /// <summary>
        /// The property is Name, but the column and JSON key are unicodeItemName, the local-script
        /// name, while ItemName keeps the plain one.
        /// </summary>
        [Column("unicodeItemName")]
        [JsonProperty("unicodeItemName")]
        public string Name { get; set; }

        [Column("hexacodeItemCode")]
        [JsonProperty("hexacodeItemCode")]
        public string HexacodeItemCode { get; set; }

        [Column("syncTS")]
        [JsonProperty("syncTS")]
        public long SyncTS { get; set; }

    }
}
