/*
 * Holds one page title for a print profile, stored by sqlite-net and read from JSON. ProfileCode
 * is declared as a foreign key to AccountsPrintProfileDetail for SQLiteNetExtensions
 * relationships.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public class AccountsPrintPageTitle : IPrintPageTitle
    {
        [Column("id")]
        [PrimaryKey]
        [JsonProperty("id")]
        public long Id { get; set; }
        [Column("profileCode")]
        [ForeignKey(typeof(AccountsPrintProfileDetail))]
        [JsonProperty("profileCode")]
        public long ProfileCode { get; set; }
        /// <summary>
        /// PageNo is stored and serialized as copyNo, not pageNo.
        /// </summary>
        [Column("copyNo")]
        [JsonProperty("copyNo")]
        public int PageNo { get; set; }
        [Column("pageTitle")]
        [JsonProperty("pageTitle")]
        public string PageTitle { get; set; }
        [Column("type")]
        [JsonProperty("type")]
        public string type { get; set; }
    }
}
