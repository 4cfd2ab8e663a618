/*
 * Links an offer to one customer type code, with one row for each offer and type pair.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public class OfferCustomerType : IOfferCustomerType
    {
        [Column("offerId")]
        [JsonProperty("offerId")]
        [ForeignKey(typeof(Offer))]
        public int OfferId { get; set; }

        /// <summary>
        /// Property name differs from its column and JSON key, customerTypeCode.
        /// </summary>
        [Column("customerTypeCode")]
        [JsonProperty("customerTypeCode")]
        public int CustomerTypeId { get; set; }

        [PrimaryKey]
        [AutoIncrement]
        [Column("id")]
        [JsonProperty("id")]
        public int Id { get; set; }
    }
}
