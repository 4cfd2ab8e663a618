/*
 * Stores a modifier option with its display order, selection bounds, timestamps and a sync stamp,
 * and owns a list of Modifier children that SQLiteNetExtensions saves and loads with it through
 * the cascade setting.
 */
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;
using System;
using System.Collections.Generic;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public class ModifierOption
    {
        [PrimaryKey]
        [JsonProperty("id")]
        [Column("id")]
        public long Id { get; set; }

        [JsonProperty("name")]
        [Column("name")]
        public string Name { get; set; }


        [JsonProperty("chooseMany")]
        [Column("chooseMany")]
        public string ChooseMany { get; set; }

        [JsonProperty("displayOrder")]
        [Column("displayOrder")]
        public int DisplayOrder { get; set; }

        /// <summary>
        /// MinValues and MaxValues are plain ints taken from the payload; nothing in this class
        /// checks that MinValues stays at or below MaxValues.
        /// </summary>
        [JsonProperty("minValues")]
        [Column("minValues")]
        public int MinValues { get; set; }

        [JsonProperty("maxValues")]
        [Column("maxValues")]
        public int MaxValues { get; set; }

        [JsonProperty("status")]
        [Column("status")]
        public string Status { get; set; }

        [JsonProperty("createdAt")]
        [Column("createdAt")]
        public DateTimeOffset CreatedAt { get; set; }
        [JsonProperty("updatedAt")]
        [Column("updatedAt")]
        public DateTimeOffset UpdatedAt { get; set; }

        [JsonProperty("syncTS")]
        [Column("syncTS")]
        public long SyncTS { get; set; }

        [JsonProperty("description")]
        [Column("description")]
        public string Description { get; set; }

        /// <summary>
        /// Initialized to an empty list so a new option can be iterated or added to without a null
        /// check; a JSON null for "modifiers" would still overwrite it with null.
        /// </summary>
        [JsonProperty("modifiers")]
        [Column("modifiers")]
        [OneToMany(CascadeOperations = CascadeOperation.All)]
        public List<Modifier> Modifiers { get; set; } = new List<Modifier>();
    }
}
