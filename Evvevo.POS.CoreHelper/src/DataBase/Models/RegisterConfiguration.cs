/*
 * Holds one configuration entry that belongs to a register, in SQLite and JSON. It has the same
 * fields as Configuration, plus RegisterId, but its Id is an int rather than a long.
 */
using SQLite;

using Newtonsoft.Json;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    [JsonObject]
    public class RegisterConfiguration : Evvevo.POS.Core.Domain.Interfaces.IRegisterConfiguration
    {
        [Column("id"), PrimaryKey, JsonProperty("id")]
        public int Id { get; set; }

        [Column("name"), JsonProperty("name")]
        public string Name { get; set; }

        [Column("tagId"), JsonProperty("tagId")]
        public string TagId { get; set; }

        [Column("groupId"), JsonProperty("groupId")]
        public int GroupId { get; set; }

        [Column("groupName"), JsonProperty("groupName")]
        public string GroupName { get; set; }

        /// <summary>
        /// The key here is syncTs, while Configuration uses syncTS. The JSON must match each
        /// class's own spelling.
        /// </summary>
        [Column("syncTs"), JsonProperty("syncTs")]
        public long SyncTS { get; set; }

        [Column("type"), JsonProperty("type")]
        public string Type { get; set; }

        [Column("configValue"), JsonProperty("configValue")]
        public string ConfigValue { get; set; }

        [Column("lov"), JsonProperty("lov")]
        public string Lov { get; set; } 

        /// <summary>
        /// RegisterId has no index or foreign key, so lookups by register scan the whole table.
        /// </summary>
        [Column("registerId"), JsonProperty("registerId")]
        public int RegisterId { get; set; }
    }
}
