/*
 * Maps a named business formula, whose Script is kept as text, to a SQLite row and a JSON object.
 * Its timestamps stay strings rather than parsed dates.
 */
using System;
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLite;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
	[JsonObject]
	public class BusinessFormula:IBusinessFormula
	{
        [Column("id")]
        [JsonProperty("id"), PrimaryKey]
        public int Id { get; set; }

        [Column("name")]
        [JsonProperty("name")]
        public string Name { get; set; }

        [Column("type")]
        [JsonProperty("type")]
        public string Type { get; set; }

        [Column("script")]
        [JsonProperty("script")]
        public string Script { get; set; }

        /// <summary>
        /// These are kept as raw strings, so any date format that arrives in the JSON is stored
        /// unchanged and never validated here.
        /// </summary>
        [Column("createdAt")]
        [JsonProperty("createdAt")]
        public string CreatedAt { get; set; }

        [Column("updatedAt")]
        [JsonProperty("updatedAt")]
        public string UpdatedAt { get; set; }

        [Column("syncTS")]
        [JsonProperty("syncTS")]
        public long SyncTS { get; set; }
    }
    
}
