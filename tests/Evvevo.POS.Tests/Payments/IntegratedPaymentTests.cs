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
using Evvevo.POS.Payments.IntegratedPayment.WPF.ViewModel;
using Evvevo.POS.Platform.Payment.Helpers;
using Evvevo.POS.Platform.Payment.ViewModel;
using Evvevo.POS.Tests.DataAccess;
using Evvevo.POS.Tests.PaymentLibrary;
using Evvevo.POS.WPF.Shared.ViewModel;
using PaymentServers;
using SQLiteNetExtensions.Extensions;
using Xunit;
using Payment = Evvevo.POS.CoreHelper.DataBase.Models.Payment;

namespace Evvevo.POS.Tests.Payments
{
    /// <summary>
    /// Integrated payment tender (078): the payment screen's terminal dialog
    /// (111 IntegratedPaymentQRViewModel, whose windows are WPF) starts the transaction on the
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
        /// integrated payment. After 100 in cash on a bill of 163 the cashier chooses it: its entry
        /// holds the 63 still owed, Initiate Payment starts that transaction on the payment
        /// server for the configured terminal, the customer pays, and the sale is saved with both
        /// tenders. Initiate Payment (TenderCommand) opens the terminal dialog's windows, which
        /// can't open here, so what it runs behind them is run in its order: the dialog starts the
        /// transaction, waits for its status and hands the result to the page.
        /// </summary>
        [Fact]
        public async Task TerminalOfferedByThePage_TakesWhatIsStillOwedAndCompletesTheSale()
        {
            till.Connection.InsertOrReplaceWithChildren(new Payment { Id = 1, Name = "Cash", Type = "CASH", Status = "Active", AllowExcess = true, SupportedAddons = PaymentCounter.OfferedToThisProduct() }, true);
            till.Connection.InsertOrReplaceWithChildren(new Payment { Id = 7, Name = "Pine Labs Terminal", Type = "WALLET", Status = "Active", AddonPk = 933, SupportedAddons = PaymentCounter.OfferedToThisProduct() }, true);
            till.Connection.Insert(new PaymentGroup { Id = 1, Name = "CASH", Status = "ACTIVE", InvoicePrefix = "CA" });
            till.Connection.Insert(new PaymentGroup { Id = 6, Name = "WALLET", Status = "ACTIVE", InvoicePrefix = "WA" });
            till.Connection.Insert(new AddonSaasConfig { Id = 933, PaymentProvider = "pinelabs", PaymentType = "integrated_gateway_terminal", ApiKey = "api-key", ServiceUserId = 9 });
            using var tenders = await PaymentCounter.ShippedTendersAsync(till, Client.ClientStartTests.Extensions("Payments"));
            var (lines, cart) = await till.TwoLineBillAsync();
            cart.IsSynchronousMode = true;
            var saved = new TaskCompletionSource<Sale>();
            var page = PaymentCounter.Screen(till, cart, lines, saved).PaymentLibViewModel;
            page.IsPaymentPage = true;

            PaymentCounter.Tender(page, ("Cash", "100"));
            page.SelectedTenderPayment = PaymentHelper.PaymentAvailableTypes.Single(i => i.CustomTypeName == "Pine Labs Terminal");
            var entry = Assert.IsType<IntegratedPaymentConfigurationViewModel>(page.PaymentEdit.Content);
            var dialog = page.IntegratedPaymentQRViewModel;
            var transactionId = await StartAsync(dialog);
            server.Complete(transactionId, "Success");
            page.TenderClickEventResult(await dialog.ProcessIntegratedPayment());
            await Poll.Until(() => page.SplitPayments?.Count() == 2);
            page.PaymentCompleteCommand.Execute(false);
            var sale = await saved.Task.WaitAsync(TimeSpan.FromSeconds(30));

            Assert.Equal("63.00", entry.UIEnterAmount);
            Assert.Equal(PaymentCatagory.IntegratedPayment, page.PaymentBase.Catagory);
            Assert.Equal(new[] { ("CASH", 100d), ("WALLET", 63d) }, sale.Payments.Select(i => (i.Type, i.Amount)));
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
