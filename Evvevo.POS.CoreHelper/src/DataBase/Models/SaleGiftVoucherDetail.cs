/*
 * Stores a gift voucher applied to a Sale in SQLite, linked by ClientUID; only the serial and
 * value fields reach JSON.
 */
namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    using Evvevo.POS.Core.Domain.Interfaces;

    using Newtonsoft.Json;

    using SQLite;

    using SQLiteNetExtensions.Attributes;

    public class SaleGiftVoucherDetail : ISaleGiftVoucherDetail
    {
        [Column("clientUID")]
        [JsonIgnore]
        [JsonProperty("clientUID")]
        [ForeignKey(typeof(Sale))]
        public string ClientUID { get; set; }

        /// <summary>
        /// This is a primary key without AutoIncrement, so the caller must assign a distinct value
        /// before insert; a repeated value violates the key constraint.
        /// </summary>
        [Column("autoId")]
        [JsonIgnore]
        [JsonProperty("autoId")]
        [PrimaryKey]
        public long AutoId { get; set; }

        [Column("giftVoucherId")]
        [JsonIgnore]
        [JsonProperty("giftVoucherId")]
        public long GiftVoucherId { get; set; }

        [Column("serialAid")]
        [JsonProperty("serialAid")]
        public long SerialAid { get; set; }

        [Column("serialNo")]
        [JsonProperty("serialNo")]
        public string SerialNo { get; set; }

        [Column("value")]
        [JsonProperty("value")]
        public double Value { get; set; }

        /// <summary>
        /// Ignore and JsonIgnore mean VoucherType and ValueWithCurrency exist only in memory and
        /// are neither stored nor serialized.
        /// </summary>
        [Ignore]
        [JsonIgnore]
        public string VoucherType { get; set; }

        [Ignore]
        [JsonIgnore]
        public string ValueWithCurrency { get; set; }
    }
}
