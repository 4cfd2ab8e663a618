/*
 * Stores a sync timestamp row keyed by Id, which defaults to 0. The JSON key MasterSyncTimeStamp
 * starts with a capital letter, while the column is masterSyncTimeStamp.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLite;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public class DataCleanUpSettings : IDataCleanUpSettings
    {
        [JsonProperty(PropertyName = "id")]
        [PrimaryKey, Column("id")]
        public long Id { get; set; } = 0;

        [JsonProperty(PropertyName = "MasterSyncTimeStamp")]
        [Column("masterSyncTimeStamp")]
        public long MasterSyncTimeStamp { get; set; }
    }
}
