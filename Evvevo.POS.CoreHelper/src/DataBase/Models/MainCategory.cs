/*
 * Holds one top-level category with its name and status text, keyed by a supplied Id and mapped to
 * JSON and SQLite with the same names.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLite;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public class MainCategory : IMainCategory
    {
        [Column("id")]
        [PrimaryKey]
        [JsonProperty("id")]
        public int Id { get; set; }

        [Column("name")]
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("status")]
        [Column("status")]
        public string Status { get; set; }
    }
}
