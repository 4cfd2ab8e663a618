/*
 * Holds a receipt header that is stored in SQLite and sent as JSON. It owns four child lists:
 * banks, customers, payments and adjusted bills. Each child table points back to this row's Id
 * through its ReceiptId foreign key, so the WithChildren calls of SQLite-net Extensions carry the
 * lists along. Several fields are stored locally but kept out of the JSON.
 */
using System.Collections.Generic;
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    [JsonObject]
    public class Receipts : IReceipts<ReceiptBanks, ReceiptCustomers, ReceiptPayments, ReceiptAdjustmentBill>
    {
        /// <summary>
        /// Assigned by SQLite on insert and excluded from JSON; child rows reference this value,
        /// not the string ReceiptId further down.
        /// </summary>
        [Column("Id"), AutoIncrement, PrimaryKey]
        [JsonProperty("id")]
        [JsonIgnore]
        public long Id { get; set; }

        [Column("companyId")]
        [JsonProperty("companyId")]
        public string CompanyId { get; set; }

        [Column("register")]
        [JsonProperty("register")]
        public string Register { get; set; }

        [Column("remarks")]
        [JsonProperty("remarks")]
        public string Remarks { get; set; }

        /// <summary>
        /// Declared as long, so only whole amounts fit here, unlike the double totals.
        /// </summary>
        [Column("totalDiscount")]
        [JsonProperty("totalDiscount")]
        public long TotalDiscount { get; set; }

        [Column("otherAdjustments")]
        [JsonProperty("otherAdjustments")]
        public long OtherAdjustments { get; set; }

        [Column("salesmanId")]
        [JsonProperty("salesmanId")]
        public string SalesmanId { get; set; }

        [Column("txnDate")]
        [JsonProperty("txnDate")]
        public string TxnDate { get; set; }

        [Column("totalAdjustedAmount")]
        [JsonProperty("totalAdjustedAmount")]
        public double TotalAdjustedAmount { get; set; }

        [Column("billAdjustmentMode")]
        [JsonProperty("billAdjustmentMode")]
        public string BillAdjustmentMode { get; set; }

        [Column("userId")]
        [JsonProperty("userId")]
        public string UserId { get; set; }

        /// <summary>
        /// OneToMany makes SQLite-net Extensions treat each list as a relationship rather than a
        /// column. Cascade All carries inserts, reads and deletes through to the child rows when
        /// the WithChildren methods are used.
        /// </summary>
        [Column("banks"), OneToMany(CascadeOperations = CascadeOperation.All)]
        [JsonProperty("banks")]
        public List<ReceiptBanks> Bank { get; set; }

        [Column("customers"), OneToMany(CascadeOperations = CascadeOperation.All)]
        [JsonProperty("customers")]
        public List<ReceiptCustomers> Customers { get; set; }

        [Column("payments"), OneToMany(CascadeOperations = CascadeOperation.All)]
        [JsonProperty("payments")]
        public List<ReceiptPayments> Payments { get; set; }

        [Column("adjustedBillDetails"), OneToMany(CascadeOperations = CascadeOperation.All)]
        [JsonProperty("adjustedBillDetails")]
        public List<ReceiptAdjustmentBill> AdjustmentBills { get; set; }

        /// <summary>
        /// Neither stored nor serialized; it holds an in-memory value only.
        /// </summary>
        [Ignore]
        [JsonIgnore]
        public object Organization { get; set; }

        /// <summary>
        /// Balance, Date and Name lack Ignore, so they are SQLite columns, yet JsonIgnore keeps
        /// them out of the payload.
        /// </summary>
        [JsonIgnore]
        public double Balance { get; set; }

        [JsonIgnore]
        public string Date { get; set; }

        [JsonIgnore]
        public string Name { get; set; }

        [Column("headerBillTypeName")]
        [JsonIgnore]
        public string HeaderBillTypeName { get; set; }

        [Column("receiptId")]
        [JsonIgnore]
        public string ReceiptId { get; set; }
    }
}
