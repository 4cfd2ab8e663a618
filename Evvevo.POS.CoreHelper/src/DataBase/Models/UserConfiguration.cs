/*
 * Keeps one configuration setting for a user as a SQLite row and a JSON object. Its tag, group
 * name, type, value and Lov are strings, alongside a password-required flag and a sync timestamp.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLite;
using System;
namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    [JsonObject]
    public class UserConfiguration : IUserConfiguration
    {
        /// <summary>
        /// This primary key has no AutoIncrement, so ids come with the data, and inserting a
        /// duplicate id fails on the key constraint.
        /// </summary>
        [Column("id")]
        [PrimaryKey]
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
        public Int32 GroupId { get; set; }

        [Column("groupName")]
        [JsonProperty("groupName")]
        public string GroupName { get; set; }

        [Column("syncTS")]
        [JsonProperty("syncTS")]
        public long SyncTS { get; set; }

        [Column("type")]
        [JsonProperty("type")]
        public string Type { get; set; }

        /// <summary>
        /// ConfigValue is stored as text whatever Type holds; this class does no conversion.
        /// </summary>
        [Column("configValue")]
        [JsonProperty("configValue")]
        public string ConfigValue { get; set; }

        [Column("lov")]
        [JsonProperty("lov")]
        public string Lov { get; set; }

        [Column("userId")]
        [JsonProperty("userId")]
        public long UserId { get; set; }

        [Column("passwordRequired")]
        [JsonProperty("passwordRequired")]
        public bool PasswordRequired { get; set; }
    }
}
