using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CloudApi;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.LibraryHelper;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.Payments.Card.WPF;
using Evvevo.POS.Payments.Card.WPF.ViewModel;
using Evvevo.POS.Payments.Cash.WPF;
using Evvevo.POS.Payments.Cash.WPF.ViewModel;
using Evvevo.POS.Platform.Payment;
using Evvevo.POS.Platform.Payment.Helpers;
using Evvevo.POS.Tests.DataAccess;
using Evvevo.POS.WPF.Shared.ViewModel;
using Moq;
using SQLiteNetExtensions.Extensions;
using Xunit;

namespace Evvevo.POS.Tests.PaymentLibrary
{
    /// <summary>
    /// The payment page of 111 (PaymentLibViewModel) with the real Cash and Card tenders: a tender
    /// opens in the page, the cashier types the amount and presses Tender, the page shows what is
    /// still to pay or the change, and completing the payment builds, numbers and saves the sale.
    /// The client (022) is played by mocks of its bridges; the data is a till database (Till).
    /// </summary>
    [Collection("ConfigFileResolver")]
    public class PaymentLibViewModelTests
    {
        [Fact]
        public async Task BillIsTenderedWithOneAndWithTwoTendersAndTheChangeIsSaved()
        {
            await using var cloud = await CloudApiStandIn.StartAsync("http://127.0.0.1:0");
            using var till = await Till.OpenAsync(cloud.Url);
            PaymentCounter.Open(till);

            // 163 due; 200 in cash gives 37 change.
            var (screens, cash) = await PaymentCounter.PayAsync(till, ("Cash", "200"));
            Assert.Equal((37d, Resources.Change_to_Give), Assert.Single(screens));
            Assert.Equal(37, cash.Balance, 2);
            var tendered = Assert.Single(cash.Payments);
            Assert.Equal(("CASH", 163d, 200d, 37d), (tendered.Type, tendered.Amount, tendered.TotalAmountGiven, tendered.BalanceGiven));

            // 163 due; 100 by card leaves 63, then 70 in cash gives 7 change.
            var (splitScreens, split) = await PaymentCounter.PayAsync(till, ("Card", "100"), ("Cash", "70"));
            Assert.Equal(new[] { (63d, Resources.Remaining_Amount), (7d, Resources.Change_to_Give) }, splitScreens);
            Assert.Equal(7, split.Balance, 2);
            Assert.Equal(new[] { ("CREDIT CARD", 100d, 0d), ("CASH", 63d, 7d) }, split.Payments.Select(i => (i.Type, i.Amount, i.BalanceGiven)));
            Assert.Equal(new long[] { 1, 2 }, new[] { cash.InvoiceNo, split.InvoiceNo });
            await Poll.Until(() => till.Connection.Find<Sale>(split.ClientUID) != null);
            Assert.NotNull(till.Connection.Find<Sale>(split.ClientUID));
        }
    }

    /// <summary>
    /// The till's payment set-up (tender types and groups as synced, loaded by PaymentHelper as the
    /// client does after login) and one sale of two lines paid on the payment page.
    /// </summary>
    internal static class PaymentCounter
    {
        public static void Open(Till till)
        {
            // Tender types as synced: active, offered to this product (539, the product code the
            // app checks when the config names none).
            till.Connection.InsertOrReplaceWithChildren(new Evvevo.POS.CoreHelper.DataBase.Models.Payment { Id = 1, Name = "Cash", Type = "CASH", Status = "Active", AllowExcess = true, SupportedAddons = new List<SupportedAddons> { new SupportedAddons { ProductCode = 539 } } }, true);
            till.Connection.InsertOrReplaceWithChildren(new Evvevo.POS.CoreHelper.DataBase.Models.Payment { Id = 2, Name = "Card", Type = "CREDIT CARD", Status = "Active", SupportedAddons = new List<SupportedAddons> { new SupportedAddons { ProductCode = 539 } } }, true);
            till.Connection.Insert(new PaymentGroup { Id = 1, Name = "CASH", Status = "ACTIVE", InvoicePrefix = "CA" });
            till.Connection.Insert(new PaymentGroup { Id = 2, Name = "CREDIT CARD", Status = "ACTIVE", InvoicePrefix = "CC" });
            AppSettings.WebReporter.ConfigurationFactory.CounterInvoiceSequence = true;
            AppSettings.WebReporter.ConfigurationFactory.RestrictOrSplitInvoiceBasedOnLimit = "0";
            // The margin that the theme (157 Standard.xaml) gives the tender screen, in the
            // application's resources (WPF's types are not compiled against here).
            var application = Type.GetType("System.Windows.Application, PresentationFramework", true);
            var resources = application.GetProperty("Resources").GetValue(application.GetProperty("Current").GetValue(null) ?? Activator.CreateInstance(application));
            resources.GetType().GetProperty("Item").SetValue(resources, Activator.CreateInstance(Type.GetType("System.Windows.Thickness, PresentationFramework", true), 0d, 0d, 5d, 0d), new object[] { "PopupRowMargin" });
            PaymentHelper.GetActivePayments(till.SyncEngine);
            PaymentHelper.GetPaymentTypes(till.SyncEngine);
            PaymentHelper.PaymentAvailableTypes = new[]
            {
                new ExtensionViewModel(new CashPaymentWPF()) { CustomTypeName = "Cash", CustomTypeId = 1 },
                new ExtensionViewModel(new CardPaymentWPF()) { CustomTypeName = "Card", CustomTypeId = 2 }
            };
        }

        /// <summary>
        /// Pays the sale with the tenders in turn; gives the amount to pay (or the change) and its
        /// label after each tender, and the sale as the client gets it once saved.
        /// </summary>
        public static async Task<(List<(double, string)>, Sale)> PayAsync(Till till, params (string Tender, string Amount)[] tenders)
        {
            var (lines, cart) = await till.TwoLineBillAsync();
            cart.IsSynchronousMode = true;
            var saved = new TaskCompletionSource<Sale>();
            var vm = Screen(till, cart, lines, saved).PaymentLibViewModel;
            vm.IsPaymentPage = true;
            var screens = new List<(double, string)>();
            foreach (var (tender, amount) in tenders)
            {
                vm.SelectedTenderPayment = PaymentHelper.PaymentAvailableTypes.First(i => i.CustomTypeName == tender);
                switch (vm.PaymentEdit.Content)
                {
                    case CashPaymentConfigurationViewModel cash:
                        cash.UIEnterAmount = amount;
                        break;
                    case CardPaymentConfigurationViewModel card:
                        card.UIEnterAmount = amount;
                        break;
                }
                vm.TenderCommand.Execute(null);
                screens.Add((Math.Round(vm.ToBePaid, 2), vm.BalanceUIText));
            }
            vm.PaymentCompleteCommand.Execute(false);
            return (screens, await saved.Task.WaitAsync(TimeSpan.FromSeconds(30)));
        }

        /// <summary>
        /// The payment library as the client (022 PaymentViewModel) makes it, over mocks of the
        /// client's bridges.
        /// </summary>
        public static PaymentLibraryInstance Screen(Till till, CartSegment cart, IEnumerable<Product> lines, TaskCompletionSource<Sale> saved)
        {
            var session = new Mock<ISessionLibrary>();
            session.Setup(i => i.ActiveSession).Returns(new Session { Id = 1 });
            var bridge = new Mock<IPaymentToClientBridge>();
            bridge.Setup(i => i.CartSegment).Returns(cart);
            bridge.SetupProperty(i => i.TotalAmount, cart.TotalAmount);
            bridge.Setup(i => i.IsProductAvailable).Returns(true);
            bridge.Setup(i => i.ValidateAuthTokenStatus()).Returns(true);
            bridge.Setup(i => i.ValidateYearEndProcessCheck(It.IsAny<CartType>())).ReturnsAsync(true);
            bridge.Setup(i => i.GetSyncEngine()).Returns(till.SyncEngine);
            bridge.Setup(i => i.RegistrationData).Returns(till.Registration);
            bridge.Setup(i => i.SessionLibrary).Returns(session.Object);
            bridge.Setup(i => i.PostClientException(It.IsAny<Evvevo.POS.Core.Exceptions.InternalException>(), It.IsAny<string>()))
                .Callback<Evvevo.POS.Core.Exceptions.InternalException, string>((e, _) => saved.TrySetException(e.InnerException ?? new Exception(e.Message)));
            bridge.Setup(i => i.AfterSalesComplete(It.IsAny<object>(), It.IsAny<Action>()))
                .Callback<object, Action>((sale, enablePaymentRunning) =>
                {
                    enablePaymentRunning();
                    saved.TrySetResult((Sale)sale);
                });
            var items = new Mock<IBillGridModelItems>();
            items.SetupProperty(i => i.BillItem, lines.ToList());
            items.SetupProperty(i => i.ModelBillItem, lines.ToList());
            return new PaymentLibraryInstance(new ViewModelBase(), cart)
            {
                PaymentToClientBridge = bridge.Object,
                BillGridModelItems = items.Object
            };
        }
    }
}
