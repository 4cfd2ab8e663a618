/*
 * Tests retail item selection on a SalesScreen over a till. The cases are a scanned matrix code
 * that narrows a product's batches to one size and colour, chosen serials marked used in the
 * database, a sales-order line flagged when no serial matches its batch price, and the bill grid's
 * automatic batch split. The batch tests share TeaInTwoBatchesAsync's stock and run the same
 * steps: give the line its batches and a current batch, call SetLocalListAfterRecall, set the
 * grid's Value to the line, await PerformAutoBatchAssignment, then read BillItem. The serial tests
 * share the phone from SerializedLineAsync.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Tests.Client;
using Evvevo.POS.Tests.DataAccess;
using SQLiteNetExtensions.Extensions;
using Xunit;

namespace Evvevo.POS.Tests.Sales
{
    /// <summary>
    /// Item selection of the retail vertical: the matrix and serial steps of RetailSalesMediater
    /// (Platform.SalesRetail) on DataAccess's matrix and serial repositories, and the bill grid's (Platform.Sales) automatic batch
    /// selection. The selection dialogs are WPF windows; these are the steps around them.
    /// </summary>
    [Collection("ConfigFileResolver")]
    public class RetailSelectionTests
    {
        [Fact]
        public async Task MatrixItemScannedByItsCodeTakesTheBatchesOfItsSizeAndColour()
        {
            // Disposing the screen before the till sets CoreConfiguration.Instance back to null,
            // so the next test builds its own configuration.
            using var till = await Till.OpenAsync();
            using var screen = new SalesScreen(till, CartType.Invoice, Path.Combine(ClientStartTests.ClientOutput, "Extensions"));
            till.AddProduct(301, "Polo shirt", "8900000003010", 499, 0, "Matrix");
            // Categories 1 and 2 supply the "Size" and "Colour" labels that open each part of the
            // expected MatrixDetailValue.
            till.Connection.InsertAll(new[] { new Category { Id = 1, Name = "Size" }, new Category { Id = 2, Name = "Colour" } });
            // Main category ids are strings here. "1" pairs with sub category 5 (M) and "2" with
            // sub category 7 (Red), matching the code scanned below.
            till.Connection.InsertOrReplaceWithChildren(new MatrixCategory { ItemId = 301, MatrixCategoryIds = new List<MatrixCategoryId>
            {
                new MatrixCategoryId { MainCategoryId = "1", SubCategoryId = 5 }, new MatrixCategoryId { MainCategoryId = "2", SubCategoryId = 7 }
            } }, true);
            // Two variants of the same colour (M and L, both Red), so that only the size decides
            // which detail and which batch the code selects.
            till.Connection.InsertAll(new[]
            {
                new MatrixDetail { Id = "301-5-7-0-0-0-0-0-0-0-0", ItemId = 301, Category1 = 5, Category1Name = "M", Category2 = 7, Category2Name = "Red" },
                new MatrixDetail { Id = "301-6-7-0-0-0-0-0-0-0-0", ItemId = 301, Category1 = 6, Category1Name = "L", Category2 = 7, Category2Name = "Red" }
            });
            var shirt = await till.CartLineAsync("8900000003010", 1);
            // SKU 11 has categories 5 and 7, the same as the scanned code. SKU 12 has 6 and 7 (L,
            // Red), so it must be dropped, and four units of M stay selectable.
            shirt.SkuDetails = new List<SkuDetail>
            {
                new SkuDetail { Id = 11, ItemId = 301, SkuNo = "PM-R", Category1 = 5, Category2 = 7, StockQuantity = 4, Price = 499 },
                new SkuDetail { Id = 12, ItemId = 301, SkuNo = "PL-R", Category1 = 6, Category2 = 7, StockQuantity = 2, Price = 549 }
            };
            // Search marks a scanned matrix code on the product as item id and the ten categories.
            shirt.MatrixEanCode = "301-5-7-0-0-0-0-0-0-0-0";

            var added = await screen.Mediater.AddAdditionalProductModels(shirt, 0, true, null);

            Assert.True(added);
            // The label joins each category name with the variant's own value, in category order:
            // "Size: M" then "Colour: Red".
            Assert.Equal("Size: M, Colour: Red", shirt.MatrixDetailValue);
            Assert.Equal("301-5-7-0-0-0-0-0-0-0-0", shirt.MatrixDetail.Id);
            // TempskuDetails keeps only SKU 11; SKU 12 is filtered out because its first category
            // is 6, not 5.
            Assert.Equal(11, Assert.Single(screen.Grid.TempskuDetails).Id);
        }

        [Fact]
        public async Task ChosenSerialsAreMarkedSoldAndOnlyTheOthersStayOnOffer()
        {
            using var till = await Till.OpenAsync();
            using var screen = new SalesScreen(till, CartType.Invoice, Path.Combine(ClientStartTests.ClientOutput, "Extensions"));
            var phone = await SerializedLineAsync(till);
            // The first serial is both the line's SerialNumber and checked in the list, which is
            // what PostSkuProcess treats as chosen.
            phone.SerialNumber = phone.SerialNumberDetailsInternal[0];
            phone.SerialNumberDetailsInternal[0].IsChecked = true;

            var done = await screen.Mediater.PostSkuProcess(phone, 0);
            // Completing the add is what takes the chosen serial out of
            // SerialNumberDetailsInternal, checked on the last line.
            screen.Mediater.OnCompleteAddAdditionalProductCall(phone);

            Assert.True(done);
            // Read back from the database ordered by AId: only IMEI-1 (AId 1) is Used, and the
            // other two stay unsold.
            Assert.Equal(new[] { true, false, false }, till.Connection.Table<SerialNumberDetail>().OrderBy(i => i.AId).Select(i => i.Used));
            Assert.Equal(new[] { "IMEI-2", "IMEI-3" }, phone.SerialNumberDetailsInternal.Select(i => i.SerialNo1));
        }

        [Fact]
        public async Task SalesOrderLineWhoseBatchHasNoUnsoldSerialAtItsPriceIsMarkedAMismatch()
        {
            using var till = await Till.OpenAsync();
            using var screen = new SalesScreen(till, CartType.Invoice, Path.Combine(ClientStartTests.ClientOutput, "Extensions"));
            var phone = await SerializedLineAsync(till);
            // Every serial row costs 9999, so a batch price of 12999 leaves no unsold serial at
            // that price. No serial is assigned and the line is flagged.
            phone.SkuDetail.Price = 12999;

            screen.Mediater.SalesOrderCommonProductAssigning(phone, null);

            Assert.True(phone.IsMisMatchSerialFetching);
            Assert.Null(phone.SerialNumber);
        }

        [Fact]
        public async Task AutomaticBatchSelectionFillsTheQuantityFromTheOldestPurchaseFirst()
        {
            var shop = await TeaInTwoBatchesAsync();
            using var till = shop.Till;
            using var screen = shop.Screen;
            var tea = await till.CartLineAsync("8901234567890", 4);
            tea.SkuDetails = shop.Batches;
            // The current batch is the March one (index 0), yet the split still starts from
            // January's batch, because it goes by purchase date, not list order.
            tea.SkuDetail = tea.SkuDetails[0];
            screen.Grid.SetLocalListAfterRecall();
            screen.Grid.Value = tea;

            await screen.Grid.PerformAutoBatchAssignment();

            // Four units are taken oldest first: all 3 of T-0125 (January), then 1 of T-0325
            // (March).
            Assert.Equal(new[] { ("T-0125", 3.0), ("T-0325", 1.0) }, screen.Grid.BillItem.Select(i => (i.SkuDetail.SkuNo, i.Quantity)));
            // 59.40 − 59.40/1.18 ≈ 9.06, the 18% share included in one unit's price. Three units
            // give 178.20 − 151.02 = 27.18.
            Assert.Equal(new[] { 27.18, 9.06 }, screen.Grid.ModelBillItem.Select(i => Math.Round(i.Tax, 2)));
        }

        [Fact]
        public async Task AutomaticBatchSelectionBillsOnlyThePaidUnitsOfAChildLineWithFreeUnits()
        {
            var shop = await TeaInTwoBatchesAsync();
            using var till = shop.Till;
            using var screen = shop.Screen;
            var tea = await till.CartLineAsync("8901234567890", 3);
            // Quantity 3 counts paid units and FreeQuantity 2 is extra, so 5 units must come from
            // stock.
            tea.FreeQuantity = 2;
            tea.PreparationStatus = "Child";
            tea.SkuDetails = shop.Batches;
            tea.SkuDetail = tea.SkuDetails[0];
            screen.Grid.SetLocalListAfterRecall();
            screen.Grid.Value = tea;

            await screen.Grid.PerformAutoBatchAssignment();

            // T-0125 holds 3 units: the 2 free ones and 1 paid. The other 2 paid units come from
            // T-0325, which gives no free units.
            Assert.Equal(new[] { ("T-0125", 1.0, 2.0), ("T-0325", 2.0, 0.0) }, screen.Grid.BillItem.Select(i => (i.SkuDetail.SkuNo, i.Quantity, i.FreeQuantity)));
        }

        [Fact]
        public async Task AutomaticBatchSelectionTakesALineAlreadyOnTheBillOnlyFromItsOwnBatch()
        {
            var shop = await TeaInTwoBatchesAsync();
            using var till = shop.Till;
            using var screen = shop.Screen;
            var batches = shop.Batches;
            var held = await till.CartLineAsync("8901234567890", 2);
            held.Key = 1;
            // The held line already takes 2 of T-0125's 3 units.
            held.SkuDetail = batches[1];
            // BillItem is set before the new line is assigned, so the split sees the held line's
            // claim on T-0125.
            screen.Grid.BillItem = new List<Product> { held };
            var tea = await till.CartLineAsync("8901234567890", 5);
            tea.Key = 2;
            tea.SkuDetails = batches;
            tea.SkuDetail = batches[1];
            screen.Grid.SetLocalListAfterRecall();
            screen.Grid.Value = tea;

            await screen.Grid.PerformAutoBatchAssignment();

            // The held line stays as it was (2 from T-0125). The new line of 5 takes T-0125's last
            // unit and 4 from T-0325.
            Assert.Equal(new[] { ("T-0125", 2.0), ("T-0125", 1.0), ("T-0325", 4.0) }, screen.Grid.BillItem.Select(i => (i.SkuDetail.SkuNo, i.Quantity)));
        }

        [Fact]
        public async Task AutomaticBatchSelectionLeavesOutABatchThatExpiresWithinTheBlockedDays()
        {
            var shop = await TeaInTwoBatchesAsync();
            using var till = shop.Till;
            using var screen = shop.Screen;
            // This setting is global and is not reset at the end of this test.
            AppSettings.WebReporter.ConfigurationFactory.DoNotAllowIfExpiryIsWithinNDays = 30;
            shop.Batches[0].ExpiresAt = DateTimeOffset.Now.AddYears(1);
            // T-0125 expires in 10 days, inside the 30 blocked days, so it is skipped despite
            // being the older purchase. T-0325 covers all 4 units.
            shop.Batches[1].ExpiresAt = DateTimeOffset.Now.AddDays(10);
            var tea = await till.CartLineAsync("8901234567890", 4);
            tea.SkuDetails = shop.Batches;
            tea.SkuDetail = tea.SkuDetails[0];
            screen.Grid.SetLocalListAfterRecall();
            screen.Grid.Value = tea;

            await screen.Grid.PerformAutoBatchAssignment();

            Assert.Equal(new[] { ("T-0325", 4.0) }, screen.Grid.BillItem.Select(i => (i.SkuDetail.SkuNo, i.Quantity)));
        }

        /// <summary>
        /// A sales screen selling tea, 8 in stock, in two batches: 5 bought in March and 3 in
        /// January.
        /// </summary>
        private static async Task<(Till Till, SalesScreen Screen, List<SkuDetail> Batches)> TeaInTwoBatchesAsync()
        {
            var till = await Till.OpenAsync();
            // Both settings are global AppSettings values that later tests in the collection see
            // as well. The collection keeps these tests from running in parallel.
            AppSettings.WebReporter.ConfigurationFactory.ExecuteJSTaxFormula = false;
            AppSettings.WebReporter.ConfigurationFactory.StockFlow = 1;
            till.AddProduct(101, "Tea 250g", "8901234567890", 59.4, 8);
            var screen = new SalesScreen(till, CartType.Invoice, Path.Combine(ClientStartTests.ClientOutput, "Extensions"));
            // The list puts March before January, so any first-in ordering in the results comes
            // from the batches' PurchaseDate. Both batches cost 59.40, the product price.
            return (till, screen, new List<SkuDetail>
            {
                new SkuDetail { Id = 2, ItemId = 101, SkuNo = "T-0325", StockQuantity = 5, Price = 59.4, PurchaseDate = new DateTimeOffset(2026, 3, 1, 0, 0, 0, TimeSpan.Zero) },
                new SkuDetail { Id = 1, ItemId = 101, SkuNo = "T-0125", StockQuantity = 3, Price = 59.4, PurchaseDate = new DateTimeOffset(2026, 1, 1, 0, 0, 0, TimeSpan.Zero) }
            });
        }

        /// <summary>
        /// A phone on the bill from its batch at this location, with three unsold serials at the
        /// batch price.
        /// </summary>
        private static async Task<Product> SerializedLineAsync(Till till)
        {
            till.AddProduct(401, "Phone X", "8900000004010", 9999, 3, "Serialized");
            // Three serials, AId 1 to 3, at location 11 and price 9999, the same location and
            // price as the batch below.
            till.Connection.InsertAll(Enumerable.Range(1, 3).Select(i => new SerialNumberDetail { AId = i, SerialNo1 = "IMEI-" + i, ItemId = 401, LocationId = 11, Price = 9999 }));
            var phone = await till.CartLineAsync("8900000004010", 1);
            phone.SkuDetail = new SkuDetail { Id = 41, ItemId = 401, SkuNo = "PX-1", LocationId = 11, Price = 9999, StockQuantity = 3 };
            phone.SerialNumberDetails = till.Connection.Table<SerialNumberDetail>().OrderBy(i => i.AId).ToList();
            // ToList makes a separate list holding the same serial objects. Removing a serial from
            // SerialNumberDetailsInternal leaves SerialNumberDetails whole, while IsChecked
            // changes show in both lists.
            phone.SerialNumberDetailsInternal = phone.SerialNumberDetails.ToList();
            return phone;
        }
    }
}
