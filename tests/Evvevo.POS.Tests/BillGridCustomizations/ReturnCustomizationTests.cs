using Evvevo.POS.BillGridCustomizations.Return.Model;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Settings;
using Xunit;

namespace Evvevo.POS.Tests.BillGridCustomizations
{
    [Collection("AppSettings")]
    public class ReturnCustomizationTests
    {
        [Fact]
        public void MarkAsReturn_IsOfferedOnlyWhenReturnsInSalesAreAllowedAndNotOnAnOrder()
        {
            AppSettings.WebReporter.ConfigurationFactory = new ConfigurationFactory { AllowReturnInSales = true };

            Assert.True(CustomizationFactory.Create<ReturnCustomization>(CartType.Invoice).OnShowBasedOnProduct(null).Result);
            Assert.False(CustomizationFactory.Create<ReturnCustomization>(CartType.SaleOrder).OnShowBasedOnProduct(null).Result);
            Assert.False(CustomizationFactory.Create<ReturnCustomization>(CartType.EstimateSale).OnShowBasedOnProduct(null).Result);

            AppSettings.WebReporter.ConfigurationFactory.AllowReturnInSales = false;
            Assert.False(CustomizationFactory.Create<ReturnCustomization>(CartType.Invoice).OnShowBasedOnProduct(null).Result);
        }
    }
}
