/*
 * Maps a bank branch record, with name, branch, short name and BSR code, to a SQLite row and a
 * JSON object under matching camelCase names.
 */
using SQLite;
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    [JsonObject]
    public class Banks: IBanks
    {

        /// <summary>
        /// No AutoIncrement is set, so the id comes from the source data and is never generated
        /// locally.
        /// </summary>
        [PrimaryKey]
        [Column("id")]
        [JsonProperty("id")]
        public long Id { get; set; }

        [Column("name")]
        [JsonProperty("name")]
        public string Name { get; set; }

        [Column("branch")]
        [JsonProperty("branch")]
        public string Branch { get; set; }

        [Column("shortName")]
        [JsonProperty("shortName")]
        public string ShortName { get; set; }

        [Column("bsrCode")]
        [JsonProperty("bsrCode")]
        public string BsrCode { get; set; }
    }
}
