/*
 * Holds one serial-numbered unit of an item at a location, with up to five serial numbers, a
 * price, and usage and availability flags. It is stored in SQLite and mapped to JSON under the
 * same keys.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    [JsonObject]
    public class SerialNumberDetail : ISerialNumberDetail
    {
        /// <summary>
        /// Taken from the aId value rather than generated, so it must be unique for each row.
        /// </summary>
        [PrimaryKey]
        [Column("aId")]
        [JsonProperty("aId")]
        public long AId { get; set; }

        /// <summary>
        /// Each serial column has its own index, which speeds a lookup on one column at a time.
        /// </summary>
        [Indexed]
        [SQLite.Column("serialNo1")]
        [JsonProperty("serialNo1")]
        public string SerialNo1 { get; set; }

        [Indexed]
        [Column("serialNo2")]
        [JsonProperty("serialNo2")]
        public string SerialNo2 { get; set; }

        [Indexed]
        [Column("serialNo3")]
        [JsonProperty("serialNo3")]
        public string SerialNo3 { get; set; }

        [Indexed]
        [Column("serialNo4")]
        [JsonProperty("serialNo4")]
        public string SerialNo4 { get; set; }

        [Indexed]
        [Column("serialNo5")]
        [JsonProperty("serialNo5")]
        public string SerialNo5 { get; set; }

        [Column("locationId")]
        [JsonProperty("locationId")]
        public long LocationId { get; set; }

        [Column("locationName")]
        [JsonProperty("locationName")]
        public string LocationName { get; set; }

        [Column("price")]
        [JsonProperty("price")]
        public double Price { get; set; }

        [Column("used")]
        [JsonProperty("used")]
        public bool Used { get; set; }

        [ForeignKey(typeof(Product))]
        [Column("itemId")]
        [JsonProperty("itemId")]
        public long ItemId { get; set; }

        /// <summary>
        /// Nullable and null by default, so a missing isAvailable key stays distinct from false.
        /// </summary>
        [Column("isAvailable")]
        [JsonProperty("isAvailable")]
        public bool? IsAvailable { get; set; } = null;

        /// <summary>
        /// Ignore keeps it out of the table, but without JsonIgnore it is still written to JSON.
        /// </summary>
        [Ignore]
        public bool IsChecked { get; set; }
    }
}
