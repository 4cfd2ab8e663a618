/*
 * Drives the meter customization through its MeterConfigurationViewModel editor. The editor and
 * the customization share one product, so typed values become visible through
 * customization.Product, AreParametersOk and OnCustomization. Each test sets editor values first
 * and reads the results afterwards. Values the editor refuses never reach the product.
 */
using Evvevo.POS.BillGridCustomizations.Meter.Model;
using Evvevo.POS.BillGridCustomizations.Meter.WPF;
using Evvevo.POS.BillGridCustomizations.Meter.WPF.ViewModel;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Tests.Payments;
using Xunit;

namespace Evvevo.POS.Tests.BillGridCustomizations
{
    /// <summary>
    /// Meter: for products sold by the unit (AllowUnit "Y") MeterConfigurationViewModel takes the
    /// meters and the quantity, and the customization copies both to the line.
    /// </summary>
    [Collection("ConfigFileResolver")]
    public class MeterCustomizationTests
    {
        /// <summary>
        /// Builds the customization (on an invoice unless told otherwise) and fails the test unless
        /// Editor returns a MeterConfigurationViewModel.
        /// </summary>
        private static (MeterCustomization Customization, MeterConfigurationViewModel Editor) Open(Product product, CartType cartType = CartType.Invoice)
        {
            var extension = new MeterCustomizationWPF();
            var customization = CustomizationFactory.Build<MeterCustomization>(extension, product, cartType);
            return (customization, Assert.IsType<MeterConfigurationViewModel>(CustomizationFactory.Editor(extension, customization)));
        }

        [Fact]
        public void MetersAndWholeQuantity_AreTakenAndCopiedToTheLine()
        {
            using var settings = new TillSettings();
            var (customization, editor) = Open(new Product { AllowUnit = "Y", Quantity = 1, Meters = 2 });

            editor.UIMeter = "12.5";
            // 2.5 is not a whole quantity. The editor falls back to "1", which is the product's
            // quantity here.
            editor.Quantity = "2.5";
            var afterDecimal = editor.Quantity;
            editor.Quantity = "3";
            // The passed line starts at quantity 1 with no meters. It receives the 12.5 meters and
            // quantity 3 typed into the editor.
            var line = (Product)customization.OnCustomization(new Product { Quantity = 1 }).Result;

            Assert.Equal("1", afterDecimal);
            Assert.True(customization.AreParametersOk());
            Assert.Equal(12.5, line.Meters);
            Assert.Equal(3, line.Quantity);
        }

        [Fact]
        public void ZeroMetersOrAReturnAboveTheSoldQuantity_IsRefused()
        {
            using var settings = new TillSettings();
            // On a sales return, SaleReturnQty 3 is the most that may be returned.
            var (customization, editor) = Open(new Product { AllowUnit = "Y", Quantity = 1, Meters = 2, SaleReturnQty = 3 }, CartType.SalesReturn);

            // Zero meters fails validation.
            editor.UIMeter = "0";
            var zeroMeter = customization.AreParametersOk();
            editor.UIMeter = "4";
            // Quantity 5 is above the sold 3. The 4 meters still reach the product, but its
            // quantity stays 1 and validation fails.
            editor.Quantity = "5";

            Assert.False(zeroMeter);
            Assert.Equal(4, ((Product)customization.Product).Meters);
            Assert.False(customization.AreParametersOk());
            Assert.Equal(1, ((Product)customization.Product).Quantity);
        }

        [Fact]
        public void NegativeWholeQuantity_IsRefused()
        {
            using var settings = new TillSettings();
            var (customization, editor) = Open(new Product { AllowUnit = "Y", Quantity = 1, Meters = 2 });

            editor.UIMeter = "4";
            // The negative quantity is not written, so the product keeps quantity 1.
            editor.Quantity = "-3";

            Assert.False(customization.AreParametersOk());
            Assert.Equal(1, ((Product)customization.Product).Quantity);
        }

        [Fact]
        public void Meter_IsOnlyForProductsSoldByTheUnit()
        {
            using var settings = new TillSettings();
            var extension = new MeterCustomizationWPF();
            // AllowUnit "N" makes the product one that is sold by the piece.
            var byPiece = CustomizationFactory.Build<MeterCustomization>(extension, new Product { AllowUnit = "N" });

            // Such a product gets no editor and is flagged not applicable. OnShowBasedOnProduct
            // judges the product it is given rather than the one the customization was built with,
            // so a unit product still returns true.
            Assert.Null(CustomizationFactory.Editor(extension, byPiece));
            Assert.True(byPiece.IsNotApplicableForProduct);
            Assert.False(byPiece.OnShowBasedOnProduct(byPiece.Product).Result);
            Assert.True(byPiece.OnShowBasedOnProduct(new Product { AllowUnit = "Y" }).Result);
        }
    }
}
