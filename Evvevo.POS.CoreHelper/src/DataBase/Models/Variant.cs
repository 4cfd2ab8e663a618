/*
 * Stores one selling variant of a product, with price, cost, stock, tax and discount fields taken
 * from JSON, plus a local SQLite key and two members that are never serialized.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.Core.Helpers;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public class Variant
    {
        /// <summary>
        /// The local key is assigned by SQLite on insert and never serialized, so the server's Id
        /// is kept in its own column and is not forced unique by these attributes.
        /// </summary>
        [PrimaryKey]
        [AutoIncrement]
        [Column("autoId")]
        [JsonIgnore]
        public int AutoId { get; set; }

        [JsonProperty("id")]
        [Column("id")]
        public int Id { get; set; }

        [ForeignKey(typeof(Product))]
        [JsonProperty("itemId")]
        [Column("itemId")]
        public long ItemId { get; set; }

        [JsonProperty("option1")]
        [Column("option1")]
        public string Option1 { get; set; }

        [JsonProperty("sku")]
        [Column("sku")]
        public string Sku { get; set; }

        [JsonProperty("selling")]
        [Column("selling")]
        public double Selling { get; set; }
        /// <summary>
        /// Recomputed from Selling on every read through DoubleHelper, so it follows price changes
        /// and is kept out of JSON.
        /// </summary>
        [JsonIgnore]
        public string SellingWithCurrency { get { return DoubleHelper.RoundedStringWithCurrency(Selling); } }

        /// <summary>
        /// Stored separately from Selling and Cost; nothing in this class keeps the current and
        /// original pairs in step.
        /// </summary>
        [JsonProperty("originalSelling")]
        [Column("originalSelling")]
        public double OriginalSelling { get; set; }

        [JsonProperty("cost")]
        [Column("cost")]
        public double Cost { get; set; }

        [JsonProperty("originalCost")]
        [Column("originalCost")]
        public double OriginalCost { get; set; }

        [JsonProperty("variantStock")]
        [Column("variantStock")]
        public double VariantStock { get; set; }

        [JsonProperty("packingAmount")]
        [Column("packingAmount")]
        public double PackingAmount { get; set; }

        [JsonProperty("taxAmount")]
        [Column("taxAmount")]
        public double TaxAmount { get; set; }

        [JsonProperty("taxId")]
        [Column("taxId")]
        public long TaxId { get; set; }

        [JsonProperty("status")]
        [Column("status")]
        public string Status { get; set; }

        [JsonProperty("discountType")]
        [Column("discountType")]
        public string DiscountType { get; set; }

        [JsonProperty("discountValue")]
        [Column("discountValue")]
        public double DiscountValue { get; set; }

        [JsonProperty("orderTypeId")]
        [Column("orderTypeId")]
        public long OrderTypeId { get; set; }

        [JsonProperty("isDeleted")]
        [Column("isDeleted")]
        public bool IsDeleted { get; set; }

        [JsonProperty("refId")]
        [Column("refId")]
        public string RefId { get; set; }

        /// <summary>
        /// Ignored by both SQLite and JSON, so its value lives only in memory and starts as false
        /// whenever a row is loaded or deserialized.
        /// </summary>
        [Ignore]
        [JsonIgnore]
        public bool CheckStatus { get; set; }
    }
}
