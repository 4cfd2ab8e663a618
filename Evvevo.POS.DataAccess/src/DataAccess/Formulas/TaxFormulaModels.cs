/*
 * Plain property bags that carry values into and out of the tax and discount formulas.
 * TaxFormulaInput holds prices, discounts, state codes, round-off digits and slab and modifier
 * data. TaxFormulaOutput, NetGstTaxOutput and DiscountCalculationOutput hold the results, and
 * ConfigDetails holds the switches of a sale's configDetails JSON. None of these types has logic
 * or validation. Every property therefore starts at its type's default (0, false or null) until a
 * caller sets it, and an unset input reaches the formula as that default.
 */
namespace Evvevo.POS.DataAccess.Formulas
{
    using Evvevo.POS.CoreHelper.DataBase.Models;
    using System.Collections.Generic;

    /// <summary>
    /// Input of the native tax formula (TaxFormula.CalculateTax), the same values the JavaScript
    /// formula gets in its input map.
    /// </summary>
    public class TaxFormulaInput
    {
        public double Amount { get; set; }
        public double SellingPrice { get; set; }
        public double Mrp { get; set; }
        /// <summary>
        /// This is kept as text rather than a bool, as are TaxType and GstCalculationBasedOn. These
        /// classes neither parse nor check it.
        /// </summary>
        public string InclusiveTax { get; set; }
        public string TaxType { get; set; }
        public bool InterState { get; set; }
        public bool IsGstExempted { get; set; }
        public string GstCalculationBasedOn { get; set; }
        public double SalesAbatementPercentage { get; set; }
        /// <summary>
        /// Both state codes are long here. The sale converter carries a customer's StateCode as int
        /// on SaleCustomer and as text on RestaurantSaleCustomer, so a caller filling these has to
        /// widen or parse it.
        /// </summary>
        public long LocationStateCode { get; set; }
        public long CustomerStateCode { get; set; }
        public double BillDiscountAmount { get; set; }
        public double BillDiscountPercentage { get; set; }
        public double ItemDiscountPercentage { get; set; }
        public double ItemDiscountAmount { get; set; }
        public double ItemExtraCess { get; set; }
        public string ItemExtraCessAlias { get; set; }
        /// <summary>
        /// This is raw text, not a ConfigDetails instance, and nothing in these classes converts
        /// between the two.
        /// </summary>
        public string ConfigDetails { get; set; }
        public double BillAmount { get; set; }
        /// <summary>
        /// Two separate digit counts are carried, RoundOffDigit and TaxRoundOffDigits, and each
        /// defaults to 0 when left unset.
        /// </summary>
        public int RoundOffDigit { get; set; }
        public int TaxRoundOffDigits { get; set; }
        /// <summary>
        /// Values are typed as object, so whatever reads the map has to cast each entry itself. The
        /// map stays null unless a caller assigns one.
        /// </summary>
        public Dictionary<string, object> TaxGroupMap { get; set; }
        public double SchemeBillDiscountPercentage { get; set; }
        public double SchemeBillDiscountAmount { get; set; }
        public double SchemeOfferItemDiscountPercentage { get; set; }
        public double SchemeOfferItemDiscountAmount { get; set; }
        public double SpecialBillDiscountPercentage { get; set; }
        public double SpecialBillDiscountAmount { get; set; }
        public double SpecialOfferItemDiscountPercentage { get; set; }
        public double SpecialOfferItemDiscountAmount { get; set; }
        public double FlatOfferItemDiscountAmount { get; set; }
        public double FlatOfferItemDiscountPercentage { get; set; }
        public bool IsSlabApplicable { get; set; }
        public string SlabConfigurations { get; set; }
        public double MrpForSingleQty { get; set; }
        /// <summary>
        /// SlabDetails and TaxesForSlab stay null unless set, so a reader has to handle null as
        /// well as an empty list.
        /// </summary>
        public List<TaxSlabDetails> SlabDetails { get; set; }
        public double Rate { get; set; }
        public List<Tax> TaxesForSlab { get; set; }
        public bool CalculateCalamityCess { get; set; }
        public string CustomerGSTType { get; set; }
        public List<Modifier> Modifiers { get; set; }
    }

    /// <summary>
    /// Result of a tax formula; the lower-case names are the names the JavaScript formula returns.
    /// </summary>
    public class TaxFormulaOutput
    {
        /// <summary>
        /// This is a long, unlike the double amounts around it, and stays 0 when the formula does
        /// not set it.
        /// </summary>
        public long taxIdFromSlab { get; set; }
        public double SubTotal { get; set; }
        public string taxAliases { get; set; }
        public double amount { get; set; }
        public double tax { get; set; }
        public Dictionary<string, double> TaxMapResult { get; set; }
        /// <summary>
        /// Holds one dictionary per list entry, each mapping a string key to an amount, beside the
        /// single TaxMapResult map. Both stay null until the formula fills them.
        /// </summary>
        public List<Dictionary<string, double>> ModifierTaxMapResult { get; set; }
        public double billDiscountPercentage { get; set; }
        public double billDiscountAmount { get; set; }
        public double itemDiscountAmount { get; set; }
        public double itemDiscountPercentage { get; set; }
        public double offerSchemeDiscountPercentage { get; set; }
        public double offerSchemeDiscountAmount { get; set; }
        public double offerSpecialDiscountAmount { get; set; }
        public double offerSpecialDiscountPercentage { get; set; }
        public double flatOfferPercentage { get; set; }
        public double flatOfferAmount { get; set; }
        public double schemebillDiscountAmount { get; set; }
        public double schemebillDiscountPercentage { get; set; }
        public double specialbillDiscountAmount { get; set; }
        public double specialbillDiscountPercentage { get; set; }
        public double saleAbatementAmount { get; set; }
        public double salesAbatementPercentage { get; set; }
    }

    public class NetGstTaxOutput
    {
        public double CgstPercentage { get; set; }
        public double SgstPercentage { get; set; }
        public double IgstPercentage { get; set; }
        public double CessPercentage { get; set; }
        public double CalamityCessPercentage { get; set; }
        public double GrossAmount { get; set; }
        public double NetTaxPerc { get; set; }
    }

    public class DiscountCalculationOutput
    {
        public double itemDiscountPercentage { get; set; }
        public double itemDiscountAmount { get; set; }
        public double billDiscountPercentage { get; set; }
        public double billDiscountAamount { get; set; }
        public double schemeBillDiscountPercentage { get; set; }
        public double schemeBillDiscountAmount { get; set; }
        public double specialBillDiscountPercentage { get; set; }
        public double SpecialBillDiscountAmount { get; set; }
        public double offerSchemeDiscountPercentage { get; set; }
        public double offerSchemeDiscountAmount { get; set; }
        public double offerSpecialDiscountPercentage { get; set; }
        public double offerSpecialDiscountAmount { get; set; }
        public double flatOfferPercentage { get; set; }
        public double flatOfferAmount { get; set; }
        public double netTaxPerc { get; set; }
        public double netDiscPerc { get; set; }
        public double goodsAmount { get; set; }
        public double grossAmount { get; set; }
        public double amount { get; set; }
    }

    /// <summary>
    /// The sale's configDetails JSON: 1 switches a rule on.
    /// </summary>
    public class ConfigDetails
    {
        /// <summary>
        /// These are ints, not bools, so besides the 1 named above they can carry any other number
        /// from the JSON. These classes do not restrict the value.
        /// </summary>
        public int ItemDiscountWithouttax { get; set; }
        public int CalculateTaxWithDiscount { get; set; }
        public int BillDiscountWithtax { get; set; }
    }
}
