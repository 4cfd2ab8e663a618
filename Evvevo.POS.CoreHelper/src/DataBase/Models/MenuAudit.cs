/*
 * Logs one menu access, with menu, date, user, register, session and remarks, as a SQLite row.
 * Without a JsonObject attribute, Json.NET still serializes every public property that is not
 * ignored.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using SQLite;
using Newtonsoft.Json;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public class MenuAudit : IMenuAudits
    {
        /// <summary>
        /// This is a local key only: JsonIgnore keeps it out of JSON, so a serialized audit carries
        /// no id.
        /// </summary>
        [Column("id")]
        [PrimaryKey, JsonIgnore]
        public int Id { get; set; }

        [Column("menuId"), JsonProperty("menuId")]
        public string MenuId { get; set; }

        [Column("menuName")]
        [JsonProperty("menuName")]
        public string MenuName { get; set; }

        [Column("date"), JsonProperty("date")]
        public string AuditDate{ get; set; }

        [Column("userName"), JsonProperty("userName")]
        public string UserName { get; set; }

        [Column("registerName"), JsonProperty("registerName")]
        public string RegisterName { get; set; }

        [Column("sessionId"), JsonProperty("sessionId")]
        public string SessionId { get; set; }

        [Column("remarks"), JsonProperty("remarks")]
        public string Remarks { get; set; }
    }
}
