/*
 * Holds one user menu entry as both a SQLite row and a JSON object. Each property uses the same
 * name for its column and its JSON key, so parsed JSON maps straight onto the table.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLite;


namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    [JsonObject]
    public class AccountsUserMenu: IUserMenu
    {
        [Column("id")]
        [PrimaryKey]
        [JsonProperty("id")]
        public long Id{ get; set; }

        [Column("name")]
        [JsonProperty("name")]
        public string Name{ get; set; }

        [Column("tag")]
        [JsonProperty("tag")]
        public string Tag{ get; set; }

        [Column("value")]
        [JsonProperty("value")]
        public int Value{ get; set; }

        [Column("userId")]
        [JsonProperty("userId")]
        public long UserId{ get; set; }
    }
}
