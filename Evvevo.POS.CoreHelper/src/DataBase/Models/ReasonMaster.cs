/*
 * Maps a reason entry, with its code, status, description and sync stamp, to a SQLite row and a
 * JSON object under matching camelCase names.
 */
using SQLite;
using System;
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    [JsonObject]
    public class ReasonMaster: IReasonMaster
    {

        /// <summary>
        /// No AutoIncrement is set, so ids come from the source data and are never generated
        /// locally.
        /// </summary>
        [PrimaryKey]
        [Column("id")]
        [JsonProperty("id")]
        public long Id { get; set; }

        [Column("reasonCode")]
        [JsonProperty("reasonCode")]
        public String ReasonCode { get; set; }

        [Column("status")]
        [JsonProperty("status")]
        public String Status { get; set; }

        [Column("description")]
        [JsonProperty("description")]
        public String Description { get; set; }

        [Column("syncTS")]
        [JsonProperty("syncTS")]
        public long SyncTS { get; set; }
    }
}
