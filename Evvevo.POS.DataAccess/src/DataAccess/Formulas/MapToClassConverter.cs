/*
 * Converts formula data in both directions: a dictionary of named inputs becomes a
 * TaxFormulaInput, and a sequence of property name/value pairs returned as formula output becomes
 * a TaxFormulaOutput. The input side reads each field through ObjectToDictionaryHelper. The output
 * side uses this class's own lookup extensions, which find keys without regard to case and fall
 * back to 0 or an empty string. ToDictionaryObject collects every double-valued output entry into
 * one map. All members are static and keep no state, so calls can come in any order.
 */
namespace Evvevo.POS.DataAccess.Formulas
{
    using Evvevo.POS.Core.Helpers;
    using Evvevo.POS.CoreHelper.DataBase.Models;
    using Jurassic;
    using Jurassic.Library;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Used to convert the dictionary to class object.
    /// </summary>
    public static class MapToClassConverter
    {
        /// <summary>
        /// Input To Tax Formula Input.
        /// </summary>
        /// <param name="map">The map.</param>
        /// <returns></returns>
        public static TaxFormulaInput ToTaxFormulaInput(this Dictionary<string, object> map)
        {
            // A null map gives null rather than an object whose fields are all defaults, so
            // callers must check the result.
            if (map != null)
            {
                // Several dictionary keys differ from the property they fill. For example,
                // "offerSchemeDiscountPercentage" sets SchemeOfferItemDiscountPercentage, and
                // "item_extra_cess" is snake case. Key strings must match what the producer of the
                // map writes, not the property names. TaxGroupMap receives the input map itself
                // rather than a value read from it. SlabDetails, TaxesForSlab and Modifiers use
                // "as" casts, so any value that is not exactly that list type ends up null instead
                // of throwing.
                return new TaxFormulaInput()
                {
                    
                    Amount = ObjectToDictionaryHelper.GetDoubleValue(map, "amount"),
                    SellingPrice = ObjectToDictionaryHelper.GetDoubleValue(map, "sellingPrice"),
                    Mrp = ObjectToDictionaryHelper.GetDoubleValue(map, "mrp"),
                    InclusiveTax = ObjectToDictionaryHelper.GetStringValue(map, "inclusiveTax"),
                    TaxType = ObjectToDictionaryHelper.GetStringValue(map, "taxType"),
                    InterState = ObjectToDictionaryHelper.GetBoolValue(map, "interState"),
                    IsGstExempted = ObjectToDictionaryHelper.GetBoolValue(map, "isGstExempted"),
                    GstCalculationBasedOn = ObjectToDictionaryHelper.GetStringValue(map, "gstCalculationBasedOn"),
                    SalesAbatementPercentage = ObjectToDictionaryHelper.GetDoubleValue(map, "salesAbatementPercentage"),
                    LocationStateCode = ObjectToDictionaryHelper.GetLongValue(map, "locationStateCode"),
                    CustomerStateCode = ObjectToDictionaryHelper.GetLongValue(map, "customerStateCode"),
                    BillDiscountAmount = ObjectToDictionaryHelper.GetDoubleValue(map, "billDiscountAmount"),
                    BillDiscountPercentage = ObjectToDictionaryHelper.GetDoubleValue(map, "billDiscountPercentage"),
                    ItemDiscountPercentage = ObjectToDictionaryHelper.GetDoubleValue(map, "itemDiscountPercentage"),
                    ItemDiscountAmount = ObjectToDictionaryHelper.GetDoubleValue(map, "itemDiscountAmount"),
                    ItemExtraCess = ObjectToDictionaryHelper.GetDoubleValue(map, "item_extra_cess"),
                    ItemExtraCessAlias = ObjectToDictionaryHelper.GetStringValue(map, "item_extra_cess_alias"),
                    ConfigDetails = ObjectToDictionaryHelper.GetStringValue(map, "configDetails"),
                    BillAmount = ObjectToDictionaryHelper.GetDoubleValue(map, "billAmount"),
                    RoundOffDigit = ObjectToDictionaryHelper.GetIntValue(map, "roundOffDigit"),
                    TaxRoundOffDigits = ObjectToDictionaryHelper.GetIntValue(map, "taxRoundOffDigits"),
                    TaxGroupMap =  map ,
                    SchemeBillDiscountPercentage = ObjectToDictionaryHelper.GetDoubleValue(map, "schemebillDiscountPercentage"),
                    SchemeBillDiscountAmount = ObjectToDictionaryHelper.GetDoubleValue(map, "schemebillDiscountAmount"),
                    SchemeOfferItemDiscountPercentage = ObjectToDictionaryHelper.GetDoubleValue(map, "offerSchemeDiscountPercentage"),
                    SchemeOfferItemDiscountAmount = ObjectToDictionaryHelper.GetDoubleValue(map, "offerSchemeDiscountAmount"),
                    SpecialBillDiscountPercentage = ObjectToDictionaryHelper.GetDoubleValue(map, "specialbillDiscountPercentage"),
                    SpecialBillDiscountAmount = ObjectToDictionaryHelper.GetDoubleValue(map, "specialbillDiscountAmount") ,
                    SpecialOfferItemDiscountPercentage = ObjectToDictionaryHelper.GetDoubleValue(map, "offerSpecialDiscountPercentage"),
                    SpecialOfferItemDiscountAmount = ObjectToDictionaryHelper.GetDoubleValue(map, "offerSpecialDiscountAmount"),
                    FlatOfferItemDiscountAmount = ObjectToDictionaryHelper.GetDoubleValue(map, "flatOfferAmount"),
                    FlatOfferItemDiscountPercentage = ObjectToDictionaryHelper.GetDoubleValue(map, "flatOfferPercentage"),
                    IsSlabApplicable = ObjectToDictionaryHelper.GetBoolValue(map, "isSlabApplicable"),
                    SlabConfigurations = ObjectToDictionaryHelper.GetStringValue(map, "slabConfigurations"),
                    MrpForSingleQty = ObjectToDictionaryHelper.GetDoubleValue(map, "mrpForSingleQty"),
                    SlabDetails = ObjectToDictionaryHelper.GetValue(map, "slabDetailsObject") as List<TaxSlabDetails>,
                    Rate = ObjectToDictionaryHelper.GetDoubleValue(map, "rate"),
                    TaxesForSlab = ObjectToDictionaryHelper.GetValue(map, "taxesForSlabObject") as List<Tax>,
                    CalculateCalamityCess = ObjectToDictionaryHelper.GetBoolValue(map, "calculateCalamityCess"),
                    CustomerGSTType = ObjectToDictionaryHelper.GetStringValue(map, "customerGSTType"),
                    Modifiers = ObjectToDictionaryHelper.GetValue(map, "modifiers") as List<Modifier>,
                };
            }
            // Reached only when the map is null.
            return null;
        }

        /// <summary>
        /// To the tax formula output.
        /// </summary>
        /// <param name="outputMap">The output map.</param>
        /// <returns></returns>
        public static TaxFormulaOutput ToTaxFormulaOutput(this IEnumerable<PropertyNameAndValue> outputMap)
        {
            // As with the input conversion, a null sequence yields null, not an empty output.
            if (outputMap != null)
            {
                // Each scalar field uses the lookup extensions below, so an absent key or a null
                // value leaves the field at 0 or an empty string. TaxMapResult also holds every
                // double-valued entry, including ones already copied into named fields such as
                // "tax" and "amount".
                return new TaxFormulaOutput()
                {
                    taxIdFromSlab = outputMap.GetLongValue("taxIdFromSlab"),
                    SubTotal = outputMap.GetDoubleValue("subTotal"),
                    taxAliases = outputMap.GetStringValue("taxAliases"),
                    amount = outputMap.GetDoubleValue("amount"),
                    tax = outputMap.GetDoubleValue("tax"),
                    TaxMapResult = outputMap.ToDictionaryObject(),
                    billDiscountPercentage = outputMap.GetDoubleValue("billDiscountPercentage"),
                    billDiscountAmount = outputMap.GetDoubleValue("billDiscountAmount"),
                    itemDiscountAmount = outputMap.GetDoubleValue("itemDiscountAmount"),
                    itemDiscountPercentage = outputMap.GetDoubleValue("itemDiscountPercentage"),
                    offerSchemeDiscountPercentage= outputMap.GetDoubleValue("offerSchemeDiscountPercentage"),
                    offerSchemeDiscountAmount = outputMap.GetDoubleValue("offerSchemeDiscountAmount"),
                    offerSpecialDiscountAmount = outputMap.GetDoubleValue("offerSpecialDiscountAmount"),
                    offerSpecialDiscountPercentage = outputMap.GetDoubleValue("offerSpecialDiscountPercentage"),
                    flatOfferPercentage = outputMap.GetDoubleValue("flatOfferPercentage"),
                    flatOfferAmount = outputMap.GetDoubleValue("flatOfferAmount"),
                    schemebillDiscountAmount = outputMap.GetDoubleValue("schemebillDiscountAmount"),
                    schemebillDiscountPercentage = outputMap.GetDoubleValue("schemebillDiscountPercentage"),
                    specialbillDiscountAmount = outputMap.GetDoubleValue("specialbillDiscountAmount"),
                    specialbillDiscountPercentage = outputMap.GetDoubleValue("specialbillDiscountPercentage"),
                    saleAbatementAmount = outputMap.GetDoubleValue("saleAbatementAmount"),
                    salesAbatementPercentage = outputMap.GetDoubleValue("salesAbatementPercentage"),
                };
            }
            // Reached only when the output sequence is null.
            return null;
        }

        /// <summary>
        /// Gets the long value.
        /// </summary>
        /// <param name="outputMap">The output map.</param>
        /// <param name="key">The key.</param>
        /// <returns></returns>
        public static long GetLongValue(this IEnumerable<PropertyNameAndValue> outputMap, string key)
        {
            // Stays 0 when the sequence is null, the key is absent or its value is null.
            long value = 0;
            // Each Key is turned into text and compared with OrdinalIgnoreCase, so "SubTotal"
            // matches a lookup for "subTotal". When several entries match, only the first counts.
            // The same search runs again on the next line to fetch the value.
            if (outputMap != null && outputMap.FirstOrDefault(i => i.Key.ToString().Equals(key, StringComparison.OrdinalIgnoreCase)) != null)
            {
                var val = outputMap.FirstOrDefault(i => i.Key.ToString().Equals(key, StringComparison.OrdinalIgnoreCase)).Value;
                if (val != null)
                {
                    // The value goes through its string form, so 42 or "42" gives 42. Text such as
                    // "12.5" makes Convert.ToInt64 throw a FormatException, and a number beyond
                    // the long range throws an OverflowException; neither is caught here.
                    value = Convert.ToInt64(val.ToString());
                }
            }
            return value;
        }

        /// <summary>
        /// Gets the double value.
        /// </summary>
        /// <param name="outputMap">The output map.</param>
        /// <param name="key">The key.</param>
        /// <returns></returns>
        public static double GetDoubleValue(this IEnumerable<PropertyNameAndValue> outputMap, string key)
        {
            // Stays 0 when nothing matches or the matched value is null.
            double value = 0;
            // Uses the same case-insensitive, first-match search as GetLongValue, also done twice.
            if (outputMap != null && outputMap.FirstOrDefault(i => i.Key.ToString().Equals(key, StringComparison.OrdinalIgnoreCase)) != null)
            {
                var val = outputMap.FirstOrDefault(i => i.Key.ToString().Equals(key, StringComparison.OrdinalIgnoreCase)).Value;
                if (val != null)
                {
                    value = Convert.ToDouble(val.ToString());
                }
            }
            return value;
        }

        /// <summary>
        /// Gets the string value.
        /// </summary>
        /// <param name="outputMap">The output map.</param>
        /// <param name="key">The key.</param>
        /// <returns></returns>
        public static string GetStringValue(this IEnumerable<PropertyNameAndValue> outputMap, string key)
        {
            // Returns an empty string, never null, when nothing is found, which keeps string
            // fields in TaxFormulaOutput non-null.
            string value = string.Empty;
            // Uses the same case-insensitive, first-match lookup as the numeric helpers.
            if (outputMap != null && outputMap.FirstOrDefault(i => i.Key.ToString().Equals(key, StringComparison.OrdinalIgnoreCase)) != null)
            {
                var val = outputMap.FirstOrDefault(i => i.Key.ToString().Equals(key, StringComparison.OrdinalIgnoreCase)).Value;
                if (val != null)
                {
                    // Any non-null value is accepted and rendered with its own ToString, so
                    // numbers also come back as text.
                    value = val.ToString();
                }
            }
            return value;
        }

        /// <summary>
        /// Converts output map to Dictionary
        /// </summary>
        /// <param name="outputMap"></param>
        /// <returns></returns>
        public static Dictionary<string,double> ToDictionaryObject(this IEnumerable<PropertyNameAndValue> outputMap)
        {
            // An empty map is returned for a null sequence, so TaxMapResult is never null.
            Dictionary< string, double > retMap = new Dictionary< string, double >();
            if (outputMap != null)
            {
                foreach (var item in outputMap)
                {
                    // Only values boxed as double are kept. Integers, strings and other objects
                    // are skipped, so an entry holding the int 5 does not appear in the result.
                    if (item.Value is double)
                    {
                        // Unlike the lookups above, this Dictionary uses the default
                        // case-sensitive comparer, so "Tax" and "tax" both fit. An exact duplicate
                        // key makes Add throw an ArgumentException.
                        retMap.Add(item.Key.ToString(), Convert.ToDouble(item.Value.ToString()));
                    }
                }
            }
            // Holds one entry per double-valued pair, keyed by the text form of its Key.
            return retMap;
        }
    }

}
