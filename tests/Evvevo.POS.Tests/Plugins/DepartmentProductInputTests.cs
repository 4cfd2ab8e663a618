/*
 * Builds a department product input from a product through DepartmentExtension and edits it only
 * through its view model's Quantity text. A valid quantity is written onto the same product that
 * customization hands back, with its price left unchanged. Zero, empty, non-numeric and oversized
 * entries make AreParametersOk false.
 */
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.ProductInput.Department;
using Evvevo.POS.ProductInput.Department.Model;
using Evvevo.POS.ProductInput.Department.WPF.ViewModel;
using Xunit;

namespace Evvevo.POS.Tests.Plugins
{
    public class DepartmentProductInputTests
    {
        [Fact]
        public void DepartmentItemAtItsPrice_IsAddedWithTheQuantityEntered()
        {
            var item = new Product { Name = "Grocery", CategoryName = "Grocery", Price = 120, SkuDetail = new SkuDetail { IU = 1 } };
            var input = (DepartmentProductInput)new DepartmentExtension().BuildNew(item);
            var editor = new DepartmentProductInputViewModel(input);

            // A product with no quantity set opens in the editor as "1".
            Assert.Equal("1", editor.Quantity);
            editor.Quantity = "3";
            Assert.True(input.AreParametersOk());
            Product added = (Product)input.OnPerformProductCustomization().Result;
            // Customization returns the input product itself, not a copy, so the entered quantity
            // lands on the caller's item.
            Assert.Same(item, added);
            Assert.Equal(3, added.Quantity);
            Assert.Equal(120, added.Price);

            editor.Quantity = "0";
            Assert.False(input.AreParametersOk());
            editor.Quantity = string.Empty;
            Assert.False(input.AreParametersOk());
        }

        [Fact]
        public void QuantityThatIsNotAWholeNumber_IsRefusedAndLeavesTheItemsQuantity()
        {
            var item = new Product { Name = "Grocery", Quantity = 1, SkuDetail = new SkuDetail { IU = 1 } };
            var input = (DepartmentProductInput)new DepartmentExtension().BuildNew(item);
            var editor = new DepartmentProductInputViewModel(input);

            editor.Quantity = "3a";
            Assert.False(input.AreParametersOk());
            editor.Quantity = "99999999999";
            Assert.False(input.AreParametersOk());
            // Refused entries never reach the product: its quantity stays at the starting 1.
            Assert.Equal(1, item.Quantity);
        }
    }
}
