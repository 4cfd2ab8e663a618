/*
 * Maps a channel record between JSON and a SQLite row, and each property uses the same name in
 * both.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLite;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    [JsonObject]
    public class Channel : IChannel
    {
        /// <summary>
        /// Not auto-incremented, so the key is whatever the incoming autoId carries.
        /// </summary>
        [PrimaryKey]
        [Column("autoId")]
        [JsonProperty("autoId")]
        public int Id { get; set; }

        [Column("channelName")]
        [JsonProperty("channelName")]
        public string Name { get; set; }

        [Column("channelCode")]
        [JsonProperty("channelCode")]
        public double Code { get; set; }

        [Column("syncTs")]
        [JsonProperty("syncTs")]
        public long SyncTS { get; set; }
    }
}
