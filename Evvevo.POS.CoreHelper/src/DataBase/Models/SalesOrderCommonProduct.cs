/*
 * Describes one line of a sales order as a flat record used by two stores at once. SQLite-net
 * saves it as a table row, taking column names from the Column attributes, and Newtonsoft.Json
 * reads and writes it, taking keys from the JsonProperty attributes. Each property has its own mix
 * of the two attributes, so a value may go to both stores, only to the local table, or to neither.
 * A few read-only properties near the end build display text from stored values each time they are
 * read. The class holds no calculations and checks no ranges or relations between its amounts.
 */
using Evvevo.POS.Core.Helpers;
using Newtonsoft.Json;
using SQLite;
using System;
using System.Collections.Generic;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    /// <summary>
    /// No constructor or initial values are declared, so numbers start at zero, bools at false, and
    /// strings, lists and the Product reference at null until a setter, SQLite-net or the JSON
    /// deserializer fills them.
    /// </summary>
    public class SalesOrderCommonProduct 
    {
        [Column("rowNo"), JsonProperty("rowNo")]
        public int RowNo { get; set; }

        /// <summary>
        /// Int64 and long are the same C# type, so the mixed spellings across this class make no
        /// difference to storage. SQLite-net keeps these values as SQLite integers.
        /// </summary>
        [Column("id"), JsonProperty("id")]
        public Int64 Id { get; set; }

        [Column("name"), JsonProperty("name")]
        public string Name { get; set; }

        [Column("type"), JsonProperty("type")]
        public string Type { get; set; }

        [Column("preparationStatus"), JsonProperty("preparationStatus")]
        public string PreparationStatus { get; set; }

        [Column("skuNo"), JsonProperty("skuNo")]
        public string SkuNo { get; set; }
        
        [Column("price"), JsonProperty("price")]
        public double Price { get; set; }

        [Column("quantity"), JsonProperty("quantity")]
        public double Quantity { get; set; }

        [Column("amount"), JsonProperty("amount")]
        public double Amount { get; set; }

        /// <summary>
        /// Double and double are the same type. The lower-case and upper-case spellings here change
        /// nothing in the table or the JSON.
        /// </summary>
        [Column("taxAmount"), JsonProperty("taxAmount")]
        public Double TaxAmount { get; set; }
        
        /// <summary>
        /// This flag is held as text rather than bool. Its values are whatever the source writes,
        /// and nothing in this class parses or checks them.
        /// </summary>
        [Column("isInclusiveTax"), JsonProperty("isInclusiveTax")]
        public string IsInclusiveTax { get; set; }

        [Column("gstCalculationBasedOn"), JsonProperty("gstCalculationBasedOn")]
        public string GstCalculationBasedOn { get; set; }

        [Column("locationId"), JsonProperty("locationId")]
        public long LocationId { get; set; }

        [Column("mrp"), JsonProperty("mrp")]
        public double Mrp { get; set; }

        [Column("remark"), JsonProperty("remark")]
        public string Remark { get; set; }

        [Column("taxId"), JsonProperty("taxId")]
        public long TaxId { get; set; }

        [Column("originalPrice"), JsonProperty("originalPrice")]
        public double OriginalPrice { get; set; }

        [Column("priceLevelId"), JsonProperty("priceLevelId")]
        public Int64 PriceLevelId { get; set; }

        [Column("pricePickedFrom"), JsonProperty("pricePickedFrom")]
        public int PricePickedFrom { get; set; }
        
        [Column("conversionId"), JsonProperty("conversionId")]
        public int ConversionId { get; set; }

        [Column("itemDiscountPercentage"), JsonProperty("itemDiscountPercentage")]
        public double ItemDiscountPercentage { get; set; }

        [Column("itemDiscountAmount"), JsonProperty("itemDiscountAmount")]
        public double ItemDiscountAmount { get; set; }

        [Column("conversionName"), JsonProperty("conversionName")]
        public string ConversionName { get; set; }

        [Column("dividend"), JsonProperty("dividend")]
        public double Dividend { get; set; }

        [Column("divisor"), JsonProperty("divisor")]
        public double Divisor { get; set; }

        [Column("conversionVolume"), JsonProperty("conversionVolume")]
        public double ConversionVolume { get; set; }

        [Column("exemptedItemRemark"), JsonProperty("exemptedItemRemark")]
        public string ExemptedItemRemark { get; set; }

        [Column("conversionQuantity"), JsonProperty("conversionQuantity")]
        public double ConversionQuantity { get; set; }

        [Column("billDiscountPercentage"), JsonProperty("billDiscountPercentage")]
        public double BillDiscountPercentage { get; set; }

        [Column("billDiscountAmount"), JsonProperty("billDiscountAmount")]
        public double BillDiscountAmount { get; set; }

        /// <summary>
        /// SQLite-net stores a bool as an integer 0 or 1. In JSON it is written as true or false.
        /// </summary>
        [Column("isFree"), JsonProperty("isFree")]
        public bool IsFree { get; set; }

        [Column("meters"), JsonProperty("meters")]
        public Double Meters { get; set; }

        [Column("orderItemId"), JsonProperty("orderItemId")]
        public Int64 OrderItemId { get; set; }

        [Column("meterDetails"), JsonProperty("meterDetails")]
        public string MeterDetails { get; set; }

        /// <summary>
        /// Ignore stops SQLite-net from creating a column for this property, and JsonIgnore keeps
        /// it out of serialized JSON. The value lives only on the in-memory object and is back at
        /// its default after a reload from either store.
        /// </summary>
        [Ignore, JsonProperty("isUnicodeMapped"),JsonIgnore]
        public bool IsUnicodeMapped { get; set; }

        [Ignore, JsonProperty("unicodeName"), JsonIgnore]
        public string UnicodeName { get; set; }

        /// <summary>
        /// This property is saved in the rack column but left out of JSON in both directions. After
        /// a JSON round trip it is null, even when the local row holds a value.
        /// </summary>
        [Column("rack"), JsonIgnore]
        public string Rack { get; set; }

        [Column("shelf"), JsonIgnore]
        public string Shelf { get; set; }

        [Column("barCodeVal"), JsonIgnore]
        public string BarcodeValue { get; set; }

        /// <summary>
        /// Without Column or Ignore, SQLite-net still maps this settable public property, naming
        /// the column after the property itself: AllowUnit. JsonIgnore keeps it out of JSON.
        /// </summary>
        [JsonIgnore, JsonProperty("allowUnit")]
        public string AllowUnit { get; set; }

        /// <summary>
        /// The property name is plural, but the column is openItemRemark. JsonIgnore keeps it out
        /// of serialized JSON, so only the local table carries it.
        /// </summary>
        [Column("openItemRemark"), JsonIgnore,JsonProperty("openItemRemark")]
        public string OpenItemRemarks { get; set; }

        [Column("expiryDate"), JsonIgnore, JsonProperty("expiryDate")]
        public string ExpiryDate { get; set; }

        [Column("categoryId"), JsonIgnore]
        public Int64 CategoryId { get; set; }

        [Column("hsnCode"), JsonIgnore]
        public string HsnCode { get; set; }

        [Column("categoryName"), JsonIgnore]
        public string CategoryName { get; set; }

        [Column("conversionFactor"), JsonIgnore, JsonProperty("conversionFactor")]
        public double ConversionFactor { get; set; }

        [Column("conversionRate"), JsonIgnore]
        public double ConversionRate { get; set; }

        [Column("warrantyMonth"), JsonIgnore]
        public Int64 WarrantyMonth { get; set; }

        /// <summary>
        /// BillNo is marked Ignore and JsonIgnore, so neither store keeps it. It holds a value only
        /// while this object stays in memory.
        /// </summary>
        [Ignore, JsonIgnore, JsonProperty("billNo")]
        public int BillNo { get; set; }

        [Column("warehouseId"), JsonIgnore, JsonProperty("warehouseId")]
        public long WarehouseId { get; set; }

        [Column("priceWithoutTax"), JsonIgnore, JsonProperty("priceWithoutTax")]
        public double PriceWithoutTax { get; set; }

        [Column("repCode"), JsonIgnore, JsonProperty("repCode")]
        public Int64 RepCode { get; set; }

        [Column("repCommision"), JsonIgnore, JsonProperty("repCommision")]
        public double RepCommision { get; set; }

        /// <summary>
        /// ItemTaxAmount sits next to the TaxAmount declared earlier. This class does not relate
        /// the two or keep them in step.
        /// </summary>
        [Column("itemTaxAmount"), JsonProperty("itemTaxAmount")]
        public Double ItemTaxAmount { get; set; }

        [Column("offerCode"), JsonProperty("offerCode")]
        public int OfferCode { get; set; }

        /// <summary>
        /// From here on several property names differ from their keys. For example,
        /// OfferItemDiscountAmount is stored as itemOfferAmount. Raw SQL and JSON producers must
        /// use the key, not the property name.
        /// </summary>
        [Column("itemOfferAmount"), JsonProperty("itemOfferAmount")]
        public double OfferItemDiscountAmount { get; set; }

        [Column("itemOfferPercent"), JsonProperty("itemOfferPercent")]
        public double OfferItemDiscountPercent { get; set; }

        /// <summary>
        /// OfferItemSlno is declared as double even though it is named like a serial number. The
        /// value 3 is stored and sent as 3.0.
        /// </summary>
        [Column("itemOfferSlno"), JsonProperty("itemOfferSlno")]
        public double OfferItemSlno { get; set; }

        [Column("billOfferAmount"), JsonProperty("billOfferAmount")]
        public double OfferBillDiscountAmount { get; set; }

        [Column("billOfferPercent"), JsonProperty("billOfferPercent")]
        public double OfferBillDiscountPercent { get; set; }

        [Column("itemSchemeOfferAmount"), JsonProperty("itemSchemeOfferAmount")]
        public double ItemSchemeOfferAmount { get; set; }

        [Column("itemSchemeOfferPercent"), JsonProperty("itemSchemeOfferPercent")]
        public double ItemSchemeOfferPercent { get; set; }

        [Column("schemeofferCode"), JsonProperty("schemeofferCode")]
        public int SchemeofferCode { get; set; }

        [Column("billSchemeOfferAmount"), JsonProperty("billSchemeOfferAmount")]
        public double BillSchemeOfferAmount { get; set; }

        [Column("billSchemeOfferPercent"), JsonProperty("billSchemeOfferPercent")]
        public double BillSchemeOfferPercent { get; set; }

        [Column("itemSchemeOfferAmountPerVolume"), JsonProperty("itemSchemeOfferAmountPerVolume")]
        public double ItemSchemeOfferAmountPerVolume { get; set; }

        [Column("itemSpecialOfferAmountPerVolume"), JsonProperty("itemSpecialOfferAmountPerVolume")]
        public double ItemSpecialOfferAmountPerVolume { get; set; }

        /// <summary>
        /// SchemeItemOfferType and SpecialItemOfferType swap word order against their keys
        /// itemSchemeOfferType and itemSpecialOfferType.
        /// </summary>
        [Column("itemSchemeOfferType"), JsonProperty("itemSchemeOfferType")]
        public string SchemeItemOfferType { get; set; }

        [Column("itemSpecialOfferType"), JsonProperty("itemSpecialOfferType")]
        public string SpecialItemOfferType { get; set; }

        [Column("volumePerUnit"), JsonProperty("volumePerUnit")]
        public double VolumePerUnit { get; set; }

        /// <summary>
        /// BilledQuantity is saved to the local table but left out of JSON, so a deserialized line
        /// reads 0 here.
        /// </summary>
        [Column("billedQuantity"), JsonProperty("billedQuantity"), JsonIgnore]
        public Double BilledQuantity { get; set; }

        /// <summary>
        /// This object reference is kept out of both stores. A line loaded from SQLite or JSON has
        /// it null until code sets it.
        /// </summary>
        [Ignore, JsonIgnore]
        public Product Product { get; set; }

        [Column("flatOfferDiscountAmountPerVolume"), JsonProperty("flatOfferDiscountAmountPerVolume")]
        public double FlatOfferDiscountAmountPerVolume { get; set; }

        [Column("flatOfferDiscountPercent"), JsonProperty("flatOfferDiscountPercent")]
        public double FlatOfferItemDiscountPercentage { get; set; }

        [Column("flatOfferDiscountAmount"), JsonProperty("flatOfferDiscountAmount")]
        public double FlatOfferItemDiscountAmount { get; set; }

        [Column("box"), JsonIgnore]
        public string Box { get; set; }

        /// <summary>
        /// ParentItemcode is stored under the shorter key parentCode.
        /// </summary>
        [Column("parentCode"), JsonProperty("parentCode")]
        public long ParentItemcode { get; set; }

        [Column("parentItemConversion"), JsonProperty("parentItemConversion")]
        public double ParentItemConversion { get; set; }

        [Column("childItemConversion"), JsonProperty("childItemConversion")]
        public double ChildItemConversion { get; set; }

        [Column("orderNo"), JsonProperty("orderNo")]
        public int OrderNo { get; set; }

        /// <summary>
        /// PackingAmount and TotalInclusiveTax, like SyncTS, BatchDetails and VerticalType below,
        /// are written only to the local table. JSON from outside never sets them.
        /// </summary>
        [Column("packingAmount"), JsonProperty("packingAmount"), JsonIgnore]
        public double PackingAmount { get; set; }

        [Column("totalInclusiveTax"), JsonProperty("totalInclusiveTax"), JsonIgnore]
        public double TotalInclusiveTax { get; set; }

        [Column("variantId"),JsonProperty("variantId")]
        public int VariantId { get; set; }

        [Column("variantName"),JsonProperty("variantName")]
        public string VariantName { get; set; }

        /// <summary>
        /// SyncTS is a long kept only in the local row. This class does not set or compare it.
        /// </summary>
        [Column("syncTS"),JsonProperty("syncTS"), JsonIgnore]
        public long SyncTS { get; set; }

        /// <summary>
        /// BatchDetails is a string stored only locally. This class does not parse its content.
        /// </summary>
        [Column("batchDetails"),JsonProperty("batchDetails"),JsonIgnore]
        public string BatchDetails { get; set; }

        /// <summary>
        /// The split GST parts are kept alongside the other tax fields. This class does not
        /// recompute them from the matching percentages below.
        /// </summary>
        [Column("sgstAmount"),JsonProperty("sgstAmount")]
        public double SgstAmount { get; set; }

        [Column("cgstAmount"),JsonProperty("cgstAmount")]
        public double CgstAmount { get; set; }
        
        [Column("igstAmount"),JsonProperty("igstAmount")]
        public double IgstAmount { get; set; }

        [Column("cessAmount"),JsonProperty("cessAmount")]
        public double CessAmount { get; set; }

        [Column("sgstPercentage"),JsonProperty("sgstPercentage")]
        public double SgstPercentage { get; set; }

        [Column("cgstPercentage"), JsonProperty("cgstPercentage")]
        public double CgstPercentage { get; set; }

        [Column("igstPercentage"), JsonProperty("igstPercentage")]
        public double IgstPercentage { get; set; }

        [Column("cessPercentage"), JsonProperty("cessPercentage")]
        public double CessPercentage { get; set; }

        [Column("abatementAmount"), JsonProperty("abatementAmount")]
        public double AbatementAmount { get; set; }

        [Column("gstCode"),JsonProperty("gstCode")]
        public long GstCode { get; set; }

        [Column("verticalType"),JsonProperty("verticalType"), JsonIgnore]
        public int VerticalType { get; set; }

        [Column("itemTaxPercentage"), JsonProperty("itemTaxPercentage")]
        public double ItemTaxPercentage { get; set; }

        [Column("itemGross"), JsonProperty("itemGross")]
        public double ItemGross { get; set; }

        [Column("offlineRegisterName"), JsonProperty("offlineRegisterName")]
        public string OfflineRegisterName { get; set; }

        [Column("saleAbatementPercentage"), JsonProperty("saleAbatementPercentage")]
        public double SaleAbatementPercentage { get; set; }

        [Column("skuId"), JsonProperty("skuId")]
        public long SkuId { get; set; }

        [Column("itemDiscountWithoutTax"), JsonProperty("itemDiscountWithoutTax")]
        public bool ItemDiscountWithoutTax { get; set; }

        [Column("billDiscountWithTax"), JsonProperty("billDiscountWithTax")]
        public bool BillDiscountWithTax { get; set; }

        /// <summary>
        /// ConfigDetails and AdditionalOutAttributeDetails are plain strings. Any structure inside
        /// them is up to the code that writes them.
        /// </summary>
        [Column("configDetails"), JsonProperty("configDetails")]
        public string ConfigDetails { get; set; }

        [Column("matrixCombinationId"), JsonProperty("matrixCombinationId")]
        public string MatrixCombinationId { get; set; }

        [Column("iu"), JsonProperty("iu")]
        public int Iu { get; set; }

        [Column("salesmanCommission"), JsonProperty("salesmanCommission")]
        public double SalesmanCommission { get; set; }

        [Column("pack"), JsonProperty("pack")]
        public string Pack { get; set; }

        /// <summary>
        /// PDiscAmtPerLitre and RetailerStock are whole-number Int64 values, unlike the double
        /// amounts around them.
        /// </summary>
        [Column("pDiscAmtPerLitre"), JsonProperty("pDiscAmtPerLitre")]
        public Int64 PDiscAmtPerLitre { get; set; }

        [Column("retailerStock"), JsonProperty("retailerStock")]
        public Int64 RetailerStock { get; set; }

        [Column("companyCode"), JsonProperty("companyCode")]
        public string CompanyCode { get; set; }

        [Column("salesmanId"), JsonProperty("salesmanId")]
        public Int64 SalesmanId { get; set; }

        [Column("additionalOutAttributeDetails"), JsonProperty("additionalOutAttributeDetails")]
        public string AdditionalOutAttributeDetails { get; set; }

        /// <summary>
        /// SubTotal is stored and sent as given. It is not derived here from Price, Quantity or the
        /// discounts.
        /// </summary>
        [Column("subTotal"), JsonProperty("subTotal")]
        public double SubTotal { get; set; }

        [Column("doNumber"), JsonProperty("doNumber")]
        public string DoNumber { get; set; }

        /// <summary>
        /// Each of these fulfilment quantities is its own column and JSON key. This class does not
        /// check how they add up against Quantity.
        /// </summary>
        [Column("fulfilledQuantity"), JsonProperty("fulfilledQuantity")]
        public double FulfilledQuantity { get; set; }

        [Column("cancelledQuantity"), JsonProperty("cancelledQuantity")]
        public double CancelledQuantity { get; set; }

        [Column("packedQuantity"), JsonProperty("packedQuantity")]
        public double PackedQuantity { get; set; }

        [Column("shippedQuantity"), JsonProperty("shippedQuantity")]
        public double ShippedQuantity { get; set; }

        [Column("returnedQuantity"), JsonProperty("returnedQuantity")]
        public double ReturnedQuantity { get; set; }

        [Column("backOrderedQuantity"), JsonProperty("backOrderedQuantity")]
        public double BackOrderedQuantity { get; set; }

        [Column("dropShippedQuantity"), JsonProperty("dropShippedQuantity")]
        public double DropShippedQuantity { get; set; }

        /// <summary>
        /// Modifier choices are kept out of both stores and start as null. A caller must create the
        /// list before adding options, and has to rebuild it after a reload.
        /// </summary>
        [Ignore, JsonIgnore]
        public List<ModifierOption> SelectedModifierOptions { get; set; }

        /// <summary>
        /// The text is rebuilt on every read with current-culture number formatting. For example,
        /// Quantity 2.5, Name "Tea" and VariantName "Large" give "2.5x Tea - Large". A null
        /// VariantName is written as empty text, leaving "2.5x Tea - ".
        /// </summary>
        [Ignore, JsonIgnore]
        public string ProductNameWithVariant => $"{Quantity}x {Name} - {VariantName}";

        /// <summary>
        /// The string is recomputed from Amount on each read through DoubleHelper, so it changes as
        /// soon as Amount changes. It is never stored.
        /// </summary>
        [Ignore,JsonIgnore]
        public string AmountWithCurrency => DoubleHelper.RoundedStringWithCurrency(Amount);

        /// <summary>
        /// ItemDiscountMode is free text, stored and sent as given.
        /// </summary>
        [Column("itemDiscountMode"), JsonProperty("itemDiscountMode")]
        public string ItemDiscountMode { get; set; }

        /// <summary>
        /// TotalWithDiscount is saved only locally. It is set by callers, not calculated from the
        /// discount fields in this class.
        /// </summary>
        [Column("totalWithDiscount"), JsonIgnore]
        public double TotalWithDiscount { get; set; }
    }
}
