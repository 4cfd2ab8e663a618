using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Tests.DataAccess;
using Moq;
using Xunit;

namespace Evvevo.POS.Tests.Sales
{
    /// <summary>
    /// A bill line edited through BillGridCustomizationViewModel (027) with the Add plug-in found by
    /// ExtensionResolver, and the bill grid (018) taxing and totalling the bill again. Customization
    /// hands a plug-in without an edit view (Add) to CustomChanges; Customization itself holds the
    /// dialog views, which do not load on Linux, so the tests start at CustomChanges.
    /// </summary>
    [Collection("ConfigFileResolver")]
    public class BillGridEditTests
    {
        [Fact]
        public async Task LineEditedThroughTheAddCustomizationIsTaxedAndTotalledAgain()
        {
            using var till = await Till.OpenAsync();
            using var screen = await OpenWithLineAsync(till, batchStock: 10);

            Edit(screen, "Add");

            // Two at 59.40 inclusive of 18% GST: 100.68 of goods and 18.12 of tax; 118.80 is
            // rounded to 119.00.
            var taxed = Assert.Single(screen.Grid.ModelBillItem);
            Assert.Equal(2, Assert.Single(screen.Grid.BillItem).Quantity);
            Assert.Equal(18.12, taxed.Tax, 2);
            Assert.Equal(118.8, taxed.Total, 2);
            Assert.Equal(100.68, screen.Sales.TotalViewModel.SubTotal, 2);
            Assert.Equal(18.12, screen.Sales.TotalViewModel.TotalTaxAmount, 2);
            Assert.Equal(0.2, screen.Sales.TotalViewModel.RoundOffAmount, 2);
            Assert.Equal(119, screen.Sales.TotalViewModel.TotalAmount, 2);
        }

        [Fact]
        public async Task EditPastTheBatchStockIsRefusedAndTheLineKeepsItsQuantityAndTax()
        {
            using var till = await Till.OpenAsync();
            using var screen = await OpenWithLineAsync(till, batchStock: 1);

            Edit(screen, "Add");

            screen.Client.Verify(i => i.PostClientException(It.IsAny<InternalException>(), It.IsAny<string>()), Times.Once);
            screen.Client.Verify(i => i.PostClientException(It.Is<InternalException>(e => e.ExceptionErrorCode == ErrorCode.StockUnavailable), Resources.Insufficient_Stock));
            Assert.Equal(1, Assert.Single(screen.Grid.BillItem).Quantity);
            Assert.Equal(9.06, Assert.Single(screen.Grid.ModelBillItem).Tax, 2);
            Assert.Equal(59, screen.Sales.TotalViewModel.TotalAmount, 2);
        }

        /// <summary>
        /// One tea at 59.40 on the bill, from a batch holding batchStock, taxed by the grid with the
        /// built-in formulas.
        /// </summary>
        private static async Task<SalesScreen> OpenWithLineAsync(Till till, double batchStock)
        {
            AppSettings.WebReporter.ConfigurationFactory.ExecuteJSTaxFormula = false;
            till.AddProduct(101, "Tea 250g", "8901234567890", 59.4, 10);
            var screen = new SalesScreen(till, CartType.Invoice, "Evvevo.POS.BillGridCustomizations.Add.WPF");
            var line = await till.CartLineAsync("8901234567890", 1);
            line.SkuDetail = new SkuDetail { Id = 1, ItemId = 101, SkuNo = "B1", Price = 59.4, StockQuantity = batchStock };
            screen.Grid.BillItem = new List<Product> { line };
            screen.Grid.SelectedBillItem = line;
            screen.Grid.UpdateProductItem();
            await screen.Sales.BillGridCustomizationViewModel.ToFilterAvailableTypesAsync(line);
            return screen;
        }

        private static void Edit(SalesScreen screen, string uniqueName)
        {
            var customizations = screen.Sales.BillGridCustomizationViewModel;
            var extension = customizations.FilterAvailableTypes.Single(i => i.UniqueName == uniqueName);
            customizations.CustomChanges(((IBillGridCustomizationExtension)extension.Model).BuildNew(customizations.SelectedBillItem.ToModel()), extension);
        }
    }
}
