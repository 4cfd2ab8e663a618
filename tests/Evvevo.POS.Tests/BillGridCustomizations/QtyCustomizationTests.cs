/*
 * Tests the quantity customization through its QuantityConfigurationViewModel editor. The quantity
 * can be typed, or stepped with AddClickCommand and RemoveClickCommand. Each step changes the
 * customization's product directly, and OnCustomization copies the result to the line. The cart
 * type and product fields set the limits: a floor of 1 (or -1 on a return), the ordered quantity
 * on a sales order, and whole units when AllowUnit is "Y".
 */
using Evvevo.POS.BillGridCustomizations.Qty.Model;
using Evvevo.POS.BillGridCustomizations.Qty.WPF;
using Evvevo.POS.BillGridCustomizations.Qty.WPF.ViewModel;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Tests.Payments;
using Xunit;

namespace Evvevo.POS.Tests.BillGridCustomizations
{
    /// <summary>
    /// Quantity change: QuantityConfigurationViewModel edits the quantity (typed or stepped with
    /// the +/- buttons) and the customization copies it to the line.
    /// </summary>
    [Collection("ConfigFileResolver")]
    public class QtyCustomizationTests
    {
        /// <summary>
        /// Builds the customization (on an invoice by default) and fails unless its editor is a
        /// QuantityConfigurationViewModel.
        /// </summary>
        private static (QtyCustomization Customization, QuantityConfigurationViewModel Editor) Open(Product product, CartType cartType = CartType.Invoice)
        {
            var extension = new QtyCustomizationWPF();
            var customization = CustomizationFactory.Build<QtyCustomization>(extension, product, cartType);
            return (customization, Assert.IsType<QuantityConfigurationViewModel>(CustomizationFactory.Editor(extension, customization)));
        }

        [Fact]
        public void QuantityChange_IsTypedOrSteppedAndCopiedToTheLine()
        {
            using var settings = new TillSettings();
            var (customization, editor) = Open(new Product { Quantity = 2, DecimalDigit = 2 });

            // DecimalDigit 2 lets 3.5 be typed. The steps +1, +1 and -1 then leave 4.5.
            editor.Quantity = "3.5";
            editor.AddClickCommand.Execute(null);
            editor.AddClickCommand.Execute(null);
            editor.RemoveClickCommand.Execute(null);
            var line = (Product)customization.OnCustomization(new Product { Quantity = 2 }).Result;

            Assert.True(customization.AreParametersOk());
            Assert.Equal("4.5", editor.Quantity);
            Assert.Equal(4.5, line.Quantity);
            // FreeQuantity on the line comes out as 0.
            Assert.Equal(0, line.FreeQuantity);
        }

        [Fact]
        public void Steps_StopAtOneAndGrowAReturnLineNegatively()
        {
            using var settings = new TillSettings();
            var (_, single) = Open(new Product { Quantity = 1 });
            var (returned, returnEditor) = Open(new Product { Quantity = 2, IsReturn = true });

            // Remove at quantity 1 keeps 1.
            single.RemoveClickCommand.Execute(null);
            // On the return line, Add takes 2 to -3, so the quantity is stored negative and grows
            // away from zero. The three Removes then give -2, -1 and -1.
            returnEditor.AddClickCommand.Execute(null);
            var grown = ((Product)returned.Product).Quantity;
            returnEditor.RemoveClickCommand.Execute(null);
            returnEditor.RemoveClickCommand.Execute(null);
            returnEditor.RemoveClickCommand.Execute(null);

            Assert.Equal("1", single.Quantity);
            Assert.Equal(-3, grown);
            Assert.Equal(-1, ((Product)returned.Product).Quantity);
        }

        [Fact]
        public void OrderQuantity_MayNotPassTheOrderedQuantity()
        {
            using var settings = new TillSettings();
            // On a sales order, SaleReturnQty 3 is the ordered quantity and the upper limit.
            var (customization, editor) = Open(new Product { Quantity = 3, SaleReturnQty = 3 }, CartType.SalesOrder);

            // Add at 3 stays at 3. Typing 4 is taken by the editor but fails AreParametersOk;
            // typing 2 passes.
            editor.AddClickCommand.Execute(null);
            var stepped = editor.Quantity;
            editor.Quantity = "4";

            Assert.Equal("3", stepped);
            Assert.False(customization.AreParametersOk());
            editor.Quantity = "2";
            Assert.True(customization.AreParametersOk());
        }

        [Fact]
        public void WholeUnitProduct_RefusesADecimalQuantityAndZeroIsNoQuantity()
        {
            using var settings = new TillSettings();
            // With AllowUnit "Y", 2.5 is refused even though DecimalDigit is 2, and the quantity
            // stays 2. A quantity of zero then fails validation.
            var (customization, editor) = Open(new Product { Quantity = 2, AllowUnit = "Y", DecimalDigit = 2 });

            editor.Quantity = "2.5";
            var afterDecimal = editor.Quantity;
            editor.Quantity = "0";

            Assert.Equal("2", afterDecimal);
            Assert.False(customization.AreParametersOk());
        }

        [Fact]
        public void ProductWithoutFreeQuantity_TakesATypedQuantity()
        {
            using var settings = new TillSettings();
            // Turning free quantity off in ProductProperty does not stop a typed quantity from
            // passing.
            var (customization, editor) = Open(new Product { Quantity = 2, ProductProperty = new ProductProperty { IsEnableFreeQuantity = false } });

            editor.Quantity = "3";

            Assert.True(customization.AreParametersOk());
        }
    }
}
