/*
 * Holds one issue rule of an offer: a serial number, the base it applies on, the offer type and
 * value, and an optional extra condition with its value. Many rows can share one OfferId.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public class OfferIssue : IOfferIssue
    {
        [Column("offerId")]
        [JsonProperty("offerId")]
        [ForeignKey(typeof(Offer))]
        public int OfferId { get; set; }

        /// <summary>
        /// Supplied by the source, unlike Id, which SQLite assigns on insert.
        /// </summary>
        [Column("slNo")]
        [JsonProperty("slNo")]
        public int SlNo { get; set; }

        [Column("issueOn")]
        [JsonProperty("issueOn")]
        public string IssueOn { get; set; }

        [Column("offerType")]
        [JsonProperty("offerType")]
        public string OfferType { get; set; }

        [Column("offerValue")]
        [JsonProperty("offerValue")]
        public double OfferValue { get; set; }

        /// <summary>
        /// Both stay 0 when the JSON leaves them out, since neither is nullable.
        /// </summary>
        [Column("extraCondition")]
        [JsonProperty("extraCondition")]
        public int ExtraCondition { get; set; }

        [Column("extraConditionValue")]
        [JsonProperty("extraConditionValue")]
        public double ExtraConditionValue { get; set; }

        [PrimaryKey]
        [AutoIncrement]
        [Column("id")]
        [JsonProperty("id")]
        public int Id { get; set; }
    }
}
