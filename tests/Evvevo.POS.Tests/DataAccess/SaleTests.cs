using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using CloudApi;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Xunit;
using SQLiteNetExtensions.Extensions;
using RestaurantSaleRepositry = Evvevo.POS.DataAccess.DBAccess.DataAccess.RestaurantSaleRepositry;

namespace Evvevo.POS.Tests.DataAccess
{
    /// <summary>
    /// A bill built by SaleBuilder, saved by SaleRepositry (posted to the cloud API stand-in and
    /// kept in the local Sale tables), read back with its lines and payments, then cancelled; kept
    /// unsent while the server cannot be reached and synced later.
    /// </summary>
    [Collection("ConfigFileResolver")]
    public class SaleTests
    {
        [Fact]
        public async Task SaleIsSavedReadBackWithLinesAndPaymentsThenCancelled()
        {
            await using var cloud = await CloudApiStandIn.StartAsync("http://127.0.0.1:0");
            using var till = await Till.OpenAsync(cloud.Url);
            var (lines, cart) = await till.TwoLineBillAsync();
            var repositry = new SaleRepositryAccess();

            var sale = await till.BuildSaleAsync(cart, lines);
            // The invoice number is set so that GetSaleFromID can find this sale by number and
            // register; the bill is Tea 250g × 2 and Sugar 1kg × 1, 163 in all, paid by one Cash
            // payment.
            sale.InvoiceNo = 7;
            var saved = await repositry.SaveSalesAsync(sale, till.SyncEngine, false, CancellationToken.None);
            var posted = cloud.Store.Get("sales");
            var read = (await repositry.GetLastSaleInCart(cart, till.SyncEngine, CancellationToken.None)).Result;
            var fetched = (await repositry.GetSaleFromID(new Sale { InvoiceNo = 7, RegisterName = "Counter 1" }, till.SyncEngine, CancellationToken.None)).Result;
            // The cancel works on the sale as fetched back; once the stored row is Canceled,
            // GetLastSaleInCart no longer returns it, hence the null at the end.
            var cancelled = await repositry.CancelSale(fetched, "Wrong items", till.SyncEngine, CancellationToken.None);

            Assert.True(saved.Result, saved.InternalException?.InnerException?.ToString());
            Assert.Equal(sale.ClientUID, read.ClientUID);
            Assert.Equal(new[] { "Tea 250g", "Sugar 1kg" }, read.Products.OrderBy(i => i.RowNo).Select(i => i.Name));
            Assert.Equal(new[] { 2.0, 1.0 }, read.Products.OrderBy(i => i.RowNo).Select(i => i.Quantity));
            Assert.Equal(163, read.TotalAmount, 2);
            var payment = Assert.Single(read.Payments);
            Assert.Equal("Cash", payment.PaymentName);
            Assert.Equal(163, payment.Amount, 2);
            Assert.Equal(sale.ClientUID, Assert.Single(posted)["clientUID"].ToString());
            Assert.Equal(sale.ClientUID, fetched.ClientUID);
            Assert.True(cancelled.Result, cancelled.InternalException?.InnerException?.ToString());
            Assert.Equal("Canceled", till.Connection.Find<Sale>(sale.ClientUID).Status);
            Assert.Null((await repositry.GetLastSaleInCart(cart, till.SyncEngine, CancellationToken.None)).Result);
        }

        [Fact]
        public async Task RestaurantCancelMarksTheLocalSaleCanceled()
        {
            await using var cloud = await CloudApiStandIn.StartAsync("http://127.0.0.1:0");
            using var till = await Till.OpenAsync(cloud.Url);
            AppSettings.WebReporter.RestaurantWebReporterAPILink = cloud.Url + "/api/restaurant/v1/";
            var (lines, cart) = await till.TwoLineBillAsync();
            var sale = await till.BuildSaleAsync(cart, lines);
            sale.InvoiceNo = 9;
            var repositry = new SaleRepositryAccess();
            await repositry.SaveSalesAsync(sale, till.SyncEngine, false, CancellationToken.None);
            var fetched = (await repositry.GetSaleFromID(new Sale { InvoiceNo = 9, RegisterName = "Counter 1" }, till.SyncEngine, CancellationToken.None)).Result;

            var cancelled = await new RestaurantSaleRepositry().CancelSale(fetched, "Wrong items", till.SyncEngine, CancellationToken.None);

            Assert.True(cancelled.Result, cancelled.InternalException?.InnerException?.ToString());
            Assert.Equal("Canceled", till.Connection.Find<Sale>(sale.ClientUID).Status);
        }

        [Fact]
        public async Task RestaurantTillReadsTheLastDueInvoiceSale()
        {
            using var till = await Till.OpenAsync();
            var (lines, cart) = await till.TwoLineBillAsync();
            var due = await till.BuildSaleAsync(cart, lines);
            // Assert.Single both checks that there is one payment and returns it so its Type can
            // become "DUE BILL"; the plain bill saved after it is newer, so the read must pass
            // over it to reach the due one.
            Assert.Single(due.Payments).Type = "DUE BILL";
            var repositry = new SaleRepositryAccess();
            await repositry.SaveSalesAsync(due, till.SyncEngine, false, CancellationToken.None);
            (lines, cart) = await till.TwoLineBillAsync();
            await repositry.SaveSalesAsync(await till.BuildSaleAsync(cart, lines), till.SyncEngine, false, CancellationToken.None);

            var read = await new RestaurantSaleRepositry().GetLastDueInvoiceSaleAsync(till.SyncEngine, CancellationToken.None);

            Assert.Null(read.InternalException);
            Assert.Equal(due.ClientUID, read.Result.ClientUID);
        }

        [Fact]
        public async Task RestaurantTillFindsTheBillsOfACustomerOffline()
        {
            using var till = await Till.OpenAsync();
            AppSettings.WebReporter.ConfigurationFactory.TransacionFetchFromOffline = true;
            // TransacionFetchFromOffline makes the search read local tables, so RestaurantSale's
            // table is created, and for each generic property the table of its element type,
            // because InsertOrReplaceWithChildren with the recursive flag also writes the customer
            // lists.
            till.Connection.CreateTable<RestaurantSale>();
            foreach (var relation in typeof(RestaurantSale).GetProperties().Where(i => i.PropertyType.IsGenericType))
            {
                till.Connection.CreateTable(relation.PropertyType.GetGenericArguments()[0]);
            }
            till.Connection.InsertOrReplaceWithChildren(new RestaurantSale { ClientUID = "bill-1", InvoiceNo = "1", SaleDate = "2026-03-02 10:15:00", Status = "Active", Customers = new List<RestaurantSaleCustomer> { new RestaurantSaleCustomer { CustomerId = 7, Name = "Asha" } } }, true);
            till.Connection.InsertOrReplaceWithChildren(new RestaurantSale { ClientUID = "bill-2", InvoiceNo = "2", SaleDate = "2026-03-02 11:40:00", Status = "Active", Customers = new List<RestaurantSaleCustomer> { new RestaurantSaleCustomer { CustomerId = 8, Name = "Ravi" } } }, true);

            // Customer 7 is on bill-1 only, so the search with empty text must return that one
            // bill and not bill-2.
            var found = await new RestaurantSaleRepositry().GetSalesAllAsync(string.Empty, 7, true, till.SyncEngine, CancellationToken.None);

            Assert.Null(found.InternalException);
            Assert.Equal("bill-1", Assert.Single(found.Result).ClientUID);
        }

        [Fact]
        public async Task NoSaleIsFetchedWhenNoneOfTheSalesWithItsInvoiceNumberIsIt()
        {
            await using var cloud = await CloudApiStandIn.StartAsync("http://127.0.0.1:0");
            using var till = await Till.OpenAsync(cloud.Url);
            // Both stored sales share invoice 9 and the register, while the lookup also carries
            // ClientUID sale-c, which neither has; the result must be null with no error, rather
            // than either of the two.
            cloud.Store.Put("sales", new[]
            {
                new JsonObject { ["invoiceNo"] = 9, ["registerName"] = "Counter 1", ["clientUID"] = "sale-a", ["billDateTime"] = "2026-03-02 10:15:00" },
                new JsonObject { ["invoiceNo"] = 9, ["registerName"] = "Counter 1", ["clientUID"] = "sale-b", ["billDateTime"] = "2026-03-02 11:40:00" }
            });

            var fetched = await new SaleRepositryAccess().GetSaleFromID(new Sale { InvoiceNo = 9, RegisterName = "Counter 1", ClientUID = "sale-c", BillDateTime = "2026-03-02 12:05:00" }, till.SyncEngine, CancellationToken.None);

            Assert.Null(fetched.InternalException);
            Assert.Null(fetched.Result);
        }

        [Fact]
        public async Task LastSaleIsReadBackWhenItsPaymentTypeIsNoLongerOnTheTill()
        {
            using var till = await Till.OpenAsync();
            var (lines, cart) = await till.TwoLineBillAsync();
            var sale = await till.BuildSaleAsync(cart, lines);
            var repositry = new SaleRepositryAccess();
            await repositry.SaveSalesAsync(sale, till.SyncEngine, false, CancellationToken.None);
            // Deleting Payment row 1 takes the sale's payment type off the till; the read must
            // still return the sale and keep its one payment line, with a null PaymentName.
            till.Connection.Delete<Payment>(1L);

            var read = await repositry.GetLastSaleInCart(cart, till.SyncEngine, CancellationToken.None);

            Assert.Null(read.InternalException);
            Assert.Equal(sale.ClientUID, read.Result.ClientUID);
            Assert.Null(Assert.Single(read.Result.Payments).PaymentName);
        }

        [Fact]
        public async Task SaleIsKeptOnTheTillWhenTheServerCannotBeReachedAndSyncedLater()
        {
            using var till = await Till.OpenAsync();
            var (lines, cart) = await till.TwoLineBillAsync();
            var sale = await till.BuildSaleAsync(cart, lines);
            var repositry = new SaleRepositryAccess();

            var saved = await repositry.SaveSalesAsync(sale, till.SyncEngine, false, CancellationToken.None);
            var unsent = (await repositry.GetSalesInActive(till.SyncEngine, CancellationToken.None)).Result.ToList();
            await using var cloud = await CloudApiStandIn.StartAsync("http://127.0.0.1:0");
            AppSettings.WebReporter.WebReporterAPILink = cloud.Url + "/api/retail/v1/";
            var synced = await repositry.SyncUnsyncedSales(till.SyncEngine, CancellationToken.None, false);

            Assert.False(saved.Result);
            Assert.Equal(sale.ClientUID, Assert.Single(unsent).ClientUID);
            Assert.Equal(2, till.Connection.Table<SaleProduct>().Count(i => i.ClientUID == sale.ClientUID));
            Assert.True(synced.Result, synced.InternalException?.Message);
            Assert.Equal(sale.ClientUID, Assert.Single(cloud.Store.Get("sales"))["clientUID"].ToString());
            Assert.Equal("Active", till.Connection.Find<Sale>(sale.ClientUID).Status);
            Assert.Equal(0, (await repositry.GetSalesInActiveCount(till.SyncEngine, CancellationToken.None)).Result);
        }

        [Fact]
        public async Task CancelThatDoesNotReachTheServerLeavesTheSaleOpen()
        {
            var cloud = await CloudApiStandIn.StartAsync("http://127.0.0.1:0");
            using var till = await Till.OpenAsync(cloud.Url);
            var (lines, cart) = await till.TwoLineBillAsync();
            var sale = await till.BuildSaleAsync(cart, lines);
            sale.InvoiceNo = 8;
            var repositry = new SaleRepositryAccess();
            await repositry.SaveSalesAsync(sale, till.SyncEngine, false, CancellationToken.None);
            var fetched = (await repositry.GetSaleFromID(new Sale { InvoiceNo = 8, RegisterName = "Counter 1" }, till.SyncEngine, CancellationToken.None)).Result;
            await cloud.DisposeAsync();

            var cancelled = await repositry.CancelSale(fetched, "Wrong items", till.SyncEngine, CancellationToken.None);

            // A cancel that fails must leave both the fetched object and the stored row short of
            // Canceled, so the till does not show as cancelled a sale the server still holds.
            Assert.False(cancelled.Result);
            Assert.NotNull(cancelled.InternalException);
            Assert.NotEqual("Canceled", fetched.Status);
            Assert.NotEqual("Canceled", till.Connection.Find<Sale>(sale.ClientUID).Status);
        }

        [Fact]
        public async Task SaleIsBuiltForACartWithoutBillRemarks()
        {
            using var till = await Till.OpenAsync();
            var (lines, cart) = await till.TwoLineBillAsync();
            // A null remark must still build a sale; the remark comes out as a single space and
            // the total stays 163.
            cart.BillRemarks = null;

            var sale = await till.BuildSaleAsync(cart, lines);

            Assert.NotNull(sale);
            Assert.Equal(" ", sale.Remark);
            Assert.Equal(163, sale.TotalAmount, 2);
        }

        [Fact]
        public async Task ModifierOfALineIsBuiltWithItsOwnTax()
        {
            using var till = await Till.OpenAsync();
            AppSettings.WebReporter.ConfigurationFactory.ExecuteJSTaxFormula = false;
            // The built-in formula and the restaurant vertical are set before the line is carted,
            // so the modifier added to the line is taxed with it.
            AppSettings.WebReporter.CurrentVertical.IsRestaurantVertical = true;
            till.AddProduct(101, "Tea 250g", "8901234567890", 59, 10);
            var line = await till.CartLineAsync("8901234567890", 1);
            line.SelectedModifierOptions.Add(new ModifierOption { Id = 3, Modifiers = new List<Modifier> { new Modifier { Id = 7, Name = "Extra milk", Price = 11.8 } } });
            var cart = await till.TaxCartAsync(CartType.Invoice, line);

            var sale = await till.BuildSaleAsync(cart, new[] { line });

            // 11.80 inclusive of 18% is 10.00 of goods: CGST 0.90 + SGST 0.90.
            var modifier = Assert.Single(sale.Modifiers);
            Assert.Equal(1.8, modifier.TaxAmount, 2);
            Assert.Equal(0.9, modifier.CgstAmount, 2);
        }
    }
}
