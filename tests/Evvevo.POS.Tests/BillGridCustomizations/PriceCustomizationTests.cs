/*
 * Tests the price customization through its PriceConfigurationViewModel editor. Each typed UIPrice
 * is validated at once: a failing value sets ValidationMessage and leaves the product's
 * EditedPrice alone, while a passing value is written to the product. Rate-edit rights come from a
 * user config and a store config, and store switches turn on the MRP and cost checks. The last
 * test shows when the editor is withheld.
 */
using Evvevo.POS.BillGridCustomizations.Price.Model;
using Evvevo.POS.BillGridCustomizations.Price.WPF;
using Evvevo.POS.BillGridCustomizations.Price.WPF.ViewModel;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Tests.Payments;
using Xunit;

namespace Evvevo.POS.Tests.BillGridCustomizations
{
    /// <summary>
    /// Price change: PriceConfigurationViewModel checks the new selling price against MRP, cost and
    /// minimum price, and the customization copies the edited price to the line.
    /// </summary>
    [Collection("ConfigFileResolver")]
    public class PriceCustomizationTests
    {
        /// <summary>
        /// Gives the user the REDTT right and sets REDIT in the store config. The last test sets
        /// only REDTT and gets no editor for a normal line, so both settings are needed.
        /// </summary>
        private static TillSettings RateEditAllowed()
        {
            return new TillSettings().UserConfig("REDTT", "1").Config("REDIT", "1");
        }

        private static Product Line()
        {
            // A price of 50 lies between cost 30 and MRP 60.
            return new Product { Quantity = 1, EditedPrice = 50, Mrp = 60, Cost = 30, AllowRateEdit = "Y" };
        }

        [Fact]
        public void PriceChange_IsWrittenToTheLineAsAManualPriceEdit()
        {
            using var settings = RateEditAllowed();
            var extension = new PriceCustomizationWPF();
            var customization = CustomizationFactory.Build<PriceCustomization>(extension, Line());
            var editor = Assert.IsType<PriceConfigurationViewModel>(CustomizationFactory.Editor(extension, customization));

            editor.UIPrice = "55";
            // The passed line starts at 50. It receives 55 and both price-edit flags.
            var line = (Product)customization.OnCustomization(new Product { EditedPrice = 50 }).Result;

            Assert.True(customization.AreParametersOk());
            Assert.Equal(55, line.EditedPrice);
            Assert.True(line.IsPriceEditApplied);
            Assert.True(line.IsManualPriceEditApplied);
        }

        [Fact]
        public void Price_IsRefusedAboveMrpBelowCostOrBelowTheMinimumSellingPrice()
        {
            using var settings = RateEditAllowed();
            // These two switches turn on the checks against MRP and purchase price.
            settings.Factory.RateEditAllowMrpValidation = true;
            settings.Factory.SellingRateShouldNotBeLessThanPurchasePrice = true;
            var extension = new PriceCustomizationWPF();
            var product = Line();
            // ValidateMinSellingPrice 1 turns on the check against MinSellingPrice 40.
            product.ValidateMinSellingPrice = 1;
            product.MinSellingPrice = 40;
            var customization = CustomizationFactory.Build<PriceCustomization>(extension, product);
            var editor = (PriceConfigurationViewModel)CustomizationFactory.Editor(extension, customization);

            // Three prices are tried in turn: 65 is above MRP 60, 25 is below cost 30, and 35 is
            // below the minimum of 40. Each sets its own message.
            editor.UIPrice = "65";
            var aboveMrp = editor.ValidationMessage;
            editor.UIPrice = "25";
            var belowCost = editor.ValidationMessage;
            editor.UIPrice = "35";
            var belowMinimum = editor.ValidationMessage;

            Assert.Equal(Resources.Extension_Price_MRP, aboveMrp);
            Assert.Equal(Resources.Extension_Purchase, belowCost);
            Assert.Equal(Resources.Extension_Selling_Price, belowMinimum);
            // The last value, 35, still fails. Nothing was ever written, so the product keeps 50
            // and has no price-edit flag.
            Assert.False(customization.AreParametersOk());
            Assert.Equal(50, product.EditedPrice);
            Assert.False(product.IsPriceEditApplied);
        }

        [Fact]
        public void ConvertedUnit_IsCheckedAgainstTheMrpOfThatUnit()
        {
            using var settings = RateEditAllowed();
            settings.Factory.RateEditAllowMrpValidation = true;
            var extension = new PriceCustomizationWPF();
            var product = Line();
            // The line is sold in a unit that holds 12.
            product.SelectedConversion = new ConversionMapping { Id = 5, Name = "Box of 12" };
            product.ConversionFactor = 12;
            var customization = CustomizationFactory.Build<PriceCustomization>(extension, product);
            var editor = (PriceConfigurationViewModel)CustomizationFactory.Editor(extension, customization);

            // The editor's MRP for that unit is 60 × 12 = 720. So 730 is refused and 600 passes.
            editor.UIPrice = "730";
            var aboveBoxMrp = customization.AreParametersOk();
            editor.UIPrice = "600";

            Assert.Equal(720, editor.MRP);
            Assert.False(aboveBoxMrp);
            Assert.True(customization.AreParametersOk());
            // The valid 600 reaches the customization's product without any call to
            // OnCustomization.
            Assert.Equal(600, product.EditedPrice);
        }

        [Fact]
        public void Editor_IsWithheldForAFreeItemOrWithoutRateEditRights()
        {
            // Only the user right REDTT is given; REDIT is not set.
            using var settings = new TillSettings().UserConfig("REDTT", "1");
            var extension = new PriceCustomizationWPF();
            var free = Line();
            free.IsFree = true;
            var freeLine = CustomizationFactory.Build<PriceCustomization>(extension, free);
            var noGlobalRight = CustomizationFactory.Build<PriceCustomization>(extension, Line());
            // A child line priced at 0 still gets an editor without REDIT, unlike the normal line
            // built just above it.
            var child = Line();
            child.PreparationStatus = "Child";
            child.EditedPrice = 0;
            var childLine = CustomizationFactory.Build<PriceCustomization>(extension, child);

            // A free line gets no editor and is marked not applicable. A line without the store
            // right gets no editor either and is disabled instead.
            Assert.Null(CustomizationFactory.Editor(extension, freeLine));
            Assert.True(freeLine.IsNotApplicableForProduct);
            Assert.Null(CustomizationFactory.Editor(extension, noGlobalRight));
            Assert.True(noGlobalRight.IsDisableConfiguration);
            Assert.IsType<PriceConfigurationViewModel>(CustomizationFactory.Editor(extension, childLine));
            Assert.True(childLine.OnShowBasedOnProduct(childLine.Product).Result);
        }
    }
}
