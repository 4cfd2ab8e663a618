using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CloudApi;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.LibraryHelper;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.DataAccess.BusinessAccess;
using Evvevo.POS.DomainHelper.BusinessEngine.DataAccess;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.Payments.Cash.WPF.ViewModel;
using Evvevo.POS.Platform.Payment.Helpers;
using Evvevo.POS.Tests.DataAccess;
using Moq;
using Xunit;

namespace Evvevo.POS.Tests.PaymentLibrary
{
    /// <summary>
    /// A cart paid in cash on the payment page (TenderCommand, then PaymentCompleteCommand), as the
    /// client (Platform.CommonClient) joins the page: each cart type is completed with its own document, kept on the
    /// till or posted to its own resource of the cloud API stand-in, and nothing else is posted.
    /// </summary>
    [Collection("ConfigFileResolver")]
    public class PaymentCompletionTests
    {
        /// <summary>
        /// The cloud resources that Posted looks at, in the order Posted reports them. A resource
        /// left out of this list is never checked for stray posts.
        /// </summary>
        private static readonly string[] Documents = { "sales", "refunds", "orders", "optSalesOrder", "dueBillPayments", "receipts" };

        [Fact]
        public async Task SalesReturnIsPostedToRefundsAsAReturnOfTheSavedSale()
        {
            await using var cloud = await CloudApiStandIn.StartAsync("http://127.0.0.1:0");
            using var till = await Till.OpenAsync(cloud.Url);
            PaymentCounter.Open(till);
            var (lines, cart) = await till.TwoLineBillAsync();
            // The original is saved as bill 5001, invoice 7, which is why the refund below carries
            // billNo 5001.
            var original = await SavedSaleAsync(till, cart, lines);
            // One of the two tea returned, as the return screen puts the saved line on its grid.
            var tea = (await new SaleProductsToProductsConvertor { Sale = original }.GetProductsAsync(
                new ObservableCollection<SaleProduct>(original.Products), original, till.SyncEngine, new CartSegment(Guid.NewGuid()) { CartType = CartType.SalesReturn })).Single(i => i.Id == 101);
            // Only one of the sale's two tea is returned, so the return cart totals less than the
            // full bill.
            tea.Quantity = 1;
            tea.ConversionFactor = 1;
            var returnCart = await till.TaxCartAsync(CartType.SalesReturn, tea);

            // The bridge hands the page the saved original as SaleReturn, which is how the refund
            // is tied to bill 5001.
            var number = await PayInCashAsync(till, returnCart, new[] { tea }, bridge => bridge.Setup(i => i.SaleReturn).Returns(original));

            var refund = Assert.Single(cloud.Store.Get("refunds"));
            Assert.Equal(number, refund["id"].ToString());
            Assert.Equal(("5001", "CASH"), (refund["billNo"].ToString(), refund["billType"].ToString()));
            // 59 is the amount of the one returned tea, not the bill's 163.
            Assert.Equal(59, (double)refund["totalAmount"], 2);
            Assert.Equal(101, (long)Assert.Single(refund["products"].AsArray())["id"]);
            Assert.Equal(new[] { "refunds" }, Posted(cloud));
            // The return adds no Sale row on the till; the only row is still the original.
            Assert.Equal(original.ClientUID, Assert.Single(till.Connection.Table<Sale>()).ClientUID);
        }

        [Fact]
        public async Task SalesOrderIsPostedToOrdersAndItsNumberKeptOnTheTill()
        {
            await using var cloud = await CloudApiStandIn.StartAsync("http://127.0.0.1:0");
            using var till = await Till.OpenAsync(cloud.Url);
            PaymentCounter.Open(till);
            var (lines, cart) = await till.TwoLineBillAsync();
            // The type is switched after the bill is built, so the lines and total of 163 stay the
            // same as in the sale tests.
            cart.CartType = CartType.SalesOrder;
            // An order is taken for a customer (the page asks for one first).
            cart.Customer = new Evvevo.POS.CoreHelper.DataBase.Models.Customer { Id = 21, Name = "Asha Traders", Mobile = "9800000021", Address1 = "12 Market Road", StateCode = 29, IsSavedInHold = true };
            // The order page offers the sale tenders (PaymentHelper.EnableActivePayments).
            PaymentHelper.PaymentSalesOrderAvailableType = PaymentHelper.PaymentAvailableTypes;
            string number;
            try
            {
                number = await PayInCashAsync(till, cart, lines);
            }
            finally
            {
                // Reset to null so that later tests in the collection do not inherit the order
                // tenders.
                PaymentHelper.PaymentSalesOrderAvailableType = null;
            }

            var order = Assert.Single(cloud.Store.Get("orders"));
            Assert.Equal(number, order["id"].ToString());
            Assert.Equal(cart.CartId.ToString(), order["clientUID"].ToString());
            Assert.Equal(163, (double)order["totalAmount"], 2);
            Assert.Equal(new[] { "orders" }, Posted(cloud));
            // The order took the till's first sales-order number; the next one is 2.
            Assert.Equal(2, till.Connection.Find<SalesOrderInvoiceDetail>(1L).NextInvoiceNumber);
            // An order is not kept as a Sale on the till.
            Assert.Empty(till.Connection.Table<Sale>());
        }

        [Fact]
        public async Task SaleIsSavedOnTheTillAndPostedToSales()
        {
            await using var cloud = await CloudApiStandIn.StartAsync("http://127.0.0.1:0");
            using var till = await Till.OpenAsync(cloud.Url);
            PaymentCounter.Open(till);
            var (lines, cart) = await till.TwoLineBillAsync();

            await PayInCashAsync(till, cart, lines);

            // The post to sales may arrive after PayInCashAsync has returned, so the test waits
            // for it before counting.
            await Poll.Until(() => cloud.Store.Get("sales").Count == 1);
            var sale = Assert.Single(till.Connection.Table<Sale>());
            Assert.Equal(sale.ClientUID, Assert.Single(cloud.Store.Get("sales"))["clientUID"].ToString());
            Assert.Equal(163, sale.TotalAmount, 2);
            Assert.Equal(new[] { "sales" }, Posted(cloud));
        }

        [Fact]
        public async Task CollectionEntryIsPostedToDueBillPaymentsAgainstTheDueBill()
        {
            await using var cloud = await CloudApiStandIn.StartAsync("http://127.0.0.1:0");
            using var till = await Till.OpenAsync(cloud.Url);
            PaymentCounter.Open(till);
            var (lines, cart) = await till.TwoLineBillAsync();
            var due = await SavedSaleAsync(till, cart, lines);
            // The collection screen's cart: the due bill's amount, collected from its customer.
            var collection = new CartSegment(Guid.NewGuid()) { CartType = CartType.CollectionEntry, TotalAmount = due.TotalAmount, BillDate = DateTime.Today };
            PaymentHelper.PaymentDueBillCollectionAvailableTypes = PaymentHelper.PaymentAvailableTypes;
            try
            {
                // A collection has no product lines; its due bill comes from the bridge as
                // CollectionEntrySale.
                await PayInCashAsync(till, collection, new Product[0], bridge => bridge.Setup(i => i.CollectionEntrySale).Returns(new List<Sale> { due }));
            }
            finally
            {
                PaymentHelper.PaymentDueBillCollectionAvailableTypes = null;
            }

            var entry = Assert.Single(cloud.Store.Get("dueBillPayments"));
            Assert.Equal(163, (double)entry["totalAmount"], 2);
            // The one bill row is the due bill, whose id is the SaleId 5001 set in SavedSaleAsync.
            Assert.Equal(5001, (long)Assert.Single(entry["bills"].AsArray())["id"]);
            Assert.Equal(new[] { "dueBillPayments" }, Posted(cloud));
            // Collecting against the due bill adds no Sale row on the till.
            Assert.Equal(due.ClientUID, Assert.Single(till.Connection.Table<Sale>()).ClientUID);
        }

        [Fact]
        public async Task CollectionEntrySplitsTwoTendersOverThreeDueBillsWithOneRowEach()
        {
            using var settings = new Evvevo.POS.Tests.Payments.TillSettings();
            // Card 4.65 pays the bills of 1.00 and 3.65, cash 5.00 the bill of 5.00.
            var bills = new[] { ("5001", 1.00), ("5002", 3.65), ("5003", 5.00) }.Select(i => new Sale { SaleId = i.Item1, TotalAmount = i.Item2 }).ToList();
            var card = new PaymentWrapper { Payment = new PaymentType { Id = 2, Type = "CARD" }, PaidAmount = 4.65 };
            var cash = new PaymentWrapper { Payment = new PaymentType { Id = 1, Type = "CASH" }, PaidAmount = 5.00 };
            // Each tender is keyed to its type name, and the builder reads the tenders from this
            // split.
            var paid = new PaymentMadeEvent { PaymentSplit = new Dictionary<PaymentWrapper, string> { [card] = "CARD", [cash] = "CASH" } };
            var collection = new CartSegment(Guid.NewGuid()) { CartType = CartType.CollectionEntry, TotalAmount = 9.65, BillDate = DateTime.Today };

            // Called without the page or the cloud, so only the builder's allocation of tenders to
            // bills is tested.
            var entry = await new Evvevo.POS.DomainHelper.BusinessEngine.DataAccess.Collection.CollectionEntryBuilderAccess().GetDueBillCollectionBuilderAsync(
                bills, collection, new RegistrationData { Register = new Register { Name = "R1" } }, null, paid, null, CancellationToken.None);

            // Card 4.65 is exactly 1.00 + 3.65, and cash 5.00 equals the third bill. Each bill is
            // therefore settled by a single tender, giving three rows in bill order.
            Assert.Equal(new[] { (5001L, "CARD", 1.00), (5002L, "CARD", 3.65), (5003L, "CASH", 5.00) }, entry.Result.Payments.Select(i => (i.BillId, i.Type, i.Amount)));
        }

        [Fact]
        public async Task EstimateIsPostedAsTheVerticalsOrderAndNotBilled()
        {
            await using var cloud = await CloudApiStandIn.StartAsync("http://127.0.0.1:0");
            using var till = await Till.OpenAsync(cloud.Url);
            PaymentCounter.Open(till);
            // An estimate goes the way of the vertical's own sales order: the optical vertical's,
            // whose cart lines carry their optical details.
            AppSettings.WebReporter.CurrentVertical = new OpticalVertical();
            var (lines, cart) = await till.TwoLineBillAsync();
            foreach (var line in lines)
            {
                // Each line gets an optical detail, as the optical vertical's cart lines carry
                // one.
                line.OpticalDetail = new OpticalDetail();
            }
            cart.CartType = CartType.Estimate;

            var number = await PayInCashAsync(till, cart, lines);

            var estimate = Assert.Single(cloud.Store.Get("optSalesOrder"));
            Assert.Equal(number, estimate["id"].ToString());
            Assert.Equal(163, (double)estimate["orderAmnt"], 2);
            // Items 101 and 102 are the two lines of the bill, in cart order.
            Assert.Equal(new[] { 101L, 102L }, estimate["soDtl"].AsArray().Select(i => (long)i["itemCode"]));
            Assert.Equal(new[] { "optSalesOrder" }, Posted(cloud));
            Assert.Empty(till.Connection.Table<Sale>());
        }

        /// <summary>
        /// The bill saved on the till as bill 5001, invoice 7, read back as the client reads it.
        /// </summary>
        private static async Task<Sale> SavedSaleAsync(Till till, CartSegment cart, Product[] lines)
        {
            var sale = await till.BuildSaleAsync(cart, lines);
            // Fixed numbers, so the tests can match the refund and the collection against bill
            // 5001.
            sale.InvoiceNo = 7;
            sale.SaleId = "5001";
            var repositry = new SaleRepositryAccess();
            // The sale is committed through the same repository the client uses, with the status
            // "Active".
            await repositry.CommitSalesTransaction(sale, till.SyncEngine, "Active");
            // The sale is read back from the cart, so the tests work with the saved form and not
            // the one built above.
            return (await repositry.GetLastSaleInCart(cart, till.SyncEngine, CancellationToken.None)).Result;
        }

        /// <summary>
        /// Pays the whole cart in cash on the payment page and waits until the page has completed
        /// it; gives the number the page completed a posted document with (the invoice number for
        /// a sale, which is handed to the client instead).
        /// </summary>
        private static async Task<string> PayInCashAsync(Till till, CartSegment cart, IEnumerable<Product> lines, Action<Mock<IPaymentToClientBridge>> setUp = null)
        {
            cart.IsSynchronousMode = true;
            // The sale handed to AfterSalesComplete. It is faulted instead when the page reports
            // an exception through PostClientException, and awaiting it then rethrows.
            var saved = new TaskCompletionSource<Sale>();
            // The number the page passes to CallSaveSalesModel when it completes a posted
            // document.
            var completed = new TaskCompletionSource<string>();
            var screen = PaymentCounter.Screen(till, cart, lines, saved);
            // The documents the page hands to the bill grid (BillGridModelLibrary keeps them).
            var items = Mock.Get(screen.BillGridModelItems);
            // SetupProperty makes each mocked property keep whatever the page assigns to it, so
            // the documents handed to the bill grid persist.
            items.SetupProperty(i => i.Sale);
            items.SetupProperty(i => i.SaleReturn);
            items.SetupProperty(i => i.SalesOrder);
            items.SetupProperty(i => i.SalesOrderCommon);
            items.SetupProperty(i => i.CollectionEntry);
            var bridge = Mock.Get(screen.PaymentToClientBridge);
            bridge.Setup(i => i.CallSaveSalesModel(It.IsAny<string>())).Callback<string>(number => completed.TrySetResult(number));
            // The test's own setups run after the defaults; in Moq the later setup of a member
            // wins.
            setUp?.Invoke(bridge);
            var vm = screen.PaymentLibViewModel;
            vm.IsPaymentPage = true;
            vm.SelectedTenderPayment = PaymentHelper.PaymentAvailableTypes.First(i => i.CustomTypeName == "Cash");
            ((CashPaymentConfigurationViewModel)vm.PaymentEdit.Content).UIEnterAmount = cart.TotalAmount.ToString("0.00", CultureInfo.InvariantCulture);
            vm.TenderCommand.Execute(null);
            vm.PaymentCompleteCommand.Execute(false);
            // Neither task finishing within 30 seconds ends the test with a TimeoutException.
            var done = await Task.WhenAny(completed.Task, saved.Task).WaitAsync(TimeSpan.FromSeconds(30));
            // A sale is given its invoice number; every other cart gives the number passed to
            // CallSaveSalesModel.
            return done == saved.Task ? (await saved.Task).InvoiceNo.ToString(CultureInfo.InvariantCulture) : await completed.Task;
        }

        private static string[] Posted(CloudApiStandIn cloud)
        {
            // Only resources holding at least one document are listed, so a single-element
            // expectation also proves that nothing else was posted.
            return Documents.Where(i => cloud.Store.Get(i).Count > 0).ToArray();
        }
    }
}
