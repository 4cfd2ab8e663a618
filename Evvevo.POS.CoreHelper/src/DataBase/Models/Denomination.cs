/*
 * Describes one counted tender for a session: payment, coupon name, face value and count, linked
 * to a Session row through SessionId. The same object is a SQLite row and a JSON object, and both
 * use the same names.
 */
using Newtonsoft.Json;
using SQLite;
using Evvevo.POS.Core.Domain.Interfaces;
using SQLiteNetExtensions.Attributes;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    [JsonObject]
    public class Denomination : IDenomination
    {
        [Column("paymentId")]
        [JsonProperty("paymentId")]
        public int PaymentId { get; set; }

        [Column("couponName")]
        [JsonProperty("couponName")]
        public string CouponName { get; set; }

        [Column("value")]
        [JsonProperty("value")]
        public double Value { get; set; }

        [Column("count")]
        [JsonProperty("count")]
        public int Count { get; set; }

        [Column("sessionId")]
        [JsonProperty("sessionId")]
        [ForeignKey(typeof(Session))]
        public long SessionId { get; set; }

        /// <summary>
        /// This is a local auto-increment key. JsonIgnore keeps it out of JSON, so only the
        /// database numbers these rows.
        /// </summary>
        [AutoIncrement]
        [Column("id")]
        [PrimaryKey]
        [JsonIgnore]
        [JsonProperty("id")]
        public int Id { get; set; }
    }
}
