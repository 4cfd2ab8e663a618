using System.Linq;
using System.Threading.Tasks;
using CloudApi;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Platform.Payment.Helpers;
using Evvevo.POS.Tests.DataAccess;
using Evvevo.POS.Tests.PaymentLibrary;
using Xunit;

namespace Evvevo.POS.Tests.BulkSalesOrder
{
    /// <summary>
    /// How the client (MenusClientLibrary.BulkOrderConversion) turns one bulk order into an
    /// invoice: the order's cart is paid by cash through the payment library (Platform.Payment), which for a
    /// bulk order takes the payment without any prompt or print and saves the numbered sale.
    /// </summary>
    [Collection("ConfigFileResolver")]
    public class BulkOrderInvoiceTests
    {
        [Fact]
        public async Task BulkOrderIsInvoicedWithoutAnyPrompt()
        {
            await using var cloud = await CloudApiStandIn.StartAsync("http://127.0.0.1:0");
            using var till = await Till.OpenAsync(cloud.Url);
            PaymentCounter.Open(till);
            var (lines, cart) = await till.TwoLineBillAsync();
            cart.IsBulkOrder = true;
            cart.IsSynchronousMode = true;
            var payment = PaymentCounter.Screen(till, cart, lines, new TaskCompletionSource<Sale>());

            await payment.PaymentLibraryAccess.PaymentTask(PaymentHelper.PaymentAvailableTypes.First(i => i.CustomTypeName == "Cash"));

            var sale = Assert.Single(till.Connection.Table<Sale>().ToList());
            Assert.Equal((1L, "CASH", 163d), (sale.InvoiceNo, sale.BillType, sale.TotalAmount));
        }
    }
}
