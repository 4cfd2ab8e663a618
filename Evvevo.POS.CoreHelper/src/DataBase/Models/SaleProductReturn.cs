/*
 * Holds one returned sale line as a flat record that two separate attribute sets map at once.
 * sqlite-net attributes decide how the record is stored in the local table, and Newtonsoft.Json
 * attributes decide what goes into and comes out of JSON. The two sets are independent, so a
 * property can be stored but not serialized, serialized but not stored, or both. Check both
 * attributes before relying on a value crossing either boundary. Properties with no Column
 * attribute are stored under their C# name, and those marked Ignore exist only in memory.
 */
using System;
using Evvevo.POS.Core.Domain.Interfaces;
using SQLite;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Formatting = Newtonsoft.Json.Formatting;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    /// <summary>
    /// The Title is used only for JSON schema generation and renames nothing; serialized keys come
    /// from the JsonProperty names below.
    /// </summary>
    [JsonObject(Title = "products")]
    public class SaleProductReturn : ISaleProduct
    {
        /// <summary>
        /// When JsonIgnore sits beside JsonProperty, as here, the property is left out of JSON in
        /// both directions. The given name only takes effect if the JsonIgnore is removed, and the
        /// same holds for every such pair in this class.
        /// </summary>
        [JsonProperty("clientUID")]
        [JsonIgnore]
        public string ClientUID { get; set; }
        [JsonProperty("autoId")]
        [JsonIgnore]
        public int AutoId { get; set; }
        /// <summary>
        /// Stored in the priceWithoutTax column but kept out of JSON, so incoming JSON never fills
        /// it; it must be set in code or loaded from the table.
        /// </summary>
        [JsonProperty("priceWithoutTax")]
        [Column("priceWithoutTax")]
        [JsonIgnore]
        public double PriceWithoutTax { get; set; }
        [JsonProperty("rowNo")]
        public int RowNo { get; set; }
        [JsonProperty("billNo")]
        [JsonIgnore]
        public int BillNo { get; set; }
        [JsonProperty("rowId")]
        public int RowId { get; set; }
        [JsonProperty("id")]
        public long Id { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonIgnore]
        public string BarcodeValue { get; set; }
        [JsonProperty("type")]
        public string Type { get; set; }
        [JsonProperty("preparationStatus")]
        public string PreparationStatus { get; set; }
        [JsonProperty("verticalType")]
        public double VerticalType { get; set; }
        [JsonProperty("supplierId")]
        public int SupplierId { get; set; }
        [JsonProperty("locationId")]
        public long LocationId { get; set; }
        [JsonProperty("warehouseId")]
        [JsonIgnore]
        public long WarehouseId { get; set; }
        [JsonProperty("skuNo")]
        public string SkuNo { get; set; }
        [JsonProperty("price")]
        public double Price { get; set; }
        [JsonProperty("originalPrice")]
        public double OriginalPrice { get; set; }
        [JsonProperty("mrp")]
        public double Mrp { get; set; }
        [JsonProperty("quantity")]
        public double Quantity { get; set; }
        [JsonProperty("meters")]
        [JsonIgnore]
        public double Meters { get; set; }
        [JsonProperty("billRefRowNo")]
        public int BillRefRowNo { get; set; }
        [JsonProperty("amount")]
        public double Amount { get; set; }

        /// <summary>
        /// Kept out of JSON, but still stored in a column named IsGstExempted because it has
        /// neither Column nor Ignore.
        /// </summary>
        [JsonIgnore]
        public bool IsGstExempted { get; set; }
        [JsonProperty("taxAmount")]
        public double TaxAmount { get; set; }
        [JsonProperty("taxId")]
        public long TaxId { get; set; }
        [JsonProperty("itemDiscountPercentage")]
        public double ItemDiscountPercentage { get; set; }
        [JsonProperty("itemDiscountAmount")]
        public double ItemDiscountAmount { get; set; }
        [JsonProperty("billDiscountPercentage")]
        public double BillDiscountPercentage { get; set; }
        [JsonProperty("billDiscountAmount")]
        public double BillDiscountAmount { get; set; }
        [JsonProperty("saleAbatementPercentage")]
        public double SaleAbatementPercentage { get; set; }
        [JsonProperty("gstCalculationBasedOn")]
        public string GstCalculationBasedOn { get; set; }
        /// <summary>
        /// Held as text, not bool, in both JSON and the table, so checks must compare against the
        /// string values the data actually carries.
        /// </summary>
        [JsonProperty("isInclusiveTax")]
        public string IsInclusiveTax { get; set; }
        [JsonProperty("remark")]
        public string Remark { get; set; }
        [JsonProperty("priceLevelId")]
        public long PriceLevelId { get; set; }
        [JsonProperty("pricePickedFrom")]
        public int PricePickedFrom { get; set; }
        [JsonProperty("conversionId")]
        public int ConversionId { get; set; }
        [JsonProperty("conversionName")]
        public string ConversionName { get; set; }
        [JsonProperty("dividend")]
        public double Dividend { get; set; }
        [JsonProperty("divisor")]
        public double Divisor { get; set; }
        [JsonProperty("conversionFactor")]
        [JsonIgnore]
        public double ConversionFactor { get; set; }
        [JsonProperty("conversionVolume")]
        public double ConversionVolume { get; set; }
        [JsonProperty("conversionQuantity")]
        public double ConversionQuantity { get; set; }

        /// <summary>
        /// Both conversion values are stored under their property names but never serialized,
        /// unlike ConversionVolume and ConversionQuantity above, which do travel in JSON.
        /// </summary>
        [JsonIgnore]
        public double ConversionFreeQuantity { get; set; }

        [JsonIgnore]
        public double ConversionRate { get; set; }

        #region Sale IU
        /// <summary>
        /// Every property in this region except FreeQuantity is kept out of JSON. The rest are
        /// still stored, so their values exist only in the local table.
        /// </summary>
        [JsonProperty("IU")]
        [JsonIgnore]
        public int IU { get; set; }
        [JsonProperty("expiryDate")]
        [JsonIgnore]
        public string ExpiryDate { get; set; }
        [JsonProperty("checkStatus")]
        [JsonIgnore]
        public bool CheckStatus { get; set; }

        [JsonProperty("returnFreeQuantity")][JsonIgnore]
        public double ReturnFreeQuantity { get; set; }
        [JsonProperty("freeQuantity")]
        public double FreeQuantity { get; set; }
        [JsonProperty("returnQuantity")][JsonIgnore]
        public double ReturnQuantity { get; set; }
        [JsonProperty("saleReturnStatus")][JsonIgnore]
        public string SaleReturnStatus { get; set; }
        [JsonProperty("allowUnit")][JsonIgnore]
        public string AllowUnit { get; set; }
        [JsonProperty("repCode")][JsonIgnore]
        public long RepCode { get; set; }
        [JsonProperty("repCommision")][JsonIgnore]
        public double RepCommision { get; set; }
        [JsonProperty("isUnicodeMapped")][JsonIgnore]
        public bool IsUnicodeMapped { get; set; }
        [JsonProperty("unicodeName")][JsonIgnore]
        public string UnicodeName { get; set; }
        [JsonProperty("isFree")][JsonIgnore]
        public bool IsFree { get; set; }
        #endregion

        #region Offer
        /// <summary>
        /// OfferItemSlno and AutoIncId are the only members of this region kept out of JSON; the
        /// others are sent under their JsonProperty names.
        /// </summary>
        [JsonProperty("offerCode")] 
        public int OfferCode { get; set; }
        [JsonProperty("offerItemDiscountAmount")]
        public double OfferItemDiscountAmount { get; set; }
        [JsonProperty("offerItemDiscountPercent")]
        public double OfferItemDiscountPercent { get; set; }
        [JsonProperty("offerItemSlno")]
        [JsonIgnore]
        public double OfferItemSlno { get; set; }
        [JsonProperty("offerBillDiscountAmount")]
        public double OfferBillDiscountAmount { get; set; }
        [JsonProperty("offerBillDiscountPercent")]
        public double OfferBillDiscountPercent { get; set; }
        [JsonProperty("autoIncId")]
        [JsonIgnore]
        public int AutoIncId { get; set; }
        #endregion

        /// <summary>
        /// Stored as skuId but kept out of JSON. CategoryId below is neither stored nor serialized,
        /// so it is lost once the object is discarded.
        /// </summary>
        [Column("skuId")]
        [JsonIgnore]
        [JsonProperty("skuId")]
        public long SkuId { get; set; }
        [JsonIgnore]
        [Ignore]
        public long CategoryId { get; set; }
        /// <summary>
        /// From here down to WarrantyMonth, only ExtraCessAmount travels in JSON. The others are
        /// stored under their Column names; ExemptedItemRemark has no Column and its JSON name is
        /// ignored, so it is stored under its property name.
        /// </summary>
        [JsonIgnore]
        [Column("hsnCode")]
        public string HsnCode { get; set; }
        [JsonProperty("extraCessAmount")]
        [Column("extraCessAmount")]
        public double ExtraCessAmount { get; set; }
        /// <summary>
        /// The column is openItemRemark, singular, while the property is OpenItemRemarks; raw SQL
        /// must use the column name.
        /// </summary>
        [JsonIgnore]
        [Column("openItemRemark")]
        public string OpenItemRemarks { get; set; }
        [JsonIgnore]
        [Column("itemDiscountMode")]
        public string ItemDiscountMode { get; set; }
        [JsonIgnore]
        [JsonProperty("exemptedItemRemark")]
        public string ExemptedItemRemark { get; set; }

        [JsonIgnore]
        [Column("warrantyMonth")]
        public long WarrantyMonth { get; set; }

        #region Scheme
        /// <summary>
        /// Every member of this region is both stored and serialized. Two property names differ
        /// from their keys: SchemeOfferItemDiscountAmount and its PerVolume twin use
        /// schemeItemDiscountAmount and schemeItemDiscountAmountPerVolume, and SchemeitemOfferCode
        /// uses schemeOfferCode. SQL and JSON payloads use the keys, not the property names.
        /// </summary>
        [JsonProperty("schemeItemDiscountAmount")]
        [Column("schemeItemDiscountAmount")]
        public double SchemeOfferItemDiscountAmount { get; set; }
        [JsonProperty("schemeItemDiscountAmountPerVolume")]
        [Column("schemeItemDiscountAmountPerVolume")]
        public double SchemeOfferItemDiscountAmountPerVolume { get; set; }
        [JsonProperty("schemeItemDiscountPercent")]
        [Column("schemeItemDiscountPercent")]
        public double SchemeItemDiscountPercent { get; set; }
        [Column("schemeItemOfferType")]
        [JsonProperty("schemeItemOfferType")]
        public string SchemeItemOfferType { get; set; }
        [Column("specialItemOfferType")]
        [JsonProperty("specialItemOfferType")]
        public string SpecialItemOfferType { get; set; }
        [Column("schemeBillDiscountAmount")]
        [JsonProperty("schemeBillDiscountAmount")]
        public double SchemeBillDiscountAmount { get; set; }
        [Column("schemeBillDiscountPercentage")]
        [JsonProperty("schemeBillDiscountPercentage")]
        public double SchemeBillDiscountPercentage { get; set; }
        [Column("schemeOfferCode")]
        [JsonProperty("schemeOfferCode")]
        public int SchemeitemOfferCode { get; set; }
        #endregion
        [JsonProperty("pDiscAmtPerLitre")]
        [Column("pDiscAmtPerLitre")]
        public double ProductDiscountAmountPerLitre { get; set; }
        [JsonProperty("volumePerUnit")]
        [Column("volumePerUnit")]
        public double VolumePerUnit { get; set; }
        [Column("totalWithDiscount")]
        [JsonIgnore]
        public double TotalWithDiscount { get; set; }

        /// <summary>
        /// These tax split fields are stored under their upper-case property names and kept out of
        /// JSON. The Pascal-cased near-duplicates further down (CgstAmount, SgstAmount and so on)
        /// carry Ignore, which keeps them off the table. SQLite compares column names
        /// case-insensitively, so mapping both sets would give duplicate columns such as SGSTAmount
        /// and SgstAmount.
        /// </summary>
        [JsonProperty("sgstAmount")][JsonIgnore]
        public double SGSTAmount { get; set; }
        [JsonProperty("cgstAmount")][JsonIgnore]
        public double CGSTAmount { get; set; }
        [JsonProperty("igstAmount")][JsonIgnore]
        public double IGSTAmount { get; set; }
        [JsonProperty("cessAmount")][JsonIgnore]
        public double CessAmount { get; set; }
        [JsonProperty("sgstPercentage")][JsonIgnore]
        public double SGSTPercentage { get; set; }
        [JsonProperty("cgstPercentage")][JsonIgnore]
        public double CGSTPercentage { get; set; }
        [JsonProperty("igstPercentage")][JsonIgnore]
        public double IGSTPercentage { get; set; }
        [JsonProperty("cessPercentage")][JsonIgnore]
        public double CessPercentage { get; set; }
        [JsonProperty("gstCode")][JsonIgnore]
        public long GstCode { get; set; }
        [Column("flatOfferDiscountAmount")]
        [JsonProperty("flatOfferDiscountAmount")]
        public double FlatOfferDiscountAmount { get; set; }
        [Column("flatOfferDiscountAmountPerVolume")]
        [JsonProperty("flatOfferDiscountAmountPerVolume")]
        public double FlatOfferDiscountAmountPerVolume { get; set; }
        [Column("flatOfferDiscountPercent")]
        [JsonProperty("flatOfferDiscountPercent")]
        public double FlatOfferDiscountPercent { get; set; }
        /// <summary>
        /// Stored as billedQuantity although the property is BilledReturnQuantity.
        /// BilledReturnFreeQuantity is likewise stored as billedFreeQuantity, and neither is
        /// serialized.
        /// </summary>
        [Column("billedQuantity")]
        [JsonProperty("billedQuantity")]
        [JsonIgnore]
        public double BilledReturnQuantity { get; set; }
        [Column("billedFreeQuantity")]
        [JsonIgnore]
        public double BilledReturnFreeQuantity { get; set; }
        [Column("box")]
        [JsonIgnore]
        public string Box { get; set; }
        /// <summary>
        /// The parent and child conversion fields are both stored and serialized; the parent item
        /// id uses the key parentCode rather than its property name.
        /// </summary>
        [Column("parentCode")]
        [JsonProperty("parentCode")]
        public long ParentItemcode { get; set; }
        [Column("parentItemConversion")]
        [JsonProperty("parentItemConversion")]
        public double ParentItemConversion { get; set; }
        [Column("childItemConversion")]
        [JsonProperty("childItemConversion")]
        public double ChildItemConversion { get; set; }

        /// <summary>
        /// The service and packing fields have no Column or Ignore, so they are stored under their
        /// property names and never serialized. ServiceChargeAmount and PackingAmount are int and
        /// hold whole amounts only.
        /// </summary>
        [JsonIgnore]
        public string ServiceTaxApplicable { get; set; }
        [JsonIgnore]
        public string ServiceChargeApplicable { get; set; }
        [JsonIgnore]
        public int ServiceChargeAmount { get; set; }
        [JsonIgnore]
        public int PackingAmount { get; set; }
        /// <summary>
        /// These are neither stored nor serialized, so any value set here is gone after a save and
        /// reload and must be filled again after each load.
        /// </summary>
        [JsonIgnore]
        [Ignore]
        public double CgstAmount { get; set; }
        [JsonIgnore]
        [Ignore]
        public double SgstAmount { get; set; }
        [JsonIgnore]
        [Ignore]
        public double IgstAmount { get; set; }
        [JsonIgnore]
        [Ignore]
        public double CgstPercentage { get; set; }
        [JsonIgnore]
        [Ignore]
        public double SgstPercentage { get; set; }
        [JsonIgnore]
        [Ignore]
        public double IgstPercentage { get; set; }
        [JsonIgnore]
        public int DecimalPlaces { get; set; }
        /// <summary>
        /// Ignore keeps sqlite-net from trying to map this object type as a column. The product is
        /// never stored or serialized, so after any load it stays null until code assigns it.
        /// </summary>
        [JsonIgnore]
        [Ignore]
        public Product Product { get; set; }
        /// <summary>
        /// ItemProfit, ItemProfitPer and DoNumber are memory-only like Product and come back as 0
        /// or null on every load.
        /// </summary>
        [JsonIgnore]
        [Ignore]
        public double ItemProfit { get; set; }
        [JsonIgnore]
        [Ignore]
        public double ItemProfitPer { get; set; }
        [JsonIgnore]
        [Ignore]
        public string DoNumber { get; set; }

    }
}
