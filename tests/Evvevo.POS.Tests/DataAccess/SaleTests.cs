using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CloudApi;
using Evvevo.POS.BusinessEngine.DataAccess;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Xunit;

namespace Evvevo.POS.Tests.DataAccess
{
    /// <summary>
    /// A bill built by SaleBuilder, saved by SaleRepositry (posted to the cloud API stand-in and
    /// kept in the local Sale tables), read back with its lines and payments, then cancelled.
    /// </summary>
    [Collection("ConfigFileResolver")]
    public class SaleTests
    {
        [Fact]
        public async Task SaleIsSavedReadBackWithLinesAndPaymentsThenCancelled()
        {
            await using var cloud = await CloudApiStandIn.StartAsync("http://127.0.0.1:0");
            using var till = await Till.OpenAsync(cloud.Url);
            till.AddTaxFormulas();
            till.AddProduct(101, "Tea 250g", "8901234567890", 59, 10);
            till.AddProduct(102, "Sugar 1kg", "8901234567891", 45, 20);
            var lines = new[] { await till.CartLineAsync("8901234567890", 2), await till.CartLineAsync("8901234567891", 1) };
            var cart = await till.TaxCartAsync(CartType.Invoice, lines);
            var repositry = new SaleRepositryAccess();

            var sale = (await new SaleBuilderAccess().GetSaleBuilderAsync(cart, lines, till.PaidInCash(cart.TotalAmount), till.Registration, null, null, null, CancellationToken.None)).Result;
            sale.InvoiceNo = 7;
            var saved = await repositry.SaveSalesAsync(sale, till.SyncEngine, false, CancellationToken.None);
            var posted = cloud.Store.Get("sales");
            var read = (await repositry.GetLastSaleInCart(cart, till.SyncEngine, CancellationToken.None)).Result;
            var fetched = (await repositry.GetSaleFromID(new Sale { InvoiceNo = 7, RegisterName = "Counter 1" }, till.SyncEngine, CancellationToken.None)).Result;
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
        public async Task SaleIsKeptOnTheTillForLaterSyncWhenTheServerCannotBeReached()
        {
            using var till = await Till.OpenAsync();
            till.AddTaxFormulas();
            till.AddProduct(101, "Tea 250g", "8901234567890", 59, 10);
            var lines = new[] { await till.CartLineAsync("8901234567890", 1) };
            var cart = await till.TaxCartAsync(CartType.Invoice, lines);
            var sale = (await new SaleBuilderAccess().GetSaleBuilderAsync(cart, lines, till.PaidInCash(cart.TotalAmount), till.Registration, null, null, null, CancellationToken.None)).Result;
            var repositry = new SaleRepositryAccess();

            var saved = await repositry.SaveSalesAsync(sale, till.SyncEngine, false, CancellationToken.None);

            Assert.False(saved.Result);
            Assert.Equal(1, (await repositry.GetSalesInActiveCount(till.SyncEngine, CancellationToken.None)).Result);
            Assert.Equal(sale.ClientUID, Assert.Single((await repositry.GetSalesInActive(till.SyncEngine, CancellationToken.None)).Result).ClientUID);
            Assert.Single(till.Connection.Table<SaleProduct>().Where(i => i.ClientUID == sale.ClientUID));
        }

        [Fact]
        public async Task CancelThatDoesNotReachTheServerLeavesTheSaleOpen()
        {
            var cloud = await CloudApiStandIn.StartAsync("http://127.0.0.1:0");
            using var till = await Till.OpenAsync(cloud.Url);
            till.AddTaxFormulas();
            till.AddProduct(101, "Tea 250g", "8901234567890", 59, 10);
            var lines = new[] { await till.CartLineAsync("8901234567890", 1) };
            var cart = await till.TaxCartAsync(CartType.Invoice, lines);
            var sale = (await new SaleBuilderAccess().GetSaleBuilderAsync(cart, lines, till.PaidInCash(cart.TotalAmount), till.Registration, null, null, null, CancellationToken.None)).Result;
            sale.InvoiceNo = 8;
            var repositry = new SaleRepositryAccess();
            await repositry.SaveSalesAsync(sale, till.SyncEngine, false, CancellationToken.None);
            var fetched = (await repositry.GetSaleFromID(new Sale { InvoiceNo = 8, RegisterName = "Counter 1" }, till.SyncEngine, CancellationToken.None)).Result;
            await cloud.DisposeAsync();

            var cancelled = await repositry.CancelSale(fetched, "Wrong items", till.SyncEngine, CancellationToken.None);

            Assert.False(cancelled.Result);
            Assert.NotNull(cancelled.InternalException);
            Assert.NotEqual("Canceled", fetched.Status);
            Assert.NotEqual("Canceled", till.Connection.Find<Sale>(sale.ClientUID).Status);
        }
    }
}
