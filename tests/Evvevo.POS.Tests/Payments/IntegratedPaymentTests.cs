using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DataAccess.BusinessAccess;
using Evvevo.POS.Payments.IntegratedPayment.Model;
using Evvevo.POS.Platform.Payment.Helpers;
using Evvevo.POS.Platform.Payment.ViewModel;
using Evvevo.POS.Tests.Client;
using Evvevo.POS.Tests.DataAccess;
using Evvevo.POS.Tests.PaymentLibrary;
using Evvevo.POS.Tests.Plugins;
using Evvevo.POS.WPF.Shared.ViewModel;
using Newtonsoft.Json.Linq;
using PaymentServers;
using Xunit;

namespace Evvevo.POS.Tests.Payments
{
    /// <summary>
    /// Integrated payment tender (Payments.IntegratedPayment.Model): the payment screen's terminal dialog
    /// (IntegratedPaymentQRViewModel, whose windows are WPF) starts the transaction on the
    /// integrated payments server (the stand-in, IntegratedPaymentsUrl) for the configured
    /// terminal and reads its status; the tender then completes.
    /// </summary>
    [Collection("ConfigFileResolver")]
    public class IntegratedPaymentTests : IAsyncLifetime
    {
        private readonly string registerName = AppSettings.WebReporter.RegisterName;
        private readonly IEnumerable<ExtensionViewModel> tenders = PaymentHelper.PaymentAvailableTypes;
        private PaymentServersStandIn server;
        private Till till;

        public async Task InitializeAsync()
        {
            server = await PaymentServersStandIn.StartAsync("http://127.0.0.1:0");
            server.Terminals.Add(new Terminal("T1", "pinelabs"));
            till = await Till.OpenAsync();
            ConfigFileResolver.ConfigInfo.IntegratedPaymentsUrl = server.Url + "/";
            ConfigFileResolver.ConfigInfo.PaymentTerminal = "T1";
            AppSettings.WebReporter.RegisterName = "Counter 1";
            PaymentHelper.PaymentAvailableTypes = new List<ExtensionViewModel>();
        }

        public async Task DisposeAsync()
        {
            AppSettings.WebReporter.RegisterName = registerName;
            PaymentHelper.PaymentAvailableTypes = tenders;
            AppSettings.WebReporter.SalePostErrorCode = null;
            ConfigFileResolver.ConfigInfo = null;
            till.Dispose();
            await server.DisposeAsync();
        }

        private (IntegratedPayment, IntegratedPaymentQRViewModel) Open(double amount)
        {
            var payment = new IntegratedPayment(new PaymentWrapper
            {
                Amount = amount, PaidAmount = amount,
                Payment = new PaymentType { PaymentProvider = "pinelabs", ProcessingType = "integrated_gateway_terminal", PaymentApiKey = "api-key", AddonServiceUserId = "9" }
            }, Guid.NewGuid().ToString("N"), "Integrated Payment");
            var cart = new CartSegment(Guid.NewGuid()) { CartType = CartType.Invoice, TotalAmount = amount };
            var screen = PaymentCounter.Screen(till, cart, new List<Product>(), new TaskCompletionSource<Sale>()).PaymentLibViewModel;
            screen.PaymentBase = payment;
            return (payment, new IntegratedPaymentQRViewModel(screen));
        }

        /// <summary>
        /// Starts the terminal transaction as the dialog does; gives its id.
        /// </summary>
        private static async Task<string> StartAsync(IntegratedPaymentQRViewModel dialog)
        {
            var started = await dialog.InitiateTerminalTransaction();
            dialog.Content.TransactionId = started.Result.IntegratedPaymentTerminal?.TransactionId;
            return dialog.Content.TransactionId;
        }

        /// <summary>
        /// With the tenders the client ships, the page offers the terminal of add-on 933 as an
        /// integrated payment. After 100 in cash on a bill of 163 the cashier chooses it and
        /// presses Initiate Payment (TenderCommand): the terminal dialog starts the transaction of
        /// the 63 still owed on the payment server for the configured terminal, the customer pays,
        /// and Pay saves the sale with both tenders. The dialog's windows are WPF, so the page runs
        /// on Windows' own WPF, in tests/Evvevo.POS.Tests.WindowsScreens under Wine, against the
        /// payment servers' stand-in run here; the program pays at the terminal as the customer.
        /// </summary>
        [Fact]
        public async Task TerminalOfferedByThePage_TakesWhatIsStillOwedAndCompletesTheSale()
        {
            string output = WindowsExport.RunProgram("Evvevo.POS.Tests.WindowsScreens", "IntegratedPayment", server.Url, WindowsExport.WindowsPath(ClientStartTests.Extensions("Payments")));

            var report = JObject.Parse(output.Split('\n').Single(i => i.StartsWith("REPORT ")).Substring("REPORT ".Length));
            var terminal = Assert.Single(report["windows"].Where(i => (string)i["content"] == "IntegratedPaymentQRView"));
            Assert.Equal("Pine Labs Terminal", (string)terminal["IntegratedPaymentHeaderMessage"]);
            Assert.Equal("$63.00", (string)terminal["CurrentSaleAmount"]);
            Assert.False(server.Complete((string)report["transaction"], "Success"));
            Assert.Equal(new[] { ("CASH", 100d), ("WALLET", 63d) }, report["saved"].Select(i => ((string)i["Type"], (double)i["Amount"])));
        }

        [Fact]
        public async Task DeclinedCancelledOrUnknownTerminal_AreReported()
        {
            var (payment, dialog) = Open(250);

            var declinedId = await StartAsync(dialog);
            server.Complete(declinedId, "Failure");
            var declined = await dialog.ProcessIntegratedPayment();
            var paymentType = (PaymentType)payment.PaymentWrapper.Payment;
            var waitingId = await StartAsync(dialog);
            var cancelled = await PaymentProcessor.CancelTransaction(waitingId, paymentType);
            var cancelledAgain = await PaymentProcessor.CancelTransaction(waitingId, paymentType);
            ConfigFileResolver.ConfigInfo.PaymentTerminal = "T9";
            var unknownTerminal = await dialog.InitiateTerminalTransaction();

            Assert.False(declined.Result);
            Assert.Equal(("Declined by the customer.", "/Images/terminalError.png"), (dialog.IntegratedPaymentErrorMessage, dialog.TerminalGifImage));
            Assert.Equal("Success", cancelled.Result.CancelledTransaction.Status);
            Assert.Equal("NOT_CANCELLABLE", cancelledAgain.Result.TransactionError.Code);
            Assert.True(unknownTerminal.HasError);
            Assert.Null(unknownTerminal.Result.IntegratedPaymentTerminal);
        }
    }
}
