using Evvevo.POS.Core.Properties;
using Xunit;
using static Evvevo.POS.Tests.Sales.WindowsTill;

namespace Evvevo.POS.Tests.Sales
{
    /// <summary>
    /// A scanned line edited through the bill grid's buttons (BillGridCustomizationViewModel,
    /// with the plug-ins the client ships), and the bill grid (Platform.Sales) taxing and totalling the bill
    /// again, on Windows' own WPF (WindowsTill).
    /// </summary>
    public class BillGridEditTests
    {
        [Fact]
        public void LineEditedThroughTheAddButtonIsTaxedAndTotalledAgain()
        {
            Report report = Sell(Scan(Shop.Flask), Press("Add"));

            // Two flasks at 849 inclusive of 18% GST: 1438.98 of goods and 259.02 of tax.
            Assert.Empty(report.Errors);
            Line flask = report.Line("Steel flask 1L");
            Assert.Equal((2, 259.02, 1698), (flask.Quantity, flask.Tax, flask.Total));
            Assert.Equal(1438.98, report.SubTotal, 2);
            Assert.Equal(259.02, report.TaxAmount, 2);
            Assert.Equal(1698, report.Total, 2);
        }

        [Fact]
        public void QuantityPastTheBatchStockIsRefusedAndTheLineKeepsItsQuantityAndTax()
        {
            // The dryer's batch holds 6.
            Report report = Sell(Scan(Shop.Dryer), Press("Quantity", "Quantity=7"));

            Error refused = Assert.Single(report.Errors);
            Assert.Equal(("StockUnavailable", Resources.Insufficient_Stock), (refused.Code, refused.Message));
            Line dryer = report.Line("Hair dryer");
            Assert.Equal((1, 150), (dryer.Quantity, dryer.Tax));
            Assert.Equal(1400, report.Total, 2);
        }
    }
}
