/*
 * Exercises the Add, Remove, Delete and Free customizations, each built by
 * CustomizationFactory.Build from its WPF extension and a starting product, with an optional cart
 * type. For Add and Remove, OnCustomization changes the passed line in place and returns it. A
 * null result means no line is left. Where no cart type is passed, the customization behaves as it
 * does on a bill: Remove at quantity 1 drops the line.
 */
using Evvevo.POS.BillGridCustomizations.Add.Model;
using Evvevo.POS.BillGridCustomizations.Add.WPF;
using Evvevo.POS.BillGridCustomizations.Delete.Model;
using Evvevo.POS.BillGridCustomizations.Delete.WPF;
using Evvevo.POS.BillGridCustomizations.Free.Model;
using Evvevo.POS.BillGridCustomizations.Free.WPF;
using Evvevo.POS.BillGridCustomizations.Remove.Model;
using Evvevo.POS.BillGridCustomizations.Remove.WPF;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Tests.Payments;
using Xunit;

namespace Evvevo.POS.Tests.BillGridCustomizations
{
    /// <summary>
    /// The one-tap line actions without an editor: Add (+1), Remove (-1), Delete and Free.
    /// </summary>
    [Collection("ConfigFileResolver")]
    public class LineStepCustomizationTests
    {
        [Fact]
        public void AddAndRemove_StepTheQuantityAndDeleteDropsTheLine()
        {
            using var settings = new TillSettings();
            // Build pairs each extension with an empty starting product. The line being stepped is
            // passed later, to OnCustomization.
            var add = CustomizationFactory.Build<AddCustomization>(new AddCustomizationWPF(), new Product());
            var remove = CustomizationFactory.Build<RemoveCustomization>(new RemoveCustomizationWPF(), new Product());
            var delete = CustomizationFactory.Build<DeleteCustomization>(new DeleteCustomizationWPF(), new Product());
            var line = new Product { Quantity = 2 };

            // Add's result is ignored and the quantity is read back from the same object, so Add
            // changes the line in place: 2 becomes 3.
            add.OnCustomization(line);
            var added = line.Quantity;
            // Remove steps the same line from 3 back to 2 and returns it.
            var removed = (Product)remove.OnCustomization(line).Result;

            Assert.Equal(3, added);
            Assert.Equal(2, removed.Quantity);
            // Delete returns no line at all; that is how dropping the line shows up.
            Assert.Null(delete.OnCustomization(line).Result);
            // Editor returns null for these actions, so tapping them opens no editor.
            Assert.Null(CustomizationFactory.Editor(new AddCustomizationWPF(), add));
            Assert.Null(CustomizationFactory.Editor(new DeleteCustomizationWPF(), delete));
        }

        [Fact]
        public void OnAReturnLine_AddGrowsTheReturnAndRemoveShrinksItDownToMinusOne()
        {
            using var settings = new TillSettings();
            var add = CustomizationFactory.Build<AddCustomization>(new AddCustomizationWPF(), new Product());
            var remove = CustomizationFactory.Build<RemoveCustomization>(new RemoveCustomizationWPF(), new Product());
            // A return line keeps a negative quantity, so growing the return means stepping away
            // from zero.
            var line = new Product { Quantity = -2, IsReturn = true };

            // Add takes -2 to -3. The two Removes then take it to -2 and then -1.
            add.OnCustomization(line);
            var grown = line.Quantity;
            remove.OnCustomization(line);
            remove.OnCustomization(line);

            Assert.Equal(-3, grown);
            Assert.Equal(-1, line.Quantity);
            // A further Remove at -1 gives no line, the same as a Remove at 1 on a sale line.
            Assert.Null(remove.OnCustomization(line).Result);
        }

        [Fact]
        public void RemoveAtOne_KeepsAnOrderLineButGivesNoLineOnABill()
        {
            using var settings = new TillSettings();
            // Passing CartType.SalesOrder is the only difference between the two customizations.
            var onOrder = CustomizationFactory.Build<RemoveCustomization>(new RemoveCustomizationWPF(), new Product(), CartType.SalesOrder);
            var onBill = CustomizationFactory.Build<RemoveCustomization>(new RemoveCustomizationWPF(), new Product());

            var orderLine = (Product)onOrder.OnCustomization(new Product { Quantity = 1 }).Result;

            // On an order, Remove at 1 keeps the line at quantity 1 instead of dropping it.
            Assert.Equal(1, orderLine.Quantity);
            Assert.Null(onBill.OnCustomization(new Product { Quantity = 1 }).Result);
        }

        [Fact]
        public void AddOnScanPay_StopsAtTheSoldQuantity()
        {
            using var settings = new TillSettings();
            var add = CustomizationFactory.Build<AddCustomization>(new AddCustomizationWPF(), new Product(), CartType.ScanPay);
            // On a ScanPay cart, SaleReturnQty 2 is the most the quantity may reach.
            var line = new Product { Quantity = 1, SaleReturnQty = 2 };

            add.OnCustomization(line);
            // The first Add takes 1 to 2. This second Add would give 3, but the quantity stays at
            // 2.
            add.OnCustomization(line);

            Assert.Equal(2, line.Quantity);
        }

        [Fact]
        public void Free_ClearsPriceDiscountAndPriceListOfALineWithoutFreeQuantity()
        {
            using var settings = new TillSettings();
            var free = CustomizationFactory.Build<FreeCustomization>(new FreeCustomizationWPF(), new Product());
            // This line carries a price, both kinds of discount, a price list and an offer. The
            // second line already has a free quantity of 1.
            var line = new Product { EditedPrice = 40, ItemDiscountAmount = 4, ItemDiscountPercentage = 10, PriceLevelId = 3, IsOfferApplied = true };
            var withFreeQuantity = new Product { EditedPrice = 40, FreeQuantity = 1 };

            free.OnCustomization(line);
            free.OnCustomization(withFreeQuantity);

            // Free marks the line free and price-edited, clears the offer flag, and zeroes the
            // price, both discounts and PriceLevelId. The line that already had a free quantity is
            // left untouched.
            Assert.True(line.IsFree);
            Assert.True(line.IsPriceEditApplied);
            Assert.False(line.IsOfferApplied);
            Assert.Equal((0d, 0d, 0d, 0L), (line.EditedPrice, line.ItemDiscountAmount, line.ItemDiscountPercentage, line.PriceLevelId));
            Assert.False(withFreeQuantity.IsFree);
            Assert.Equal(40, withFreeQuantity.EditedPrice);
        }

        [Fact]
        public void Free_IsOfferedByTheUsersFreeQuantityRightOfTheCartType()
        {
            // UserConfig returns the same settings, so the using still disposes them. FREEQTY "1"
            // gives the user the free-quantity right.
            using var settings = new TillSettings().UserConfig("FREEQTY", "1");
            var onBill = CustomizationFactory.Build<FreeCustomization>(new FreeCustomizationWPF(), new Product());
            var onOrder = CustomizationFactory.Build<FreeCustomization>(new FreeCustomizationWPF(), new Product(), CartType.SalesOrder);

            Assert.True(onBill.OnShowBasedOnProduct(new Product()).Result);
            // With the same right, a sales order does not show Free.
            Assert.False(onOrder.OnShowBasedOnProduct(new Product()).Result);
        }
    }
}
