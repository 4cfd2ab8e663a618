/*
 * Maps a named tax formula to a SQLite row and JSON. Its Script and Example are kept as text
 * alongside string timestamps and a sync stamp.
 */
using System;
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLite;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
	[JsonObject]
	public class TaxFormula: ITaxFormula
	{
        /// <summary>
        /// This primary key is supplied by the incoming data, not generated.
        /// </summary>
        [Column("id")]
        [JsonProperty("id"), PrimaryKey]
        public int Id { get; set; }

        [Column("name")]
        [JsonProperty("name")]
        public string Name { get; set; }

        [Column("type")]
        [JsonProperty("type")]
        public string Type { get; set; }

        /// <summary>
        /// Stored as opaque text; nothing in this class parses or runs it.
        /// </summary>
        [Column("script")]
        [JsonProperty("script")]
        public string Script { get; set; }

        [Column("example")]
        [JsonProperty("example")]
        public string Example { get; set; }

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
