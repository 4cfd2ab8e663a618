/*
 * Links an item to an offer as a row in its own table, loaded into Offer.SubConditions; OfferId
 * ties the row to its parent, and SQLite generates Id on insert.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public class SubCondition : ISubCondition
    {
        [Column("itemId")]
        [JsonProperty("itemId")]
        public int ItemId { get; set; }

        [ForeignKey(typeof(Offer))]
        [Column("offerId")]
        [JsonProperty("offerId")]
        public int OfferId { get; set; }

        [Column("slNo")]
        [JsonProperty("slNo")]
        public int SlNo { get; set; }

        [PrimaryKey, AutoIncrement, Column("id")]
        [JsonProperty("id")]
        public int Id { get; set; }
    }
}
