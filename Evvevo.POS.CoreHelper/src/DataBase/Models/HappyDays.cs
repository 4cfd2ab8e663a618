/*
 * Holds one day entry tied to an offer, as a SQLite row and as a JSON object whose keys match the
 * column names. OfferId lets many day rows hang off one Offer.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public class HappyDays : IHappyDays
    {
        [Column("day")]
        [JsonProperty("day")]
        public string Day { get; set; }

        [Column("offerId")]
        [ForeignKey(typeof(Offer))]
        [JsonProperty("offerId")]
        public int OfferId { get; set; }

        /// <summary>
        /// With AutoIncrement, SQLite assigns this key on a plain insert and writes it back to the
        /// property.
        /// </summary>
        [PrimaryKey]
        [AutoIncrement]
        [Column("id")]
        [JsonProperty("id")]
        public int Id { get; set; }
    }
}
