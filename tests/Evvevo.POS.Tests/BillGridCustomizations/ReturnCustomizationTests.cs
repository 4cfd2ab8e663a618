using Evvevo.POS.BillGridCustomizations.Return.Model;
using Evvevo.POS.BillGridCustomizations.Return.WPF;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Tests.Payments;
using Xunit;

namespace Evvevo.POS.Tests.BillGridCustomizations
{
    [Collection("ConfigFileResolver")]
    public class ReturnCustomizationTests
    {
        [Fact]
        public void MarkAsReturn_FlipsTheLineAndItsQuantitySign()
        {
            using var settings = new TillSettings();
            var extension = new ReturnCustomizationWPF();
            var customization = CustomizationFactory.Build<ReturnCustomization>(extension, new Product());
            var line = new Product { Quantity = 2 };

            customization.OnCustomization(line);
            var marked = (line.IsReturn, line.Quantity);
            customization.OnCustomization(line);

            Assert.Null(CustomizationFactory.Editor(extension, customization));
            Assert.Equal((true, -2d), marked);
            Assert.False(line.IsReturn);
            Assert.Equal(2, line.Quantity);
        }

        [Fact]
        public void MarkAsReturn_IsOfferedOnlyWhenReturnsInSalesAreAllowedAndNotOnAnEstimate()
        {
            using var settings = new TillSettings();
            settings.Factory.AllowReturnInSales = true;
            var extension = new ReturnCustomizationWPF();
            var onReturnCart = CustomizationFactory.Build<ReturnCustomization>(extension, null, CartType.SalesReturn);

            var allowed = onReturnCart.OnShowBasedOnProduct(null).Result;
            var onEstimate = CustomizationFactory.Build<ReturnCustomization>(extension, null, CartType.EstimateSale).OnShowBasedOnProduct(null).Result;
            settings.Factory.AllowReturnInSales = false;

            Assert.True(allowed);
            Assert.False(onEstimate);
            Assert.False(onReturnCart.OnShowBasedOnProduct(null).Result);
        }
    }
}
