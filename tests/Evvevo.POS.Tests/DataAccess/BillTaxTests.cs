/*
 * Checks the till's tax and round-off results against fixed numbers. The script constants are
 * formulas in the form the sync stores them: the first test stores the round-off one as a
 * BusinessFormula row and adds tax formulas through the till, then TaxCalculatorAccess and
 * RoundOffCalculatorAccess run them and the asserts read the line, the cart split-up and the
 * rounded strings. Other tests turn ExecuteJSTaxFormula off so the built-in rules answer, or call
 * the built-in TaxFormula directly with a hand-built TaxFormulaInput. These flags sit on the
 * static AppSettings, and the ConfigFileResolver collection keeps xUnit from running these tests
 * at the same time as the others in it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Evvevo.POS.BusinessEngine.DataAccess;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using TaxFormulaInput = Evvevo.POS.DataAccess.Formulas.TaxFormulaInput;
using Xunit;

namespace Evvevo.POS.Tests.DataAccess
{
    /// <summary>
    /// A sale line taxed by TaxCalculator through the synced "tax" formula (run by Jurassic) and the
    /// bill rounded off by RoundOffCalculator through the synced "roundOff" formula; then the
    /// built-in formulas used when scripts are off, and a cart without a tax list.
    /// </summary>
    [Collection("ConfigFileResolver")]
    public class BillTaxTests
    {
        // Formulas as the sync stores them (TaxFormula / BusinessFormula tables): GST split into
        // CGST and SGST on the goods value after the bill discount's percentage (the line's share
        // of the bill discount, which the bill takes off its total), the bill amount after item
        // discounts, and rounding to the configured step.
        internal const string TaxScript = @"function tax(i) {
            var rate = i.cgst + i.sgst, amount = i.amount - i.itemDiscountAmount, billDiscount = amount * i.billDiscountPercentage / 100;
            var goods = i.inclusiveTax == 'Y' ? (amount - billDiscount) * 100 / (100 + rate) : amount - billDiscount;
            var cgst = Math.round(goods * i.cgst) / 100, sgst = Math.round(goods * i.sgst) / 100;
            return { amount: i.inclusiveTax == 'Y' ? amount : goods + cgst + sgst, subTotal: goods, tax: cgst + sgst,
                cgst: cgst, sgst: sgst, cgstgoodsamount: goods, sgstgoodsamount: goods,
                taxAliases: i.cgst_alias + ',' + i.sgst_alias, itemDiscountAmount: i.itemDiscountAmount,
                billDiscountPercentage: i.billDiscountPercentage, billDiscountAmount: billDiscount };
        }";

        /// <summary>
        /// The items arrive as one JSON string, and each item adds its amount less its item
        /// discount, so items of 100 with 10 off and 50 with none give billAmount 140; no bill
        /// discount is taken here.
        /// </summary>
        internal const string NetAmountScript = @"function netamount_based_on_item_discount(i) {
            var items = JSON.parse(i.items), bill = 0;
            for (var n = 0; n < items.length; n++) { bill += items[n].itemAmount - items[n].itemDiscountAmount; }
            return { billAmount: bill };
        }";

        /// <summary>
        /// roundOffValue is in hundredths, so 100 gives a step of 1.00 and 50 a step of 0.50;
        /// Math.round rounds half up to the nearest step, and toFixed returns both values as
        /// two-decimal strings, so 118.8 gives "119.00" and "0.20".
        /// </summary>
        internal const string RoundOffScript = @"function roundOff(i) {
            var amount = parseFloat(i.amount), step = i.roundOffValue / 100;
            var rounded = Math.round(amount / step) * step;
            return { roundedAmount: rounded.toFixed(2), roundOffAmount: (rounded - amount).toFixed(2) };
        }";

        [Fact]
        public async Task LineTaxComesFromTheTaxFormulaAndTheBillIsRoundedOff()
        {
            using var till = await Till.OpenAsync();
            till.AddTaxFormulas();
            // The round-off script is stored by hand, so the expected "119.00" carries the
            // script's two-decimal format rather than the built-in rules' plain number.
            till.Connection.Insert(new BusinessFormula { Id = 2, Name = "roundOff", Script = RoundOffScript });
            till.AddProduct(101, "Tea 250g", "8901234567890", 59.4, 10);
            var line = await till.CartLineAsync("8901234567890", 2);
            var cart = new CartSegment(Guid.NewGuid()) { CartType = CartType.Invoice };
            var taxCalculator = new TaxCalculatorAccess();

            var taxed = taxCalculator.CalculateTaxForCartAsync(new[] { line }, cart, till.SyncEngine, CancellationToken.None);
            // The split-up update runs after the tax run so that cart.CartTaxSplitUp holds the
            // CGST and SGST the line has just been given.
            await taxCalculator.PerformUpdateTaxSplitUp(new List<Product> { line }, cart, CancellationToken.None);
            var rounded = await new RoundOffCalculatorAccess().CalculateAsync(line.Total, "Near", 100, till.SyncEngine, CancellationToken.None);

            // 118.80 inclusive of 18% is 100.68 of goods: CGST 9.06 + SGST 9.06.
            Assert.True(taxed.Result, taxed.InternalException?.InnerException?.ToString());
            // Traced through TaxScript with inclusive tax: 2 × 59.40 = 118.80, goods 118.80 × 100
            // / 118 ≈ 100.68, CGST Math.round(100.68 × 9) / 100 = 9.06 and SGST the same, so the
            // tax is 18.12, or 9.06 for one unit.
            Assert.Equal(18.12, line.Tax, 2);
            Assert.Equal(9.06, line.TaxForSingleQuantity, 2);
            Assert.Equal(new[] { "CGST", "SGST" }, line.TaxAliasList);
            Assert.Equal("GST 18", line.TaxName);
            Assert.Equal(new[] { 9.06, 9.06 }, cart.CartTaxSplitUp.OrderBy(i => i.Key.Type).Select(i => i.Value));
            Assert.Equal("119.00", rounded.Result["roundedAmount"]);
            Assert.Equal("0.20", rounded.Result["roundOffAmount"]);
        }

        [Fact]
        public async Task NativeFormulaTaxesTheLineAsTheScriptDoes()
        {
            using var till = await Till.OpenAsync();
            // No tax script is added and scripts are off, so the built-in formula must give the
            // script's figures: 18.12 of tax with the total kept at the inclusive 118.80.
            AppSettings.WebReporter.ConfigurationFactory.ExecuteJSTaxFormula = false;
            till.AddProduct(101, "Tea 250g", "8901234567890", 59.4, 10);
            var line = await till.CartLineAsync("8901234567890", 2);

            var cart = await till.TaxCartAsync(CartType.Invoice, line);

            Assert.Equal(18.12, line.Tax, 2);
            Assert.Equal(118.8, line.Total, 2);
            Assert.Equal(new[] { 9.06, 9.06 }, cart.CartTaxSplitUp.OrderBy(i => i.Key.Type).Select(i => i.Value));
        }

        [Fact]
        public async Task NativeFormulaListsOnlyTheTaxesOfTheLineItTaxes()
        {
            var taxGroups = new Dictionary<string, object> { ["cgst"] = 9.0, ["sgst"] = 9.0, ["igst"] = 18.0, ["cgst_alias"] = "CGST", ["sgst_alias"] = "SGST", ["igst_alias"] = "IGST" };
            TaxFormulaInput Line(long customerStateCode) => new TaxFormulaInput { TaxType = "GST", Amount = 100, InclusiveTax = "N", ConfigDetails = "{}", TaxGroupMap = taxGroups,
                LocationStateCode = 29, CustomerStateCode = customerStateCode, Modifiers = new List<Modifier>() };
            using var formula = new Evvevo.POS.DataAccess.Formulas.TaxFormula();

            // Location and customer state both 29 make the sale local, giving CGST and SGST;
            // customer state 27 makes it inter-state, giving IGST alone, 18% of the exclusive 100,
            // so tax 18. Distinct removes aliases repeated in the comma list.
            var local = await formula.CalculateTax(Line(29));
            var interState = await formula.CalculateTax(Line(27));

            Assert.Equal(new[] { "CGST", "SGST" }, local.taxAliases.Split(',').Distinct());
            Assert.Equal(new[] { "IGST" }, interState.taxAliases.Split(',').Distinct());
            Assert.Equal(18, interState.tax, 2);
        }

        [Fact]
        public async Task NativeFormulaPlacesTheLineInTheTaxBandOfItsRateWithTax()
        {
            // The line's tax group as the till maps it: no cess or extra cess key.
            var taxGroups = new Dictionary<string, object> { ["cgst"] = 9.0, ["sgst"] = 9.0, ["igst"] = 18.0, ["cgst_alias"] = "CGST", ["sgst_alias"] = "SGST", ["igst_alias"] = "IGST" };
            var band = new Tax { Id = 2, TaxGroups = new List<TaxGroup> { new TaxGroup { Type = "CGST", Value = 6 }, new TaxGroup { Type = "SGST", Value = 6 } } };
            // SlabConfigurations names the value compared with the bands: 100 of rate alone would
            // fall below the band's 110, so only the rate plus its tax can choose band 2.
            var line = new TaxFormulaInput { TaxType = "GST", Amount = 100, Rate = 100, InclusiveTax = "N", ConfigDetails = "{}", TaxGroupMap = taxGroups, TaxRoundOffDigits = 2,
                IsSlabApplicable = true, SlabConfigurations = "Rate+Tax-Discount", TaxesForSlab = new List<Tax> { band },
                SlabDetails = new List<TaxSlabDetails> { new TaxSlabDetails { FromAmount = 110, ToAmount = 1000, TaxId = 2 } }, Modifiers = new List<Modifier>() };
            using var formula = new Evvevo.POS.DataAccess.Formulas.TaxFormula();

            var taxed = await formula.CalculateTax(line);

            // 100 with 18% tax is 118, in the band from 110, which taxes it at 6% + 6%.
            Assert.Equal(2, taxed.taxIdFromSlab);
            Assert.Equal(12, taxed.tax, 2);
        }

        [Fact]
        public async Task NativeVatFormulaTakesTheSchemeAndSpecialBillDiscountsWithTaxAsTheBillDiscount()
        {
            // Each percentage is taken on the same 110, not on what the one before it leaves: 20%,
            // 10% and 5% give 22, 11 and 5.5, where a chain would give 11 on 88 as 8.8.
            var line = new TaxFormulaInput { TaxType = "VAT", Amount = 100, InclusiveTax = "N", ConfigDetails = "{\"BillDiscountWithtax\":1}", TaxGroupMap = new Dictionary<string, object> { ["vat"] = 10.0 },
                RoundOffDigit = 2, TaxRoundOffDigits = 2, BillDiscountPercentage = 20, SchemeBillDiscountPercentage = 10, SpecialBillDiscountPercentage = 5, Modifiers = new List<Modifier>() };
            using var formula = new Evvevo.POS.DataAccess.Formulas.TaxFormula();

            var taxed = await formula.CalculateTax(line);

            // Each bill discount is taken on 100 plus its 10 VAT.
            Assert.Equal(22, taxed.billDiscountAmount, 2);
            Assert.Equal(11, taxed.schemebillDiscountAmount, 2);
            Assert.Equal(5.5, taxed.specialbillDiscountAmount, 2);
        }

        [Fact]
        public async Task CartIsNotTaxedWithoutTheTaxList()
        {
            using var till = await Till.OpenAsync();
            till.AddProduct(101, "Tea 250g", "8901234567890", 59.4, 10);
            var line = await till.CartLineAsync("8901234567890", 2);
            // The tax list is cleared only after the line is built, so only the tax run lacks it;
            // the run reports CA_TaxCalculationError with Result false and leaves line.Tax at 0.
            AppSettings.WebReporter.TaxList = null;

            var taxed = new TaxCalculatorAccess().CalculateTaxForCartAsync(new[] { line }, new CartSegment(Guid.NewGuid()), till.SyncEngine, CancellationToken.None);

            Assert.False(taxed.Result);
            Assert.Equal(ErrorCode.CA_TaxCalculationError, taxed.InternalException.ExceptionErrorCode);
            Assert.Equal(0, line.Tax);
        }

        /// <summary>
        /// Steps are hundredths as in the script: Near on 1.00 takes 118.3 to 118 (−0.3), Lower on
        /// 0.50 takes 10.3 to 10, Upper on 0.50 takes 10.3 to 10.5 (+0.2), 10.5 already on the step
        /// stays, and 20.1 on a 0.10 step must also stay.
        /// </summary>
        [Theory]
        [InlineData(118.3, "Near", 100, 118, -0.3)]
        [InlineData(10.3, "Lower", 50, 10, -0.3)]
        [InlineData(10.3, "Upper", 50, 10.5, 0.2)]
        [InlineData(10.5, "Upper", 50, 10.5, 0)]
        [InlineData(20.1, "Upper", 10, 20.1, 0)]
        public async Task BillIsRoundedOffByTheBuiltInRules(double amount, string type, int step, double rounded, double roundOff)
        {
            using var till = await Till.OpenAsync();
            AppSettings.WebReporter.ConfigurationFactory.ExecuteJSTaxFormula = false;

            var result = (await new RoundOffCalculatorAccess().CalculateAsync(amount, type, step, till.SyncEngine, CancellationToken.None)).Result;

            // The expected strings come from double.ToString, so the built-in result must read
            // "118" and "-0.3", without the script's fixed two decimals.
            Assert.Equal(rounded.ToString(), result["roundedAmount"]);
            Assert.Equal(roundOff.ToString(), result["roundOffAmount"]);
        }
    }
}
