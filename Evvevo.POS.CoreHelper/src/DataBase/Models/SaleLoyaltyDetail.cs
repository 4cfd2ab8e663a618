/*
 * Stores the loyalty points and amounts used on a Sale in SQLite and JSON, linked by ClientUID.
 * ClientUID and the auto-incremented AutoId are both kept out of JSON.
 */
namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    using Evvevo.POS.Core.Domain.Interfaces;

    using Newtonsoft.Json;

    using SQLite;

    using SQLiteNetExtensions.Attributes;

    public class SaleLoyaltyDetail : ISaleLoyaltyDetail
    {
        [JsonIgnore]
        [Column("clientUID")]
        [JsonProperty("clientUID")]
        [ForeignKey(typeof(Sale))]
        public string ClientUID { get; set; }

        [JsonIgnore]
        [Column("autoId")]
        [JsonProperty("autoId")]
        [PrimaryKey]
        [AutoIncrement]
        public int AutoId { get; set; }

        [Column("billNo")]
        [JsonProperty("billNo")]
        public long BillNo { get; set; }

        [Column("loyaltyCode")]
        [JsonProperty("loyaltyCode")]
        public long LoyaltyCode { get; set; }

        /// <summary>
        /// The property is TotalPoints, but its column and JSON key are the singular "totalPoint".
        /// </summary>
        [Column("totalPoint")]
        [JsonProperty("totalPoint")]
        public double TotalPoints { get; set; }

        /// <summary>
        /// Totals and redeemed values are stored as given; this class does not check redeemed
        /// values against totals.
        /// </summary>
        [Column("redeemedPoints")]
        [JsonProperty("redeemedPoints")]
        public double RedeemedPoints { get; set; }

        [Column("totalAmount")]
        [JsonProperty("totalAmount")]
        public double TotalAmount { get; set; }

        [Column("redeemedAmount")]
        [JsonProperty("redeemedAmount")]
        public double RedeemedAmount { get; set; }
    }
}
