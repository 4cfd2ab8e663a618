/*
 * Records a favourite item for one device, location, user and register, with a list position,
 * addon type and sync timestamp, as a SQLite row that also round-trips through JSON.
 */
using Newtonsoft.Json;
using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.Core.Domain.Models;
using SQLite;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public class ItemFavourite : IItemFavourite
    {
        /// <summary>
        /// Id is not AutoIncrement, so every favourite needs its Id set before insert, and a
        /// repeated Id conflicts on a plain Insert.
        /// </summary>
        [Column("id"), PrimaryKey, JsonProperty("id")]
        public int Id { get; set; }

        [Column("deviceId"), JsonProperty("deviceId")]
        public string DeviceId { get; set; }

        [Column("locationId"), JsonProperty("locationId")]
        public long LocationId { get; set; }

        [Column("itemId"), JsonProperty("itemId")]
        public long ItemId { get; set; }

        [Column("userId"), JsonProperty("userId")]
        public long UserId { get; set; }

        [Column("position"), JsonProperty("position")]
        public int Position { get; set; }

        [Column("registerId"), JsonProperty("registerId")]
        public long RegisterId { get; set; }

        [Column("addonType"), JsonProperty("addonType")]
        public int AddonType { get; set; }

        [Column("syncTS"), JsonProperty("syncTS")]
        public long SyncTS { get; set; }

        /// <summary>
        /// JsonIgnore takes effect despite the JsonProperty name, so IsChanged stays local and
        /// reads false after deserialization.
        /// </summary>
        [Column("isChanged"), JsonProperty("isChanged"), JsonIgnore]
        public bool IsChanged { get; set; }
    }
}
