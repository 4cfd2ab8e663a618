/*
 * Tests the remarks customization. The editor's ItemRemarks is copied to the line, and
 * OnShowBasedOnProduct decides visibility from the cart type, the ORDER_ITRMK store config and the
 * app's ShowProductRemarkOption. The second test changes one settings object between calls, so
 * each result depends on the order of the reads.
 */
using Evvevo.POS.BillGridCustomizations.Remarks.Model;
using Evvevo.POS.BillGridCustomizations.Remarks.WPF;
using Evvevo.POS.BillGridCustomizations.Remarks.WPF.ViewModel;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Tests.Payments;
using Xunit;

namespace Evvevo.POS.Tests.BillGridCustomizations
{
    [Collection("ConfigFileResolver")]
    public class RemarksCustomizationTests
    {
        [Fact]
        public void Remark_IsTypedAndCopiedToTheLineAndAnEmptyOneClearsIt()
        {
            using var settings = new TillSettings();
            var extension = new RemarksCustomizationWPF();
            var customization = CustomizationFactory.Build<RemarksCustomization>(extension, new Product());
            var editor = Assert.IsType<RemarksConfigurationViewModel>(CustomizationFactory.Editor(extension, customization));

            editor.ItemRemarks = "No onions";
            var line = (Product)customization.OnCustomization(new Product { ItemRemarks = "Spicy" }).Result;
            // A null remark in the editor replaces "Spicy" with an empty string.
            editor.ItemRemarks = null;
            var cleared = (Product)customization.OnCustomization(new Product { ItemRemarks = "Spicy" }).Result;

            Assert.Equal("No onions", line.ItemRemarks);
            Assert.Equal(string.Empty, cleared.ItemRemarks);
        }

        [Fact]
        public void Remarks_AreOfferedOnOrdersOnlyWithOrderItemRemarksAndNeverWhenTheAppHidesThem()
        {
            using var settings = new TillSettings();
            var extension = new RemarksCustomizationWPF();
            var onOrder = CustomizationFactory.Build<RemarksCustomization>(extension, new Product(), CartType.SalesOrder);
            var onInvoice = CustomizationFactory.Build<RemarksCustomization>(extension, new Product());

            // On a sales order, remarks stay hidden until ORDER_ITRMK is set. The settings are
            // changed in place, so the next read sees the new value.
            var orderWithoutSetting = onOrder.OnShowBasedOnProduct(null).Result;
            settings.Config("ORDER_ITRMK", "1");
            var orderWithSetting = onOrder.OnShowBasedOnProduct(null).Result;
            var invoice = onInvoice.OnShowBasedOnProduct(null).Result;
            // With ShowProductRemarkOption off, remarks are hidden on the invoice as well, even
            // though they were shown there a moment earlier.
            settings.AppType.ShowProductRemarkOption = false;

            Assert.False(orderWithoutSetting);
            Assert.True(orderWithSetting);
            Assert.True(invoice);
            Assert.False(onInvoice.OnShowBasedOnProduct(null).Result);
        }
    }
}
