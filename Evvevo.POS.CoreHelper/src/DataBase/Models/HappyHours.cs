/*
 * Holds one time window tied to an offer, stored as a SQLite row and read or written as JSON under
 * the same key names.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public class HappyHours : IHappyHours
    {
        /// <summary>
        /// Stored as free text, so comparing or ordering times depends on the format of whatever
        /// string is written here.
        /// </summary>
        [Column("fromTime")]
        [JsonProperty("fromTime")]
        public string FromTime { get; set; }

        [Column("toTime")]
        [JsonProperty("toTime")]
        public string ToTime { get; set; }

        [Column("offerId")]
        [ForeignKey(typeof(Offer))]
        [JsonProperty("offerId")]
        public int OfferId { get; set; }

        [AutoIncrement]
        [PrimaryKey]
        [Column("id")]
        [JsonProperty("id")]
        public int Id { get; set; }
    }
}
