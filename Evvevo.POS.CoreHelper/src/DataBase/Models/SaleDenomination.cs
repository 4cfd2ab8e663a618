/*
 * Stores one denomination entry for a sale's payment as a SQLite row linked to its Sale through
 * ClientUID, holding a PaymentId, a CouponId, a Value and a Count.
 */
using SQLite;
using SQLiteNetExtensions.Attributes;
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    [JsonObject]
    public class SaleDenomination : ISaleDenomination
    {
        /// <summary>
        /// Without a Column attribute, sqlite-net names this column ClientUID rather than
        /// "clientUID" as in the sibling models. SQLite matches column names without regard to
        /// case.
        /// </summary>
        [JsonIgnore]
        [JsonProperty("clientUID")]
        [ForeignKey(typeof(Sale))]
        public string ClientUID { get; set; }

        [Column("paymentId")]
        [JsonProperty("paymentId")]
        public long PaymentId { get; set; }

        [Column("couponId")]
        [JsonProperty("couponId")]
        public int CouponId { get; set; }

        [Column("value")]
        [JsonProperty("value")]
        public double Value { get; set; }

        [Column("count")]
        [JsonProperty("count")]
        public int Count { get; set; }

        /// <summary>
        /// The row key is assigned on insert and kept out of JSON, so a serialized entry carries
        /// only paymentId, couponId, value and count.
        /// </summary>
        [PrimaryKey]
        [JsonIgnore]
        [AutoIncrement]
        [Column("id")]
        [JsonProperty("id")]
        public int Id { get; set; }
    }
}
