/*
 * Checks that a customization built from an edited product writes that product's values onto
 * whatever line is passed to OnCustomization, and returns that line. Each test opens a
 * TillSettings scope with using, so the scope is disposed when the test ends. The xUnit collection
 * keeps these tests from running in parallel with other tests in the same collection.
 */
using Evvevo.POS.BillGridCustomizations.LineItemEdit;
using Evvevo.POS.BillGridCustomizations.LineItemEdit.Model;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Tests.Payments;
using Xunit;

namespace Evvevo.POS.Tests.BillGridCustomizations
{
    /// <summary>
    /// Line edit: the customization copies the edited copy of the product back onto the bill line.
    /// Its editor (LineItemEditConfigurationViewModel, some 6,000 lines over ten files) is not run.
    /// </summary>
    [Collection("ConfigFileResolver")]
    public class LineItemEditCustomizationTests
    {
        [Fact]
        public void LineEdit_CopiesTheEditedQuantityPriceDiscountAndRemarksToTheLine()
        {
            using var settings = new TillSettings();
            var edited = new Product { Quantity = 3, FreeQuantity = 1, EditedPrice = 20, IsPriceEditApplied = true, ItemDiscountPercentage = 5, DiscountMode = "Percentage", ItemRemarks = "Gift", RepCode = 2, Mrp = 30 };
            // The cast is needed because BuildNew's declared return type is not
            // LineItemEditCustomization. The second test uses the result without casting it.
            var customization = (LineItemEditCustomization)new LineItemEditExtension().BuildNew(edited);

            // The line starts at quantity 1 with tax calculated and remark "Old". Each of those
            // values is replaced by the edited product's value.
            var line = (Product)customization.OnCustomization(new Product { Quantity = 1, Mrp = 30, IsTaxCalculated = true, ItemRemarks = "Old" }).Result;

            Assert.Equal((3d, 1d, 20d, 5d), (line.Quantity, line.FreeQuantity, line.EditedPrice, line.ItemDiscountPercentage));
            Assert.Equal(("Percentage", "Gift", 2L), (line.DiscountMode, line.ItemRemarks, line.RepCode));
            Assert.True(line.IsPriceEditApplied);
            // IsTaxCalculated goes from true to false even though the edited product left it at
            // its default.
            Assert.False(line.IsTaxCalculated);
            // Mrp is 30 on both sides, so this only shows that it is not overwritten with some
            // other value.
            Assert.Equal(30, line.Mrp);
        }

        [Fact]
        public void ReturnLine_GetsANegativeQuantityAndAnOpenItemTakesTheEditedPriceAsMrp()
        {
            using var settings = new TillSettings();
            var edited = new Product { Quantity = 2, IsReturn = true, EditedPrice = 12 };
            var customization = new LineItemEditExtension().BuildNew(edited);

            // The open-item status is on the line, not on the edited product. It is what sends the
            // edited price 12 into Mrp, Cost and Price.
            var line = (Product)customization.OnCustomization(new Product { PreparationStatus = "Open Item" }).Result;

            // A return with quantity 2 comes out as -2.
            Assert.Equal(-2, line.Quantity);
            Assert.True(line.IsReturn);
            Assert.Equal((12d, 12d, 12d), (line.Mrp, line.Cost, line.Price));
        }
    }
}
