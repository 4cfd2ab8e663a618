/*
 * Checks the open-item customization, whose OpenItemConfigurationViewModel editor takes a price
 * and, where the store requires it, a remark. AreParametersOk reflects what has been typed so far.
 * OnCustomization then writes the price and the remark to the line it is given. Each test builds a
 * new customization from a fresh open-item product.
 */
using Evvevo.POS.BillGridCustomizations.OpenItem.Model;
using Evvevo.POS.BillGridCustomizations.OpenItem.WPF;
using Evvevo.POS.BillGridCustomizations.OpenItem.WPF.ViewModel;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Tests.Payments;
using Xunit;

namespace Evvevo.POS.Tests.BillGridCustomizations
{
    /// <summary>
    /// Open item: the cashier gives the price (and, when the store asks for it, a remark) of an
    /// item sold without a fixed price; the customization sets it as MRP, cost and price.
    /// </summary>
    [Collection("ConfigFileResolver")]
    public class OpenItemCustomizationTests
    {
        /// <summary>
        /// Returns a new product on every call, with MRP, cost and price at 1, so the tests can see
        /// those values overwritten by the entered price.
        /// </summary>
        private static Product OpenItem()
        {
            return new Product { PreparationStatus = "Open Item", Mrp = 1, Cost = 1, Price = 1 };
        }

        [Fact]
        public void OpenItemPrice_BecomesThePriceMrpAndCostOfTheLine()
        {
            using var settings = new TillSettings();
            var extension = new OpenItemCustomizationWPF();
            var customization = CustomizationFactory.Build<OpenItemCustomization>(extension, OpenItem());
            var editor = Assert.IsType<OpenItemConfigurationViewModel>(CustomizationFactory.Editor(extension, customization));
            // Before any price is typed, the parameters are not OK.
            var onOpen = customization.AreParametersOk();

            // A price of zero is refused as well.
            editor.UIPrice = "0";
            var zero = customization.AreParametersOk();
            editor.UIPrice = "45";
            // The line passed in is a new open item, not the customization's own product, yet the
            // entered 45 is still written to it.
            var line = (Product)customization.OnCustomization(OpenItem()).Result;

            Assert.False(onOpen);
            Assert.False(zero);
            Assert.True(customization.AreParametersOk());
            Assert.Equal((45d, 45d, 45d, 45d), (line.EditedPrice, line.Mrp, line.Cost, line.Price));
            Assert.True(line.IsPriceEditApplied);
            // Without the store setting, the remark comes out as an empty string, not null.
            Assert.Equal(string.Empty, line.OpenItemRemarks);
        }

        [Fact]
        public void Remark_IsMandatoryWhenTheStoreAsksForOpenItemRemarks()
        {
            using var settings = new TillSettings();
            // The store-wide switch is set before the customization is built.
            settings.Factory.AllowRemarksForOpenItem = true;
            var extension = new OpenItemCustomizationWPF();
            var customization = CustomizationFactory.Build<OpenItemCustomization>(extension, OpenItem());
            // A plain cast instead of Assert.IsType: a wrong type throws an InvalidCastException
            // rather than failing an assertion.
            var editor = (OpenItemConfigurationViewModel)CustomizationFactory.Editor(extension, customization);

            editor.UIPrice = "45";
            var withoutRemark = customization.AreParametersOk();
            // ValidationMessage is read while the remark is still missing. Once the remark is
            // typed, validation passes.
            var message = editor.ValidationMessage;
            editor.ItemRemarks = "Gift wrap";

            Assert.False(withoutRemark);
            Assert.Equal("Open item remarks is mandatory", message);
            Assert.True(customization.AreParametersOk());
            // The remark typed in the editor lands in the line's OpenItemRemarks.
            Assert.Equal("Gift wrap", ((Product)customization.OnCustomization(OpenItem()).Result).OpenItemRemarks);
        }

        [Fact]
        public void Editor_IsOnlyForOpenItems()
        {
            using var settings = new TillSettings();
            var extension = new OpenItemCustomizationWPF();
            // A plain Product has no open-item status.
            var fixedPrice = CustomizationFactory.Build<OpenItemCustomization>(extension, new Product());

            Assert.Null(CustomizationFactory.Editor(extension, fixedPrice));
            // For a fixed-price item the configuration is disabled, and the item is not shown.
            Assert.True(fixedPrice.IsDisableConfiguration);
            Assert.False(fixedPrice.OnShowBasedOnProduct(fixedPrice.Product).Result);
        }
    }
}
