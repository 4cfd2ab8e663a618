/*
 * Builds sales returns with SaleReturnBuilderAccess on a Till. The first test commits a two-line
 * bill, loads it back, turns the saved lines into cart lines for a SalesReturn cart, and returns
 * one of the two teas. It then checks that the return refers to the bill and carries the tax
 * split. The second test builds without an original sale. A SalesReturn cart must then fail with
 * SaleReturnFailed, while an Offline cart builds with zero bill references. The collection
 * attribute keeps these tests in series with the other tests that change static settings.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Evvevo.POS.BusinessEngine.DataAccess;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DomainHelper.BusinessEngine.DataAccess;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Xunit;

namespace Evvevo.POS.Tests.DataAccess
{
    /// <summary>
    /// A sales return built by SaleReturnBuilder against a bill saved on the till: the saved lines
    /// are turned back into cart lines, one line is returned in part, taxed, and built into the
    /// return document.
    /// </summary>
    [Collection("ConfigFileResolver")]
    public class ReturnTests
    {
        [Fact]
        public async Task ReturnIsBuiltAgainstTheSavedSale()
        {
            using var till = await Till.OpenAsync();
            var (lines, cart) = await till.TwoLineBillAsync();
            var sale = await till.BuildSaleAsync(cart, lines);
            // The invoice number and sale id are set before the commit, so the return can be
            // checked for carrying them as InvoiceNo "7" and BillNo "5001".
            sale.InvoiceNo = 7;
            sale.SaleId = "5001";
            var repositry = new SaleRepositryAccess();
            await repositry.CommitSalesTransaction(sale, till.SyncEngine, "Active");

            // The sale is read back from the database through the cart it was committed with, so
            // the return is built from stored rows rather than the object in memory.
            var saved = (await repositry.GetLastSaleInCart(cart, till.SyncEngine, CancellationToken.None)).Result;
            // The saved SaleProducts are converted back into Products for a new SalesReturn cart
            // with its own Guid.
            var reloaded = await new SaleProductsToProductsConvertor { Sale = saved }.GetProductsAsync(
                new ObservableCollection<SaleProduct>(saved.Products), saved, till.SyncEngine, new CartSegment(Guid.NewGuid()) { CartType = CartType.SalesReturn });
            // Tea is product 101. It was sold with quantity 2 as the first line of the bill.
            var tea = reloaded.Single(i => i.Id == 101);
            // Put on the bill grid as the grid does it: one of the two returned, no unit conversion.
            tea.Quantity = 1;
            tea.ConversionFactor = 1;
            // The line is taxed again in a SalesReturn cart, so the cart totals cover only the one
            // tea being returned.
            var returnCart = await till.TaxCartAsync(CartType.SalesReturn, tea);
            // The saved sale is passed as the original, and the return is paid in cash for the
            // cart total.
            var built = await new SaleReturnBuilderAccess().GetSaleReturnBuilderAsync(returnCart, new[] { tea }, till.PaidInCash(returnCart.TotalAmount), till.Registration, null, saved, CancellationToken.None);

            // On failure, the message shows the builder's inner exception.
            Assert.False(built.HasError, built.InternalException?.InnerException?.ToString());
            var saleReturn = built.Result;
            Assert.Equal("7", saleReturn.InvoiceNo);
            Assert.Equal("5001", saleReturn.BillNo);
            Assert.Equal("Counter 1", saleReturn.BillRegisterName);
            // One tea at 59, inclusive of tax, gives a return total of 59.
            Assert.Equal(59, saleReturn.TotalAmount, 2);
            var line = Assert.Single(saleReturn.Products);
            Assert.Equal(101, line.Id);
            // BillRefRowNo 1 points back to tea's row on the original bill, where it was the first
            // line.
            Assert.Equal(1, line.BillRefRowNo);
            Assert.Equal(1, line.Quantity);
            Assert.Equal(59, line.Price, 2);
            // 59 inclusive of 18% is 50 of goods: CGST 4.50 + SGST 4.50.
            Assert.Equal(4.5, line.CGSTAmount, 2);
            Assert.Equal(4.5, line.SGSTAmount, 2);
            // The single cash payment equals the return total.
            Assert.Equal(59, Assert.Single(saleReturn.Payments).Amount, 2);
        }

        [Fact]
        public async Task ReturnWithoutTheOriginalSaleIsBuiltOnlyOffline()
        {
            using var till = await Till.OpenAsync();
            // Without TwoLineBillAsync, the formulas and the product must be added here.
            till.AddTaxFormulas();
            till.AddProduct(101, "Tea 250g", "8901234567890", 59, 10);
            var tea = await till.CartLineAsync("8901234567890", 1);
            var returnCart = await till.TaxCartAsync(CartType.SalesReturn, tea);
            // The same line is taxed into two carts that differ only in CartType.
            var offlineCart = await till.TaxCartAsync(CartType.Offline, tea);
            var builder = new SaleReturnBuilderAccess();

            // With no original sale, the SalesReturn cart is expected to fail.
            var online = await builder.GetSaleReturnBuilderAsync(returnCart, new[] { tea }, till.PaidInCash(59), till.Registration, null, null, CancellationToken.None);
            var offline = await builder.GetSaleReturnBuilderAsync(offlineCart, new[] { tea }, till.PaidInCash(59), till.Registration, null, null, CancellationToken.None);

            Assert.Null(online.Result);
            Assert.Equal(ErrorCode.SaleReturnFailed, online.InternalException.ExceptionErrorCode);
            // The offline build has no bill to refer to, so all three references come back as "0".
            Assert.Equal(new[] { "0", "0", "0" }, new[] { offline.Result.BillNo, offline.Result.InvoiceNo, offline.Result.AdjustedBillNo });
            Assert.Equal("Counter 1", offline.Result.BillRegisterName);
        }
    }
}
