/*
 * Maps an id-and-name pair to SQLite columns and JSON keys, with the payload's id used as primary
 * key.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLite;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public class GenericName : IGenericName
    {
        [Column("id"), PrimaryKey]
        [JsonProperty("id")]
        public int Id { get; set; }

        [Column("name")]
        [JsonProperty("name")]
        public string Name { get; set; }
    }
}
