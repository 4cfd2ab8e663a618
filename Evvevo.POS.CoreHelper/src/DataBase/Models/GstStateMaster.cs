/*
 * Holds one state entry keyed by its integer Code, with Name, ShortName and an IsUnionTerritory
 * flag, all mapped under identical names to JSON and the local table.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLite;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public class GstStateMaster : IGstStateMaster
    {
        [JsonProperty(PropertyName = "name")]
        [Column("name")]
        public string Name { get; set; }

        /// <summary>
        /// Code comes from the data and is not generated, so two entries with the same code cannot
        /// both be stored.
        /// </summary>
        [JsonProperty(PropertyName = "code")]
        [PrimaryKey]
        [Column("code")]
        public int Code { get; set; }

        [JsonProperty(PropertyName = "shortName")]
        [Column("shortName")]
        public string ShortName { get; set; }

        [JsonProperty(PropertyName = "isUnionTerritory")]
        [Column("isUnionTerritory")]
        public bool IsUnionTerritory { get; set; }
    }
}
