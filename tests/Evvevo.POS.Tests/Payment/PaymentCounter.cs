using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Extension;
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
using Evvevo.POS.Platform.Payment.ViewModel;
using Evvevo.POS.Tests.DataAccess;
using Evvevo.POS.WPF.Shared.ExtensionHelper;
using Evvevo.POS.WPF.Shared.ViewModel;
using Moq;
using SQLiteNetExtensions.Extensions;
using Xunit;

namespace Evvevo.POS.Tests.PaymentLibrary
{
    /// <summary>
    /// The till's payment set-up (tender types and groups as synced, loaded by PaymentHelper as the
    /// client does after login) and one sale of two lines paid on the payment page.
    /// </summary>
    internal static class PaymentCounter
    {
        /// <summary>
        /// The tenders as the client offers them: the payment plug-ins that its build ships (the client's
        /// Extensions/Payments and its config.extension) made into tender buttons by
        /// PaymentHelper.EnableActivePayments for the tender types, groups and add-ons synced to
        /// the till. Dispose puts the plug-in set-up back.
        /// </summary>
        /// <param name="payments">The client's Extensions/Payments folder
        /// (ClientStartTests.Extensions("Payments")).</param>
        public static async Task<IDisposable> ShippedTendersAsync(Till till, string payments)
        {
            PageSettings();
            CoreConfiguration.Instance = new RuntimeConfiguration<IPaymentWPFExtension, IProductSearchWPFExtension, IBillGridCustomizationWPFExtension, IExportWPFExtension,
                IProductInputWPFExtension, ISaleCartWPFExtension, ICustomerWPFExtension, IIntegrationWPFExtension>(payments, payments, payments, payments, payments, payments, payments, payments);
            PaymentHelper.GetActivePayments(till.SyncEngine);
            PaymentHelper.GetPaymentTypes(till.SyncEngine);
            PaymentHelper.GetAddonSaaSConfig(till.SyncEngine);
            await PaymentHelper.EnableActivePayments(till.SyncEngine, false);
            return new Restore(() => CoreConfiguration.Instance = null);
        }

        /// <summary>
        /// A tender type's add-ons as synced: offered to this product (539, the product code the
        /// app checks when the config names none). Each type has its own.
        /// </summary>
        public static List<SupportedAddons> OfferedToThisProduct() => new List<SupportedAddons> { new SupportedAddons { ProductCode = 539 } };

        public static void Open(Till till)
        {
            // Tender types as synced: active, offered to this product (539, the product code the
            // app checks when the config names none).
            till.Connection.InsertOrReplaceWithChildren(new Evvevo.POS.CoreHelper.DataBase.Models.Payment { Id = 1, Name = "Cash", Type = "CASH", Status = "Active", AllowExcess = true, SupportedAddons = new List<SupportedAddons> { new SupportedAddons { ProductCode = 539 } } }, true);
            till.Connection.InsertOrReplaceWithChildren(new Evvevo.POS.CoreHelper.DataBase.Models.Payment { Id = 2, Name = "Card", Type = "CREDIT CARD", Status = "Active", SupportedAddons = new List<SupportedAddons> { new SupportedAddons { ProductCode = 539 } } }, true);
            till.Connection.Insert(new PaymentGroup { Id = 1, Name = "CASH", Status = "ACTIVE", InvoicePrefix = "CA" });
            till.Connection.Insert(new PaymentGroup { Id = 2, Name = "CREDIT CARD", Status = "ACTIVE", InvoicePrefix = "CC" });
            PageSettings();
            PaymentHelper.GetActivePayments(till.SyncEngine);
            PaymentHelper.GetPaymentTypes(till.SyncEngine);
            PaymentHelper.PaymentAvailableTypes = new[]
            {
                new ExtensionViewModel(new CashPaymentWPF()) { CustomTypeName = "Cash", CustomTypeId = 1 },
                new ExtensionViewModel(new CardPaymentWPF()) { CustomTypeName = "Card", CustomTypeId = 2 }
            };
        }

        private static void PageSettings()
        {
            AppSettings.WebReporter.ConfigurationFactory.CounterInvoiceSequence = true;
            AppSettings.WebReporter.ConfigurationFactory.RestrictOrSplitInvoiceBasedOnLimit = "0";
            // The margin that the theme (Standard.xaml) gives the tender screen, in the
            // application's resources (WPF's types are not compiled against here).
            var application = Type.GetType("System.Windows.Application, PresentationFramework", true);
            var resources = application.GetProperty("Resources").GetValue(application.GetProperty("Current").GetValue(null) ?? Activator.CreateInstance(application));
            resources.GetType().GetProperty("Item").SetValue(resources, Activator.CreateInstance(Type.GetType("System.Windows.Thickness, PresentationFramework", true), 0d, 0d, 5d, 0d), new object[] { "PopupRowMargin" });
        }

        /// <summary>
        /// The page of a till's bill, in the order the cashier works it: each tender chosen, its
        /// amount typed (none keeps what the tender fills in) and Tender pressed.
        /// </summary>
        public static PaymentLibViewModel Tender(PaymentLibViewModel vm, params (string Tender, string Amount)[] tenders)
        {
            foreach (var (tender, amount) in tenders)
            {
                vm.SelectedTenderPayment = PaymentHelper.PaymentAvailableTypes.First(i => i.CustomTypeName == tender);
                if (amount != null)
                {
                    vm.PaymentEdit.Content.GetType().GetProperty("UIEnterAmount").SetValue(vm.PaymentEdit.Content, amount);
                }
                vm.TenderCommand.Execute(null);
            }
            return vm;
        }

        private sealed class Restore : IDisposable
        {
            private readonly Action restore;

            public Restore(Action restore)
            {
                this.restore = restore;
            }

            public void Dispose()
            {
                restore();
            }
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
        /// The payment library as the client (PaymentViewModel) makes it, over mocks of the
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
