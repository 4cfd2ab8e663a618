/*
 * Maps one product line of a restaurant sale both to a SQLite table and to JSON. Rows are linked
 * to their parent RestaurantSale through ClientUID and identified locally by an auto-incremented
 * PrimaryKey, while the separate Id travels in JSON. The local bookkeeping fields (ClientUID,
 * ProductUID, PriceWithoutTax, AutoId, PrimaryKey) carry JsonIgnore, so serialization emits only
 * the pricing, tax, discount, unit and kitchen fields.
 */
namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Serialization;
    using SQLite;
    using SQLiteNetExtensions.Attributes;

    public class RestaurantSaleProduct
    {
        /// <summary>
        /// SQLite-Net Extensions uses this foreign key to attach these rows to a RestaurantSale; in
        /// Newtonsoft.Json, JsonIgnore takes precedence over JsonProperty, so the value never
        /// appears in the JSON.
        /// </summary>
        [Column("clientUID")]
        [ForeignKey(typeof(RestaurantSale))]
        [JsonProperty("clientUID")]
        [JsonIgnore]
        public string ClientUID { get; set; }

        [Column("productUID")]
        [JsonProperty("productUID")]
        [JsonIgnore]
        public string ProductUID { get; set; }

        [Column("priceWithoutTax")]
        [JsonProperty("priceWithoutTax")]
        [JsonIgnore]
        public double PriceWithoutTax { get; set; }

        /// <summary>
        /// This is a plain stored integer, not the table key and not filled in automatically;
        /// callers set it themselves, and it is excluded from JSON.
        /// </summary>
        [Column("autoId")]
        [JsonProperty("autoId")]
        [JsonIgnore]
        public int AutoId { get; set; }

        [Column("rowNo")]
        [JsonProperty("rowNo")]
        public int RowNo { get; set; }

        /// <summary>
        /// It is serialized as "id" but is not the local key, so nothing stops several rows from
        /// sharing the same value, including 0.
        /// </summary>
        [Column("id")]
        [JsonProperty("id")]
        public long Id { get; set; }

        /// <summary>
        /// SQLite assigns this on insert; it is local to this table and is never sent in JSON.
        /// </summary>
        [Column("primaryKey")]
        [JsonProperty("primaryKey")]
        [PrimaryKey]
        [AutoIncrement]
        [JsonIgnore]

        public long PrimaryKey { get; set; }

        [Column("name")]
        [JsonProperty("name")]
        public string Name { get; set; }

        [Column("remark")]
        [JsonProperty("remark")]
        public string Remark { get; set; }

        [Column("salePrice")]
        [JsonProperty("salePrice")]
        public double SalePrice { get; set; }

        [Column("cost")]
        [JsonProperty("cost")]
        public double Cost { get; set; }

        /// <summary>
        /// Amount is stored independently of SalePrice and Quantity; nothing here recomputes it, so
        /// any relation among them is kept outside this class.
        /// </summary>
        [Column("quantity")]
        [JsonProperty("quantity")]
        public double Quantity { get; set; }

        [Column("amount")]
        [JsonProperty("amount")]
        public double Amount { get; set; }

        [Column("discountAmount")]
        [JsonProperty("discountAmount")]
        public double DiscountAmount { get; set; }

        [Column("discountRemark")]
        [JsonProperty("discountRemark")]
        public string DiscountRemark { get; set; }

        [Column("hsnCode")]
        [JsonProperty("hsnCode")]
        public string HsnCode { get; set; }

        [Column("taxAmount")]
        [JsonProperty("taxAmount")]
        public double TaxAmount { get; set; }

        [Column("taxId")]
        [JsonProperty("taxId")]
        public long TaxId { get; set; }

        [Column("variantId")]
        [JsonProperty("variantId")]
        public int VariantId { get; set; }

        [Column("categoryId")]
        [JsonProperty("categoryId")]
        public long CategoryId { get; set; }

        /// <summary>
        /// Percentage and amount discounts are separate fields at item and bill level; this class
        /// derives none of them from another.
        /// </summary>
        [Column("itemDiscountPercentage")]
        [JsonProperty("itemDiscountPercentage")]
        public double ItemDiscountPercentage { get; set; }

        [Column("billDiscountPercentage")]
        [JsonProperty("billDiscountPercentage")]
        public double BillDiscountPercentage { get; set; }

        [Column("billDiscountAmount")]
        [JsonProperty("billDiscountAmount")]
        public double BillDiscountAmount { get; set; }

        /// <summary>
        /// It is held as a string rather than a bool, as are the applicability flags below; their
        /// accepted values are not constrained here.
        /// </summary>
        [Column("inclusiveTax")]
        [JsonProperty("inclusiveTax")]
        public string InclusiveTax { get; set; }

        [Column("originalPrice")]
        [JsonProperty("originalPrice")]
        public double OriginalPrice { get; set; }

        [Column("serviceTaxApplicable")]
        [JsonProperty("serviceTaxApplicable")]
        public string ServiceTaxApplicable { get; set; }

        [Column("serviceChargeApplicable")]
        [JsonProperty("serviceChargeApplicable")]
        public string ServiceChargeApplicable { get; set; }

        [Column("loyaltyApplicable")]
        [JsonProperty("loyaltyApplicable")]
        public string LoyaltyApplicable { get; set; }

        [Column("serviceChargeAmount")]
        [JsonProperty("serviceChargeAmount")]
        public double ServiceChargeAmount { get; set; }

        [Column("packingAmount")]
        [JsonProperty("packingAmount")]
        public double PackingAmount { get; set; }

        [Column("abatementPercentage")]
        [JsonProperty("abatementPercentage")]
        public double AbatementPercentage { get; set; }

        [Column("cgstAmount")]
        [JsonProperty("cgstAmount")]
        public double CgstAmount { get; set; }

        [Column("sgstAmount")]
        [JsonProperty("sgstAmount")]
        public double SgstAmount { get; set; }

        /// <summary>
        /// Unlike the CGST and SGST amounts, this is a string, so it is stored as text and written
        /// as a JSON string.
        /// </summary>
        [Column("igstAmount")]
        [JsonProperty("igstAmount")]
        public string IgstAmount { get; set; }

        /// <summary>
        /// The property name differs from its column and JSON key, both "cessAmount"; this value is
        /// also a string.
        /// </summary>
        [Column("cessAmount")]
        [JsonProperty("cessAmount")]
        public string RestaurantCessAmount { get; set; }

        [Column("cgstPercentage")]
        [JsonProperty("cgstPercentage")]
        public double CgstPercentage { get; set; }

        [Column("sgstPercentage")]
        [JsonProperty("sgstPercentage")]
        public double SgstPercentage { get; set; }

        [Column("igstPercentage")]
        [JsonProperty("igstPercentage")]
        public double IgstPercentage { get; set; }

        [Column("gstCode")]
        [JsonProperty("gstCode")]
        public long GstCode { get; set; }

        /// <summary>
        /// This stores a number of decimal places, but nothing in this class rounds the amounts to
        /// it.
        /// </summary>
        [Column("decimalPlaces")]
        [JsonProperty("decimalPlaces")]
        public int DecimalPlaces { get; set; }

        [Column("uomId")]
        [JsonProperty("uomId")]
        public int UomId { get; set; }

        /// <summary>
        /// The unit-conversion values are stored as given; this class does not relate
        /// ConversionQuantity, ConversionVolume, Dividend and Divisor to each other.
        /// </summary>
        [Column("conversionQuantity")]
        [JsonProperty("conversionQuantity")]
        public double ConversionQuantity { get; set; }

        [Column("conversionVolume")]
        [JsonProperty("conversionVolume")]
        public double ConversionVolume { get; set; }

        [Column("dividend")]
        [JsonProperty("dividend")]
        public double Dividend { get; set; }

        [Column("uomName")]
        [JsonProperty("uomName")]
        public string UomName { get; set; }

        [Column("divisor")]
        [JsonProperty("divisor")]
        public double Divisor { get; set; }

        [Column("kitchenInstruction")]
        [JsonProperty("kitchenInstruction")]
        public string KitchenInstruction { get; set; }

        [Column("freeQuantity")]
        [JsonProperty("freeQuantity")]
        public double FreeQuantity { get; set; }
    }
}
