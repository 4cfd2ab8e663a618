/*
 * Newtonsoft.Json model of one item line inside a StockTransfer. It holds item, SKU, barcode and
 * supplier identifiers, ten numbered category codes, and a quantity with unit conversion values.
 * It also holds purchase rate, price, MRP, discount and a per-tax split in which SGST, CGST, IGST,
 * cess and calamity cess each have an amount and a percentage. Amounts and percentages are held
 * independently, so nothing here derives one from the other or checks that NetAmount matches them.
 * Absent keys leave numbers at zero and strings null.
 */
using Newtonsoft.Json;

namespace Evvevo.POS.CoreHelper.HelperModels
{
    public class StockTransferDetail
    {
        [JsonProperty("itemCode")]
        public long ItemCode { get; set; }

        [JsonProperty("verticalType")]
        public double VerticalType { get; set; }

        [JsonProperty("itemTaxAmount")]
        public double ItemTaxAmount { get; set; }

        /// <summary>
        /// The blank line after this attribute does not detach it, so it still maps TotalTaxAmount.
        /// </summary>
        [JsonProperty("totalTaxAmount")]

        public double TotalTaxAmount { get; set; }

        [JsonProperty("itemTaxPercentage")]
        public double ItemTaxPercentage { get; set; }

        [JsonProperty("amount")]
        public double Amount { get; set; }

        /// <summary>
        /// Category1 to Category10 are fixed numbered slots rather than a list, so an eleventh
        /// level would need a new property and JSON key.
        /// </summary>
        [JsonProperty("category1")]
        public int Category1 { get; set; }

        [JsonProperty("category2")]
        public int Category2 { get; set; }

        [JsonProperty("category3")]
        public int Category3 { get; set; }

        [JsonProperty("category4")]
        public int Category4 { get; set; }

        [JsonProperty("category5")]
        public int Category5 { get; set; }

        [JsonProperty("category6")]
        public int Category6 { get; set; }

        [JsonProperty("category7")]
        public int Category7 { get; set; }

        [JsonProperty("category8")]
        public int Category8 { get; set; }

        [JsonProperty("category9")]
        public int Category9 { get; set; }

        [JsonProperty("category10")]
        public int Category10 { get; set; }

        [JsonProperty("itemSlno")]
        public int ItemSlno { get; set; }

        [JsonProperty("itemUnit")]
        public int ItemUnit { get; set; }

        [JsonProperty("skuNo")]
        public string SkuNo { get; set; }

        [JsonProperty("price")]
        public double Price { get; set; }

        /// <summary>
        /// Held as text, so no date parsing or validation happens when it is read.
        /// </summary>
        [JsonProperty("expiryDate")]
        public string ExpiryDate { get; set; }

        /// <summary>
        /// Quantity is a double here, unlike the int Quantity of SalesOrderItem, so fractional
        /// amounts survive a round trip.
        /// </summary>
        [JsonProperty("quantity")]
        public double Quantity { get; set; }

        [JsonProperty("purchaseRate")]
        public double PurchaseRate { get; set; }

        [JsonProperty("itemDiscountPercentage")]
        public double ItemDiscountPercentage { get; set; }

        [JsonProperty("itemDiscountAmount")]
        public double ItemDiscountAmount { get; set; }

        [JsonProperty("mrp")]
        public double Mrp { get; set; }

        /// <summary>
        /// The conversion code, the conversion quantity and the parent and child conversion numbers
        /// are stored as received, and no conversion is applied here.
        /// </summary>
        [JsonProperty("conversionCode")]
        public int ConversionCode { get; set; }

        [JsonProperty("conversionQuantity")]
        public double ConversionQuantity { get; set; }

        [JsonProperty("parentItemConversion")]
        public int ParentItemConversion { get; set; }

        [JsonProperty("childItemConversion")]
        public int ChildItemConversion { get; set; }

        [JsonProperty("serialAId")]
        public int SerialAId { get; set; }

        /// <summary>
        /// IsFree is a real bool, while IsInclusive further down is a string, so the two flags are
        /// read differently.
        /// </summary>
        [JsonProperty("isFree")]
        public bool IsFree { get; set; }

        [JsonProperty("itemGross")]
        public double ItemGross { get; set; }

        [JsonProperty("pricePickedFrom")]
        public int PricePickedFrom { get; set; }

        [JsonProperty("barcode")]
        public string Barcode { get; set; }

        [JsonProperty("sgstAmount")]
        public double SgstAmount { get; set; }

        [JsonProperty("sgstPercentage")]
        public double SgstPercentage { get; set; }

        [JsonProperty("cgstAmount")]
        public double CgstAmount { get; set; }

        [JsonProperty("cgstPercentage")]
        public double CgstPercentage { get; set; }

        [JsonProperty("igstAmount")]
        public double IgstAmount { get; set; }

        [JsonProperty("igstPercentage")]
        public double IgstPercentage { get; set; }

        [JsonProperty("cessAmount")]
        public double CessAmount { get; set; }

        [JsonProperty("cessPercentage")]
        public double CessPercentage { get; set; }

        [JsonProperty("calamityCessAmount")]
        public double CalamityCessAmount { get; set; }

        [JsonProperty("calamityCessPercentage")]
        public double CalamityCessPercentage { get; set; }

        /// <summary>
        /// Unlike the other taxes, extra cess has an amount but no matching percentage field.
        /// </summary>
        [JsonProperty("extraCessAmount")]
        public double ExtraCessAmount { get; set; }

        [JsonProperty("frightCharge")]
        public double FrightCharge { get; set; }

        [JsonProperty("miscAmount")]
        public double MiscAmount { get; set; }

        [JsonProperty("isInclusive")]
        public string IsInclusive { get; set; }

        /// <summary>
        /// SkuId is a long, separate from the string SkuNo above, and the two are carried without
        /// any cross-check.
        /// </summary>
        [JsonProperty("skuId")]
        public long SkuId { get; set; }

        [JsonProperty("supplierId")]
        public int SupplierId { get; set; }

        [JsonProperty("productType")]
        public string ProductType { get; set; }

        [JsonProperty("gstCode")]
        public long GstCode { get; set; }

        [JsonProperty("netAmount")]
        public double NetAmount { get; set; }

        [JsonProperty("costWithoutTax")]
        public double CostWithoutTax { get; set; }
    }
}
