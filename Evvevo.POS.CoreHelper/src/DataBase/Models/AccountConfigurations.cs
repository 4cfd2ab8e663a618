/*
 * Maps one account configuration entry to both a SQLite row and a JSON object. Every column and
 * JSON key uses the same camelCase name, so a record read from JSON can be stored as it is.
 */
using System;
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLite;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    [JsonObject]
    public class AccountConfigurations : IConfiguration
    {
        /// <summary>
        /// This primary key has no AutoIncrement, so the value comes from the incoming data.
        /// Inserting a second row with the same Id fails unless InsertOrReplace is used.
        /// </summary>
        [Column("id"), PrimaryKey]
        [JsonProperty("id")]
        public long Id { get; set; }

        [Column("name")]
        [JsonProperty("name")]
        public string Name { get; set; }

        [Column("tagId")]
        [JsonProperty("tagId")]
        public string TagId { get; set; }

        [Column("groupId")]
        [JsonProperty("groupId")]
        public int GroupId { get; set; }

        [Column("groupName")]
        [JsonProperty("groupName")]
        public string GroupName { get; set; }

        [Column("syncTS")]
        [JsonProperty("syncTS")]
        public long SyncTS { get; set; }

        [Column("type")]
        [JsonProperty("type")]
        public string Type { get; set; }

        [Column("configValue")]
        [JsonProperty("configValue")]
        public string ConfigValue { get; set; }

        [Column("lov")]
        [JsonProperty("lov")]
        public string Lov { get; set; }

        [Column("value")]
        [JsonProperty("value")]
        public string Value { get; set; }

        [Column("userId")]
        [JsonProperty("userId")]
        public string UserId { get; set; }
    }
}
