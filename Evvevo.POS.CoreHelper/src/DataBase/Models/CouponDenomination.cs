/*
 * Stores one denomination of a coupon, in SQLite and in JSON, and belongs to a parent
 * CouponMaster.
 */
using Newtonsoft.Json;

using SQLite;

using SQLiteNetExtensions.Attributes;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    [JsonObject]
    public class CouponDenomination : Evvevo.POS.Core.Domain.Interfaces.ICouponDenomination
    {
        [PrimaryKey, Column("id"), JsonProperty("id")]
        public int Id { get; set; }

        [Column("value"), JsonProperty("value")]
        public double Value { get; set; }

        [Column("description"), JsonProperty("description")]
        public string Description { get; set; }

        [Column("count"), JsonProperty("count")]
        public int Count { get; set; }

        [Column("paymentId"), JsonProperty("paymentId")]
        public int PaymentId { get; set; }

        /// <summary>
        /// Ties this row to its parent CouponMaster. The parent's Denominations list is built by
        /// matching this value against the master's Id.
        /// </summary>
        [ForeignKey(typeof(CouponMaster)), Column("couponId"), JsonProperty("couponId")]
        public int CouponId { get; set; }
    }
}
