/*
 * Holds an id, a name and a numeric code read from JSON and stored as a SQLite row under the same
 * names; the id key is supplied, not generated.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLite;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    [JsonObject]
    public class EyePower : IEyePower
    {
        [PrimaryKey]
        [Column("id")]
        [JsonProperty("id")]
        public int Id { get; set; }

        [Column("name")]
        [JsonProperty("name")]
        public string Name { get; set; }

        [Column("code")]
        [JsonProperty("code")]
        public double Code { get; set; }
    }
}
