/*
 * Holds one date range of an offer with an active flag, stored per offer and read from JSON.
 */
using System;
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public class Period : IPeriod
    {
        [Column("isActive")]
        [JsonProperty("isActive")]
        public bool IsActive { get; set; }

        /// <summary>
        /// DateTimeOffset keeps the offset, so JSON values with different offsets still describe
        /// exact instants.
        /// </summary>
        [Column("fromDate")]
        [JsonProperty("fromDate")]
        public DateTimeOffset FromDate { get; set; }

        [Column("toDate")]
        [JsonProperty("toDate")]
        public DateTimeOffset ToDate { get; set; }

        [Column("offerId")]
        [ForeignKey(typeof(Offer))]
        [JsonProperty("offerId")]
        public int OfferId { get; set; }

        [PrimaryKey]
        [AutoIncrement]
        [Column("id")]
        [JsonProperty("id")]
        public int Id { get; set; }
    }
}
