/*
 * Records one menu item for a user as a SQLite row and a JSON object, with a tag and an integer
 * value.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLite;
namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    [JsonObject]
    public class UserMenu : IUserMenu
    {
        /// <summary>
        /// This primary key is not auto-incremented, so the id comes with the data.
        /// </summary>
        [Column("id")]
        [PrimaryKey]
        [JsonProperty("id")]
        public long Id { get; set; }

        [Column("name")]
        [JsonProperty("name")]
        public string Name { get; set; }

        [Column("tag")]
        [JsonProperty("tag")]
        public string Tag { get; set; }

        [Column("value")]
        [JsonProperty("value")]
        public int Value { get; set; }

        [Column("userId")]
        [JsonProperty("userId")]
        public long UserId { get; set; }
    }
}
