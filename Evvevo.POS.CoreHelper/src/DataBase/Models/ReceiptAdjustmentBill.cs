/*
 * Records one bill settled by a receipt: the adjusted and edited amounts, the bill amount, and any
 * shortage, excess or discount. Rows live in a child table of Receipts, linked through ReceiptId.
 * They travel as JSON items of the parent's adjustedBillDetails list.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    [JsonObject]
    public class ReceiptAdjustmentBill : IReceiptAdjustmentBill
    {
        /// <summary>
        /// SQLite assigns this key on insert, and JsonIgnore leaves it out of the JSON body.
        /// </summary>
        [JsonIgnore]
        [Column("Id"), AutoIncrement, PrimaryKey]
        [JsonProperty("Id")]
        public long Id { get; set; }

        [Column("billNo")]
        [JsonProperty("billNo")]
        public long BillNo { get; set; }

        /// <summary>
        /// A cascade save of the parent Receipts row fills this with that row's Id. It is left out
        /// of the JSON, because the nesting inside the parent already ties the two together.
        /// </summary>
        [JsonIgnore]
        [Column("receiptId"), ForeignKey(typeof(Receipts))]
        [JsonProperty("receiptId")]
        public long ReceiptId { get; set; }

        [Column("billReferenceNo")]
        [JsonProperty("billReferenceNo")]
        public string BillReferenceNumber { get; set; }

        [Column("shortage")]
        [JsonProperty("shortage")]
        public double Shortage { get; set; }

        [Column("excess")]
        [JsonProperty("excess")]
        public double Excess { get; set; }

        [Column("discountAmount")]
        [JsonProperty("discountAmount")]
        public double DiscountAmount { get; set; }

        [Column("discountPercentage")]
        [JsonProperty("discountPercentage")]
        public double DiscountPercentage { get; set; }

        [Column("adjustedAmount")]
        [JsonProperty("adjustedAmount")]
        public double AdjustedAmount { get; set; }

        [Column("editedAdjustedAmount")]
        [JsonProperty("editedAdjustedAmount")]
        public double EditedAdjustedAmount { get; set; }

        [Column("billDate")]
        [JsonProperty("billDate")]
        public string BillDate { get; set; }

        [Column("billAmount")]
        [JsonProperty("billAmount")]
        public double BillAmount { get; set; }

        /// <summary>
        /// Has no Ignore attribute, so it is still a SQLite column, but it is never sent in JSON.
        /// </summary>
        [JsonIgnore]
        public double Balance { get; set; }
    }
}
