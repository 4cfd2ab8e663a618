/*
 * Describes one cart line of a held sale: quantities, price edits, discount and offer amounts at
 * item, bill, scheme and price-list level, conversion data and remarks. Rows live in their own
 * table and join their hold through HoldId, which the Hold.Products cascade sets when the hold is
 * saved with children. The JsonIgnore group (variant, price-list and manual-offer fields) is
 * persisted locally but absent from JSON, so a line rebuilt from JSON carries default values
 * there.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.Core.Domain.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public class HoldProduct : IHoldProduct
    {
        /// <summary>
        /// Foreign key to Hold.Id. SQLiteNetExtensions uses it to gather this row into Products
        /// when a hold is read with children, so a row whose HoldId matches no hold is never loaded
        /// through a hold.
        /// </summary>
        [Column("holdId"), JsonProperty("holdId"), ForeignKey(typeof(Hold))]
        public string HoldId { get; set; }

        [Column("productId"), JsonProperty("productId")]
        public long ProductId { get; set; }

        /// <summary>
        /// Local only: JSON neither writes nor reads this value, so a line built from JSON has
        /// VariantId 0.
        /// </summary>
        [Column("variantId"), JsonIgnore]
        public int VariantId { get; set; }

        /// <summary>
        /// RowNo and ItemRowNo further down are separate columns of different widths; nothing in
        /// this class ties one to the other.
        /// </summary>
        [Column("rowNo"), JsonProperty("rowNo")]
        public int RowNo { get; set; }

        [Column("skuNo"), JsonProperty("skuNo")]
        public string SkuNo { get; set; }

        [Column("skuId"), JsonProperty("skuId")]
        public long SkuId { get; set; }

        [Column("quantity"), JsonProperty("quantity")]
        public double Quantity { get; set; }

        [Column("freeQuantity"), JsonProperty("freeQuantity")]
        public double FreeQuantity { get; set; }

        [Column("meters"), JsonProperty("meters")]
        public double Meters { get; set; }

        [Column("isPriceEditApplied"), JsonProperty("isPriceEditApplied")]
        public bool IsPriceEditApplied { get; set; }

        /// <summary>
        /// The item discount is kept both as a percentage and as an amount, with DiscountMode as
        /// text beside them. Nothing here recomputes one from the other, so callers must keep them
        /// consistent.
        /// </summary>
        [Column("itemDiscountPercentage"), JsonProperty("itemDiscountPercentage")]
        public double ItemDiscountPercentage { get; set; }

        [Column("itemDiscountAmount"), JsonProperty("itemDiscountAmount")]
        public double ItemDiscountAmount { get; set; }

        [Column("discountMode"), JsonProperty("discountMode")]
        public string DiscountMode { get; set; }

        [Column("serialAId"), JsonProperty("serialAId")]
        public long SerialAId { get; set; }

        [Column("editedPrice"), JsonProperty("editedPrice")]
        public double EditedPrice { get; set; }

        [Column("matrixDetailValue"), JsonProperty("matrixDetailValue")]
        public string MatrixDetailValue { get; set; }

        [Column("matrixDetailId"), JsonProperty("matrixDetailId")]
        public string MatrixDetailId { get; set; }

        [Column("conversionMappingId"), JsonProperty("conversionMappingId")]
        public int ConversionMappingId { get; set; }

        [Column("repCode"), JsonProperty("repCode")]
        public long RepCode { get; set; }

        [Column("repCommision"), JsonProperty("repCommision")]
        public double RepCommision { get; set; }

        /// <summary>
        /// AutoIncrement: leave this at 0 on insert and SQLite-net writes the new row id back into
        /// it. For example, the first product saved into an empty table gets 1.
        /// </summary>
        [Column("id"), JsonProperty("id")]
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        [Column("itemRemarks"), JsonProperty("itemRemarks")]
        public string ItemRemarks { get; set; }

        [Column("openItemRemarks"), JsonProperty("openItemRemarks")]
        public string OpenItemRemarks { get; set; }

        [Column("isFree"), JsonProperty("isFree")]
        public bool IsFree { get; set; }

        [Column("offerCode"), JsonProperty("offerCode")]
        public int OfferCode { get; set; }

        [Column("isOfferApplied"), JsonProperty("isOfferApplied")]
        public bool IsOfferApplied { get; set; }

        [Column("offerItemDiscountPercent"), JsonProperty("offerItemDiscountPercent")]
        public double OfferItemDiscountPercent { get; set; }

        [Column("offerItemDiscountAmount"), JsonProperty("offerItemDiscountAmount")]
        public double OfferItemDiscountAmount { get; set; }

        [Column("offerBillDiscountPercent"), JsonProperty("offerBillDiscountPercent")]
        public double OfferBillDiscountPercent { get; set; }

        [Column("offerBillDiscountAmount"), JsonProperty("offerBillDiscountAmount")]
        public double OfferBillDiscountAmount { get; set; }

        [Column("isItemWisePriceLevelApplied"), JsonProperty("isItemWisePriceLevelApplied")]
        public bool IsItemWisePriceLevelApplied { get; set; }

        [Column("priceLevelId"), JsonProperty("priceLevelId")]
        public long PriceLevelId { get; set; }

        [Column("offerItemSlno"), JsonProperty("offerItemSlno")]
        public double OfferItemSlno { get; set; }

        /// <summary>
        /// The JSON key lacks the word Offer that the property name has. Payloads match on the key,
        /// so only the key text must stay as it is.
        /// </summary>
        [Column("schemeItemDiscountAmount"), JsonProperty("schemeItemDiscountAmount")]
        public double SchemeOfferItemDiscountAmount { get; set; }

        [Column("schemeItemDiscountAmountPerVolume"), JsonProperty("schemeItemDiscountAmountPerVolume")]
        public double SchemeOfferItemDiscountAmountPerVolume { get; set; }

        [Column("schemeItemDiscountPercent"), JsonProperty("schemeItemDiscountPercent")]
        public double SchemeItemDiscountPercent { get; set; }

        [Column("schemeItemOfferType"), JsonProperty("schemeItemOfferType")]
        public string SchemeItemOfferType { get; set; }

        [Column("specialItemOfferType"), JsonProperty("specialItemOfferType")]
        public string SpecialItemOfferType { get; set; }

        [Column("schemeBillDiscountAmount"), JsonProperty("schemeBillDiscountAmount")]
        public double SchemeBillDiscountAmount { get; set; }

        [Column("schemeBillDiscountPercentage"), JsonProperty("schemeBillDiscountPercentage")]
        public double SchemeBillDiscountPercentage { get; set; }

        /// <summary>
        /// The column name, JSON key and property name differ in letter case. Serialization writes
        /// the exact key text, and Newtonsoft falls back to case-insensitive matching when reading.
        /// </summary>
        [Column("schemeOfferCode"), JsonProperty("schemeofferCode")]
        public int SchemeitemOfferCode { get; set; }

        [Column("orderItemId"), JsonProperty("orderItemId")]
        public long OrderItemId { get; set; }

        /// <summary>
        /// The JSON key abbreviates the property name; stored rows and payloads depend on the key
        /// and column text, not on the property name.
        /// </summary>
        [Column("pDiscAmtPerLitre"), JsonProperty("pDiscAmtPerLitre")]
        public double ProductDiscountAmountPerLitre { get; set; }

        [Column("volumePerUnit"), JsonProperty("volumePerUnit")]
        public double VolumePerUnit { get; set; }

        [Column("billDiscountPercentage"), JsonProperty("billDiscountPercentage")]
        public double BillDiscountPercentage { get; set; }

        [Column("billDiscountAmount"), JsonProperty("billDiscountAmount")]
        public double BillDiscountAmount { get; set; }

        [Column("isAutoGeneratedItemFromOffer"), JsonProperty("isAutoGeneratedItemFromOffer")]
        public bool IsAutoGeneratedItemFromOffer { get; set; }

        [Column("validateStockForAutoLoadItem"), JsonProperty("validateStockForAutoLoadItem")]
        public bool ValidateStockForAutoLoadItem { get; set; }

        [Column("flatOfferDiscAmount"), JsonProperty("flatOfferDiscAmount")]
        public double FlatOfferDiscAmount { get; set; }

        [Column("flatOfferDiscPerc"), JsonProperty("flatOfferDiscPerc")]
        public double FlatOfferDiscPerc { get; set; }

        /// <summary>
        /// From here to OfferAppliedPrice every field is JsonIgnore. These price-list and
        /// manual-offer values survive only in the local table and hold default values on a line
        /// built from JSON.
        /// </summary>
        [Column("priceListItemDiscMode"), JsonIgnore]
        public ItemDiscMode PriceListItemDiscMode { get; set; }

        [Column("priceListDiscount"), JsonIgnore]
        public double PriceListDiscount { get; set; }

        [Column("specialOfferItemDiscountAmountPerVolume"), JsonIgnore]
        public double SpecialOfferItemDiscountAmountPerVolume { get; set; }

        [Column("isManualSpecialOfferApplied"), JsonIgnore]
        public bool IsManualSpecialOfferApplied { get; set; }

        [Column("isManualRateEditOfferApplied"), JsonIgnore]
        public bool IsManualRateEditOfferApplied { get; set; }

        [Column("offerAppliedPrice"), JsonIgnore]
        public double OfferAppliedPrice { get; set; }

        /// <summary>
        /// ParentItemCode is sent and stored under the shorter name parentCode.
        /// </summary>
        [Column("parentCode"), JsonProperty("parentCode")]
        public long ParentItemCode { get; set; }

        [Column("childitemConversion"), JsonProperty("childitemConversion")]
        public double ChildItemConversion { get; set; }

        [Column("parentItemConversion"), JsonProperty("parentItemConversion")]
        public double ParentItemConversion { get; set; }

        [Column("isAutoLoadForSo"), JsonProperty("isAutoLoadForSo")]
        public bool IsAutoLoadForSo { get; set; }

        [Column("selectedEancode"), JsonProperty("selectedEancode")]
        public string SelectedEancode { get; set; }

        [Column("isEancodeBasedConversion"), JsonProperty("isEancodeBasedConversion")]
        public bool IsEancodeBasedConversion { get; set; }

        [Column("itemRowNo"), JsonProperty("itemRowNo")]
        public long ItemRowNo { get; set; }

        [Column("doNumber"), JsonProperty("doNumber")]
        public string DoNumber { get; set; }

        /// <summary>
        /// A nested object under a plain Column attribute with no relationship attribute; JSON
        /// carries it as a sub-object, while SODiscrepancy next to it is plain text.
        /// </summary>
        [Column("sODiscrepancyDetail"), JsonProperty("sODiscrepancyDetail")]
        public SODiscrepancyDetails SODiscrepancyDetail { get; set; }

        [Column("sODiscrepancy"), JsonProperty("sODiscrepancy")]
        public string SODiscrepancy { get; set; }

    }
}
