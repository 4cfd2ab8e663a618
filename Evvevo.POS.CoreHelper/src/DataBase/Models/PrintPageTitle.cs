/*
 * Holds one page title of a print profile as a SQLite row and a JSON object, keyed by Id and tied
 * to PrintProfileDetail through ProfileCode.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;
namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public class PrintPageTitle : IPrintPageTitle
    {
        [Column("id")]
        [PrimaryKey]
        [JsonProperty("id")]
        public long Id { get; set; }

        [Column("profileCode")]
        [JsonProperty("profileCode")]
        [ForeignKey(typeof(PrintProfileDetail))]
        public long ProfileCode { get; set; }

        /// <summary>
        /// PageNo reads and writes the copyNo column and JSON key.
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
