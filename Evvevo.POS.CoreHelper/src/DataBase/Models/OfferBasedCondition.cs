/*
 * Holds one condition row of an offer, read from JSON and stored in its own SQLite table, linked
 * to the parent through OfferId so Offer.Conditions can load and cascade it.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public class OfferBasedCondition : IOfferCondition
    {
        /// <summary>
        /// Foreign key to Offer.OfferId; it must equal the parent's key for the relation to find
        /// this row.
        /// </summary>
        [Column("offerId")]
        [JsonProperty("offerId")]
        [ForeignKey(typeof(Offer))]
        public int OfferId { get; set; }

        [Column("slNo")]
        [JsonProperty("slNo")]
        public int SlNo { get; set; }

        [Column("offerOn")]
        [JsonProperty("offerOn")]
        public string OfferOn { get; set; }

        [Column("offerBasedOn")]
        [JsonProperty("offerBasedOn")]
        public string OfferBasedOn { get; set; }

        [Column("offerStartValue")]
        [JsonProperty("offerStartValue")]
        public double OfferStartValue { get; set; }

        [Column("offerEndValue")]
        [JsonProperty("offerEndValue")]
        public double OfferEndValue { get; set; }

        [Column("offerCondition")]
        [JsonProperty("offerCondition")]
        public string OfferCondition { get; set; }

        [Column("notifyAmount")]
        [JsonProperty("notifyAmount")]
        public double NotifyAmount { get; set; }

        [Column("offerStatisfied")]
        [JsonProperty("offerStatisfied")]
        public string OfferStatisfied { get; set; }

        /// <summary>
        /// Auto-incremented by SQLite: an insert skips this column and writes the new key back, so
        /// an id read from JSON is not kept.
        /// </summary>
        [PrimaryKey, AutoIncrement, Column("id")]
        [JsonProperty("id")]
        public int Id { get; set; }

        /// <summary>
        /// Neither stored nor serialized, so it starts false on every loaded or deserialized
        /// object.
        /// </summary>
        [JsonIgnore, Ignore]
        public bool IsConditioMeet { get; set; }


        [JsonIgnore, Ignore]
        public double AllowSpanCount { get; set; }
    }
}
