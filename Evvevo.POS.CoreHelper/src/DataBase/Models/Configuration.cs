/*
 * Maps one configuration entry to both a SQLite table and a JSON object, using the same key names
 * for each so that one record fills the same properties from either source.
 */
using SQLite;

using Newtonsoft.Json;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    [JsonObject]
    public class Configuration : Evvevo.POS.Core.Domain.Interfaces.IConfiguration
    {
        /// <summary>
        /// Id is a primary key without AutoIncrement, so it must come with the data, and inserting
        /// a second row with the same Id clashes.
        /// </summary>
        [Column("id"), PrimaryKey, JsonProperty("id")]
        public long Id { get; set; }

        [Column("name"), JsonProperty("name")]
        public string Name { get; set; }

        [Column("tagId"), JsonProperty("tagId")]
        public string TagId { get; set; }

        [Column("groupId"), JsonProperty("groupId")]
        public int GroupId { get; set; }

        [Column("groupName"), JsonProperty("groupName")]
        public string GroupName { get; set; }

        [Column("syncTS"), JsonProperty("syncTS")]
        public long SyncTS { get; set; }

        [Column("type"), JsonProperty("type")]
        public string Type { get; set; }

        [Column("configValue"), JsonProperty("configValue")]
        public string ConfigValue { get; set; }

        [Column("lov"), JsonProperty("lov")]
        public string Lov { get; set; }

        /// <summary>
        /// JsonIgnore keeps these two out of JSON, but without Ignore SQLite still stores them as
        /// columns.
        /// </summary>
        [JsonIgnore]
        public string Value { get; set; }

        [JsonIgnore]
        public string UserId { get; set; }
    }
}
