/*
 * Computes the tax, discount amounts and taxable bases for one sale line and its modifiers, and
 * returns them as a TaxFormulaOutput. CalculateTax sends the input down a VAT or a GST path. Each
 * path takes its rates from TaxGroupMap or, when slabs apply, from the tax that FetchTaxFromSlabs
 * picks using an amount chosen by FetchAmountBasedOnConfig. CalculateDiscDetails turns the raw
 * discount fields into amounts, percentages and one net discount percentage, and the path uses
 * that percentage to reduce the taxable base before applying each rate. The matching modifier
 * method then repeats the rate lookup and discount calculation and taxes each modifier price
 * separately; its total is added to the line tax. On the GST side, GetNetGstTax drops components
 * by exemption, customer type and state, and records alias strings in the shared taxAliases list.
 */
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Evvevo.POS.DataAccess.Formulas
{
    /// <summary>
    /// Works out the tax on one sale line. It picks the VAT or GST path, applies rate bands when
    /// they are enabled, spreads item, offer and bill discounts over the line, taxes each modifier
    /// on its own, and returns the amounts per tax. Each GST call clears taxAliases first, while
    /// taxIdFromSlab is only overwritten, so an instance carries it from one call to the next.
    /// </summary>
    public class TaxFormula : IDisposable
    {
        /// <summary>
        /// GetNetGstTax adds to this list on every call, and CalculateGstTax clears it first. One
        /// CalculateGstTax call reaches GetNetGstTax at least twice: once for the line and once for
        /// its modifiers. It can also reach it once more through the slab amount, so the same alias
        /// can appear more than once in the joined output.
        /// </summary>
        private List<string> taxAliases = new List<string>();

        /// <summary>
        /// Starts at 0, so an instance whose calls never use slabs reports 0. FetchTaxFromSlabs is
        /// the only method that writes it.
        /// </summary>
        private long taxIdFromSlab = 0;

        /// <summary>
        /// Runs Dispose(false) only when Dispose() was never called, because Dispose() suppresses
        /// finalization.
        /// </summary>
        ~TaxFormula()
        {
            Dispose(false);
        }

        /// <summary>
        /// The match is exact and case-sensitive on "VAT", so every other value takes the GST path,
        /// including null and lowercase spellings. The method contains no await, so it runs
        /// synchronously and returns a task that has already completed.
        /// </summary>
        public async Task<TaxFormulaOutput> CalculateTax(TaxFormulaInput taxFormulaInput)
        {
            if (taxFormulaInput.TaxType == "VAT")
            {
                return CalculateVatTax(taxFormulaInput);
            }
            else
            {
                return CalculateGstTax(taxFormulaInput);
            }
        }

        /// <summary>
        /// Dispose(true) marks the instance as disposed. Suppressing finalization then stops the
        /// finalizer from running Dispose(false) later.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Builds the VAT result for the line. The taxable base comes from CalculateDiscDetails.
        /// Tax is stripped from it for inclusive prices, and the net discount is taken off when
        /// configured. Every VAT component is then applied to that one base. ConfigDetails is
        /// deserialized from JSON on every call.
        /// </summary>
        private TaxFormulaOutput CalculateVatTax(TaxFormulaInput taxFormulaInput)
        {
            double vat = 0;
            double cstWithCform = 0;
            double cstWoCform = 0;
            double additionalVat = 0;
            double cenvat = 0;
            double eduCess = 0;
            double heduCess = 0;
            double goodsAmount = 0;
            double grossAmount = 0;
            double billDiscountPercentage = 0;
            double schemeBillDiscountPercentage = 0;
            double schemeBillDiscountAmount = 0;
            double specialBillDiscountPercentage = 0;
            double SpecialBillDiscountAmount = 0;
            double flatOfferAmount = 0;
            ConfigDetails configDetails = JsonConvert.DeserializeObject<ConfigDetails>(taxFormulaInput.ConfigDetails);

            // Besides returning the slab tax's rates, FetchTaxFromSlabs records the matched tax id
            // in taxIdFromSlab, which this method returns. The component amounts below are
            // computed from TaxGroupMap rates.
            if (taxFormulaInput.IsSlabApplicable)
            {
                Dictionary<string, double> taxesDict = FetchTaxFromSlabs(taxFormulaInput);
                vat = ObjectToDictionaryHelper.GetDoubleValue(taxesDict, "vat");
                cstWithCform = ObjectToDictionaryHelper.GetDoubleValue(taxesDict, "cst_with_cform");
                cstWoCform = ObjectToDictionaryHelper.GetDoubleValue(taxesDict, "cst_wo_cform");
                additionalVat = ObjectToDictionaryHelper.GetDoubleValue(taxesDict, "additional_vat");
                cenvat = ObjectToDictionaryHelper.GetDoubleValue(taxesDict, "cenvat");
                eduCess = ObjectToDictionaryHelper.GetDoubleValue(taxesDict, "edu_cess");
                heduCess = ObjectToDictionaryHelper.GetDoubleValue(taxesDict, "hedu_cess");
            }

            // Gives the combined VAT percentage used to strip tax from inclusive prices. Example:
            // vat 5 and additional_vat 10 with no cenvat give 5 × 110 / 100 = 5.5.
            double netVatTax = GetNetVatTax(taxFormulaInput.TaxGroupMap);
            DiscountCalculationOutput discountCalculationOutput = CalculateDiscDetails(taxFormulaInput, configDetails, netVatTax);

            // The taxable base starts as the line amount from CalculateDiscDetails. That method
            // has already stripped tax when inclusive prices are paired with
            // ItemDiscountWithouttax = 1.
            goodsAmount = discountCalculationOutput.goodsAmount;

            grossAmount = discountCalculationOutput.grossAmount;
            // Any InclusiveTax value other than "N" counts as tax-inclusive. Tax is stripped here
            // only when CalculateDiscDetails did not already strip it. The ×(100×100)/100 is a
            // plain ×100. Example: 110 at netVatTax 10 gives 110 / 110 × 100 = 100.
            if (taxFormulaInput.InclusiveTax != "N" && configDetails.ItemDiscountWithouttax != 1)
            {
                goodsAmount = DoubleHelper.RoundedDouble((((goodsAmount) / (100 + netVatTax)) * (100 * 100)) / 100, taxFormulaInput.RoundOffDigit);
            }
            // Takes the combined discount off the base, so tax is charged on the discounted price.
            // Example: a base of 100 with netDiscPerc 10 becomes 90. The trailing ×100/100 leaves
            // the value unchanged.
            if (configDetails.CalculateTaxWithDiscount == 1)
            {
                goodsAmount = DoubleHelper.RoundedDouble((goodsAmount * (100 - discountCalculationOutput.netDiscPerc)) / 100 * 100 / 100, taxFormulaInput.RoundOffDigit);
            }

            // Each component is its TaxGroupMap rate applied to the same base and rounded to
            // RoundOffDigit. Example: a base of 100 at vat 5 gives 5.
            vat = DoubleHelper.RoundedDouble(goodsAmount * (ObjectToDictionaryHelper.GetDoubleValue(taxFormulaInput.TaxGroupMap, "vat") / 100), taxFormulaInput.RoundOffDigit);
            cstWithCform = DoubleHelper.RoundedDouble(goodsAmount * (ObjectToDictionaryHelper.GetDoubleValue(taxFormulaInput.TaxGroupMap, "cst_with_cform") / 100), taxFormulaInput.RoundOffDigit);
            cstWoCform = DoubleHelper.RoundedDouble(goodsAmount * (ObjectToDictionaryHelper.GetDoubleValue(taxFormulaInput.TaxGroupMap, "cst_wo_cform") / 100), taxFormulaInput.RoundOffDigit);
            // Additional VAT is charged on the VAT and both CST amounts, not on the base. Example:
            // vat 5 with additional_vat 10 gives 0.5.
            additionalVat = DoubleHelper.RoundedDouble((vat + cstWithCform + cstWoCform) * (ObjectToDictionaryHelper.GetDoubleValue(taxFormulaInput.TaxGroupMap, "additional_vat") / 100), taxFormulaInput.RoundOffDigit);
            // Cenvat and the two education cesses are left unrounded. Both cesses are percentages
            // of the cenvat amount, which is why the map reports cenvat as their goods amount.
            cenvat = (goodsAmount) * (ObjectToDictionaryHelper.GetDoubleValue(taxFormulaInput.TaxGroupMap, "cenvat") / 100);
            eduCess = cenvat * (ObjectToDictionaryHelper.GetDoubleValue(taxFormulaInput.TaxGroupMap, "edu_cess") / 100);
            heduCess = cenvat * (ObjectToDictionaryHelper.GetDoubleValue(taxFormulaInput.TaxGroupMap, "hedu_cess") / 100);

            // This is the line tax before modifiers. It also feeds the bill discount base in the
            // tax-inclusive branch below.
            double totalTax = vat + cstWithCform + cstWoCform + additionalVat + cenvat + eduCess + heduCess;
            
            // Bill-level discounts are taken on the amount including tax in two cases: when bill
            // discount is configured with tax and prices are exclusive, or when inclusive prices
            // had their tax stripped before discounting. Amounts round to TaxRoundOffDigits in
            // this branch and to RoundOffDigit in the other.
            if ((configDetails.BillDiscountWithtax == 1 && taxFormulaInput.InclusiveTax == "N") ||
                taxFormulaInput.InclusiveTax == "Y" && configDetails.ItemDiscountWithouttax == 1 && configDetails.BillDiscountWithtax == 1)
            {
                // The local flatOfferAmount holds the bill discount amount and is returned as
                // billDiscountAmount. discountCalculationOutput.flatOfferAmount is the item-level
                // flat offer. Example: amount 1000, item discount 100, no offers, tax 45 and a 10%
                // bill discount give (1000 − 100 + 45) × 10 / 100 = 94.5.
                flatOfferAmount = DoubleHelper.RoundedDouble((discountCalculationOutput.amount - discountCalculationOutput.itemDiscountAmount - discountCalculationOutput.offerSchemeDiscountAmount - discountCalculationOutput.flatOfferAmount - discountCalculationOutput.offerSpecialDiscountAmount + totalTax) * discountCalculationOutput.billDiscountPercentage / 100, taxFormulaInput.TaxRoundOffDigits);
               
                schemeBillDiscountAmount = DoubleHelper.RoundedDouble((discountCalculationOutput.amount - discountCalculationOutput.itemDiscountAmount - discountCalculationOutput.offerSchemeDiscountAmount - discountCalculationOutput.flatOfferAmount - discountCalculationOutput.offerSpecialDiscountAmount + totalTax) * discountCalculationOutput.schemeBillDiscountPercentage / 100, taxFormulaInput.TaxRoundOffDigits);
               
                // The special bill discount base includes tax but takes off only the item
                // discount, not the offers.
                SpecialBillDiscountAmount = DoubleHelper.RoundedDouble((discountCalculationOutput.amount - discountCalculationOutput.itemDiscountAmount + totalTax) * discountCalculationOutput.specialBillDiscountPercentage / 100, taxFormulaInput.TaxRoundOffDigits);
            }
            else
            {
                // Without tax, the discounts chain in order. The scheme bill discount comes first.
                // The bill discount is then taken on what remains after it. Last, the special bill
                // discount is taken on the amount less the item and bill discounts. Example: 900
                // left after item-level discounts, with scheme 10% and bill 5%, gives 90 and then
                // (900 − 90) × 5 / 100 = 40.5.
                schemeBillDiscountAmount = DoubleHelper.RoundedDouble((discountCalculationOutput.amount - discountCalculationOutput.itemDiscountAmount - discountCalculationOutput.offerSchemeDiscountAmount - discountCalculationOutput.flatOfferAmount - discountCalculationOutput.offerSpecialDiscountAmount) * discountCalculationOutput.schemeBillDiscountPercentage / 100, taxFormulaInput.RoundOffDigit);
                
                flatOfferAmount = DoubleHelper.RoundedDouble((discountCalculationOutput.amount - discountCalculationOutput.itemDiscountAmount - discountCalculationOutput.offerSchemeDiscountAmount - discountCalculationOutput.flatOfferAmount - discountCalculationOutput.offerSpecialDiscountAmount - schemeBillDiscountAmount) * discountCalculationOutput.billDiscountPercentage / 100, taxFormulaInput.RoundOffDigit);

                SpecialBillDiscountAmount = DoubleHelper.RoundedDouble((discountCalculationOutput.amount - discountCalculationOutput.itemDiscountAmount - flatOfferAmount) * discountCalculationOutput.specialBillDiscountPercentage / 100, taxFormulaInput.RoundOffDigit);
                
            }
            // A zero leaves each local at its default of 0, so these copies pass on only non-zero
            // percentages.
            if (discountCalculationOutput.billDiscountPercentage != 0)
            {
                billDiscountPercentage = discountCalculationOutput.billDiscountPercentage;
            }
            if (discountCalculationOutput.schemeBillDiscountPercentage != 0)
            {
                schemeBillDiscountPercentage = discountCalculationOutput.schemeBillDiscountPercentage;
            }
            if (discountCalculationOutput.specialBillDiscountPercentage != 0)
            {
                specialBillDiscountPercentage = discountCalculationOutput.specialBillDiscountPercentage;
            }
            // In this case CalculateDiscDetails stripped tax from the gross amount, so the line
            // tax is added back. The result is rounded to two decimals whatever RoundOffDigit is.
            // Example: 118 inclusive at 18% was reduced to 100 and returns to 118.
            if (taxFormulaInput.InclusiveTax == "Y" && configDetails.ItemDiscountWithouttax == 1)
            {
                grossAmount = Math.Round((grossAmount + totalTax) * 100) / 100;
            }

            // Holds the amount of each VAT component, and the taxable base it was charged on under
            // the component name with "goodsamount" appended. The education cesses report cenvat
            // as their base.
            var TaxMapResult = new Dictionary<string, double>
            {
                { "vat", vat },
                { "additional_vat", additionalVat },
                { "cst_with_cform", cstWithCform },
                { "cst_wo_cform", cstWoCform },
                { "cenvat", cenvat },
                { "edu_cess", eduCess },
                { "hedu_cess", heduCess },
                { "vatgoodsamount", goodsAmount },
                { "additional_vatgoodsamount", goodsAmount },
                { "cst_with_cformgoodsamount", goodsAmount },
                { "cenvatgoodsamount" ,goodsAmount },
                { "cst_wo_cformgoodsamount" ,goodsAmount },
                { "edu_cessgoodsamount" ,cenvat},
                { "hedu_cessgoodsamount" ,cenvat}
            };
            // The initializer calls GetModifierVATTaxMap before it sums tax, and that call sets
            // modifierTaxAmount through its out parameter. The returned tax therefore covers the
            // line and all its modifiers. VAT results carry no aliases.
            var modifierTaxAmount = 0.0;
            return new TaxFormulaOutput()
            {
                ModifierTaxMapResult = GetModifierVATTaxMap(taxFormulaInput, out modifierTaxAmount),
                amount = grossAmount,
                tax = totalTax + modifierTaxAmount,
                itemDiscountAmount = discountCalculationOutput.itemDiscountAmount,
                itemDiscountPercentage = discountCalculationOutput.itemDiscountPercentage,
                offerSchemeDiscountAmount = discountCalculationOutput.offerSchemeDiscountAmount,
                offerSpecialDiscountAmount = discountCalculationOutput.offerSpecialDiscountAmount,
                offerSchemeDiscountPercentage = discountCalculationOutput.offerSchemeDiscountPercentage,
                offerSpecialDiscountPercentage = discountCalculationOutput.offerSpecialDiscountPercentage,
                specialbillDiscountAmount = SpecialBillDiscountAmount,
                specialbillDiscountPercentage = discountCalculationOutput.specialBillDiscountPercentage,
                schemebillDiscountAmount = schemeBillDiscountAmount,
                schemebillDiscountPercentage = discountCalculationOutput.schemeBillDiscountPercentage,
                billDiscountAmount = flatOfferAmount,
                billDiscountPercentage = billDiscountPercentage,
                flatOfferAmount = discountCalculationOutput.flatOfferAmount,
                flatOfferPercentage = discountCalculationOutput.flatOfferPercentage,
                taxIdFromSlab = taxIdFromSlab,
                taxAliases = string.Empty,
                TaxMapResult = TaxMapResult
            };
        }

        /// <summary>
        /// Builds the GST result for the line. Unlike the VAT path, slab rates replace the
        /// TaxGroupMap rates and are used for the component amounts. Modifier prices also come off
        /// the base, and a sales abatement can replace the base.
        /// </summary>
        private TaxFormulaOutput CalculateGstTax(TaxFormulaInput taxFormulaInput)
        {
            // Without this, aliases from an earlier line on the same instance would be joined into
            // this result.
            taxAliases.Clear();
            double saleAbatementAmount = 0;
            double goodsAmount = 0;
            double grossAmount = 0;
            double billDiscountPercentage = 0;
            double schemeBillDiscountAmount = 0;
            double schemeBillDiscountPercentage = 0;
            double specialBillDiscountAmount = 0;
            double specialBillDiscountPercentage = 0;
            double flatOfferAmount = 0;
            double cgstPercentage = ObjectToDictionaryHelper.GetDoubleValue(taxFormulaInput.TaxGroupMap, "cgst");
            double sgstPercentage = ObjectToDictionaryHelper.GetDoubleValue(taxFormulaInput.TaxGroupMap, "sgst");
            double igstPercentage = ObjectToDictionaryHelper.GetDoubleValue(taxFormulaInput.TaxGroupMap, "igst");
            double cessPercentage = ObjectToDictionaryHelper.GetDoubleValue(taxFormulaInput.TaxGroupMap, "cess");
            double calamityCessPercentage = ObjectToDictionaryHelper.GetDoubleValue(taxFormulaInput.TaxGroupMap, "calamity_cess");
            // ItemExtraCess is a flat amount, not a rate. It is added to the tax total as it is
            // and is never multiplied by the base.
            double itemExtraCess = taxFormulaInput.ItemExtraCess;
            ConfigDetails configDetails = JsonConvert.DeserializeObject<ConfigDetails>(taxFormulaInput.ConfigDetails);

            // Slab rates replace the TaxGroupMap rates for this line. FetchTaxFromSlabs also
            // stores the matched tax id in taxIdFromSlab, or 0 when no slab or tax matches.
            if (taxFormulaInput.IsSlabApplicable)
            {
                Dictionary<string, double> taxesDict = FetchTaxFromSlabs(taxFormulaInput);
                cgstPercentage = ObjectToDictionaryHelper.GetDoubleValue(taxesDict, "cgst");
                sgstPercentage = ObjectToDictionaryHelper.GetDoubleValue(taxesDict, "sgst");
                igstPercentage = ObjectToDictionaryHelper.GetDoubleValue(taxesDict, "igst");
                cessPercentage = ObjectToDictionaryHelper.GetDoubleValue(taxesDict, "cess");
                calamityCessPercentage = ObjectToDictionaryHelper.GetDoubleValue(taxesDict, "calamity_cess");
            }

            // Applies the exemption, calamity-cess and state rules. Components that do not apply
            // come back as zero, and NetTaxPerc sums only what remains.
            var netTaxOutput = GetNetGstTax(taxFormulaInput, cgstPercentage, sgstPercentage, igstPercentage, cessPercentage, calamityCessPercentage, itemExtraCess);
            cessPercentage = netTaxOutput.CessPercentage;
            calamityCessPercentage = netTaxOutput.CalamityCessPercentage;
            grossAmount = netTaxOutput.GrossAmount;
            cgstPercentage = netTaxOutput.CgstPercentage;
            sgstPercentage = netTaxOutput.SgstPercentage;
            igstPercentage = netTaxOutput.IgstPercentage;
            double netTaxPerc = netTaxOutput.NetTaxPerc;
            // The combined GST percentage drives tax stripping inside CalculateDiscDetails, and
            // also the net discount percentage it returns.
            var discountDetailsOutput = CalculateDiscDetails(taxFormulaInput, configDetails, netTaxPerc);
            // Modifier prices come off the base because GetModifierGSTTaxMap taxes each modifier
            // on its own price. Example: a line base of 500 with modifiers at 30 and 20 leaves
            // 450. An empty modifier list subtracts 0.
            goodsAmount = discountDetailsOutput.goodsAmount - taxFormulaInput.Modifiers.Sum(i => i.Price);
            grossAmount = discountDetailsOutput.grossAmount;

            // With an abatement, the base is first reset to the MRP or the selling price, as named
            // by GstCalculationBasedOn. Any other value keeps the discounted line base.
            if(taxFormulaInput.SalesAbatementPercentage > 0)
            {
                if(taxFormulaInput.GstCalculationBasedOn == "MRP")
                {
                    goodsAmount = taxFormulaInput.Mrp;
                }else if(taxFormulaInput.GstCalculationBasedOn == "SELLING PRICE")
                {
                    goodsAmount = taxFormulaInput.SellingPrice;
                }
            }
            // The abated share becomes the base. Example: MRP 200 with a 60% abatement gives 120.
            // With no abatement the product is 0 and the base is left alone. A non-zero abatement
            // also skips the discount reduction below.
            saleAbatementAmount = goodsAmount * (taxFormulaInput.SalesAbatementPercentage / 100);
            if(saleAbatementAmount != 0)
            {
                goodsAmount = saleAbatementAmount;
            }
            // Strips tax from inclusive prices unless CalculateDiscDetails already did, rounding
            // to TaxRoundOffDigits. Example: 118 at netTaxPerc 18 gives 100.
            if (taxFormulaInput.InclusiveTax != "N" && configDetails.ItemDiscountWithouttax != 1)
            {
                goodsAmount = DoubleHelper.RoundedDouble(((goodsAmount) / (100 + netTaxPerc)) * 100, taxFormulaInput.TaxRoundOffDigits);
            }
            // Example: a base of 100 with netDiscPerc 10 becomes 90.
            if (configDetails.CalculateTaxWithDiscount == 1 && saleAbatementAmount == 0)
            {
                goodsAmount = DoubleHelper.RoundedDouble((goodsAmount * (100 - discountDetailsOutput.netDiscPerc)) / 100, taxFormulaInput.TaxRoundOffDigits);
            }
            
            // From here on, the variables named ...Percentage hold amounts: each rate applied to
            // the base and rounded to TaxRoundOffDigits. Example: a base of 100 with cgst 9 gives
            // 9. Components that GetNetGstTax zeroed give 0.
            igstPercentage = DoubleHelper.RoundedDouble(goodsAmount * (igstPercentage / 100), taxFormulaInput.TaxRoundOffDigits);
            sgstPercentage = DoubleHelper.RoundedDouble(goodsAmount * (sgstPercentage / 100), taxFormulaInput.TaxRoundOffDigits);
            cgstPercentage = DoubleHelper.RoundedDouble(goodsAmount * (cgstPercentage / 100), taxFormulaInput.TaxRoundOffDigits);
            cessPercentage = DoubleHelper.RoundedDouble(goodsAmount * (cessPercentage / 100), taxFormulaInput.TaxRoundOffDigits);
            calamityCessPercentage = DoubleHelper.RoundedDouble(goodsAmount * (calamityCessPercentage / 100), taxFormulaInput.TaxRoundOffDigits);
            // This total excludes modifier tax. It feeds the tax-inclusive bill discount bases
            // below.
            double totaltax = igstPercentage + sgstPercentage + cgstPercentage + cessPercentage + calamityCessPercentage + itemExtraCess;

            // Uses the same branch rule and the same chaining as the VAT path. The one-argument
            // RoundedDouble calls here use that helper's default digits, not TaxRoundOffDigits.
            if ((configDetails.BillDiscountWithtax == 1 && taxFormulaInput.InclusiveTax == "N") ||
                (taxFormulaInput.InclusiveTax == "Y" && configDetails.ItemDiscountWithouttax == 1 && configDetails.BillDiscountWithtax == 1))
            {
                // The local flatOfferAmount again holds the bill discount amount and is returned
                // as billDiscountAmount.
                flatOfferAmount = DoubleHelper.RoundedDouble((discountDetailsOutput.amount - discountDetailsOutput.itemDiscountAmount - discountDetailsOutput.offerSchemeDiscountAmount - discountDetailsOutput.flatOfferAmount - discountDetailsOutput.offerSpecialDiscountAmount + totaltax) * discountDetailsOutput.billDiscountPercentage / 100);
                schemeBillDiscountAmount = DoubleHelper.RoundedDouble((discountDetailsOutput.amount - discountDetailsOutput.itemDiscountAmount - discountDetailsOutput.offerSchemeDiscountAmount - discountDetailsOutput.offerSpecialDiscountAmount - discountDetailsOutput.flatOfferAmount + totaltax) * discountDetailsOutput.schemeBillDiscountPercentage / 100);
                specialBillDiscountAmount = DoubleHelper.RoundedDouble((discountDetailsOutput.amount - discountDetailsOutput.itemDiscountAmount + totaltax) * discountDetailsOutput.specialBillDiscountPercentage / 100);

            }
            else
            {
                schemeBillDiscountAmount = DoubleHelper.RoundedDouble((discountDetailsOutput.amount - discountDetailsOutput.itemDiscountAmount - discountDetailsOutput.offerSchemeDiscountAmount - discountDetailsOutput.flatOfferAmount - discountDetailsOutput.offerSpecialDiscountAmount) * discountDetailsOutput.schemeBillDiscountPercentage / 100);
                flatOfferAmount = DoubleHelper.RoundedDouble((discountDetailsOutput.amount - discountDetailsOutput.itemDiscountAmount - discountDetailsOutput.offerSchemeDiscountAmount - discountDetailsOutput.offerSpecialDiscountAmount - discountDetailsOutput.flatOfferAmount - schemeBillDiscountAmount) * discountDetailsOutput.billDiscountPercentage / 100);

                specialBillDiscountAmount = DoubleHelper.RoundedDouble((discountDetailsOutput.amount - discountDetailsOutput.itemDiscountAmount - flatOfferAmount) * discountDetailsOutput.specialBillDiscountPercentage / 100);
                
            }
            if(discountDetailsOutput.billDiscountPercentage != 0)
            {
                billDiscountPercentage = discountDetailsOutput.billDiscountPercentage;
            }
            if (discountDetailsOutput.schemeBillDiscountPercentage != 0)
            {
                schemeBillDiscountPercentage = discountDetailsOutput.schemeBillDiscountPercentage;
            }
            if (discountDetailsOutput.specialBillDiscountPercentage != 0)
            {
                specialBillDiscountPercentage = discountDetailsOutput.specialBillDiscountPercentage;
            }
            // Adds tax back to a gross amount that CalculateDiscDetails stripped, rounding to
            // TaxRoundOffDigits. Example: 118 at 18% was reduced to 100 and returns to 118.
            if (taxFormulaInput.InclusiveTax == "Y" && configDetails.ItemDiscountWithouttax == 1)
            {
                grossAmount = DoubleHelper.RoundedDouble(grossAmount + totaltax, taxFormulaInput.TaxRoundOffDigits);
            }

            // Holds the amount of each component, and the base under each name with "goodsamount"
            // appended. item_extra_cess is reported with the same base even though it was not
            // charged on it.
            var TaxMapResult = new Dictionary<string, double>
            {
                { "cgst", cgstPercentage },
                { "sgst", sgstPercentage },
                { "igst", igstPercentage },
                { "cess", cessPercentage },
                { "calamity_cess", calamityCessPercentage },
                { "item_extra_cess", itemExtraCess },
                { "cgstgoodsamount", goodsAmount },
                { "sgstgoodsamount", goodsAmount },
                { "igstgoodsamount", goodsAmount },
                { "cessgoodsamount" , goodsAmount},
                { "calamity_cessgoodsamount" , goodsAmount },
                { "item_extra_cessgoodsamount" , goodsAmount }
            };
            var modifierTaxAmount = 0.0;
            // Initializer assignments run in the order written. GetModifierGSTTaxMap fills
            // modifierTaxAmount before tax is summed, and it appends its own aliases before the
            // list is joined, so taxAliases reflects both calls. saleAbatementAmount is 0 when no
            // abatement applied.
            return new TaxFormulaOutput()
            {
                ModifierTaxMapResult = GetModifierGSTTaxMap(taxFormulaInput, out modifierTaxAmount),
                tax = totaltax + modifierTaxAmount,
                taxAliases = string.Join(",", taxAliases),
                saleAbatementAmount = saleAbatementAmount,
                salesAbatementPercentage = taxFormulaInput.SalesAbatementPercentage,
                itemDiscountAmount = discountDetailsOutput.itemDiscountAmount,
                itemDiscountPercentage = discountDetailsOutput.itemDiscountPercentage,
                billDiscountAmount = flatOfferAmount,
                billDiscountPercentage = billDiscountPercentage,
                schemebillDiscountAmount = schemeBillDiscountAmount,
                schemebillDiscountPercentage = schemeBillDiscountPercentage,
                specialbillDiscountAmount = specialBillDiscountAmount,
                specialbillDiscountPercentage = specialBillDiscountPercentage,
                offerSchemeDiscountAmount = discountDetailsOutput.offerSchemeDiscountAmount,
                offerSpecialDiscountAmount = discountDetailsOutput.offerSpecialDiscountAmount,
                offerSchemeDiscountPercentage = discountDetailsOutput.offerSchemeDiscountPercentage,
                offerSpecialDiscountPercentage = discountDetailsOutput.offerSpecialDiscountPercentage,
                flatOfferAmount = discountDetailsOutput.flatOfferAmount,
                flatOfferPercentage = discountDetailsOutput.flatOfferPercentage,
                amount = grossAmount,
                taxIdFromSlab = taxIdFromSlab,
                TaxMapResult = TaxMapResult
            };
        }

        /// <summary>
        /// Taxes each modifier separately with the line's rates and net discount percentage, and
        /// returns one map per modifier in list order. totalTax is the sum of every modifier's tax.
        /// An empty Modifiers list gives an empty list and 0.
        /// </summary>
        private List<Dictionary<string, double>> GetModifierGSTTaxMap(TaxFormulaInput taxFormulaInput, out double totalTax)
        {
            var modTaxMapResult = new List<Dictionary<string, double>>();
            ConfigDetails configDetails = JsonConvert.DeserializeObject<ConfigDetails>(taxFormulaInput.ConfigDetails);
            double cgstPercentage = ObjectToDictionaryHelper.GetDoubleValue(taxFormulaInput.TaxGroupMap, "cgst");
            double sgstPercentage = ObjectToDictionaryHelper.GetDoubleValue(taxFormulaInput.TaxGroupMap, "sgst");
            double igstPercentage = ObjectToDictionaryHelper.GetDoubleValue(taxFormulaInput.TaxGroupMap, "igst");
            double cessPercentage = ObjectToDictionaryHelper.GetDoubleValue(taxFormulaInput.TaxGroupMap, "cess");
            double calamityCessPercentage = ObjectToDictionaryHelper.GetDoubleValue(taxFormulaInput.TaxGroupMap, "calamity_cess");
            // Unlike the line, item_extra_cess here comes from TaxGroupMap, and its full value is
            // added to every modifier's tax as a flat amount. Example: two modifiers with
            // item_extra_cess 2 add 4 to totalTax.
            double itemExtraCess = ObjectToDictionaryHelper.GetDoubleValue(taxFormulaInput.TaxGroupMap, "item_extra_cess");

            // Slab rates replace the TaxGroupMap rates here as they do for the line, and this call
            // writes taxIdFromSlab again.
            if (taxFormulaInput.IsSlabApplicable)
            {
                Dictionary<string, double> taxesDict = FetchTaxFromSlabs(taxFormulaInput);
                cgstPercentage = ObjectToDictionaryHelper.GetDoubleValue(taxesDict, "cgst");
                sgstPercentage = ObjectToDictionaryHelper.GetDoubleValue(taxesDict, "sgst");
                igstPercentage = ObjectToDictionaryHelper.GetDoubleValue(taxesDict, "igst");
                cessPercentage = ObjectToDictionaryHelper.GetDoubleValue(taxesDict, "cess");
                calamityCessPercentage = ObjectToDictionaryHelper.GetDoubleValue(taxesDict, "calamity_cess");
            }

            // Recomputes the rule-adjusted rates that the line used, so components zeroed for the
            // line stay zero for every modifier.
            var netTaxOutput = GetNetGstTax(taxFormulaInput, cgstPercentage, sgstPercentage, igstPercentage, cessPercentage, calamityCessPercentage, itemExtraCess);
            cessPercentage = netTaxOutput.CessPercentage;
            calamityCessPercentage = netTaxOutput.CalamityCessPercentage;
            var grossAmount = netTaxOutput.GrossAmount;
            cgstPercentage = netTaxOutput.CgstPercentage;
            sgstPercentage = netTaxOutput.SgstPercentage;
            igstPercentage = netTaxOutput.IgstPercentage;
            double netTaxPerc = netTaxOutput.NetTaxPerc;
            // The loop uses netDiscPerc from this result.
            var discountDetailsOutput = CalculateDiscDetails(taxFormulaInput, configDetails, netTaxPerc);
            var goodsAmount = discountDetailsOutput.goodsAmount;
            totalTax = 0;
            // Each modifier goes through the same abatement, tax-stripping and discount steps as
            // the line in CalculateGstTax, starting from its own price. Example: a modifier at 50,
            // exclusive prices, no abatement, CalculateTaxWithDiscount = 1, netDiscPerc 10 and
            // cgst 9 give a base of 45 and cgst of 4.05.
            foreach (var mod in taxFormulaInput.Modifiers)
            {
                goodsAmount = mod.Price;
                if (taxFormulaInput.SalesAbatementPercentage > 0)
                {
                    if (taxFormulaInput.GstCalculationBasedOn == "MRP")
                    {
                        goodsAmount = taxFormulaInput.Mrp;
                    }
                    else if (taxFormulaInput.GstCalculationBasedOn == "SELLING PRICE")
                    {
                        goodsAmount = taxFormulaInput.SellingPrice;
                    }
                }
                var saleAbatementAmount = goodsAmount * (taxFormulaInput.SalesAbatementPercentage / 100);
                if (saleAbatementAmount != 0)
                {
                    goodsAmount = saleAbatementAmount;
                }
                if (taxFormulaInput.InclusiveTax != "N" && configDetails.ItemDiscountWithouttax != 1)
                {
                    goodsAmount = DoubleHelper.RoundedDouble(((goodsAmount) / (100 + netTaxPerc)) * 100, taxFormulaInput.TaxRoundOffDigits);
                }
                if (configDetails.CalculateTaxWithDiscount == 1 && saleAbatementAmount == 0)
                {
                    goodsAmount = DoubleHelper.RoundedDouble((goodsAmount * (100 - discountDetailsOutput.netDiscPerc)) / 100, taxFormulaInput.TaxRoundOffDigits);
                }
                
                double igstAmount = DoubleHelper.RoundedDouble(goodsAmount * (igstPercentage / 100), taxFormulaInput.TaxRoundOffDigits);
                double sgstAmount = DoubleHelper.RoundedDouble(goodsAmount * (sgstPercentage / 100), taxFormulaInput.TaxRoundOffDigits);
                double cgstAmount = DoubleHelper.RoundedDouble(goodsAmount * (cgstPercentage / 100), taxFormulaInput.TaxRoundOffDigits);
                double cessAmount = DoubleHelper.RoundedDouble(goodsAmount * (cessPercentage / 100), taxFormulaInput.TaxRoundOffDigits);
                double calamityCessAmount = DoubleHelper.RoundedDouble(goodsAmount * (calamityCessPercentage / 100), taxFormulaInput.TaxRoundOffDigits);
                double modifierTotaltax = igstAmount + sgstAmount + cgstAmount + cessAmount + calamityCessAmount + itemExtraCess;
                // Accumulates across the modifiers for the out parameter.
                totalTax += modifierTotaltax;
                var TaxMapResult = new Dictionary<string, double>
                {
                    { "cgst", cgstAmount },
                    { "sgst", sgstAmount },
                    { "igst", igstAmount },
                    { "cess", cessAmount },
                    { "calamity_cess", calamityCessAmount },
                    { "item_extra_cess", itemExtraCess },
                    { "cgstgoodsamount", goodsAmount },
                    { "sgstgoodsamount", goodsAmount },
                    { "igstgoodsamount", goodsAmount },
                    { "cessgoodsamount" , goodsAmount},
                    { "calamity_cessgoodsamount" , goodsAmount },
                    { "item_extra_cessgoodsamount" , goodsAmount }
                };
                modTaxMapResult.Add(TaxMapResult);
            }
            return modTaxMapResult;
        }

        /// <summary>
        /// Works like GetModifierGSTTaxMap for VAT. Each modifier price is stripped of tax and
        /// discounted as the line is, then taxed with TaxGroupMap rates. There is no abatement
        /// step.
        /// </summary>
        private List<Dictionary<string, double>> GetModifierVATTaxMap(TaxFormulaInput taxFormulaInput, out double totalTax)
        {
            var modTaxMapResult = new List<Dictionary<string, double>>();
            double vat = 0;
            double cstWithCform = 0;
            double cstWoCform = 0;
            double additionalVat = 0;
            double cenvat = 0;
            double eduCess = 0;
            double heduCess = 0;
            double goodsAmount = 0;
            double grossAmount = 0;
            ConfigDetails configDetails = JsonConvert.DeserializeObject<ConfigDetails>(taxFormulaInput.ConfigDetails);
            // The slab lookup updates taxIdFromSlab. The component amounts in the loop use
            // TaxGroupMap rates.
            if (taxFormulaInput.IsSlabApplicable)
            {
                Dictionary<string, double> taxesDict = FetchTaxFromSlabs(taxFormulaInput);
                vat = ObjectToDictionaryHelper.GetDoubleValue(taxesDict, "vat");
                cstWithCform = ObjectToDictionaryHelper.GetDoubleValue(taxesDict, "cst_with_cform");
                cstWoCform = ObjectToDictionaryHelper.GetDoubleValue(taxesDict, "cst_wo_cform");
                additionalVat = ObjectToDictionaryHelper.GetDoubleValue(taxesDict, "additional_vat");
                cenvat = ObjectToDictionaryHelper.GetDoubleValue(taxesDict, "cenvat");
                eduCess = ObjectToDictionaryHelper.GetDoubleValue(taxesDict, "edu_cess");
                heduCess = ObjectToDictionaryHelper.GetDoubleValue(taxesDict, "hedu_cess");

            }

            // Supplies the tax-stripping percentage. Through CalculateDiscDetails, it also
            // supplies the net discount percentage and the bill discount amounts used in the loop.
            double netVatTax = GetNetVatTax(taxFormulaInput.TaxGroupMap);
            DiscountCalculationOutput discountCalculationOutput = CalculateDiscDetails(taxFormulaInput, configDetails, netVatTax);
            goodsAmount = discountCalculationOutput.goodsAmount;
            grossAmount = discountCalculationOutput.grossAmount;
            totalTax = 0;
            foreach (var mod in taxFormulaInput.Modifiers)
            {
                goodsAmount = mod.Price;
                // Example: a modifier at 55 with netVatTax 10 becomes 50 when prices include tax.
                if (taxFormulaInput.InclusiveTax != "N" && configDetails.ItemDiscountWithouttax != 1)
                {
                    goodsAmount = DoubleHelper.RoundedDouble((((goodsAmount) / (100 + netVatTax)) * (100 * 100)) / 100, taxFormulaInput.RoundOffDigit);
                }
                if (configDetails.CalculateTaxWithDiscount == 1)
                {
                    goodsAmount = DoubleHelper.RoundedDouble((goodsAmount * (100 - discountCalculationOutput.netDiscPerc)) / 100 * 100 / 100, taxFormulaInput.RoundOffDigit);
                }

                vat = DoubleHelper.RoundedDouble(goodsAmount * (ObjectToDictionaryHelper.GetDoubleValue(taxFormulaInput.TaxGroupMap, "vat") / 100), taxFormulaInput.RoundOffDigit);
                cstWithCform = DoubleHelper.RoundedDouble(goodsAmount * (ObjectToDictionaryHelper.GetDoubleValue(taxFormulaInput.TaxGroupMap, "cst_with_cform") / 100), taxFormulaInput.RoundOffDigit);
                cstWoCform = DoubleHelper.RoundedDouble(goodsAmount * (ObjectToDictionaryHelper.GetDoubleValue(taxFormulaInput.TaxGroupMap, "cst_wo_cform") / 100), taxFormulaInput.RoundOffDigit);
                additionalVat = DoubleHelper.RoundedDouble((vat + cstWithCform + cstWoCform) * (ObjectToDictionaryHelper.GetDoubleValue(taxFormulaInput.TaxGroupMap, "additional_vat") / 100), taxFormulaInput.RoundOffDigit);
                cenvat = (goodsAmount) * (ObjectToDictionaryHelper.GetDoubleValue(taxFormulaInput.TaxGroupMap, "cenvat") / 100);
                eduCess = cenvat * (ObjectToDictionaryHelper.GetDoubleValue(taxFormulaInput.TaxGroupMap, "edu_cess") / 100);
                heduCess = cenvat * (ObjectToDictionaryHelper.GetDoubleValue(taxFormulaInput.TaxGroupMap, "hedu_cess") / 100);

                var modifierTotalTax = vat + cstWithCform + cstWoCform + additionalVat + cenvat + eduCess + heduCess;
                totalTax += modifierTotalTax;
                // After the taxes are computed, the reported base adds back the line's bill,
                // scheme bill and special bill discount amounts, rounded to four decimals. This
                // changes only the goods amounts in the map, not the tax.
                goodsAmount = Math.Round((goodsAmount + discountCalculationOutput.billDiscountAamount + discountCalculationOutput.schemeBillDiscountAmount + discountCalculationOutput.SpecialBillDiscountAmount) * 10000) / 10000;
                var TaxMapResult = new Dictionary<string, double>
                {
                    { "vat", vat },
                    { "additional_vat", additionalVat },
                    { "cst_with_cform", cstWithCform },
                    { "cst_wo_cform", cstWoCform },
                    { "cenvat", cenvat },
                    { "edu_cess", eduCess },
                    { "hedu_cess", heduCess },
                    { "vatgoodsamount", goodsAmount },
                    { "additional_vatgoodsamount", goodsAmount },
                    { "cst_with_cformgoodsamount", goodsAmount },
                    { "cenvatgoodsamount" ,goodsAmount },
                    { "cst_wo_cformgoodsamount" ,goodsAmount },
                    { "edu_cessgoodsamount" ,cenvat},
                    { "hedu_cessgoodsamount" ,cenvat}
                };
                modTaxMapResult.Add(TaxMapResult);
            }
            return modTaxMapResult;
        }

        /// <summary>
        /// Chooses the slab whose range holds the configured amount and returns the rates of the
        /// tax that slab points to, keyed by lowercased tax type.
        /// </summary>
        private Dictionary<string, double> FetchTaxFromSlabs(TaxFormulaInput taxFormulaInput)
        {
            Dictionary<string, double> tax = new Dictionary<string, double>();
            var taxSlabDetails = taxFormulaInput.SlabDetails;
            var taxes = taxFormulaInput.TaxesForSlab;
            var slabConfigurations = taxFormulaInput.SlabConfigurations;
            long taxId = 0;
            var amount = FetchAmountBasedOnConfig(taxFormulaInput, slabConfigurations);
            // Both ends of a range are inclusive and the first match in list order wins. An amount
            // equal to one slab's ToAmount and the next slab's FromAmount therefore goes to the
            // earlier slab. Example: slabs 0–1000 and 1000–5000 put 1000 in the first.
            var taxFromSlab = taxSlabDetails.FirstOrDefault(i => amount >= i.FromAmount && amount <= i.ToAmount);
            if (taxFromSlab != null) taxId = taxFromSlab.TaxId;

            // This is written on every call, so a call with no match resets the id to 0.
            taxIdFromSlab = taxId;

            // A missing tax, including id 0 when no slab matched, leaves the returned dictionary
            // empty.
            var taxElement = taxes.FirstOrDefault(i => i.Id == taxId);
            if (taxElement != null)
            {
                foreach (var element in taxElement.TaxGroups)
                {
                    // Dictionary.Add throws if two groups share the same type once lowercased.
                    tax.Add(element.Type.ToLowerInvariant(), element.Value);
                }
            }
            return tax;
        }

        /// <summary>
        /// Picks the amount that slab ranges are compared against, by an exact, case-sensitive
        /// match on the configuration string. An unknown or null value falls back to Rate.
        /// </summary>
        private double FetchAmountBasedOnConfig(TaxFormulaInput taxFormulaInput, string slabConfigurations)
        {
            switch (slabConfigurations)
            {
                case "MRP":
                    return taxFormulaInput.MrpForSingleQty;

                case "Rate":
                    return taxFormulaInput.Rate;

                // Tax and discount are both per-unit figures computed from Rate. Inclusive prices
                // already contain tax, so only the discount comes off. Example: rate 100 with 18%
                // tax and a 10% item discount gives 100 + 18 − 10 = 108 when exclusive, and 90
                // when inclusive.
                case "Rate+Tax-Discount":
                    double taxes = GetTaxForSlabConfig(taxFormulaInput);
                    double discounts = GetDiscountAmountForSlabConfig(taxFormulaInput);
                    if (taxFormulaInput.InclusiveTax == "Y")
                    {
                        return taxFormulaInput.Rate - discounts;
                    }
                    else
                    {
                        return taxFormulaInput.Rate + taxes - discounts;
                    }

                // For inclusive prices both tax and discount come off, with tax taken as Rate ×
                // rate / 100 rather than extracted from the price. Example: rate 118 at 18% gives
                // tax of 21.24 and, with no discount, 96.76. Exclusive prices lose only the
                // discount.
                case "Rate-Tax-Disc(Rate edit not support)":
                    double totalTaxes = GetTaxForSlabConfig(taxFormulaInput);
                    double totalDiscounts = GetDiscountAmountForSlabConfig(taxFormulaInput);
                    if (taxFormulaInput.InclusiveTax == "Y")
                    {
                        return taxFormulaInput.Rate - totalTaxes - totalDiscounts;
                    }
                    else
                    {
                        return taxFormulaInput.Rate - totalDiscounts;
                    }

                default:
                    return taxFormulaInput.Rate;
            }
        }

        /// <summary>
        /// Estimates the per-unit tax on Rate from TaxGroupMap rates, before any slab is known. VAT
        /// is matched case-insensitively here. The GST branch applies GetNetGstTax's exemption and
        /// state rules, so only components that apply are counted. Example: rate 200 with cgst 9
        /// and sgst 9 within one state gives 36.
        /// </summary>
        private double GetTaxForSlabConfig(TaxFormulaInput taxFormulaInput)
        {
            double totalTax;
            if (string.Equals(taxFormulaInput.TaxType, "VAT", StringComparison.OrdinalIgnoreCase))
            {
                var netVatTax = GetNetVatTax(taxFormulaInput.TaxGroupMap);
                totalTax = taxFormulaInput.Rate * (netVatTax / 100);
            }
            else
            {
                // The rates are read as the rest of this class reads them: a missing key counts
                // as 0, and any numeric value (int, decimal or double) is converted.
                var netGstTax = GetNetGstTax(taxFormulaInput, ObjectToDictionaryHelper.GetDoubleValue(taxFormulaInput.TaxGroupMap, "cgst"), ObjectToDictionaryHelper.GetDoubleValue(taxFormulaInput.TaxGroupMap, "sgst"),
                    ObjectToDictionaryHelper.GetDoubleValue(taxFormulaInput.TaxGroupMap, "igst"), ObjectToDictionaryHelper.GetDoubleValue(taxFormulaInput.TaxGroupMap, "cess"), ObjectToDictionaryHelper.GetDoubleValue(taxFormulaInput.TaxGroupMap, "calamity_cess"),
                    ObjectToDictionaryHelper.GetDoubleValue(taxFormulaInput.TaxGroupMap, "item_extra_cess"));
                double netTaxPerc = netGstTax.NetTaxPerc;
                totalTax = taxFormulaInput.Rate * (netTaxPerc / 100);
            }
            return totalTax;
        }

        /// <summary>
        /// Returns the per-unit item discount used for slab selection. When exactly one of amount
        /// and percentage is set, it decides the result. A lone amount is used as it is. A lone
        /// percentage is applied to Rate, so 200 at 5% gives 10. When both are set, or both are 0,
        /// the result is 0.
        /// </summary>
        private double GetDiscountAmountForSlabConfig(TaxFormulaInput taxFormulaInput)
        {
            double discountAmount = 0;
            if (taxFormulaInput.ItemDiscountPercentage == 0 && taxFormulaInput.ItemDiscountAmount == 0)
            {
                discountAmount = 0;
            }
            else if (taxFormulaInput.ItemDiscountPercentage == 0)
            {
                discountAmount = taxFormulaInput.ItemDiscountAmount;
            }
            else if (taxFormulaInput.ItemDiscountAmount == 0)
            {
                discountAmount = taxFormulaInput.Rate * (taxFormulaInput.ItemDiscountPercentage / 100);
            }
            return discountAmount;
        }

        /// <summary>
        /// Additional VAT is a percentage of VAT and CST, and both education cesses are percentages
        /// of cenvat. Example: vat 5, additional_vat 10, cenvat 12, edu_cess 2 and hedu_cess 1 give
        /// 5 × 1.10 + 12 × 1.03 = 5.5 + 12.36 = 17.86.
        /// </summary>
        private double GetNetVatTax(Dictionary<string, object> taxGroupMap)
        {
            double vat = ObjectToDictionaryHelper.GetDoubleValue(taxGroupMap, "vat");
            double cstWithCForm = ObjectToDictionaryHelper.GetDoubleValue(taxGroupMap, "cst_with_cform");
            double cstWoCForm = ObjectToDictionaryHelper.GetDoubleValue(taxGroupMap, "cst_wo_cform");
            double additionalVat = ObjectToDictionaryHelper.GetDoubleValue(taxGroupMap, "additional_vat");
            double cenvat = ObjectToDictionaryHelper.GetDoubleValue(taxGroupMap, "cenvat");
            double eduCess = ObjectToDictionaryHelper.GetDoubleValue(taxGroupMap, "edu_cess");
            double heduCess = ObjectToDictionaryHelper.GetDoubleValue(taxGroupMap, "hedu_cess");

            return ((vat + cstWithCForm + cstWoCForm) * (100 + additionalVat) / 100) + (cenvat * (100 + eduCess + heduCess) / 100);
        }

        /// <summary>
        /// Applies the rules that decide which GST components apply, and returns the adjusted rates
        /// and their sum. Every call also appends aliases to taxAliases.
        /// </summary>
        private NetGstTaxOutput GetNetGstTax(TaxFormulaInput taxFormulaInput, double cgstPercentage, double sgstPercentage, double igstPercentage, double cessPercentage, double calamityCessPercentage, double itemExtraCess)
        {
            int grossAmount = 0;
            // Exemption zeroes every rate passed in except itemExtraCess, which is not part of the
            // returned rates.
            if (taxFormulaInput.IsGstExempted)
            {
                cgstPercentage = 0;
                sgstPercentage = 0;
                igstPercentage = 0;
                cessPercentage = 0;
                calamityCessPercentage = 0;
            }

            // Calamity cess is kept only when it is enabled and the customer type is UNREGISTERED
            // in any letter case. Because && short-circuits, ToUpperInvariant runs only when
            // CalculateCalamityCess is true.
            if (!(taxFormulaInput.CalculateCalamityCess && taxFormulaInput.CustomerGSTType.ToUpperInvariant() == "UNREGISTERED"))
            {
                calamityCessPercentage = 0;
            }
            else
            {
                taxAliases.Add(ObjectToDictionaryHelper.GetStringValue(taxFormulaInput.TaxGroupMap, "calamity_cess_alias"));
            }
            // The sale counts as intra-state when either state code is 0 or both codes match, and
            // InterState is false. In that case IGST is dropped and CGST and SGST are kept.
            // Otherwise only IGST remains, and calamity cess is dropped too. Example: location 5
            // with customer 5 keeps CGST and SGST; customer 7 keeps IGST.
            if ((taxFormulaInput.LocationStateCode == 0 || taxFormulaInput.CustomerStateCode == 0 ||
                    taxFormulaInput.LocationStateCode == taxFormulaInput.CustomerStateCode) && !taxFormulaInput.InterState)
            {
                igstPercentage = 0;
                taxAliases.Add(ObjectToDictionaryHelper.GetStringValue(taxFormulaInput.TaxGroupMap, "cgst_alias")); 
                taxAliases.Add(ObjectToDictionaryHelper.GetStringValue(taxFormulaInput.TaxGroupMap, "sgst_alias"));
            }
            else
            {
                taxAliases.Add(ObjectToDictionaryHelper.GetStringValue(taxFormulaInput.TaxGroupMap, "igst_alias"));
                calamityCessPercentage = 0;
                cgstPercentage = 0;
                sgstPercentage = 0;
            }
            // This runs after exemption, so an exempt item adds no cess alias. Exemption does not
            // zero item extra cess, so its alias is added whenever the value passed in is
            // positive.
            if(cessPercentage > 0)
            {
                taxAliases.Add(ObjectToDictionaryHelper.GetStringValue(taxFormulaInput.TaxGroupMap, "cess_alias"));
            }

            if (itemExtraCess > 0)
            {
                taxAliases.Add(ObjectToDictionaryHelper.GetStringValue(taxFormulaInput.TaxGroupMap, "item_extra_cess_alias"));
            }

            // itemExtraCess is left out because it is a flat amount. Example: cgst 9, sgst 9 and
            // cess 12 within one state give 30.
            var grossTaxPerc = sgstPercentage + cgstPercentage + igstPercentage + cessPercentage + calamityCessPercentage;
            return new NetGstTaxOutput()
            {
                CessPercentage = cessPercentage,
                CalamityCessPercentage = calamityCessPercentage,
                GrossAmount = grossAmount,
                CgstPercentage = cgstPercentage,
                NetTaxPerc = grossTaxPerc,
                IgstPercentage = igstPercentage,
                SgstPercentage = sgstPercentage
            };
        }

        /// <summary>
        /// Works out every discount on the line in a fixed order: item, flat offer, scheme offer,
        /// special offer, scheme bill, bill, then special bill. Most are applied to what the
        /// earlier ones left. It then folds them into netDiscPerc for the taxable base.
        /// </summary>
        private DiscountCalculationOutput CalculateDiscDetails(TaxFormulaInput taxFormulaInput, ConfigDetails configDetails, double netTaxPerc)
        {
            double itemDiscountPercentage = 0;
            double itemDiscountAmount = 0;
            double billDiscountPercentage = 0;
            double billDiscountAamount = 0;
            double specialBillDiscountPercentage = 0;
            double SpecialBillDiscountAmount = 0;
            double schemeBillDiscountPercentage = 0;
            double schemeBillDiscountAmount = 0;
            double offerSchemeDiscountPercentage = 0;
            double offerSpecialDiscountPercentage = 0;
            double offerSchemeDiscountAmount = 0;
            double offerSpecialDiscountAmount = 0;
            double flatOfferAmount = 0;
            double flatOfferPercentage = 0;
            double totalBillAmount = taxFormulaInput.BillAmount;

            // A zero bill total becomes 1, so the bill-share divisions below never divide by zero.
            if (totalBillAmount == 0)
            {
                totalBillAmount = 1;
            }
            // The three copies start equal. They are returned as amount, goodsAmount and
            // grossAmount respectively.
            double itemAmount = taxFormulaInput.Amount;
            double itemNetAmount = itemAmount;
            double goodsAmount = itemAmount;

            // Inclusive prices with ItemDiscountWithouttax = 1 are discounted without tax, so tax
            // is stripped first and the result is rounded to two decimals. Example: 118 at
            // netTaxPerc 18 gives 100.
            if(taxFormulaInput.InclusiveTax == "Y" && configDetails.ItemDiscountWithouttax == 1)
            {
                itemAmount = Math.Round(((itemAmount) / (100 + netTaxPerc)) * 100 * 100) / 100;
                itemNetAmount = itemAmount;
                goodsAmount = itemAmount;
            }

            // A non-zero percentage, or no amount, means the amount is worked out from the
            // percentage. Otherwise the amount is given and the percentage is derived from it.
            // Example: an amount of 20 on 200 gives 10%.
            if (taxFormulaInput.ItemDiscountPercentage != 0 || taxFormulaInput.ItemDiscountAmount == 0)
            {
                itemDiscountAmount = DoubleHelper.RoundedDouble(itemAmount * taxFormulaInput.ItemDiscountPercentage / 100, taxFormulaInput.RoundOffDigit);
                itemDiscountPercentage = taxFormulaInput.ItemDiscountPercentage;
            }
            else if (taxFormulaInput.ItemDiscountPercentage == 0 || taxFormulaInput.ItemDiscountAmount != 0)
            {
                itemDiscountPercentage = DoubleHelper.RoundedDouble(taxFormulaInput.ItemDiscountAmount / itemAmount * 100, taxFormulaInput.RoundOffDigit);
                itemDiscountAmount = taxFormulaInput.ItemDiscountAmount;
            }

            // The flat offer applies to the amount after item discount and is rounded to two
            // decimals. When an amount is given instead, its percentage is derived to four
            // decimals. Example: 180 left at 5% gives 9.
            if (taxFormulaInput.FlatOfferItemDiscountPercentage != 0)
            {
                flatOfferAmount = Math.Round(((itemAmount - itemDiscountAmount) * taxFormulaInput.FlatOfferItemDiscountPercentage / 100) * 100) / 100;
                flatOfferPercentage = taxFormulaInput.FlatOfferItemDiscountPercentage;
            }
            else if (taxFormulaInput.FlatOfferItemDiscountAmount != 0)
            {
                flatOfferPercentage = Math.Round(taxFormulaInput.FlatOfferItemDiscountAmount / (itemAmount - itemDiscountAmount) * 100 * 10000) / 10000;
                flatOfferAmount = taxFormulaInput.FlatOfferItemDiscountAmount;
            }

            // The scheme offer is taken from what remains after the item discount and the flat
            // offer.
            if (taxFormulaInput.SchemeOfferItemDiscountPercentage != 0)
            {
                offerSchemeDiscountAmount = Math.Round(((itemAmount - itemDiscountAmount - flatOfferAmount) * taxFormulaInput.SchemeOfferItemDiscountPercentage / 100) * 100) / 100;
                offerSchemeDiscountPercentage = taxFormulaInput.SchemeOfferItemDiscountPercentage;
            }
            else if (taxFormulaInput.SchemeOfferItemDiscountAmount != 0)
            {
                offerSchemeDiscountPercentage = Math.Round(taxFormulaInput.SchemeOfferItemDiscountAmount / (itemAmount - itemDiscountAmount - flatOfferAmount) * 100 * 10000) / 10000;
                offerSchemeDiscountAmount = taxFormulaInput.SchemeOfferItemDiscountAmount;
            }

            // The special offer is taken from what remains after the item discount, the flat offer
            // and the scheme offer.
            if (taxFormulaInput.SpecialOfferItemDiscountPercentage != 0)
            {
                offerSpecialDiscountAmount = Math.Round(((itemAmount - itemDiscountAmount - offerSchemeDiscountAmount - flatOfferAmount) * taxFormulaInput.SpecialOfferItemDiscountPercentage / 100) * 100) / 100;
                offerSpecialDiscountPercentage = taxFormulaInput.SpecialOfferItemDiscountPercentage;
            }
            else if (taxFormulaInput.SpecialOfferItemDiscountAmount != 0)
            {
                offerSpecialDiscountPercentage = Math.Round(taxFormulaInput.SpecialOfferItemDiscountAmount / (itemAmount - itemDiscountAmount - offerSchemeDiscountAmount - flatOfferAmount) * 100 * 10000) / 10000;
                offerSpecialDiscountAmount = taxFormulaInput.SpecialOfferItemDiscountAmount;
            }

            // The scheme bill discount applies to the amount after all item-level discounts. A
            // bill-wide amount is shared out by this line's part of the bill total and rounded to
            // a whole number. Example: 100 off a 1000 bill, with 250 left on this line, gives 25,
            // which is 10%.
            if (taxFormulaInput.SchemeBillDiscountPercentage != 0)
            {
                schemeBillDiscountAmount = Math.Round(((itemAmount - itemDiscountAmount - offerSchemeDiscountAmount - flatOfferAmount - offerSpecialDiscountAmount) * taxFormulaInput.SchemeBillDiscountPercentage / 100) * 100) / 100;
                schemeBillDiscountPercentage = taxFormulaInput.SchemeBillDiscountPercentage;
            }
            else if (taxFormulaInput.SchemeBillDiscountAmount != 0)
            {
                schemeBillDiscountAmount = Math.Round(taxFormulaInput.SchemeBillDiscountAmount / (totalBillAmount) * (itemAmount - itemDiscountAmount - offerSchemeDiscountAmount - flatOfferAmount - offerSpecialDiscountAmount));
                if (schemeBillDiscountAmount != 0)
                {
                    schemeBillDiscountPercentage = Math.Round(schemeBillDiscountAmount / (itemAmount - itemDiscountAmount - offerSchemeDiscountAmount - flatOfferAmount - offerSpecialDiscountAmount) * 100 * 10000) / 10000;
                }
            }

            // A bill-wide amount becomes a percentage of the bill total, and a percentage is used
            // as it is. When both or neither are set, the percentage stays 0. Example: 50 off a
            // 1000 bill gives 5%.
            if (taxFormulaInput.BillDiscountPercentage == 0 && taxFormulaInput.BillDiscountAmount != 0)
            {
                billDiscountPercentage = (taxFormulaInput.BillDiscountAmount / totalBillAmount) * 100;
            }
            else if (taxFormulaInput.BillDiscountPercentage != 0 && taxFormulaInput.BillDiscountAmount == 0)
            {
                billDiscountPercentage = taxFormulaInput.BillDiscountPercentage;
            }
            if (billDiscountPercentage != 0)
            {
                // The bill discount applies to what remains after item-level and scheme bill
                // discounts. It is rounded by Round, where a RoundOffDigit of 0 means two
                // decimals.
                billDiscountAamount = Round(((itemAmount - (itemDiscountAmount + offerSchemeDiscountAmount + flatOfferAmount + offerSpecialDiscountAmount + schemeBillDiscountAmount)) / 100) * billDiscountPercentage, taxFormulaInput.RoundOffDigit);
            }

            // A special bill discount given by percentage applies to the amount less the item and
            // bill discounts. A bill-wide amount is instead shared out by bill share and rounded
            // to a whole number. Its percentage is then taken against the amount less the item,
            // flat-offer and bill discounts.
            if (taxFormulaInput.SpecialBillDiscountPercentage != 0)
            {
                SpecialBillDiscountAmount = Math.Round((itemAmount - (itemDiscountAmount + billDiscountAamount)) * (taxFormulaInput.SpecialBillDiscountPercentage / 100) * 100) / 100;
                specialBillDiscountPercentage = taxFormulaInput.SpecialBillDiscountPercentage;
            }
            else if (taxFormulaInput.SpecialBillDiscountAmount != 0)
            {
                SpecialBillDiscountAmount = Math.Round(taxFormulaInput.SpecialBillDiscountAmount / totalBillAmount * (itemAmount - (itemDiscountAmount + flatOfferAmount + offerSchemeDiscountAmount + offerSpecialDiscountAmount)));
                if (SpecialBillDiscountAmount != 0)
                {
                    specialBillDiscountPercentage = Math.Round(SpecialBillDiscountAmount / (itemAmount - (itemDiscountAmount + flatOfferAmount + billDiscountAamount)) * 100 * 10000) / 10000;
                }
            }

            double netDiscPerc;

            // When bill discount is applied with tax, bill-level discounts are left out of
            // netDiscPerc. netDiscPerc is then the plain sum of item-level percentages, so 10%
            // item and 5% flat give 15.
            if (configDetails.BillDiscountWithtax == 1)
            {
                netDiscPerc = itemDiscountPercentage + offerSchemeDiscountPercentage + offerSpecialDiscountPercentage + flatOfferPercentage;
            }
            else
            {
                // Otherwise every percentage becomes a fraction, and netDiscPerc first accumulates
                // a discount amount, with each discount applied to what the earlier ones left.
                flatOfferPercentage = flatOfferPercentage / 100;
                offerSchemeDiscountPercentage = offerSchemeDiscountPercentage / 100;
                offerSpecialDiscountPercentage = offerSpecialDiscountPercentage / 100;
                itemDiscountPercentage /= 100;
                billDiscountPercentage /= 100;
                schemeBillDiscountPercentage /= 100;
                specialBillDiscountPercentage /= 100;

                netDiscPerc = itemNetAmount * itemDiscountPercentage;
                netDiscPerc += (itemNetAmount - netDiscPerc) * offerSchemeDiscountPercentage;
                netDiscPerc += (itemNetAmount - netDiscPerc) * flatOfferPercentage;
                netDiscPerc += (itemNetAmount - netDiscPerc) * offerSpecialDiscountPercentage;
                netDiscPerc += (itemNetAmount - netDiscPerc) * schemeBillDiscountPercentage;
                var totalBillDiscount = ((itemNetAmount - (netDiscPerc)) * billDiscountPercentage);
                netDiscPerc += ((itemNetAmount - (netDiscPerc)) * billDiscountPercentage);
                var itemDiscount = itemNetAmount * itemDiscountPercentage;
                // The special bill discount applies to the amount less only the item and bill
                // discounts.
                netDiscPerc += ((itemNetAmount - itemDiscount - totalBillDiscount) * specialBillDiscountPercentage);

                // Turns the accumulated amount into a percentage of itemNetAmount. Example: 100
                // with a 10% item and a 10% bill discount gives 10 + 9 = 19, so 19%. When
                // itemNetAmount is not positive, the value stays an amount.
                if (itemNetAmount > 0)
                {
                    netDiscPerc = netDiscPerc / itemNetAmount * 100;
                }

                // Turns the fractions back into percentages for the output.
                itemDiscountPercentage = itemDiscountPercentage * 100;
                billDiscountPercentage = billDiscountPercentage * 100;
                schemeBillDiscountPercentage = schemeBillDiscountPercentage * 100;
                specialBillDiscountPercentage = specialBillDiscountPercentage * 100;

                flatOfferPercentage = flatOfferPercentage * 100;
                offerSchemeDiscountPercentage = offerSchemeDiscountPercentage * 100;
                offerSpecialDiscountPercentage = offerSpecialDiscountPercentage * 100;
            }

            return new DiscountCalculationOutput()
            {
                itemDiscountPercentage = itemDiscountPercentage,
                itemDiscountAmount = itemDiscountAmount,
                billDiscountPercentage = billDiscountPercentage,
                billDiscountAamount = billDiscountAamount,
                schemeBillDiscountPercentage = schemeBillDiscountPercentage,
                schemeBillDiscountAmount = schemeBillDiscountAmount,
                specialBillDiscountPercentage = specialBillDiscountPercentage,
                SpecialBillDiscountAmount = SpecialBillDiscountAmount,
                offerSchemeDiscountPercentage = offerSchemeDiscountPercentage,
                flatOfferPercentage = flatOfferPercentage,
                flatOfferAmount = flatOfferAmount,
                offerSchemeDiscountAmount = offerSchemeDiscountAmount,
                offerSpecialDiscountPercentage = offerSpecialDiscountPercentage,
                offerSpecialDiscountAmount = offerSpecialDiscountAmount,
                netTaxPerc = netTaxPerc,
                netDiscPerc = netDiscPerc,
                goodsAmount = itemNetAmount,
                grossAmount = goodsAmount,
                amount = itemAmount
            };
        }

        /// <summary>
        /// Rounds to the given number of decimal places, where 0 means two. Example: 12.3456 with
        /// digits 3 gives 12.346. Math.Round's default midpoint rounding goes to the even value.
        /// </summary>
        private double Round(double value, int digits)
        {
            int digitToRound = 2;
            if (digits != 0)
            {
                digitToRound = digits;
            }
            double multiplier = Math.Pow(10, digitToRound);
            return Math.Round(value * multiplier) / multiplier;
        }

        /// <summary>
        /// Dispose(bool) sets this once, so repeated calls do nothing.
        /// </summary>
        private bool disposed = false;

        /// <summary>
        /// Nothing is released when disposing. The call only sets the flag, and no method of this
        /// class checks that flag.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                }
                disposed = true;
            }
        }
    }
}
