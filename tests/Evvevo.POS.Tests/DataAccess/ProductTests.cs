/*
 * Checks product lookup and the stock update after a sale on a till opened fresh for each test.
 * Products are added to the till's database, looked up by barcode, search text, item code or
 * variant, and a sale built from taxed cart lines is handed to
 * UpdateProductStockAfterTransactionAsync, after which the asserts read the rows back through the
 * connection. ProductRepositryAccess and OpticalProductRepositry are run on the same sale in
 * several tests, and each run takes the stock again, so the second starts from what the first
 * left. Flags set on the static AppSettings change search and tax behaviour for the rest of the
 * test.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Xunit;
using OpticalProductRepositry = Evvevo.POS.DataAccess.DBAccess.DataAccess.OpticalProductRepositry;

namespace Evvevo.POS.Tests.DataAccess
{
    /// <summary>
    /// Products found by barcode and by search text through ProductRepositry (and the optical
    /// till's OpticalProductRepositry), and their stock taken down once the bill is complete.
    /// </summary>
    [Collection("ConfigFileResolver")]
    public class ProductTests
    {
        [Fact]
        public async Task ProductIsFoundByBarcodeAndSearchTextAndItsStockFallsAfterTheSale()
        {
            using var till = await Till.OpenAsync();
            till.AddTaxFormulas();
            till.AddProduct(101, "Tea 250g", "8901234567890", 59, 10);
            till.AddProduct(102, "Green Tea", "8901234567892", 80, 4);
            till.AddProduct(103, "Sugar 1kg", "8901234567891", 45, 20);
            var repositry = new ProductRepositryAccess();

            // The barcode lookup returns one product for an exact barcode, Sugar 1kg here; the
            // lower-case "tea" matches "Tea 250g" and "Green Tea" but not Sugar, and the assert
            // also fixes their order.
            var byBarcode = (await repositry.GetProuctByEanCodeAsync("8901234567891", till.SyncEngine, CancellationToken.None)).Result;
            var byText = (await repositry.GetProuctsBySearchAsync("tea", ProductSearchCatagory.Name, till.SyncEngine, CancellationToken.None)).Result;
            var lines = new[] { await till.CartLineAsync("8901234567890", 3), await till.CartLineAsync("8901234567891", 2) };
            var cart = await till.TaxCartAsync(CartType.Invoice, lines);
            var sale = await till.BuildSaleAsync(cart, lines);
            // With the fourth argument false the quantities sold come off: Tea 10 − 3 = 7, Sugar
            // 20 − 2 = 18, and Green Tea, not on the bill, keeps 4.
            var updated = await repositry.UpdateProductStockAfterTransactionAsync(sale, till.SyncEngine, cart.CartType, false, cart.BillDate, CancellationToken.None);

            Assert.Equal(103, byBarcode.Id);
            Assert.Equal(new[] { "Tea 250g", "Green Tea" }, byText.Select(i => i.Name));
            Assert.True(updated.Result, updated.InternalException?.InnerException?.ToString());
            Assert.Equal(7, till.Connection.Get<Product>(101L).Stock);
            Assert.Equal(18, till.Connection.Get<Product>(103L).Stock);
            Assert.Equal(4, till.Connection.Get<Product>(102L).Stock);
        }

        [Fact]
        public async Task ServiceLineDoesNotStopTheStockUpdateOfTheLinesAfterIt()
        {
            using var till = await Till.OpenAsync();
            till.AddTaxFormulas();
            // The service item has no stock and is placed first on the bill, so an error on its
            // line would leave the Tea line after it untouched; the update must still take Tea
            // from 10 to 7 and leave the service stock at 0.
            till.AddProduct(201, "Gift wrap", "2000000000011", 20, 0, "Service");
            till.AddProduct(101, "Tea 250g", "8901234567890", 59, 10);
            var lines = new[] { await till.CartLineAsync("2000000000011", 1), await till.CartLineAsync("8901234567890", 3) };
            var cart = await till.TaxCartAsync(CartType.Invoice, lines);
            var sale = await till.BuildSaleAsync(cart, lines);

            var updated = await new ProductRepositryAccess().UpdateProductStockAfterTransactionAsync(sale, till.SyncEngine, cart.CartType, false, cart.BillDate, CancellationToken.None);

            Assert.True(updated.Result);
            Assert.Equal(7, till.Connection.Get<Product>(101L).Stock);
            Assert.Equal(0, till.Connection.Get<Product>(201L).Stock);

            // The optical till takes the same sale past the service line too.
            Assert.True((await new OpticalProductRepositry().UpdateProductStockAfterTransactionAsync(sale, till.SyncEngine, cart.CartType, false, cart.BillDate, CancellationToken.None)).Result);
            // The optical update applies the same sale again to what the first run left, 7 − 3 =
            // 4, so both repositories get past the service line.
            Assert.Equal(4, till.Connection.Get<Product>(101L).Stock);
        }

        [Fact]
        public async Task LineOfAProductNoLongerOnTheTillDoesNotStopTheStockUpdateOfTheLinesAfterIt()
        {
            using var till = await Till.OpenAsync();
            till.AddTaxFormulas();
            till.AddProduct(105, "Coffee 200g", "8901234567895", 120, 5);
            till.AddProduct(101, "Tea 250g", "8901234567890", 59, 10);
            var lines = new[] { await till.CartLineAsync("8901234567895", 1), await till.CartLineAsync("8901234567890", 3) };
            var cart = await till.TaxCartAsync(CartType.Invoice, lines);
            var sale = await till.BuildSaleAsync(cart, lines);
            // Coffee is deleted after the sale is built, so the sale still holds its line while
            // the update finds no product row for it; Tea must still go 10 → 7, then 4 after the
            // optical run.
            till.Connection.Delete<Product>(105L);

            Assert.True((await new ProductRepositryAccess().UpdateProductStockAfterTransactionAsync(sale, till.SyncEngine, cart.CartType, false, cart.BillDate, CancellationToken.None)).Result);
            Assert.Equal(7, till.Connection.Get<Product>(101L).Stock);
            Assert.True((await new OpticalProductRepositry().UpdateProductStockAfterTransactionAsync(sale, till.SyncEngine, cart.CartType, false, cart.BillDate, CancellationToken.None)).Result);
            Assert.Equal(4, till.Connection.Get<Product>(101L).Stock);
        }

        [Fact]
        public async Task ReAddedMatrixLineGivesBackTheStockItsSaleTook()
        {
            using var till = await Till.OpenAsync();
            till.AddTaxFormulas();
            till.AddProduct(301, "Shirt", "2000000000301", 500, 0, "Matrix");
            var shirt = till.Connection.Get<Product>(301L);
            // A Matrix product counts its stock in TotalStock, which is set to 10 here because it
            // was added with a stock of 0; selling 3 leaves 7.
            shirt.TotalStock = 10;
            till.Connection.Update(shirt);
            var line = await till.CartLineAsync("2000000000301", 3);
            var cart = await till.TaxCartAsync(CartType.Invoice, line);
            var sale = await till.BuildSaleAsync(cart, new[] { line });
            var repositry = new ProductRepositryAccess();

            await repositry.UpdateProductStockAfterTransactionAsync(sale, till.SyncEngine, cart.CartType, false, cart.BillDate, CancellationToken.None);
            Assert.Equal(7, till.Connection.Get<Product>(301L).TotalStock);
            // Running the same sale with the fourth argument true adds its 3 back, 7 + 3 = 10.
            await repositry.UpdateProductStockAfterTransactionAsync(sale, till.SyncEngine, cart.CartType, true, cart.BillDate, CancellationToken.None);

            Assert.Equal(10, till.Connection.Get<Product>(301L).TotalStock);
        }

        [Fact]
        public async Task OpticalSaleFromABatchGroupLeavesTheBatchBelowZeroAsItIs()
        {
            using var till = await Till.OpenAsync();
            till.AddTaxFormulas();
            till.AddProduct(101, "Tea 250g", "8901234567890", 59, 3);
            // The product holds 3 while batch 1 holds 5 and batch 2 already stands at −2, so the
            // two batches differ in sign before the sale.
            till.Connection.Insert(new SkuDetail { Id = 1, ItemId = 101, SkuNo = "T-0125", Price = 59, Mrp = 59, StockQuantity = 5, LocationId = 11, PurchaseDate = new DateTimeOffset(2026, 1, 1, 0, 0, 0, TimeSpan.Zero) });
            till.Connection.Insert(new SkuDetail { Id = 2, ItemId = 101, SkuNo = "T-0325", Price = 59, Mrp = 59, StockQuantity = -2, LocationId = 11, PurchaseDate = new DateTimeOffset(2026, 3, 1, 0, 0, 0, TimeSpan.Zero) });
            var line = await till.CartLineAsync("8901234567890", 3);
            // With the line set to batch 1, the 3 sold come off it, 5 − 3 = 2, and batch 2 must
            // stay at −2, neither taken further down nor reset.
            line.SkuDetail = line.SkuDetails.First(i => i.Id == 1);
            var cart = await till.TaxCartAsync(CartType.Invoice, line);
            var sale = await till.BuildSaleAsync(cart, new[] { line });

            var updated = await new OpticalProductRepositry().UpdateProductStockAfterTransactionAsync(sale, till.SyncEngine, cart.CartType, false, cart.BillDate, CancellationToken.None);

            Assert.True(updated.Result);
            Assert.Equal(2, till.Connection.Get<SkuDetail>(1L).StockQuantity);
            Assert.Equal(-2, till.Connection.Get<SkuDetail>(2L).StockQuantity);
        }

        [Fact]
        public async Task OpticalBarcodeListForAReturnLeavesOutServiceItems()
        {
            using var till = await Till.OpenAsync();
            till.AddProduct(201, "Gift wrap", "2000000000011", 20, 0, "Service");
            till.AddProduct(101, "Tea 250g", "8901234567890", 59, 10);
            var repositry = new OpticalProductRepositry();

            // The last argument true asks for the list used by a return, in which a Service item's
            // barcode yields nothing while the Tea barcode yields product 101 alone.
            var service = (await repositry.GetProuctListByEanCodeAsync("2000000000011", till.SyncEngine, CancellationToken.None, true)).Result;
            var tea = (await repositry.GetProuctListByEanCodeAsync("8901234567890", till.SyncEngine, CancellationToken.None, true)).Result;

            Assert.Empty(service);
            Assert.Equal(101, Assert.Single(tea).Id);
        }

        [Fact]
        public async Task ReturnScanOfAVariantBarcodeGivesTheProductWithThatVariant()
        {
            using var till = await Till.OpenAsync();
            till.AddProduct(101, "Tea 250g", "8901234567890", 59, 10);
            till.Connection.Insert(new SkuDetail { Id = 5, ItemId = 101, SkuNo = "T-0525", BarCode = "2000000000055", Price = 59, Mrp = 59, StockQuantity = 4, LocationId = 11 });
            // Only Id and ItemId are given, as for a scanned variant; both repositories must come
            // back with that variant, Id 5, set as the product's SkuDetail.
            var variant = new SkuDetail { Id = 5, ItemId = 101 };

            var product = (await new ProductRepositryAccess().GetProductBySkuDetailsAsync(variant, till.SyncEngine, CancellationToken.None, true)).Result;
            var optical = (await new OpticalProductRepositry().GetProductBySkuDetailsAsync(variant, till.SyncEngine, CancellationToken.None, true)).Result;

            Assert.Equal(5, product.SkuDetail?.Id);
            Assert.Equal(5, optical.SkuDetail?.Id);
        }

        [Fact]
        public async Task ReturnOfALineSoldInAnotherUnitGivesBackTheStockItsSaleTook()
        {
            using var till = await Till.OpenAsync();
            till.AddTaxFormulas();
            till.AddProduct(101, "Tea 250g", "8901234567890", 59, 10);
            till.Connection.Insert(new SkuDetail { Id = 1, ItemId = 101, SkuNo = "T-0125", Price = 59, Mrp = 59, StockQuantity = 10, LocationId = 11 });
            var line = await till.CartLineAsync("8901234567890", 2);
            line.SkuDetail = line.SkuDetails.Single();
            // Rate 177 is three times the 59 unit price for one pack of three, and
            // ConversionFactor 3 turns the 2 packs sold into 6 units, so the batch goes 10 → 4.
            line.SelectedConversion = new ConversionMapping { ConversionId = 7, ProductId = 101, Name = "Pack of 3", Dividend = 3, Divisor = 1, Rate = 177 };
            line.ConversionFactor = 3;
            var cart = await till.TaxCartAsync(CartType.Invoice, line);
            var sale = await till.BuildSaleAsync(cart, new[] { line });
            var repositry = new ProductRepositryAccess();
            var optical = new OpticalProductRepositry();

            await repositry.UpdateProductStockAfterTransactionAsync(sale, till.SyncEngine, CartType.Invoice, false, cart.BillDate, CancellationToken.None);
            Assert.Equal(4, till.Connection.Get<SkuDetail>(1L).StockQuantity);
            // The same sale run as a SalesReturn gives the 6 units back to both the product and
            // the batch, 4 → 10; the optical repository must do the same for the product stock.
            await repositry.UpdateProductStockAfterTransactionAsync(sale, till.SyncEngine, CartType.SalesReturn, false, cart.BillDate, CancellationToken.None);
            Assert.Equal(10, till.Connection.Get<Product>(101L).Stock);
            Assert.Equal(10, till.Connection.Get<SkuDetail>(1L).StockQuantity);

            await optical.UpdateProductStockAfterTransactionAsync(sale, till.SyncEngine, CartType.Invoice, false, cart.BillDate, CancellationToken.None);
            Assert.Equal(4, till.Connection.Get<Product>(101L).Stock);
            await optical.UpdateProductStockAfterTransactionAsync(sale, till.SyncEngine, CartType.SalesReturn, false, cart.BillDate, CancellationToken.None);

            Assert.Equal(10, till.Connection.Get<Product>(101L).Stock);
        }

        [Fact]
        public async Task SearchFindsItemCodesAndHidesItemsOutOfStock()
        {
            using var till = await Till.OpenAsync();
            till.AddProduct(101, "Tea 250g", "8901234567890", 59, 10);
            till.AddProduct(102, "Green Tea", "8901234567892", 80, 0);
            till.AddProduct(104, "Masala Tea", "8901234567894", 70, 0);
            var masala = till.Connection.Get<Product>(104L);
            masala.AllowNegativeStock = true;
            till.Connection.Update(masala);
            // With zero-stock items hidden, "tea" finds Tea 250g with 10 and Masala Tea with 0
            // that allows negative stock, but not Green Tea with 0 that does not.
            AppSettings.WebReporter.ConfigurationFactory.DontShowZeroStockItem = true;
            var repositry = new ProductRepositryAccess();

            // The text 101 is the item code of Tea 250g and appears in none of the names, so the
            // single hit must come from the item code.
            var byCode = (await repositry.GetProuctsBySearchAsync("101", ProductSearchCatagory.Name, till.SyncEngine, CancellationToken.None)).Result;
            var inStock = (await repositry.GetProuctsBySearchAsync("tea", ProductSearchCatagory.Name, till.SyncEngine, CancellationToken.None)).Result;
            // The trailing true sets the zero-stock filter aside and lists all three teas.
            var all = (await repositry.GetProuctsBySearchAsync("tea", ProductSearchCatagory.Name, till.SyncEngine, CancellationToken.None, true)).Result;

            Assert.Equal(101, Assert.Single(byCode).Id);
            Assert.Equal(new long[] { 101, 104 }, inStock.Select(i => i.Id).OrderBy(i => i));
            Assert.Equal(3, all.Count());
        }
    }
}
