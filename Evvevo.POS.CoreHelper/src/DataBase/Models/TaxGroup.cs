/*
 * Stores one member of a tax group as a SQLite row and a JSON object, linked back to a Tax through
 * a foreign key.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;
namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    [JsonObject]
    public class TaxGroup : ITaxBase
    {
        /// <summary>
        /// Id is written to the column groupId and is the foreign key to Tax. GroupPk below is
        /// written to the column id. Renaming either property must keep this pairing of columns.
        /// </summary>
        [Column("groupId")]
        [JsonProperty("groupId"), ForeignKey(typeof(Tax))]
        public long Id { get; set; }

        [Column("name")]
        [JsonProperty("name")]
        public string Name { get; set; }

        [Column("value")]
        [JsonProperty("value")]
        public double Value { get; set; }

        [Column("type")]
        [JsonProperty("type")]
        public string Type { get; set; }

        [Column("autoId"), PrimaryKey, AutoIncrement]
        [JsonIgnore] // Not required to make call to back end
        [JsonProperty("autoId")]
        public int AutoId { get; set; }

        [Column("taxAlias")]
        [JsonProperty("taxAlias")]
        public string TaxAlias { get; set; }

        [Column("id")]
        [JsonProperty("id")]
        public long GroupPk { get; set; }
    }
}
