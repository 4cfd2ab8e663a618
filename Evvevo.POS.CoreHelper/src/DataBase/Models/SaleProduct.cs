/*
 * Describes one product line of a sale. It is stored as a row in a SQLite table through sqlite-net
 * and serialized with Newtonsoft Json.NET. Column attributes fix each table column name and
 * JsonProperty fixes each JSON key. Ignore keeps a member out of the table and JsonIgnore keeps it
 * out of the JSON, so a member can reach the table, the JSON, both or neither. ClientUID ties the
 * row to a Sale through SQLiteNetExtensions, and AutoIncId is the row key. A few read-only members
 * derive quantities, display strings and a return flag from stored fields and hold no state of
 * their own.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    /// <summary>
    /// Title only names the object for schema purposes and renames no member, so every JSON key
    /// comes from the JsonProperty on each property.
    /// </summary>
    [JsonObjectAttribute(Title = "products")]
    public class SaleProduct : Evvevo.POS.Core.Domain.Interfaces.ISaleProduct
    {
        /// <summary>
        /// Foreign key into the Sale table, which lets SQLiteNetExtensions relate this line to its
        /// sale. Json.NET lets JsonIgnore override JsonProperty, so this value is left out of the
        /// JSON even though a key name is given. The same holds for every member below that carries
        /// both attributes.
        /// </summary>
        [ForeignKey(typeof(Sale))]
        [Column("clientUID")]
        [JsonIgnore]
        [JsonProperty("clientUID")]
        public string ClientUID { get; set; }

        [Column("priceWithoutTax")]
        [JsonIgnore]
        [JsonProperty("priceWithoutTax")]
        public double PriceWithoutTax { get; set; }

        /// <summary>
        /// AutoId is a plain stored column, separate from AutoIncId, which is the auto-incremented
        /// row key.
        /// </summary>
        [Column("autoId")]
        [JsonIgnore]
        [JsonProperty("autoId")]
        public int AutoId { get; set; }

        [Column("matrixCombination")]
        [JsonIgnore]
        [JsonProperty("matrixCombination")]
        public string MatrixCombination { get; set; }

        /// <summary>
        /// RowNo and RowId are both stored and serialized. Neither is the table key or marked
        /// unique, so SQLite does not reject duplicate values.
        /// </summary>
        [Column("rowNo")]
        [JsonProperty("rowNo")]
        public int RowNo { get; set; }

        [Column("rowId")]
        [JsonProperty("rowId")]
        public int RowId { get; set; }

        [Column("orderItemId")]
        [JsonIgnore]
        [JsonProperty("orderItemId")]
        public long OrderItemId { get; set; }

        /// <summary>
        /// Marked Ignore, so it lives only in memory: a value set here is gone after the line is
        /// written to SQLite and read back.
        /// </summary>
        [Ignore]
        [JsonIgnore]
        [JsonProperty("billNo")]
        public int BillNo { get; set; }

        /// <summary>
        /// Product identifier, not the row key. Several lines may carry the same Id, and AutoIncId
        /// tells them apart.
        /// </summary>
        [Column("id")]
        [JsonProperty("id")]
        public long Id { get; set; }

        [Column("name")]
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// JsonIgnore with no JsonProperty keeps this column in the table only.
        /// </summary>
        [Column("barCodeVal")]
        [JsonIgnore]
        public string BarcodeValue { get; set; }

        /// <summary>
        /// Product type is of 3 types 1.Inventory(inventoryTracked) - by default
        /// 2. Non inventory(nonInventory) 3. Service(service)
        /// </summary>
        [Column("type")]
        [JsonProperty("type")]
        public string Type { get; set; }

        /// <summary>
        /// Preparation type is of 3 types. 1.Food-only for restaurants 2. retail -by default 3. BOTH
        /// </summary>
        [Column("preparationStatus")]
        [JsonProperty("preparationStatus")]
        public string PreparationStatus { get; set; }

        /// <summary>
        /// The parent code and the two conversion ratios below are stored and sent as given;
        /// nothing in this class combines them.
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

        [Column("verticalType")]
        [JsonProperty("verticalType")]
        public double VerticalType { get; set; }

        [Column("supplierId")]
        [JsonProperty("supplierId")]
        public int SupplierId { get; set; }

        [Column("locationId")]
        [JsonProperty("locationId")]
        public long LocationId { get; set; }

        [Column("warehouseId")]
        [JsonIgnore]
        [JsonProperty("warehouseId")]
        public long WarehouseId { get; set; }

        [Column("skuNo")]
        [JsonProperty("skuNo")]
        public string SkuNo { get; set; }

        /// <summary>
        /// Product Price after Tax Amount included
        /// </summary>
        [Column("price")]
        [JsonProperty("price")]
        public double Price { get; set; }

        /// <summary>
        /// Product Price without Tax Amount. 
        /// </summary>
        [Column("originalPrice")]
        [JsonProperty("originalPrice")]
        public double OriginalPrice { get; set; }

        /// <summary>
        /// Max retail Price 
        /// </summary>
        [Column("mrp")]
        [JsonProperty("mrp")]
        public double Mrp { get; set; }

        /// <summary>
        /// Rack, Shelf and Box are kept in the table but never serialized.
        /// </summary>
        [Column("rack")]
        [JsonIgnore]
        public string Rack { get; set; }

        [Column("shelf")]
        [JsonIgnore]
        public string Shelf { get; set; }

        /// <summary>
        /// Billed quantity without FreeQuantity; QuantityWithFree adds the two.
        /// </summary>
        [Column("quantity")]
        [JsonProperty("quantity")]
        public double Quantity { get; set; }

        [Column("billRefRowNo")]
        [JsonIgnore]
        [JsonProperty("billRefRowNo")]
        public int BillRefRowNo { get; set; }

        /// <summary>
        /// AmountWithCurrency formats this value for display, and PriceWithString does the same for
        /// Price.
        /// </summary>
        [Column("amount")]
        [JsonProperty("amount")]
        public double Amount { get; set; }

        [Column("isGstExempted")]
        [JsonIgnore]
        public bool IsGstExempted { get; set; }

        [Column("taxAmount")]
        [JsonProperty("taxAmount")]
        public double TaxAmount { get; set; }

        [Column("subTotal")]
        [JsonProperty("subTotal")]
        public double SubTotal { get; set; }

        [Column("taxId")]
        [JsonProperty("taxId")]
        public long TaxId { get; set; }

        /// <summary>
        /// The item discount percentage and amount are stored side by side, and this class keeps no
        /// rule tying one to the other.
        /// </summary>
        [Column("itemDiscountPercentage")]
        [JsonProperty("itemDiscountPercentage")]
        public double ItemDiscountPercentage { get; set; }

        [Column("itemDiscountAmount")]
        [JsonProperty("itemDiscountAmount")]
        public double ItemDiscountAmount { get; set; }

        [Column("billDiscountPercentage")]
        [JsonProperty("billDiscountPercentage")]
        public double BillDiscountPercentage { get; set; }

        [Column("billDiscountAmount")]
        [JsonProperty("billDiscountAmount")]
        public double BillDiscountAmount { get; set; }

        [Column("saleAbatementPercentage")]
        [JsonProperty("saleAbatementPercentage")]
        public double SaleAbatementPercentage { get; set; }

        [Column("gstCalculationBasedOn")]
        [JsonProperty("gstCalculationBasedOn")]
        public string GstCalculationBasedOn { get; set; }

        [Column("isInclusiveTax")]
        [JsonProperty("isInclusiveTax")]
        /// <summary>
        /// This is used in sales return to identify tax to be inclusive or exclusive ie Y - inclusive and N - excusive
        /// this values get from sales tran table
        /// </summary>
        public string IsInclusiveTax { get; set; }

        [Column("remark")]
        [JsonProperty("remark")]
        public string Remark { get; set; }

        [Column("priceLevelId")]
        [JsonProperty("priceLevelId")]
        public long PriceLevelId { get; set; }

        #region price listing

        /// <summary>
        /// refer  PriceListPickedFromType class in poscore
        /// </summary>
        [Column("pricePickedFrom")]
        [JsonProperty("pricePickedFrom")]
        public int PricePickedFrom { get; set; }

        /// <summary>
        /// These fields describe the unit conversion chosen for the line. When ConversionId is
        /// non-zero and ConversionName is non-empty, SalesReturnQuantity reads ConversionQuantity
        /// instead of Quantity.
        /// </summary>
        [Column("conversionId")]
        [JsonProperty("conversionId")]
        public int ConversionId { get; set; }

        [Column("conversionName")]
        [JsonProperty("conversionName")]
        public string ConversionName { get; set; }

        /// <summary>
        /// Stored in the table only; JsonIgnore without a key keeps it out of the JSON.
        /// </summary>
        [Column("conversionRate")]
        [JsonIgnore]
        public double ConversionRate { get; set; }

        [Column("dividend")]
        [JsonProperty("dividend")]
        public double Dividend { get; set; }

        [Column("divisor")]
        [JsonProperty("divisor")]
        public double Divisor { get; set; }

        /// <summary>
        /// Both JsonProperty and JsonIgnore are present and JsonIgnore wins, so this factor is
        /// stored in SQLite but never serialized.
        /// </summary>
        [Column("conversionFactor")]
        [JsonProperty("conversionFactor")]
        [JsonIgnore]
        public double ConversionFactor { get; set; }

        [Column("conversionVolume")]
        [JsonProperty("conversionVolume")]
        public double ConversionVolume { get; set; }

        [Column("conversionQuantity")]
        [JsonProperty("conversionQuantity")]
        public double ConversionQuantity { get; set; }

        /// <summary>
        /// Free quantity in the converted unit. ConversionQuantityWithFree adds it to
        /// ConversionQuantity, and it is not serialized.
        /// </summary>
        [Column("conversionFreeQuantity")]
        [JsonIgnore]
        public double ConversionFreeQuantity { get; set; }

        /// <summary>
        /// Stored as salesOrderNo but kept out of the JSON; the blank lines between the attributes
        /// do not change how they apply.
        /// </summary>
        [JsonIgnore]

        [Column("salesOrderNo")]

        public string SalesOrderNo { get; set; }

        /// <summary>
        /// Computed on each read and neither stored nor serialized: ConversionQuantity 2 and
        /// ConversionFreeQuantity 1 give 3.
        /// </summary>
        [Ignore]
        [JsonIgnore]
        public double ConversionQuantityWithFree
        {
            get { return this.ConversionQuantity + this.ConversionFreeQuantity; }
        }

        #endregion

        /// <summary>
        /// 8-Food Added Users
        /// </summary>
        [Column("IU")]
        [JsonProperty("IU")]
        public int IU { get; set; }
        #region
        /// <summary>
        /// 16-Long -> string in sqlite
        /// </summary>
        [Column("expiryDate")]
        [JsonProperty("expiryDate")]
        public string ExpiryDate { get; set; }

        /// <summary>
        /// Return-screen state that is stored in the table but left out of the JSON, like
        /// ReturnFreeQuantity and ReturnQuantity below.
        /// </summary>
        [Column("checkStatus")]
        [JsonIgnore]
        [JsonProperty("checkStatus")]
        /// <summary>
        /// //is product checked for return if false - not checked ie not returned
        /// </summary>
        public bool CheckStatus { get; set; }

        [Column("returnFreeQuantity")]
        [JsonIgnore]
        [JsonProperty("returnFreeQuantity")]
        /// <summary>
        /// sales return returned free quantity field
        /// </summary>
        public double ReturnFreeQuantity { get; set; } 

        /// <summary>
        /// Free units given on top of Quantity; unlike ConversionFreeQuantity, this one is sent in
        /// the JSON.
        /// </summary>
        [Column("freeQuantity")]
        [JsonProperty("freeQuantity")]
        public double FreeQuantity { get; set; }

        /// <summary>
        /// Read-only sum with no backing column or JSON key: Quantity 5 with FreeQuantity 1 yields
        /// 6.
        /// </summary>
        [Ignore]
        [JsonIgnore]
        /// <summary>
        /// product quantity with free qty - addition 
        /// </summary>
        public double QuantityWithFree
        {
            get
            {
                return Quantity + FreeQuantity;
            }
        }

        [Column("returnQuantity")]
        [JsonIgnore]
        [JsonProperty("returnQuantity")]

        /// <summary>
        /// sales return returned quantity field
        /// </summary>
        public double ReturnQuantity { get; set; }

        [Column("meters")]
        [JsonProperty("meters")]
        public double Meters { get; set; }

        /// <summary>
        /// Neither stored nor serialized, so the return status has to be set again after every load
        /// from SQLite.
        /// </summary>
        [Ignore]
        [JsonIgnore]
        [JsonProperty("saleReturnStatus")]
        /// <summary>
        /// P - Partially Returnes R -Returned
        /// </summary>
        public string SaleReturnStatus { get; set; }

        [Column("repCode")]
        [JsonProperty("repCode")]
        public long RepCode { get; set; }

        /// <summary>
        /// 32-float -> double
        /// </summary>
        [Column("repCommision")]
        [JsonProperty("repCommision")]
        public double RepCommision { get; set; }

        /// <summary>
        /// IsUnicodeMapped and UnicodeName exist only at runtime: Ignore and JsonIgnore drop them
        /// from both the table and the JSON.
        /// </summary>
        [Ignore]
        [JsonIgnore]
        [JsonProperty("isUnicodeMapped")]
        public bool IsUnicodeMapped { get; set; }

        [Ignore]
        [JsonIgnore]
        [JsonProperty("unicodeName")]
        public string UnicodeName { get; set; }

        /// <summary>
        /// The offer fields from here on are stored and serialized as plain values. This class
        /// applies none of the offer amounts or percentages to Price or Amount.
        /// </summary>
        [Column("isFree")]
        [JsonProperty("isFree")]
        public bool IsFree { get; set; }

        [Column("offerCode")]
        [JsonProperty("offerCode")]
        public int OfferCode { get; set; }

        [Column("offerItemDiscountAmount")]
        [JsonProperty("offerItemDiscountAmount")]
        public double OfferItemDiscountAmount { get; set; }

        [Column("offerItemDiscountPercent")]
        [JsonProperty("offerItemDiscountPercent")]
        public double OfferItemDiscountPercent { get; set; }

        [Column("offerItemSlno")]
        [JsonProperty("offerItemSlno")]
        public double OfferItemSlno { get; set; }

        [Column("offerBillDiscountAmount")]
        [JsonProperty("offerBillDiscountAmount")]
        public double OfferBillDiscountAmount { get; set; }

        [Column("offerBillDiscountPercent")]
        [JsonProperty("offerBillDiscountPercent")]
        public double OfferBillDiscountPercent { get; set; }

        /// <summary>
        /// Y or N
        /// </summary>
        [JsonProperty("allowUnit")]
        [JsonIgnore]
        public string AllowUnit { get; set; }

        /// <summary>
        /// Like AllowUnit above, this has no Column or Ignore attribute, so sqlite-net maps it to a
        /// column named after the property, while JsonIgnore keeps it out of the JSON.
        /// IsCheckboxEnabledForReturn reads both values.
        /// </summary>
        [JsonProperty("allowRefund")]
        [JsonIgnore]
        public bool AllowRefund { get; set; }
        #endregion

        #region
        /// <summary>
        /// SQLite assigns this key on insert, and sqlite-net writes it back to the object. Leave it
        /// at 0 for a new line, and keep it unchanged when updating an existing row, because
        /// updates locate the row by this key.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        [Column("autoIncId")]
        [JsonIgnore]
        [JsonProperty("autoIncId")]
        public int AutoIncId { get; set; }

        [Column("skuId")]
        [JsonProperty("skuId")]
        public long SkuId { get; set; }

        [Column("categoryId")]
        [JsonIgnore]
        public long CategoryId { get; set; }

        [Column("categoryName")]
        [JsonIgnore]
        public string CategoryName { get; set; }

        [Column("hsnCode")]
        [JsonIgnore]
        public string HsnCode { get; set; }

        [Column("extraCessAmount")]
        [JsonProperty("extraCessAmount")]
        public double ExtraCessAmount { get; set; }

        [Column("openItemRemark")]
        [JsonProperty("openItemRemark")]
        public string OpenItemRemarks { get; set; }

        [Column("itemDiscountMode")]
        [JsonProperty("itemDiscountMode")]
        public string ItemDiscountMode { get; set; }

        /// <summary>
        /// Enum-typed value kept in the table only; JsonIgnore keeps it out of the JSON.
        /// </summary>
        [Column("priceListItemDiscMode")]
        [JsonIgnore]
        public Evvevo.POS.Core.Domain.Models.ItemDiscMode PriceListItemDiscMode { get; set; }

        [Column("exemptedItemRemark")]
        [JsonProperty("exemptedItemRemark")]
        public string ExemptedItemRemark { get; set; }

        [Column("warrantyMonth")]
        [JsonIgnore]
        public long WarrantyMonth { get; set; }

        #endregion

        /// <summary>
        /// The property names here differ from the column and JSON names. Renaming a property is
        /// harmless, but changing an attribute string changes the stored column or the sent key.
        /// </summary>
        [Column("schemeItemDiscountAmount")]
        [JsonProperty("schemeItemDiscountAmount")]
        public double SchemeOfferItemDiscountAmount { get; set; }

        [Column("schemeItemDiscountAmountPerVolume")]
        [JsonProperty("schemeItemDiscountAmountPerVolume")]
        public double SchemeOfferItemDiscountAmountPerVolume { get; set; }

        [Column("specialItemDiscountAmountPerVolume")]
        [JsonProperty("specialItemDiscountAmountPerVolume")]
        public double SpecialOfferItemDiscountAmountPerVolume { get; set; }

        [Column("schemeItemDiscountPercent")]
        [JsonProperty("schemeItemDiscountPercent")]
        public double SchemeItemDiscountPercent { get; set; }

        [Column("schemeItemOfferType")]
        [JsonProperty("schemeItemOfferType")]
        public string SchemeItemOfferType { get; set; }

        [Column("eancode")]
        [JsonProperty("eancode")]
        public string Eancode { get; set; }

        [Column("specialItemOfferType")]
        [JsonProperty("specialItemOfferType")]
        public string SpecialItemOfferType { get; set; }

        [Column("schemeBillDiscountAmount")]
        [JsonProperty("schemeBillDiscountAmount")]
        public double SchemeBillDiscountAmount { get; set; }

        [Column("schemeBillDiscountPercentage")]
        [JsonProperty("schemeBillDiscountPercentage")]
        public double SchemeBillDiscountPercentage { get; set; }

        /// <summary>
        /// The JSON key "schemeofferCode" has a lowercase o while the column is "schemeOfferCode";
        /// whatever reads the JSON must match that exact key.
        /// </summary>
        [Column("schemeOfferCode")]
        [JsonProperty("schemeofferCode")]
        public int SchemeitemOfferCode { get; set; }

        [Column("pDiscAmtPerLitre")]
        [JsonProperty("pDiscAmtPerLitre")]
        public double ProductDiscountAmountPerLitre { get; set; }

        [Column("volumePerUnit")]
        [JsonProperty("volumePerUnit")]
        public double VolumePerUnit { get; set; }

        [Column("editedPrice")]
        [JsonProperty("editedPrice")]
        public double EditedPrice { get; set; }

        /// <summary>
        /// Stored but not sent, and nothing in this class computes it from Amount or the discounts.
        /// </summary>
        [Column("totalWithDiscount")]
        [JsonIgnore]
        public double TotalWithDiscount { get; set; }

        #region payments
        [Column("ordRowRefNo")]
        [JsonProperty("ordRowRefNo")]
        public int OrdRowRefNo { get; set; }

        /// <summary>
        /// In-memory flag only, not persisted or serialized, so it reads false after every load
        /// until code sets it.
        /// </summary>
        [Ignore]
        [JsonIgnore]
        public bool IsAutoLoadItemForEdit { get; set; }

        //not a table
        [Ignore]
        [JsonIgnore]
        public Product Product { get; set; }
        #endregion

        /// <summary>
        /// The flat offer amount, its per-volume amount and its percentage are separate stored
        /// values; this class does not derive any one from another.
        /// </summary>
        [Column("flatOfferDiscountAmount")]
        [JsonProperty("flatOfferDiscountAmount")]
        public double FlatOfferDiscountAmount { get; set; }

        [Column("flatOfferDiscountAmountPerVolume")]
        [JsonProperty("flatOfferDiscountAmountPerVolume")]
        public double FlatOfferDiscountAmountPerVolume { get; set; }

        [Column("flatOfferDiscountPercent")]
        [JsonProperty("flatOfferDiscountPercent")]
        public double FlatOfferDiscountPercent { get; set; }

        [Column("box")]
        [JsonIgnore]
        public string Box { get; set; }

        [Column("diseasePk")]
        [JsonProperty("diseasePk")]
        public long DiseasePk { get; set; }

        [Column("itemProfit")]
        [JsonProperty("itemProfit")]
        public double ItemProfit { get; set; }

        /// <summary>
        /// The property is named ItemProfitPer while its column and key are itemProfitPerc.
        /// </summary>
        [Column("itemProfitPerc")]
        [JsonProperty("itemProfitPerc")]
        public double ItemProfitPer { get; set; }

        [Column("doNumber")]
        [JsonProperty("doNumber")]
        public string DoNumber { get; set; }

        /// <summary>
        /// Recomputed from Amount on every read through DoubleHelper.RoundedStringWithCurrency, and
        /// Ignore keeps it out of the table.
        /// </summary>
        [Ignore]
        [JsonIgnore]
        public string AmountWithCurrency
        {
            get
            {
                return Evvevo.POS.Core.Helpers.DoubleHelper.RoundedStringWithCurrency(Amount);
            }
        }

        /// <summary>
        /// Applies the same formatting as AmountWithCurrency, but to Price, and it carries
        /// JsonIgnore only, without Ignore.
        /// </summary>
        [JsonIgnore]
        public string PriceWithString
        {
            get
            {
                return Evvevo.POS.Core.Helpers.DoubleHelper.RoundedStringWithCurrency(Price);
            }
        }

        /// <summary>
        /// Decides whether the return screen lets this line be ticked. A unit-allowed line ("Y") or
        /// a line whose Type is "Service" in any letter case is always refused, whatever AllowRefund says.
        /// Otherwise AllowRefund alone decides. The AllowUnit check is case-sensitive, so "y" does
        /// not block the line. Null AllowUnit or Type simply fall through to the AllowRefund check.
        /// </summary>
        [JsonIgnore]
        public bool IsCheckboxEnabledForReturn
        {
            get
            {
                if (AllowUnit == "Y" || string.Equals(Type, "Service", System.StringComparison.OrdinalIgnoreCase))
                    return false;

                if (AllowRefund == false)
                    return false;

                return true;
            }
        }

        /// <summary>
        /// These members carry JsonIgnore but neither Column nor Ignore, so sqlite-net stores each
        /// one in a column named after the property while the JSON omits them.
        /// </summary>
        [JsonIgnore]
        public int VariantId { get; set; }

        [JsonIgnore]
        public string ServiceTaxApplicable { get; set; }

        [JsonIgnore]
        public string ServiceChargeApplicable { get; set; }

        /// <summary>
        /// ServiceChargeAmount and PackingAmount are whole numbers, unlike the double tax amounts
        /// below.
        /// </summary>
        [JsonIgnore]
        public int ServiceChargeAmount { get; set; }

        [JsonIgnore]
        public int PackingAmount { get; set; }

        /// <summary>
        /// The GST split amounts and percentages are plain stored values, and this class does not
        /// check that they add up to TaxAmount.
        /// </summary>
        [JsonIgnore]
        public double CgstAmount { get; set; }

        [JsonIgnore]
        public double SgstAmount { get; set; }

        [JsonIgnore]
        public double IgstAmount { get; set; }

        [JsonIgnore]
        public double CessAmount { get; set; }

        [JsonIgnore]
        public double CgstPercentage { get; set; }

        [JsonIgnore]
        public double SgstPercentage { get; set; }

        [JsonIgnore]
        public double IgstPercentage { get; set; }

        [JsonIgnore]
        public int DecimalPlaces { get; set; }

        /// <summary>
        /// SelectedVariant and SelectedModifierOptions are runtime selections only. Ignore and
        /// JsonIgnore drop them from storage and JSON, and the list stays null until assigned.
        /// </summary>
        [JsonIgnore]
        [Ignore]
        public Variant SelectedVariant { get; set; }

        [JsonIgnore]
        [Ignore]
        public List<ModifierOption> SelectedModifierOptions { get; set; }

        /// <summary>
        /// Quantity the return screen works with. ConversionId 3 with any non-empty ConversionName
        /// returns ConversionQuantity, while ConversionId 0, or a null or empty name, falls back to
        /// Quantity.
        /// </summary>
        [JsonIgnore]
        [Ignore]
        public double SalesReturnQuantity
        {
            get
            {
                if (ConversionId != 0 && !string.IsNullOrEmpty(ConversionName))
                    return ConversionQuantity;

                return Quantity;
            }
        }

        /// <summary>
        /// The serial number detail, its display string and its visibility are UI state only;
        /// Ignore and JsonIgnore mean they are never persisted or serialized.
        /// </summary>
        [JsonIgnore]
        [Ignore]
        public SerialNumberDetail SerialNumber { get; set; }

        [JsonIgnore]
        [Ignore]
        public string ProductSerialNumberString { get; set; }
        /// <summary>
        /// Starts Collapsed, so the serial number area stays hidden until code sets it to Visible.
        /// </summary>
        [JsonIgnore]
        [Ignore]
        public System.Windows.Visibility ProductSerialNumberVisibility { get; set; } = System.Windows.Visibility.Collapsed;
    }
}
