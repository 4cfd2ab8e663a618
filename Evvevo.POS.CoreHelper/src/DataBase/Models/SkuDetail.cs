/*
 * Holds the stock and price row for one SKU of an item at a location. It covers quantities,
 * prices, cost figures, supplier, batch, expiry and ten category codes. Stored columns and JSON
 * keys share names, and a foreign key links the row to Product. The trailing properties hold
 * working values for grouping, margins, tax, selection and picked quantity. Some of them are kept
 * out of both storage and JSON, while the rest skip storage but still serialize.
 */
using System.Linq;
using Evvevo.POS.Core.Domain.Interfaces;
using SQLite;
using Newtonsoft.Json;
using System;
using Evvevo.POS.Core.Domain.Models;
using SQLiteNetExtensions.Attributes;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    [JsonObject]
    public class SkuDetail : ISkuDetail
    {
        /// <summary>
        /// Not AutoIncrement, so the id arrives from JSON, and inserting a duplicate id fails the
        /// primary key constraint.
        /// </summary>
        [PrimaryKey]
        [Column("id")]
        [JsonProperty("id")]
        public long Id { get; set; }

        /// <summary>
        /// Links the row to its Product for relationship loading in SQLite-net Extensions; many SKU
        /// rows can share one item.
        /// </summary>
        [ForeignKey(typeof(Product))]
        [Column("itemId")]
        [JsonProperty("itemId")]
        public long ItemId { get; set; }

        /// <summary>
        /// A numeric key missing from the JSON leaves its property at zero, which cannot be told
        /// apart from a real zero quantity or price.
        /// </summary>
        [Column("stockQuantity")]
        [JsonProperty("stockQuantity")]
        public double StockQuantity { get; set; }

        [Column("stockFreeQuantity")]
        [JsonProperty("stockFreeQuantity")]
        public double StockFreeQuantity { get; set; }

        [Column("locationId")]
        [JsonProperty("locationId")]
        public long LocationId { get; set; }

        [Column("locationName")]
        [JsonProperty("locationName")]
        public string LocationName { get; set; }

        [Column("price")]
        [JsonProperty("price")]
        public double Price { get; set; }

        [Column("mrp")]
        [JsonProperty("mrp")]
        public double Mrp { get; set; }

        [Column("cost")]
        [JsonProperty("cost")]
        public double Cost { get; set; }

        [Column("minSellingPrice")]
        [JsonProperty("minSellingPrice")]
        public double MinSellingPrice { get; set; }

        [Column("skuNo")]
        [JsonProperty("skuNo")]
        public string SkuNo { get; set; }

        /// <summary>
        /// These are three separate default flags; the model does not enforce that only one SKU per
        /// item carries each.
        /// </summary>
        [Column("isDefault")]
        [JsonProperty("isDefault")]
        public bool IsDefault { get; set; }

        [Column("isSupplierLevelDefault")]
        [JsonProperty("isSupplierLevelDefault")]
        public bool IsSupplierLevelDefault { get; set; }

        [Column("isPricePolicyDefault")]
        [JsonProperty("isPricePolicyDefault")]
        public bool IsPricePolicyDefault { get; set; }

        [Column("purchaseId")]
        [JsonProperty("purchaseId")]
        public long PurchaseId { get; set; }

        /// <summary>
        /// Indexed so that barcode lookups avoid scanning the table.
        /// </summary>
        [Indexed]
        [Column("barCode")]
        [JsonProperty("barCode")]
        public string BarCode { get; set; }

        [Column("supplierName")]
        [JsonProperty("supplierName")]
        public string SupplierName { get; set; }

        [Column("manufacturerBatch")]
        [JsonProperty("manufacturerBatch")]
        public string ManufacturerBatch { get; set; }

        [Column("supplierId")]
        [JsonProperty("supplierId")]
        public int SupplierId { get; set; }

        /// <summary>
        /// When a date key is absent from the JSON, the value stays at default(DateTimeOffset).
        /// </summary>
        [Column("expiresAt")]
        [JsonProperty("expiresAt")]
        public DateTimeOffset ExpiresAt { get; set; }

        [Column("costWithoutTax")]
        [JsonProperty("costWithoutTax")]
        public double CostWithoutTax { get; set; }

        [Column("purchaseDate")]
        [JsonProperty("purchaseDate")]
        public DateTimeOffset PurchaseDate { get; set; }

        [Column("IU")]
        [JsonProperty("IU")]
        public int IU { get; set; }

        /// <summary>
        /// Each of the ten category columns has its own index, which helps filters on one category
        /// column at a time.
        /// </summary>
        [Column("category1")]
        [JsonProperty("category1")]
        [Indexed]
        public int Category1 { get; set; }

        [Column("category2")]
        [JsonProperty("category2")]
        [Indexed]
        public int Category2 { get; set; }

        [Column("category3")]
        [JsonProperty("category3")]
        [Indexed]
        public int Category3 { get; set; }

        [Column("category4")]
        [JsonProperty("category4")]
        [Indexed]
        public int Category4 { get; set; }

        [Column("category5")]
        [JsonProperty("category5")]
        [Indexed]
        public int Category5 { get; set; }

        [Column("category6")]
        [JsonProperty("category6")]
        [Indexed]
        public int Category6 { get; set; }

        [Column("category7")]
        [JsonProperty("category7")]
        [Indexed]
        public int Category7 { get; set; }

        [Column("category8")]
        [JsonProperty("category8")]
        [Indexed]
        public int Category8 { get; set; }

        [Column("category9")]
        [JsonProperty("category9")]
        [Indexed]
        public int Category9 { get; set; }

        [Column("category10")]
        [JsonProperty("category10")]
        [Indexed]
        public int Category10 { get; set; }

        [Column("pricePolicy")]
        [JsonProperty("pricePolicy")]
        public PricePolicy PolicyType { get; set; }

        [Column("policyRate")]
        [JsonProperty("policyRate")]
        public double PolicyRate { get; set; }

        /// <summary>
        /// The property name differs from its allowBatchLock column and key, and the value is an
        /// integer, not a bool.
        /// </summary>
        [Column("allowBatchLock")]
        [JsonProperty("allowBatchLock")]
        public int AllowBatchForBilling { get; set; }

        [Column("costRateWithFree")]
        [JsonProperty("costRateWithFree")]
        public double CostRateWithFree { get; set; }

        [Column("netRate")]
        [JsonProperty("netRate")]
        public double NetRate { get; set; }

        [Column("netRateWithFree")]
        [JsonProperty("netRateWithFree")]
        public double NetRateWithFree { get; set; }

        /// <summary>
        /// Starts at 1 and keeps that value when the JSON omits serialVersionUID.
        /// </summary>
        [Column("serialVersionUID")]
        [JsonProperty("serialVersionUID")]
        public long SerialVersionUID { get; set; } = 1;
        /// <summary>
        /// Ignored by both SQLite and JSON; it holds an in-memory grouping of SkuDetail rows under
        /// a string key.
        /// </summary>
        [JsonIgnore]
        [Ignore]
        public IGrouping<string, SkuDetail> GroupedSkuList { get; set; }

        /// <summary>
        /// Margin values are held only in memory; neither is stored or serialized.
        /// </summary>
        [JsonIgnore]
        [Ignore]
        public double ItemMargin { get; set; }

        [JsonIgnore]
        [Ignore]
        public double ItemMarginPercentage { get; set; }

        /// <summary>
        /// TaxAmount, IsChecked and SelectedQty carry Ignore alone, so they are not stored but are
        /// still written when the object is serialized to JSON.
        /// </summary>
        [Ignore]
        public double TaxAmount { get; set; }

        [Ignore]
        public bool IsChecked { get; set; }

        [Ignore]
        public double SelectedQty { get; set; }
    }
}
