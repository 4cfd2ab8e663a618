using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.LibraryHelper;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.DataAccess.BusinessAccess;
using Evvevo.POS.DataAccess.Helpers;
using Evvevo.POS.Platform.SalesCustomization;
using Evvevo.POS.Tests.DataAccess;
using Evvevo.POS.Tests.PaymentLibrary;
using Evvevo.POS.Tests.Sales;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;
using Moq;
using Newtonsoft.Json;
using SQLiteNetExtensions.Extensions;
using Payment = Evvevo.POS.CoreHelper.DataBase.Models.Payment;

namespace Evvevo.POS.Tests.WindowsScreens
{
    /// <summary>
    /// Arguments: the job, CreditSale (with the cloud API's address), IntegratedPayment (with the
    /// payment servers' address), Recall, ClearConflict or Devices, and for the payment jobs the client's
    /// Extensions\Payments folder. The job runs in a WPF application, as the client runs it; each
    /// window it opens is noted (title, content and the texts its view model shows), and each
    /// dialog is answered or closed as the cashier does. Prints what the job did as JSON.
    /// </summary>
    internal static class Program
    {
        private static readonly List<Dictionary<string, string>> Windows = new List<Dictionary<string, string>>();

        /// <summary>
        /// How the cashier answers a dialog, by the name of its content; other dialogs are closed.
        /// </summary>
        private static readonly Dictionary<string, Action<Window, FrameworkElement>> Answers = new Dictionary<string, Action<Window, FrameworkElement>>();

        [STAThread]
        private static int Main(string[] args)
        {
            int exitCode = 1;
            var application = new Application { ShutdownMode = ShutdownMode.OnExplicitShutdown };
            application.Startup += async (sender, e) =>
            {
                // Caught here: an unhandled exception would start Wine's debugger and wait.
                try
                {
                    log4net.Config.BasicConfigurator.Configure(log4net.LogManager.GetRepository(typeof(ConfigFileResolver).Assembly));
                    // The client's main window, which the screens size their dialogs by.
                    application.MainWindow = new Window { Title = "Evvevo POS", Width = 1024, Height = 768 };
                    application.MainWindow.Show();
                    WatchWindows();
                    var report = args[0] == "IntegratedPayment" ? await IntegratedPaymentAsync(args[1], args[2])
                        : args[0] == "Recall" ? await RecallAsync()
                        : args[0] == "ClearConflict" ? await ClearConflictAsync()
                        : args[0] == "Devices" ? await DevicesAsync()
                        : await CreditSaleAsync(args[1], args[2]);
                    report["windows"] = Windows;
                    Console.WriteLine("REPORT " + JsonConvert.SerializeObject(report));
                    exitCode = 0;
                }
                catch (Exception exception)
                {
                    Console.Error.WriteLine(exception);
                }
                finally
                {
                    application.Shutdown();
                }
            };
            application.Run();
            return exitCode;
        }

        /// <summary>
        /// The pole display enabled, and the devices invoked as the client's bridge invokes them after
        /// a sync: the device host beside the program is started; once it answers (the stand-in takes
        /// longer to come up than the first connection waits), the program's connection is made as
        /// InvokePeripherals makes it and the welcome text is sent to the pole display. The device
        /// host is stopped before the report.
        /// </summary>
        private static async Task<Dictionary<string, object>> DevicesAsync()
        {
            using var till = await Till.OpenAsync();
            ConfigFileResolver.ConfigInfo.AvailablePoleDisplyOption = true;
            using var http = new HttpClient { Timeout = TimeSpan.FromSeconds(2) };
            Func<Task<string>> poleDisplay = () => http.GetStringAsync("http://localhost:54749/standin/pole-display").ContinueWith(t => t.IsCompletedSuccessfully ? t.Result : null);
            string shown = null;
            try
            {
                PeripheralsHelper.InvokePeripherals("RalnedexPOS_peripherals", @"\peripherals\");
                await Idle(TimeSpan.FromSeconds(60), () => (shown = poleDisplay().Result) != null);
                await PeripheralsHelper.CreateWebSocket(CancellationToken.None);
                await Idle(TimeSpan.FromSeconds(15), () => PeripheralsAccessHelper.PeripheralsWebSocketProcessor.IsReady);
                PoleDisplayHelper.WelcomePoleDisplay();
                await Idle(TimeSpan.FromSeconds(15), () => (shown = poleDisplay().Result)?.Contains("Welcome!") == true);
            }
            finally
            {
                PeripheralsHelper.StopPeripheralsService("RalnedexPOS_peripherals", true);
            }

            return new Dictionary<string, object> { ["poleDisplay"] = shown };
        }

        /// <summary>
        /// A credit sale of a bill of 163 to a customer with a limit of 1000 who owes 900, on the
        /// payment page with the tenders the client ships, then Pay pressed if the page enables it.
        /// </summary>
        private static async Task<Dictionary<string, object>> CreditSaleAsync(string cloudUrl, string payments)
        {
            using var till = await Till.OpenAsync(cloudUrl);
            till.Connection.InsertOrReplaceWithChildren(new Payment { Id = 1, Name = "Cash", Type = "CASH", Status = "Active", AllowExcess = true, SupportedAddons = PaymentCounter.OfferedToThisProduct() }, true);
            till.Connection.InsertOrReplaceWithChildren(new Payment { Id = 4, Name = "Credit Sale", Type = "CREDIT SALE", Status = "Active", SupportedAddons = PaymentCounter.OfferedToThisProduct() }, true);
            till.Connection.Insert(new PaymentGroup { Id = 1, Name = "CASH", Status = "ACTIVE", InvoicePrefix = "CA" });
            till.Connection.Insert(new PaymentGroup { Id = 4, Name = "CREDIT SALE", Status = "ACTIVE", InvoicePrefix = "CR" });
            AppSettings.WebReporter.ConfigurationFactory.RestrictCreditSaleAfterLimitReached = true;
            using var tenders = await PaymentCounter.ShippedTendersAsync(till, payments);
            var (lines, cart) = await till.TwoLineBillAsync();
            cart.IsSynchronousMode = true;
            cart.Customer = new Customer { Id = 7, Name = "Ravi Traders", IsCreditAllowed = true, CreditLimit = 1000 };
            var saved = new TaskCompletionSource<Sale>();
            var page = PaymentCounter.Screen(till, cart, lines, saved).PaymentLibViewModel;
            page.IsPaymentPage = true;

            PaymentCounter.Tender(page, ("Credit Sale", null));
            await Idle(TimeSpan.FromSeconds(15), () => Windows.Any(i => i["content"] != nameof(LoadingWindow)) || page.SplitPayments?.Any() == true);
            // Pay is enabled once the tenders cover the bill.
            if (page.IsPaySubmit)
            {
                page.PaymentCompleteCommand.Execute(false);
                await Task.WhenAny(saved.Task, Task.Delay(TimeSpan.FromSeconds(10)));
            }

            return new Dictionary<string, object>
            {
                ["tendered"] = page.SplitPayments?.Select(i => new { i.Payment.Type, i.PaidAmount }).ToList(),
                ["saved"] = saved.Task.IsCompletedSuccessfully ? saved.Task.Result.Payments.Select(i => new { i.Type, i.Amount }).ToList() : null
            };
        }

        /// <summary>
        /// 100 in cash on a bill of 163, then the integrated payment terminal of add-on 933 (T1 at
        /// the payment servers) tendered for the rest; the customer pays at the terminal once it
        /// shows the transaction, and Pay is pressed if the page enables it.
        /// </summary>
        private static async Task<Dictionary<string, object>> IntegratedPaymentAsync(string paymentServers, string payments)
        {
            using var till = await Till.OpenAsync();
            ConfigFileResolver.ConfigInfo.IntegratedPaymentsUrl = paymentServers + "/";
            ConfigFileResolver.ConfigInfo.PaymentTerminal = "T1";
            AppSettings.WebReporter.RegisterName = "Counter 1";
            till.Connection.InsertOrReplaceWithChildren(new Payment { Id = 1, Name = "Cash", Type = "CASH", Status = "Active", AllowExcess = true, SupportedAddons = PaymentCounter.OfferedToThisProduct() }, true);
            till.Connection.InsertOrReplaceWithChildren(new Payment { Id = 7, Name = "Pine Labs Terminal", Type = "WALLET", Status = "Active", AddonPk = 933, SupportedAddons = PaymentCounter.OfferedToThisProduct() }, true);
            till.Connection.Insert(new PaymentGroup { Id = 1, Name = "CASH", Status = "ACTIVE", InvoicePrefix = "CA" });
            till.Connection.Insert(new PaymentGroup { Id = 6, Name = "WALLET", Status = "ACTIVE", InvoicePrefix = "WA" });
            till.Connection.Insert(new AddonSaasConfig { Id = 933, PaymentProvider = "pinelabs", PaymentType = "integrated_gateway_terminal", ApiKey = "api-key", ServiceUserId = 9 });
            // The terminal this till is set up with.
            till.Connection.Insert(new Terminals { Id = "1", TerminalId = "T1", PaymentProvider = "pinelabs", Name = "T1", Status = "active" });
            using var tenders = await PaymentCounter.ShippedTendersAsync(till, payments);
            var (lines, cart) = await till.TwoLineBillAsync();
            cart.IsSynchronousMode = true;
            var saved = new TaskCompletionSource<Sale>();
            var page = PaymentCounter.Screen(till, cart, lines, saved).PaymentLibViewModel;
            page.IsPaymentPage = true;

            PaymentCounter.Tender(page, ("Cash", "100"), ("Pine Labs Terminal", null));
            await Idle(TimeSpan.FromSeconds(30), () => page.TransactionId != null);
            string transactionId = page.TransactionId;
            using (var customer = new HttpClient())
            {
                await customer.PostAsync(paymentServers + "/standin/transactions/" + transactionId + "/Success", null);
            }
            await Idle(TimeSpan.FromSeconds(60), () => page.SplitPayments?.Count() == 2);
            if (page.IsPaySubmit)
            {
                page.PaymentCompleteCommand.Execute(false);
                await Task.WhenAny(saved.Task, Task.Delay(TimeSpan.FromSeconds(10)));
            }

            return new Dictionary<string, object>
            {
                ["transaction"] = transactionId,
                ["tendered"] = page.SplitPayments?.Select(i => new { i.Payment.Type, i.PaidAmount }).ToList(),
                ["saved"] = saved.Task.IsCompletedSuccessfully ? saved.Task.Result.Payments.Select(i => new { i.Type, i.Amount }).ToList() : null
            };
        }

        /// <summary>
        /// A sale of two at 100 with a 10% bill discount, held with the hold button, and recalled
        /// into the new sale with the recall button, choosing the held bill in its dialog.
        /// </summary>
        private static async Task<Dictionary<string, object>> RecallAsync()
        {
            using var till = await Till.OpenAsync();
            AppSettings.WebReporter.ConfigurationFactory.ExecuteJSTaxFormula = false;
            till.AddProduct(101, "Rice 5kg", "8900000000001", 100, 10);
            using var sales = new SalesScreen(till, CartType.Invoice, System.IO.Path.Combine(System.IO.Path.GetTempPath(), "evvevo-no-plug-ins"));
            // The sales screen and the customization screen share the client's cart and bill
            // discount, as Platform.CommonClient's bridges do.
            var cart = new[] { sales.Cart };
            sales.Client.Setup(i => i.CartSegment).Returns(() => cart[0]);
            sales.Client.SetupProperty(i => i.BillDiscount);
            sales.Client.SetupProperty(i => i.BillDiscountMode);
            var client = new Mock<ISalesCustomizationToClientBridge> { DefaultValue = DefaultValue.Mock };
            client.Setup(i => i.CartSegment).Returns(() => cart[0]);
            client.SetupSet(i => i.CartSegment = It.IsAny<CartSegment>()).Callback<CartSegment>(c => cart[0] = c);
            client.SetupSet(i => i.BillDiscount = It.IsAny<double>()).Callback<double>(v => sales.Client.Object.BillDiscount = v);
            client.SetupSet(i => i.BillDiscountMode = It.IsAny<DiscountMode>()).Callback<DiscountMode>(v => sales.Client.Object.BillDiscountMode = v);
            client.Setup(i => i.GetSyncEngine()).Returns(till.SyncEngine);
            client.Setup(i => i.ShowCustomerView).Returns(Visibility.Collapsed);
            client.Setup(i => i.PerformPasswordAuthentication(It.IsAny<string>(), It.IsAny<CancellationToken>()))
                .ReturnsAsync(new OperationResult<PasswordAuthenticationResult> { Result = PasswordAuthenticationResult.ConfigurationDisabled });
            var items = DispatchProxy.Create<IBillGridModelItems, SalesScreen.GridItems>();
            ((SalesScreen.GridItems)items).Grid = sales.Grid;
            var screen = new SalesCustomizationLibraryInstance(new ViewModelBase(), sales.Cart, true)
            {
                SalesCustomizationToClientBridge = client.Object,
                CommonClientBridge = new Mock<ICommonClientBridge>().Object,
                BillGridModelItems = items
            };
            screen.AssignSalesCustomizationElements();
            sales.Grid.BillItem = new List<Product> { await till.CartLineAsync("8900000000001", 2) };
            // What the bill discount dialog's OK sets: 10 percent on the bill.
            sales.Client.Object.BillDiscount = 10;
            sales.Client.Object.BillDiscountMode = DiscountMode.Percentage;
            sales.Cart.BillDiscountMode = DiscountMode.Percentage;
            sales.Cart.BillDiscountPercentage = 10;
            sales.Grid.UpdateProductItem();
            double billed = sales.Sales.TotalViewModel.TotalAmount;
            client.Setup(i => i.IsProductAvailable).Returns(true);
            await screen.SalesCustomizationLibraryAccess.PerformHoldBill();

            // The new sale the hold opened, with the count of held bills the client shows.
            client.Setup(i => i.IsProductAvailable).Returns(false);
            sales.Client.Object.BillDiscount = 0;
            sales.Grid.BillItem = new List<Product>();
            sales.Grid.UpdateProductItem();
            screen.SalesCustomizationViewModel.SetHoldItemCount();
            await Idle(TimeSpan.FromSeconds(5), () => screen.SalesCustomizationViewModel.HoldItemCount == 1);
            // The held bill is the one the dialog opens with; the cashier takes it.
            Answers["HoldView"] = (window, view) => ((ICommand)view.DataContext.GetType().GetProperty("HoldClickCommand").GetValue(view.DataContext)).Execute(window);
            await screen.SalesCustomizationViewModel.PerformRecallBill();
            await Idle(TimeSpan.FromSeconds(20), () => sales.Grid.ModelBillItem?.Count == 1);

            return new Dictionary<string, object>
            {
                ["billed"] = billed,
                ["recalled"] = sales.Sales.TotalViewModel.TotalAmount,
                ["billDiscount"] = sales.Sales.TotalViewModel.TotalBillDiscountAmount
            };
        }

        /// <summary>
        /// A bill of two lines, Clear Conflict pressed on the customization screen and its
        /// question answered Yes.
        /// </summary>
        private static async Task<Dictionary<string, object>> ClearConflictAsync()
        {
            using var till = await Till.OpenAsync();
            till.AddProduct(101, "Rice 5kg", "8900000000001", 100, 10);
            till.AddProduct(102, "Dal 1kg", "8900000000002", 50, 10);
            using var sales = new SalesScreen(till, CartType.Invoice, System.IO.Path.Combine(System.IO.Path.GetTempPath(), "evvevo-no-plug-ins"));
            var client = new Mock<ISalesCustomizationToClientBridge> { DefaultValue = DefaultValue.Mock };
            client.Setup(i => i.CartSegment).Returns(sales.Cart);
            client.Setup(i => i.GetSyncEngine()).Returns(till.SyncEngine);
            var items = DispatchProxy.Create<IBillGridModelItems, SalesScreen.GridItems>();
            ((SalesScreen.GridItems)items).Grid = sales.Grid;
            var screen = new SalesCustomizationLibraryInstance(new ViewModelBase(), sales.Cart, true)
            {
                SalesCustomizationToClientBridge = client.Object,
                CommonClientBridge = new Mock<ICommonClientBridge>().Object,
                BillGridModelItems = items
            };
            sales.Grid.BillItem = new List<Product> { await till.CartLineAsync("8900000000001", 2), await till.CartLineAsync("8900000000002", 1) };
            sales.Grid.UpdateProductItem();
            // The question's first button, Clear.
            Answers["StackPanel"] = (window, view) => ((System.Windows.Controls.StackPanel)((System.Windows.Controls.StackPanel)view).Children[^1]).Children[0]
                .RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
            screen.SalesCustomizationViewModel.ClearConflict();
            await Idle(TimeSpan.FromSeconds(10), () => screen.SalesCustomizationViewModel.ShowClearConflictOption == Visibility.Collapsed);

            return new Dictionary<string, object> { ["lines"] = sales.Grid.BillItem?.Select(i => i.Id).ToList() };
        }

        private static async Task Idle(TimeSpan most, Func<bool> done)
        {
            var until = DateTime.Now + most;
            while (!done() && DateTime.Now < until)
            {
                await Task.Delay(100);
            }
            // What the job does after the last window.
            await Task.Delay(1000);
        }

        /// <summary>
        /// Notes every window shown and answers or closes the dialogs, as the cashier does; loading
        /// windows are closed by the program itself.
        /// </summary>
        private static void WatchWindows()
        {
            var seen = new HashSet<Window>();
            var timer = new DispatcherTimer(DispatcherPriority.Background) { Interval = TimeSpan.FromMilliseconds(200) };
            timer.Tick += (sender, e) =>
            {
                foreach (Window window in Application.Current.Windows.Cast<Window>().Where(i => i.IsVisible && i != Application.Current.MainWindow && seen.Add(i)).ToList())
                {
                    // A loading window either shows a message (noted as the window) or a view.
                    object content = window is LoadingWindow && !(window.Content is System.Windows.Controls.UserControl) ? window : (window.Tag ?? window.Content);
                    var noted = new Dictionary<string, string> { ["title"] = window.Title, ["content"] = content?.GetType().Name };
                    object viewModel = (content as FrameworkElement)?.DataContext ?? window.DataContext;
                    foreach (var property in viewModel?.GetType().GetProperties().Where(i => i.PropertyType == typeof(string) && i.GetIndexParameters().Length == 0) ?? Enumerable.Empty<System.Reflection.PropertyInfo>())
                    {
                        noted[property.Name] = property.GetValue(viewModel) as string;
                    }
                    Windows.Add(noted);
                    if (content is FrameworkElement view && Answers.TryGetValue(noted["content"], out var answer))
                    {
                        answer(window, view);
                    }
                    else if (!(window is LoadingWindow))
                    {
                        window.Close();
                    }
                }
            };
            timer.Start();
        }
    }
}
