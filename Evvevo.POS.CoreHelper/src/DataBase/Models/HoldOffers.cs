/*
 * Stores one offer id against one product of a hold, as a child row filled through Hold.OfferList.
 * HoldId links it to the hold, and SQLite assigns Id on insert, so 0 means the row is not yet
 * stored.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public class HoldOffers : IHoldOffers
    {
        [Column("holdId"), JsonProperty("holdId"), ForeignKey(typeof(Hold))]
        public string HoldId { get; set; }

        [Column("productId"), JsonProperty("productId")]
        public long ProductId { get; set; }

        [Column("offerId"), JsonProperty("offerId")]
        public int OfferId { get; set; }

        [Column("id"), JsonProperty("id")]
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
    }
}
