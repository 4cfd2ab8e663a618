using System.Linq;
using Xunit;
using static Evvevo.POS.Tests.Sales.WindowsTill;

namespace Evvevo.POS.Tests.Sales
{
    /// <summary>
    /// Selling as the client joins it, on Windows' own WPF (WindowsTill): products found by their
    /// barcodes bound through the bill grid's BindSalesItem, with the bill-grid and sale-cart
    /// plug-ins the client ships, the grid's buttons pressed on a freshly scanned line and their
    /// dialogs answered, and the retail vertical's sale cart.
    /// </summary>
    public class SellingTests
    {
        [Fact]
        public void ThreeScannedProductsReachTheBillWithTheirTaxAndTheRoundedTotal()
        {
            Report report = Sell(Scan(Shop.Rice), Scan(Shop.Rice), Scan(Shop.Rice), Scan(Shop.Flask), Scan(Shop.Dryer));

            Assert.Empty(report.Errors);
            // The three rice scans make one line of three: 1837.20 inclusive of 5% GST.
            Assert.Equal(new[] { ("Basmati rice 5kg", 3d), ("Steel flask 1L", 1d), ("Hair dryer", 1d) }, report.Lines.Select(i => (i.Name, i.Quantity)));
            Assert.Equal(new[] { 87.48, 129.5, 150 }, report.Lines.Select(i => i.Tax));
            Assert.Equal(366.98, report.TaxAmount, 2);
            // 1837.20 + 849 + 1250 + 150 = 4086.20.
            Assert.Equal(-0.2, report.RoundOff, 2);
            Assert.Equal(4086, report.Total, 2);
        }

        [Fact]
        public void UnknownBarcodeShowsItsMessageAndAddsNothing()
        {
            Report report = Sell(Scan("8901000000998"));

            Assert.Equal("Scanned item not found", Assert.Single(report.Messages));
            Assert.Empty(report.Lines);
            Assert.Empty(report.Errors);
        }

        [Fact]
        public void QuantityAndACappedDiscountApplyToAFreshlyScannedLine()
        {
            Report report = Sell(User("AIDISC", "1"), User("MAXDISC", "10"), Scan(Shop.Dryer), Scan(Shop.Rice),
                Press("Quantity", "Quantity=2"), Press("Discount", "UIDiscount=12", "UIDiscount=10"));

            Assert.Empty(report.Errors);
            // 12% is over the user's limit of 10% and refused; 10% is taken.
            Assert.EndsWith("10%", Assert.Single(report.Refusals));
            Line rice = report.Line("Basmati rice 5kg");
            Assert.Equal((2, 10), (rice.Quantity, rice.ItemDiscountPercentage));
            Assert.Equal(1, report.Line("Hair dryer").Quantity);
            // Two rice at 612.40 less 10% (1102.32) and the dryer with its tax (1400): 2502.32.
            Assert.Equal(-0.32, report.RoundOff, 2);
            Assert.Equal(2502, report.Total, 2);
        }

        [Fact]
        public void RetailVerticalsSaleCartHoldsTheLinesAsTheyAreScanned()
        {
            Report report = Sell(Scan(Shop.Rice), Scan(Shop.Flask));

            // RetailVertical names the Default cart; its plug-in builds it.
            Assert.Equal("Default", report.SaleCart.Name);
            Assert.True(report.SaleCart.HoldsTheGridsLines);
            Assert.Equal(new[] { "Basmati rice 5kg", "Steel flask 1L" }, report.SaleCart.Lines.Select(i => i.Name));
            Assert.Equal("Steel flask 1L", report.SaleCart.Selected);
        }
    }
}
