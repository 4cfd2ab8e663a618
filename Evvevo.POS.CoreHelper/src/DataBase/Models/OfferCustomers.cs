/*
 * Links one customer code to an offer as a child row in its own table, tied by the OfferId foreign
 * key and loaded into Offer.OfferCustomers from JSON customerConditions.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public class OfferCustomers : IOfferCustomers
    {
        [Column("offerId")]
        [JsonProperty("offerId")]
        [ForeignKey(typeof(Offer))]
        public int OfferId { get; set; }

        [Column("customerCode")]
        [JsonProperty("customerCode")]
        public long CustomerId { get; set; }

        [PrimaryKey, AutoIncrement, Column("id")]
        [JsonProperty("id")]
        public int Id { get; set; }
    }
}
