/*
 * Describes a named screen layout with width and height ratios and a list of LayoutField rows,
 * stored and synced as JSON.
 */
using System.Collections.Generic;
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public class UiLayout : IUiLayout<LayoutField>
    {
        [Column("id")]
        [PrimaryKey]
        [JsonProperty("id")]
        public int Id { get; set; }

        [Column("name")]
        [JsonProperty("name")]
        public string Name { get; set; }

        [Column("widthRatio")]
        [JsonProperty("widthRatio")]
        public float WidthRatio { get; set; }

        [Column("heightRatio")]
        [JsonProperty("heightRatio")]
        public float HeightRatio { get; set; }

        /// <summary>
        /// Unlike ProductInformation, this list carries JsonProperty, so it travels inside the
        /// JSON, while cascading WithChildren calls save and load its rows.
        /// </summary>
        [Column("layoutFields")]
        [OneToMany(CascadeOperations = CascadeOperation.All)]
        [JsonProperty("layoutFields")]
        public List<LayoutField> LayoutFields { get; set; }

        [Column("syncTS")]
        [JsonProperty("syncTS")]
        public long SyncTS { get; set; }
    }
}
