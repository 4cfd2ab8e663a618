/*
 * Links an offer to a customer and a customer category, one row per link, stored in SQLite and
 * read from JSON.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public class OfferCustomerAttributes : IOfferCustomerAttributes
    {
        [Column("offerId")]
        [JsonProperty("offerId")]
        [ForeignKey(typeof(Offer))]
        public int OfferId { get; set; }

        /// <summary>
        /// Property name differs from its column and JSON key, customerCode.
        /// </summary>
        [Column("customerCode")]
        [JsonProperty("customerCode")]
        public long CustomerId { get; set; }

        [PrimaryKey]
        [AutoIncrement]
        [Column("id")]
        [JsonProperty("id")]
        public int Id { get; set; }

        [Column("categoryId")]
        [JsonProperty("categoryId")]
        public long CategoryId { get; set; }

        [Column("categoryTypeCode")]
        [JsonProperty("categoryTypeCode")]
        public int CategoryTypeCode { get; set; }
    }
}
