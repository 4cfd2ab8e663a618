/*
 * Defines one product as three things at once: a row of the local SQLite table through SQLite-net
 * attributes, a JSON object through Newtonsoft.Json attributes, and the working state of a bill
 * line together with WPF display values. The attributes on each property set how far it reaches.
 * Column and JsonProperty fix the stored and serialized names, [Ignore] keeps a value out of the
 * table, and JsonIgnore keeps it out of JSON. Child collections come in through SQLite-Net
 * Extensions OneToMany relationships. Several computed properties derive their values from stored
 * fields or, when a nullable stored value is null, from application configuration.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.HelperModels;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using SQLite;
using SQLiteNetExtensions.Attributes;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using Newtonsoft.Json;
using Evvevo.POS.Core.Properties;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    /// <summary>
    /// JsonObject leaves Newtonsoft in opt-out mode, so every public property without JsonIgnore is
    /// serialized. That includes the [Ignore]-only bill fields such as RowNo, Quantity, Total and
    /// SubProducts, which are never stored in the table. Get-only computed properties are written
    /// to JSON but are not read back.
    /// </summary>
    [JsonObject]
    public class Product : IProduct<SerialNumberDetail, EanCodeDetail, SkuDetail, MatrixDetail, Ingredient, ItemTaxPreference>
    {
        [Ignore, Indexed]
        public int RowNo { get; set; }

        [Ignore]
        public int RowSeQ { get; set; }

        [JsonIgnore, JsonProperty("rowId"), Ignore]
        public int RowId { get; set; }

        [JsonIgnore, JsonProperty("billNo"), Ignore]
        public int BillNo { get; set; }

        /// <summary>
        /// Stored and exchanged as it is; nothing in this class reads it.
        /// </summary>
        [Column("serialVersionUID"), JsonProperty("serialVersionUID")]
        public long SerialVersionUID { get; set; }

        /// <summary>
        /// Id is the primary key without AutoIncrement, so its value comes from the data being
        /// stored, such as the JSON "id", and a second row with the same Id conflicts with the
        /// first.
        /// </summary>
        [PrimaryKey, Indexed, Column("id"), JsonProperty ("id")]
        public long Id { get; set; }

        /// <summary>
        /// Indexed here and on AliasName, EanCode, Status and CategoryId makes SQLite-net create an
        /// index on that column when it creates the table, so lookups by these columns avoid a full
        /// scan.
        /// </summary>
        [Indexed, Column("name"), JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Stored under barCodeVal but marked JsonIgnore, so JSON never sets it. BarcodeDesc and
        /// OrderItemId below have no Column attribute, so they are stored under their own property
        /// names and are also kept out of JSON.
        /// </summary>
        [Column("barCodeVal"), JsonIgnore]
        public string BarcodeValue { get; set; }

        [JsonIgnore]
        public string BarcodeDesc { get; set; }

        [Indexed, Column("aliasName"), JsonProperty("aliasName")]
        public string AliasName { get; set; }

        [JsonIgnore]
        public long OrderItemId { get; set; }

        [Indexed, Column("eanCode"), JsonProperty("eanCode")]
        public string EanCode { get; set; }

        [Column("productType"), JsonProperty("productType")]
        public string ProductType { get; set; }

        [Indexed, Column("status"), JsonProperty("status")]
        public string Status { get; set; }

        [Column("syncTS"), JsonProperty("syncTS")]
        public long SyncTS { get; set; }

        /// <summary>
        /// The JSON key "CategoryId" is capitalised while the column is "categoryId". When reading,
        /// Newtonsoft falls back to a case-insensitive match, but it writes "CategoryId". TaxType
        /// is in the same position.
        /// </summary>
        [Indexed, Column("categoryId"), JsonProperty("CategoryId")]
        public long CategoryId { get; set; }

        [Column("brandName"), JsonProperty("brandName")]
        public string BrandName { get; set; }

        [Column("brandId"), JsonProperty("brandId")]
        public long BrandId { get; set; }

        [Column("verticalType"), JsonProperty("verticalType")]
        public double VerticalType { get; set; }

        [Column("imageUrl"), JsonProperty("imageUrl")]
        public string ImageUrl { get; set; }

        [Column("expiryFormat"), JsonProperty("expiryFormat")]
        public string ExpiryFormat { get; set; }

        [Column("isInclusiveTax"), JsonProperty("isInclusiveTax")]
        public string IsInclusiveTax { get; set; }

        [Column("manufacturerName"), JsonProperty("manufacturerName")]
        public string ManufacturerName { get; set; }

        [Column("taxId"), JsonProperty("taxId")]
        public long TaxId { get; set; }

        [Column("taxType"), JsonProperty("TaxType")]
        public string TaxType { get; set; }

        [Column("isGstExempted"), JsonProperty("isGstExempted")]
        public bool IsGstExempted { get; set; }

        [Column("salesAbatementPercentage"), JsonProperty("salesAbatementPercentage")]
        public double SalesAbatementPercentage { get; set; }

        [Column("gstCalculationBasedOn"), JsonProperty("gstCalculationBasedOn")]
        public string GstCalculationBasedOn { get; set; }

        [Column("hsnCode"), JsonProperty("hsnCode")]
        public string HsnCode { get; set; }

        /// <summary>
        /// Price also feeds PriceWithCurrency, which formats it on every read.
        /// </summary>
        [Column("price"), JsonProperty("price")]
        public double Price { get; set; }

        [Column("mrp"), JsonProperty("mrp")]
        public double Mrp { get; set; }

        [Column("cost"), JsonProperty("cost")]
        public double Cost { get; set; }

        [Column("minSellingPrice"), JsonProperty("minSellingPrice")]
        public double MinSellingPrice { get; set; }

        [Column("specialRate"), JsonProperty("specialRate")]
        public double SpecialRate { get; set; }

        [Column("allowRateEdit"), JsonProperty("allowRateEdit")]
        public string AllowRateEdit { get; set; }

        [Column("validateMinSellingPrice"), JsonProperty("validateMinSellingPrice")]
        public int ValidateMinSellingPrice { get; set; }

        /// <summary>
        /// Stock is the number shown by ServiceTypeStock for every product that is not a service.
        /// </summary>
        [Column("stock"), JsonProperty("stock")]
        public double Stock { get; set; }

        [Column("totalStock"), JsonProperty("totalStock")]
        public double TotalStock { get; set; }

        /// <summary>
        /// Nullable so that null can mean "use the configured digits". DecimalDigitsValue resolves
        /// it.
        /// </summary>
        [Column("decimalDigit"), JsonProperty("decimalDigit")]
        public int? DecimalDigit { get; set; }

        [Column("categoryName"), JsonProperty("categoryName")]
        public string CategoryName { get; set; }

        [Column("discountApplicable"), JsonProperty("discountApplicable")]
        public bool DiscountApplicable { get; set; }

        [Column("itemDiscountPercentage"), JsonProperty("itemDiscountPercentage")]
        public double ItemDiscountPercentage { get; set; }

        [Column("itemBillDiscountPercentage"), JsonProperty("itemBillDiscountPercentage")]
        public double ItemBillDiscountPercentage { get; set; }

        [Column("itemDiscountAmount"), JsonProperty("itemDiscountAmount")]
        public double ItemDiscountAmount { get; set; }

        /// <summary>
        /// This property has no [Ignore], so it is a table column under its property name, but it
        /// never appears in JSON.
        /// </summary>
        [JsonIgnore]
        public double ItemDiscountAmountPerLitre { get; set; }

        [Column("maxItemDiscountPercentage"), JsonProperty("maxItemDiscountPercentage")]
        public double MaxItemDiscountPercentage { get; set; }

        [Column("allowRefund"), JsonProperty("allowRefund")]
        public string AllowRefund { get; set; }

        [Column("costWithoutTax"), JsonProperty("costWithoutTax")]
        public double CostWithoutTax { get; set; }


        /// <summary>
        /// IsOpenItem compares this with the exact text "Open Item".
        /// </summary>
        [Column("preparationStatus"), JsonProperty("preparationStatus")]
        public string PreparationStatus { get; set; }

        [Column("conversionApplicable"), JsonProperty("conversionApplicable")]
        public bool ConversionApplicable { get; set; }

        [Column("allowNegativeStock"), JsonProperty("allowNegativeStock")]
        public bool AllowNegativeStock { get; set; }

        [Column("defaultConversionId"), JsonProperty("defaultConversionId")]
        public int DefaultConversionId { get; set; }

        /// <summary>
        /// CascadeRead with ReadOnly means the recursive SQLite-Net Extensions read loads these
        /// rows with the product, but inserts and updates with children do not write them back.
        /// EanCodeDetails, SkuDetails and FlatOffers are set up the same way.
        /// </summary>
        [Column("serialNumberDetails"), JsonProperty("serialNumberDetails"), OneToMany(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public List<SerialNumberDetail> SerialNumberDetails { get; set; }

        [Column("eanCodeDetails"), JsonProperty("eanCodeDetails"), OneToMany(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public List<EanCodeDetail> EanCodeDetails { get; set; }

        /// <summary>
        /// CascadeOperation.All makes recursive reads, inserts and deletes go through to these
        /// rows. Ingredients, Variants and ModifierGroups share this setting, so deleting a product
        /// with children recursively also removes theirs.
        /// </summary>
        [Column("itemTaxPreferences"), JsonProperty("itemTaxPreferences"), OneToMany(CascadeOperations = CascadeOperation.All)]
        public List<ItemTaxPreference> ItemTaxPreferences { get; set; }

        [Ignore]
        public SerialNumberDetail SerialNumber { get; set; }

        [Column("skuDetails"), JsonProperty("skuDetails"), OneToMany(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public List<SkuDetail> SkuDetails { get; set; }

        [Column("ingredients"), JsonProperty("ingredients"), OneToMany(CascadeOperations = CascadeOperation.All)]
        public List<Ingredient> Ingredients { get; set; }

        [Column("variants"), JsonProperty("variants"), OneToMany(CascadeOperations = CascadeOperation.All)]
        public List<Variant> Variants { get; set; }

        [Column("modifierGroups"), JsonProperty("modifierGroups"), OneToMany(CascadeOperations = CascadeOperation.All)]
        public List<ModifierGroup> ModifierGroups { get; set; }

        [Column("productTypeId"), JsonProperty("productTypeId")]
        public string ProductTypeId { get; set; }

        [Column("checkExpiry"), JsonProperty("checkExpiry")]
        public bool CheckExpiry { get; set; }

        /// <summary>
        /// Nullable. When it is null, DefaultBillingQuantityValue takes the configured default
        /// instead.
        /// </summary>
        [Column("defaultBillingQuantity"), JsonProperty("defaultBillingQuantity")]
        public long? DefaultBillingQuantity { get; set; }

        [Column("rack"), JsonProperty("rack")]
        public string Rack { get; set; }

        [Column("shelf"), JsonProperty("shelf")]
        public string Shelf { get; set; }

        [Column("box"), JsonProperty("box")]
        public string Box { get; set; }

        [Column("drugName"), JsonProperty("drugName")]
        public string DrugName { get; set; }

        [Column("itemType"), JsonProperty("itemType")]
        public int ItemType { get; set; }

        /// <summary>
        /// The column "kom" and the JSON key "kindOfMedicine" differ, so renaming either side must
        /// keep the other mapping intact. DiseaseId, ParentItemCode, MasterRate and
        /// MinimumSaleQuantity also use stored names unlike their property names.
        /// </summary>
        [Column("kom"), JsonProperty("kindOfMedicine")]
        public string Kom { get; set; }

        [Column("allowUnit"), JsonProperty("allowUnit")]
        public string AllowUnit { get; set; }

        [Column("isWeighable"), JsonProperty("isWeighable")]
        public bool? IsWeighable { get; set; }

        /// <summary>
        /// A value set on the item wins over the configuration. Example: IsWeighable false gives
        /// false whatever the configuration says, while IsWeighable null with configured true gives
        /// true.
        /// </summary>
        [Ignore]
        public bool IsWeighableValue
        {
            get
            {
                return IsWeighable != null ? (bool)IsWeighable : Evvevo.POS.Core.Settings.AppSettings.WebReporter.ConfigurationFactory.IsWeighable;
            }
        }

        /// <summary>
        /// Example: DecimalDigit 3 returns 3. A null DecimalDigit returns the configured
        /// DecimalDigits.
        /// </summary>
        [Ignore]
        public int DecimalDigitsValue
        {
            get
            {
                return DecimalDigit != null ? (int)DecimalDigit : Evvevo.POS.Core.Settings.AppSettings.WebReporter.ConfigurationFactory.DecimalDigits;
            }
        }

        /// <summary>
        /// Example: DefaultBillingQuantity 5 returns 5. A null value takes the configured
        /// DefaultQty, and the result is then cast to long.
        /// </summary>
        [Ignore]
        public long DefaultBillingQuantityValue
        {
            get
            {
                return (long)(DefaultBillingQuantity != null ? DefaultBillingQuantity : Evvevo.POS.Core.Settings.AppSettings.WebReporter.ConfigurationFactory.DefaultQty);
            }
        }

        [Column("sellBy"), JsonProperty("sellBy")]
        public string SellBy { get; set; }

        [Column("minimumMargin"), JsonProperty("minimumMargin")]
        public double MinimumMargin { get; set; }

        [Ignore]
        public List<SerialNumberDetail> SerialNumberDetailsInternal { get; set; }

        [Ignore]
        public SkuDetail SkuDetail { get; set; }

        /// <summary>
        /// Marked [Ignore] without JsonIgnore, so conversion mappings and the selected conversion
        /// travel in JSON but never reach the table.
        /// </summary>
        [Ignore]
        public List<ConversionMapping> ConversionMappings { get; set; }

        [Ignore]
        public ConversionMapping SelectedConversion { get; set; }

        [Ignore]
        public MatrixDetail MatrixDetail { get; set; }

        [Ignore]
        public string MatrixDetailValue { get; set; }

        [Ignore]
        public string TaxName { get; set; }

        [Ignore]
        public int Key { get; set; }

        [Ignore]
        public string ModelId { get; set; }

        [Ignore]
        public string IsInclusiveTaxUI { get; set; }

        [Ignore]
        public double ItemBillDiscountAmount { get; set; }

        [Ignore]
        public double Quantity { get; set; }

        /// <summary>
        /// Computed on each read and never stored. Example: Quantity 10 and FreeQuantity 2 give 12.
        /// </summary>
        [Ignore]
        public double QuantityWithFree
        {
            get { return Quantity + FreeQuantity; }
        }

        [Ignore]
        public double FreeQuantity { get; set; }

        [Ignore]
        public double Meters { get; set; }

        [Ignore]
        public double Total { get; set; }

        [Ignore]
        public double TotalWithDiscount { get; set; }

        /// <summary>
        /// Like the other ...WithCurrency properties, this formats its number through DoubleHelper
        /// at read time, so changing TotalWithDiscount is the only way to change the text.
        /// </summary>
        [Ignore]
        public string TotalWithDiscountWithCurrency { get => DoubleHelper.RoundedStringWithCurrency(TotalWithDiscount); }

        [Ignore]
        public double EditedPrice { get; set; }

        [Ignore]
        public string EditedPriceWithCurrency { get => DoubleHelper.RoundedStringWithCurrency(EditedPrice); }

        [Ignore]
        public string LastSelectMode { get; set; }

        [Ignore]
        public double Tax { get; set; }

        [Ignore]
        public double TaxForSingleQuantity { get; set; }

        [Ignore]
        public double PriceWithoutTax { get; set; }

        [Ignore]
        public string SkuNo { get; set; }

        [Ignore]
        public long PurchaseId { get; set; }

        [Ignore]
        public string SupplierName { get; set; }

        [Ignore]
        public string BarCode { get; set; }

        [Ignore]
        public long LocationId { get; set; }

        [Ignore]
        public bool IsFromBarCodeScan { get; set; }

        /// <summary>
        /// Each entry maps a tax object to a double. Keys follow the equality of the ITaxBase
        /// instances, so two distinct objects for the same tax stay separate keys unless that type
        /// defines equality. These maps are kept out of both the table and JSON.
        /// </summary>
        [Ignore, JsonIgnore]
        public Dictionary<ITaxBase, double> TaxSplitUp { get; set; }

        /// <summary>
        /// Holds a list of such maps rather than a single one. It starts null like the other
        /// split-up fields.
        /// </summary>
        [Ignore, JsonIgnore]
        public List<Dictionary<ITaxBase, double>> ModifierTaxSplitUp { get; set; }

        [Ignore, JsonIgnore]
        public Dictionary<ITaxBase, double> GoodsSplitUp { get; set; }

        [Ignore, JsonIgnore]
        public Dictionary<ITaxBase, double> NonZeroTaxSplitUp { get; set; }

        [Ignore, JsonIgnore]
        public List<Dictionary<ITaxBase, double>> NonZeroModifierTaxSplitUp { get; set; }


        [Ignore, JsonIgnore]
        public long PriceLevelId { get; set; }

        [Ignore, JsonIgnore]
        public long VolumePriceLevelId { get; set; }

        [Ignore, JsonIgnore]
        public int PricePickedFrom { get; set; }

        [Ignore, JsonIgnore]
        public bool IsPriceEditApplied { get; set; }

        [Ignore, JsonIgnore]
        public double SaleReturnQty { get; set; }

        [Ignore, JsonIgnore]
        public double SaleReturnFreeQty { get; set; }

        [Ignore, JsonIgnore]
        public string MatrixEanCode { get; set; }

        /// <summary>
        /// A line's item discount is read as a percentage until the cashier or an offer chooses
        /// an amount.
        /// </summary>
        [Ignore, JsonIgnore]
        public string DiscountMode { get; set; } = Core.Domain.Models.DiscountMode.Percentage.ToString();

        /// <summary>
        /// The special, flat and scheme offer modes have no default and stay null until set, unlike
        /// DiscountMode.
        /// </summary>
        [Ignore, JsonIgnore]
        public string SpecialOfferDiscountMode { get; set; }

        [Ignore, JsonIgnore]
        public string FlatOfferDiscountMode { get; set; }

        [Ignore, JsonIgnore]
        public string SchemeOfferDiscountMode { get; set; }

        /// <summary>
        /// ConversionFactor is a plain runtime value set by other code. ChildConversionFactor, by
        /// contrast, is derived from the stored conversions.
        /// </summary>
        [Ignore, JsonIgnore]
        public double ConversionFactor { get; set; }

        [Ignore, JsonIgnore]
        public string PriceLevelName { get; set; }

        [Ignore, JsonIgnore]
        public long RepCode { get; set; }

        [Column("diseasePk"), JsonProperty("diseasePk")]
        public string DiseaseId { get; set; }

        [Ignore, JsonIgnore]
        public double RepCommision { get; set; }

        [Ignore, JsonIgnore]
        public bool IsUnicodeMapped { get; set; }

        [Ignore, JsonIgnore]
        public bool IsOfferApplied { get; set; }

        [Ignore, JsonIgnore]
        public double OfferAppliedQty { get; set; }

        [Ignore, JsonIgnore]
        public double OfferAppliedPrice { get; set; }

        [Ignore, JsonIgnore]
        public OfferType OfferAppliedType { get; set; }

        [Ignore, JsonIgnore]
        public ItemDiscMode ItemDiscMode { get; set; }

        [Ignore, JsonIgnore]
        public ItemDiscMode ItemPLDiscMode { get; set; }
        
        [Ignore, JsonIgnore]
        public double PriceListDiscount { get; set; }

        [Ignore, JsonIgnore]
        public double TotalSerialQuantity { get; set; }

        [Ignore, JsonIgnore]
        public bool InvokeSetPriceLevel { get; set; }

        [Ignore, JsonIgnore]
        public bool IsNextAddedItem { get; set; }

        [Ignore, JsonIgnore]
        public string UnicodeName { get; set; }

        [Ignore, JsonIgnore]
        public int OfferCode { get; set; }

        [Column("taxSlabId"), JsonProperty("taxSlabId")]
        public int TaxSlabId { get; set; }

        [Column("dueDays"), JsonProperty("dueDays")]
        public int DueDays { get; set; }

        [Column("multipleQuantities"), JsonProperty("multipleQuantities")]
        public long MultipleQuantities { get; set; }

        [Column("companyCode"), JsonProperty("companyCode")]
        public string CompanyCode { get; set; }

        [Column("pack"), JsonProperty("pack")]
        public string Pack { get; set; }

        [Column("description"), JsonProperty("description")]
        public string Description { get; set; }

        [Column("parentCode"), JsonProperty("parentCode")]
        public long ParentItemCode { get; set; }

        /// <summary>
        /// ChildItemConversion and ParentItemConversion are the inputs to ChildConversionFactor.
        /// </summary>
        [Column("childitemConversion"), JsonProperty("childitemConversion")]
        public double ChildItemConversion { get; set; }

        [Column("parentItemConversion"), JsonProperty("parentItemConversion")]
        public double ParentItemConversion { get; set; }

        [Column("priceType"), JsonProperty("priceType")]
        public string PriceType { get; set; }

        [Column("priceTypeDesc"), JsonProperty("priceTypeDesc")]
        public string PriceTypeDesc { get; set; }

        [Column("allowChangeSelling"), JsonProperty("allowChangeSelling")]
        public int AllowChangeSelling { get; set; }

        [Column("isOffer"), JsonProperty("isOffer")]
        public int IsOffer { get; set; }

        [Column("offerFreeQty"), JsonProperty("offerFreeQty")]
        public double OfferFreeQty { get; set; }

        [Column("offerQty"), JsonProperty("offerQty")]
        public double OfferQty { get; set; }

        [Column("offerRate"), JsonProperty("offerRate")]
        public double OfferRate { get; set; }

        [Column("offerProdDisc"), JsonProperty("offerProdDisc")]
        public double OfferProdDisc { get; set; }

        [Column("offerPerQtyDisc"), JsonProperty("offerPerQtyDisc")]
        public double OfferPerQtyDisc { get; set; }

        [Column("isInventoryTracking"), JsonProperty("isInventoryTracking")]
        public bool IsInventoryTracking { get; set; }

        /// <summary>
        /// WPF's Visibility defaults to Visible, so this property and every other Visibility
        /// property here shows its element until code sets it to Collapsed or Hidden.
        /// </summary>
        [Ignore, JsonIgnore]
        public Visibility OutOfStockVisbility { get; set; }

        [Ignore, JsonIgnore]
        public Visibility LimitedStockVisbility { get; set; }

        [Ignore, JsonIgnore]
        public bool IsSubProduct { get; set; }

        /// <summary>
        /// Products nested inside a product. Because only [Ignore] is applied, they are serialized
        /// recursively into JSON.
        /// </summary>
        [Ignore]
        public List<Product> SubProducts { get; set; }

        /// <summary>
        /// Starts as a new instance so callers can set its members without a null check.
        /// ProductProperty and both modifier option lists are set up the same way, while the other
        /// lists start null.
        /// </summary>
        [Ignore, JsonIgnore]
        public OpticalDetail OpticalDetail { get; set; } = new OpticalDetail();

        [Ignore, JsonIgnore]
        public string QuantityInUnit { get; set; }

        [Ignore, JsonIgnore]
        public bool NotAppliedConversion { get; set; }

        [Column("extraCessPerQty"), JsonProperty("extraCessPerQty")]
        public double ExtraCessPerQty { get; set; }

        [Ignore, JsonIgnore]
        public List<string> TaxAliasList { get; set; }

        [Ignore]
        public double ItemExtraCessAmount { get; set; }

        [Ignore, JsonIgnore]
        public string ItemRemarks { get; set; }

        [Ignore, JsonIgnore]
        public WeighableBarcodeResult WeighableBarcodeResult { get; set; }

        /// <summary>
        /// IsOpenItem also reads this field.
        /// </summary>
        [Column("focusOnField"), JsonProperty("focusOnField")]
        public string FocusOnField { get; set; }

        [Ignore, JsonIgnore]
        public string OpenItemRemarks { get; set; }

        [Ignore, JsonIgnore]
        public bool IsWeighableFailure { get; set; }

        [Ignore, JsonIgnore]
        public double CalculatedPrice { get; set; }

        [Ignore, JsonIgnore]
        public double SubTotal { get; set; }

        [Ignore, JsonIgnore]
        public bool IsOpenItem
        {
            get
            {
                // PreparationStatus must equal "Open Item" exactly and case-sensitively, while
                // FocusOnField is matched ignoring case. Both are null-checked first. Example:
                // "open item" gives false, but "RATE WITH EMPTY VALUE" gives true.
                if ((PreparationStatus != null && PreparationStatus.Equals("Open Item"))
                 || (FocusOnField != null && FocusOnField.Equals("Rate with empty value", StringComparison.OrdinalIgnoreCase)))
                    return true;
                else
                    return false;
            }
        }

        [Column("exemptedItemRemark"), JsonProperty("exemptedItemRemark")]
        public string ExemptedItemRemark { get; set; }

        [Ignore, JsonIgnore]
        public EanCodeDetail SelectedEanCodeDetail { get; set; }

        [Ignore, JsonIgnore]
        public bool IsEanCodeBasedConversion { get; set; }

        /// <summary>
        /// AllowFree is stored with the product. IsFree below is only a runtime flag.
        /// </summary>
        [Column("allowFree"), JsonProperty("allowFree")]
        public bool AllowFree { get; set; }

        [Ignore, JsonIgnore]
        public bool IsFree { get; set; }

        [Column("minimumStock"), JsonProperty("minimumStock")]
        public double MinimumStock { get; set; }

        [Column("defaultMeterQty"), JsonProperty("defaultMeterQty")]
        public double DefaultMeterQty { get; set; }

        /// <summary>
        /// Volume multiplies Quantity and FreeQuantity in TotalVolume and TotalFreeVolume.
        /// </summary>
        [Column("volume"), JsonProperty("volume")]
        public double Volume { get; set; }

        [Ignore, JsonIgnore]
        public bool IsTaxCalculated { get; set; }

        [Ignore, JsonIgnore]
        public bool IsProfitValidated { get; set; }

        [Ignore, JsonIgnore]
        public string SaleCartDetails { get; set; }

        [Ignore, JsonIgnore]
        public string SaleCartMinimalInformationDetails { get; set; }

        [Ignore, JsonIgnore]
        public Visibility SaleCartMinimalInformationDetailsVisibility { get; set; }

        [Ignore, JsonIgnore]
        public string PriceWithCurrency { get => DoubleHelper.RoundedStringWithCurrency(Price); }

        [Ignore, JsonIgnore]
        public string ServiceTypeStock
        {
            get
            {
                // The product type is upper-cased with the invariant culture before the
                // comparison, so "Service" or "service" shows the resource text. A null
                // ProductType falls through to the stock number. The "0.######" format drops
                // trailing zeros and keeps up to six decimals. Example: 12.50 gives "12.5", 3.0
                // gives "3", and 0.1234567 gives "0.123457".
                return ProductType?.ToUpper(System.Globalization.CultureInfo.InvariantCulture) == "SERVICE" ? Resources.Service_NA : Stock.ToString("0.######", System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        [Ignore, JsonIgnore]
        public string SaleCartDetails2 { get; set; }

        [Ignore, JsonIgnore]
        public Visibility SaleCartDetails2Visiblity { get; set; }

        [Ignore, JsonIgnore]
        public string ItemRemarksDetails { get; set; }

        [Ignore, JsonIgnore]
        public Visibility SaleCartDetailsVisiblity { get; set; }

        [Ignore, JsonIgnore]
        public Visibility SaleCartOpenItemVisiblity { get; set; }

        [Ignore, JsonIgnore]
        public Visibility SaleCartItemRemarksVisiblity { get; set; }

        [Ignore, JsonIgnore]
        public string SaleCartOpenItemRemarksString { get; set; }

        [Ignore, JsonIgnore]
        public Visibility SaleCartProductTypeVisiblity { get; set; }

        [Ignore, JsonIgnore]
        public string SaleCartProductTypeString { get; set; }

        [Ignore, JsonIgnore]
        public Visibility SaleCartProductOfferAppliedVisiblity { get; set; }

        [Ignore, JsonIgnore]
        public Visibility SaleCartProductBarCodeVisiblity { get; set; }

        [Ignore, JsonIgnore]
        public Visibility SaleCartProductBarEanCodeVisiblity { get; set; }

        [Ignore, JsonIgnore]
        public Visibility SaleCartProductPriceLevelVisiblity { get; set; }

        [Ignore, JsonIgnore]
        public Visibility SaleCartProductPriceLevelConflictVisiblity { get; set; }

        [Ignore, JsonIgnore]
        public string SaleCartTotalWithDiscountDecimalString { get; set; }

        [Ignore, JsonIgnore]
        public string SaleCartOfferAppliedType { get; set; }

        [Ignore, JsonIgnore]
        public string SaleCartReturnTag { get; set; }

        [Ignore, JsonIgnore]
        public string SaleCartSpecialOfferName { get; set; }

        [Ignore, JsonIgnore]
        public string SaleCartSchemeOfferName { get; set; }

        [Ignore, JsonIgnore]
        public string SaleCartFlatOfferName { get; set; }

        [Ignore, JsonIgnore]
        public Visibility SaleCartSpecialOfferNameVisibility { get; set; }

        [Ignore, JsonIgnore]
        public Visibility SaleCartSchemeOfferNameVisibility { get; set; }

        [Ignore, JsonIgnore]
        public Visibility SaleCartReturnTagVisibility { get; set; }

        [Ignore, JsonIgnore]
        public Visibility SaleCartFlatOfferNameVisibility { get; set; }

        [Ignore, JsonIgnore]
        public string SaleCartItemDiscountDecimalString { get; set; }

        [Ignore, JsonIgnore]
        public string SaleCartMeterContent { get; set; }

        [Ignore, JsonIgnore]
        public string SaleCartConversionContent { get; set; }

        [Ignore, JsonIgnore]
        public string SaleCartEditedPriceDecimalString { get; set; }

        [Ignore, JsonIgnore]
        public string SaleCartMrpDecimalString { get; set; }

        [Ignore, JsonIgnore]
        public bool IsFavAdd { get; set; }

        [Ignore, JsonIgnore]
        public bool IsAddesAsFav { get; set; }

        [Ignore, JsonIgnore]
        public int Position { get; set; }

        [Ignore, JsonIgnore]
        public long FavId { get; set; }

        /// <summary>
        /// Driven only by IsAddesAsFav, which is a separate flag from IsFavAdd.
        /// </summary>
        [Ignore, JsonIgnore]
        public Visibility IsMarkAsFavVisiblity { get { return IsAddesAsFav ? Visibility.Visible : Visibility.Collapsed; } }

        /// <summary>
        /// This and InverseIsFavAddVisiblity are exact opposites, so a view bound to both always
        /// shows one of two elements.
        /// </summary>
        [Ignore, JsonIgnore]
        public Visibility IsFavAddVisiblity { get { return IsFavAdd ? Visibility.Visible : Visibility.Collapsed; } }

        [Ignore, JsonIgnore]
        public Visibility InverseIsFavAddVisiblity { get { return IsFavAdd ? Visibility.Collapsed : Visibility.Visible; } }

        /// <summary>
        /// Example: Quantity 3 and Volume 0.5 give 1.5. TotalFreeVolume applies the same rule to
        /// FreeQuantity.
        /// </summary>
        [Ignore, JsonIgnore]
        public double TotalVolume { get { return Quantity * Volume; } }

        [Ignore, JsonIgnore]
        public double TotalFreeVolume { get { return FreeQuantity * Volume; } }

        [Ignore, JsonIgnore]
        public bool IsItemWisePriceLevelApplied { get; set; }

        /// <summary>
        /// A read-only cascaded relationship like SerialNumberDetails, but marked JsonIgnore, so it
        /// is filled only from the database.
        /// </summary>
        [JsonIgnore, OneToMany(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public List<FlatOffer> FlatOffers { get; set; }

        [Ignore, JsonIgnore]
        public double OldItemDiscountAmountPerLitre { get; set; }

        [Ignore, JsonIgnore]
        public double SchemeOfferItemDiscountPercentage { get; set; }

        [Ignore, JsonIgnore]
        public double SchemeOfferItemDiscountAmount { get; set; }

        [Ignore, JsonIgnore]
        public double SchemeOfferItemDiscountAmountPerVolume { get; set; }

        [Ignore, JsonIgnore]
        public double SpecialOfferItemDiscountPercentage { get; set; }

        [Ignore, JsonIgnore]
        public double SpecialOfferItemDiscountAmount { get; set; }

        [Ignore, JsonIgnore]
        public double FlatOfferItemDiscountPercentage { get; set; }

        [Ignore, JsonIgnore]
        public double FlatOfferItemDiscountAmount { get; set; }

        [Ignore, JsonIgnore]
        public double FlatOfferDiscountAmountPerVolume { get; set; }

        [Ignore, JsonIgnore]
        public SpecialOfferType SpecialOfferType { get; set; }

        [Ignore, JsonIgnore]
        public SchemeOfferType SchemeOfferType { get; set; }

        [Ignore, JsonIgnore]
        public double ItemSchemeBillDiscountPercentage { get; set; }

        [Ignore, JsonIgnore]
        public double ItemSchemeBillDiscountAmount { get; set; }

        [Ignore, JsonIgnore]
        public double ItemSpecialBillDiscountPercentage { get; set; }

        [Ignore, JsonIgnore]
        public double ItemSpecialBillDiscountAmount { get; set; }

        [Ignore, JsonIgnore]
        public int SchemeitemOfferCode { get; set; }

        [Column("itemMasterRate"), JsonProperty("itemMasterRate")]
        public double MasterRate { get; set; }

        [Ignore, JsonIgnore]
        public bool IsAutoGeneratedItemFromOffer { get; set; }

        [Column("warrantyMonth"), JsonProperty("warrantyMonth")]
        public long WarrantyMonth { get; set; }

        [Column("purchasePrice"), JsonProperty("purchasePrice")]
        public double PurchasePrice { get; set; }

        [Column("applyMasterRate"), JsonProperty("applyMasterRate")]
        public bool ApplyMasterRate { get; set; }

        [Column("minSaleQty"), JsonProperty("minSaleQty")]
        public double MinimumSaleQuantity { get; set; }

        [Column("pricePolicy"), JsonProperty("pricePolicy")]
        public PricePolicy PricePolicyType { get; set; }

        [Column("imageLocalUrl"), JsonProperty("imageLocalUrl")]
        public string ImageLocalUrl { get; set; }

        [Column("isNonMRP"), JsonProperty("isNonMRP")]
        public bool IsNonMRP { get; set; }

        /// <summary>
        /// Stored under this exact column name but kept out of JSON. EANAvailability is handled the
        /// same way.
        /// </summary>
        [Column("Is_Stock_Available_In_Location"), JsonIgnore]
        public bool IsStockAvailableInLocation { get; set; }

        [Ignore, JsonIgnore]
        public bool IsReturn { get; set; }

        [Ignore, JsonIgnore]
        public bool IsMisMatchSerialFetching { get; set; }

        [Ignore, JsonIgnore]
        public bool IsUnableToFetch { get; set; }

        [Ignore, JsonIgnore]
        public double GetOriginalPrice { get; set; }

        [Ignore, JsonIgnore]
        public int OrderRefRowNo { get; set; }

        [Ignore, JsonIgnore]
        public bool IsAutoLoadItemForEdit { get; set; }

        [Ignore, JsonIgnore]
        public bool IsAutoLoadForSo { get; set; }

        [Ignore, JsonIgnore]
        public bool ValidateStockForAutoLoadItem { get; set; }

        [Ignore, JsonIgnore]
        public int ParentKey { get; set; }

        [Ignore, JsonIgnore]
        public double SpecialOfferItemDiscountAmountPerVolume { get; set; }

        [Ignore, JsonIgnore]
        public bool IsManualSpecialOfferApplied { get; set; }

        [Ignore, JsonIgnore]
        public bool IsManualPriceEditApplied { get; set; }

        [Ignore]
        public double ItemMargin { get; set; }

        [Ignore]
        public double ItemMarginPercentage { get; set; }

        /// <summary>
        /// Marked both [Ignore] and JsonIgnore, so the loaded image never goes to the table or into
        /// JSON.
        /// </summary>
        [Ignore, JsonIgnore]
        public BitmapImage ImageSource { get; set; }

        [Ignore, JsonIgnore]
        public double SelectedBatchQty { get; set; }

        /// <summary>
        /// This property has no attributes, so it is written to JSON as a computed value.
        /// </summary>
        public double ChildConversionFactor
        {
            get
            {
                // Both conversions must be nonzero before dividing. Otherwise the factor falls
                // back to 1.0 rather than dividing by zero into infinity or NaN. Example: child 12
                // and parent 1 give 12, child 1 and parent 2 give 0.5, and parent 0 gives 1.0.
                if (ParentItemConversion != 0 && ChildItemConversion != 0)
                {
                    return ChildItemConversion / ParentItemConversion;
                }
                else
                {
                    return 1.0;
                }
            }
        }

        [Ignore, JsonIgnore]
        public double PreviousEditedPrice { get; set; }

        [Ignore, JsonIgnore]
        public ProductProperty ProductProperty { get; set; } = new ProductProperty();

        [Column("proffee"), JsonProperty("proffee")]
        public string Proffee { get; set; }

        [Ignore, JsonIgnore]
        public EasyBarcode EasyBarcode { get; set; }

        [Ignore, JsonIgnore]
        public List<AdditionalRowProduct> AdditionalRowProducts { get; set; }

        [Ignore, JsonIgnore]
        public Variant SelectedVariant { get; set; }

        /// <summary>
        /// These lists start empty rather than null, so adding to them or counting them needs no
        /// null check.
        /// </summary>
        [Ignore, JsonIgnore]
        public List<ModifierOption> SelectedModifierOptions { get; set; } = new List<ModifierOption>();

        [Ignore, JsonIgnore]
        public List<ModifierOption> ModifierOptions { get; set; } = new List<ModifierOption>();

        [Ignore, JsonIgnore]
        public bool IsVariantProduct { get; set; }

        [Ignore, JsonIgnore]
        public bool IsVariantParent { get; set; }

        /// <summary>
        /// Bill lines of the item's tax, additional tax, modifier and additional modifier entries;
        /// clearing conflicts puts them on the bill ahead of the item.
        /// </summary>
        [Ignore, JsonIgnore]
        public List<Product> TaxIds { get; set; }

        [Ignore, JsonIgnore]
        public List<Product> AdditionalTaxIds { get; set; }

        [Ignore, JsonIgnore]
        public List<Product> ModifierIds { get; set; }

        [Ignore, JsonIgnore]
        public List<Product> AdditionalModifierIds { get; set; }

        [Ignore, JsonIgnore]
        public string ShowcasePrice { get; set; }

        [Ignore, JsonIgnore]
        public long OrderTypeId { get; set; }

        [Column("EAN_Availability"), JsonIgnore]
        public bool EANAvailability { get; set; }

        [Ignore, JsonIgnore]
        public double PendingSplitQty { get; set; }

        [Ignore, JsonIgnore]
        public bool IsUiPropertiesAssigned { get; set; }

        /// <summary>
        /// A line that stands alone; its quantity is not counted against the batch stock taken by
        /// other lines of the same item.
        /// </summary>
        [Ignore, JsonIgnore]
        public bool IsUnique { get; set; }

        [Ignore, JsonIgnore]
        public string DoNumber { get; set; }

        /// <summary>
        /// NetLoanAmount and DownPayment are runtime-only figures. Their ...WithCurrency properties
        /// format them on every read.
        /// </summary>
        [Ignore, JsonIgnore]
        public double NetLoanAmount { get; set; }

        [Ignore, JsonIgnore]
        public double DownPayment { get; set; }

        [Ignore, JsonIgnore]
        public string NetLoanAmountWithCurrency { get => DoubleHelper.RoundedStringWithCurrency(NetLoanAmount); }

        [Ignore, JsonIgnore]
        public string DownPaymentWithCurrency { get => DoubleHelper.RoundedStringWithCurrency(DownPayment); }

        [Ignore, JsonIgnore]
        public bool IsSODiscrepancy { get; set; }

        [Ignore, JsonIgnore]
        public SODiscrepancyDetails SODiscrepancyDetail { get; set; }

        [Ignore, JsonIgnore]
        public Visibility SODiscrepancyVisibility { get; set; }

        [Ignore, JsonIgnore]
        public string SODiscrepancy { get; set; }

        /// <summary>
        /// Stays null until assigned, unlike the modifier option lists.
        /// </summary>
        [Ignore, JsonIgnore]
        public List<string> BilledQuantity { get; set; }

        /// <summary>
        /// Defaults to Visible like every other Visibility property in this class.
        /// </summary>
        [Ignore, JsonIgnore]
        public Visibility StatusColumnVisibility { get; set; }
    }
}
