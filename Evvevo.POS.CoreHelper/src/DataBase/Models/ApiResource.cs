using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLite;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public class ApiResource : IApiResource
    {
        [JsonProperty("id")]
        [Column("id")]
        [PrimaryKey]
        public int Id { get; set; }

        [Column("resourceName")]
        [JsonProperty("resourceName")]
        public string ResourceName { get; set; }

        /// <summary>
        /// The synced table (its sync meta class name) the resource stands for; the sync clears a
        /// changed table's stamp by this column.
        /// </summary>
        [Column("tableName")]
        [JsonProperty("tableName")]
        public string TableName { get; set; }

        /// <summary>
        /// Carries the order in which resources are synced; this class does not sort by it.
        /// </summary>
        [Column("iPadSyncOrder")]
        [JsonProperty("iPadSyncOrder")]
        public int IPadSyncOrder { get; set; }

        /// <summary>
        /// Nullable, so a resource that has never synced keeps null instead of zero.
        /// </summary>
        [Column("syncTS")]
        [JsonProperty("syncTS")]
        public long? SyncTS { get; set; }
    }
}
