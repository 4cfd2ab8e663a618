/*
 * Tests the EFT tender against an eSocket terminal listener on loopback port 23001. The listener
 * records each XML message it receives and holds an available-funds figure and a list of terminal
 * ids. The constructor points EftPayment's static HostName and Port at the listener, and Dispose
 * puts back the values captured when the fields were initialised. Tests run the payment through
 * OnPerformPaymentCustomization. They check the messages sent, an Admin message followed by a
 * Transaction, amounts written in cents, and the funds left. They also check failures for short
 * funds, an unknown terminal and a closed port, and one test drives the whole payment page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using CloudApi;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Payments.EFT.WPF;
using Evvevo.POS.Payments.EFT.WPF.ViewModel;
using Evvevo.POS.Tests.DataAccess;
using Evvevo.POS.Tests.PaymentLibrary;
using PaymentServers;
using SQLiteNetExtensions.Extensions;
using Xunit;
using EftPayment = Evvevo.POS.Payments.EFT.Model.EFT;
using Payment = Evvevo.POS.CoreHelper.DataBase.Models.Payment;

namespace Evvevo.POS.Tests.Payments
{
    /// <summary>
    /// EFT tender: the configuration view model takes the amount owed (the wrapper's PaidAmount, as
    /// the payment page sets it), and the EFT model sends INIT and then the PURCHASE to the eSocket
    /// terminal service, here the stand-in on 127.0.0.1:23001
    /// (the port the model's own first connection is fixed to).
    /// </summary>
    [Collection("ConfigFileResolver")]
    public class EftPaymentTests : IDisposable
    {
        /// <summary>
        /// The eSocket XML namespace; the purchase attributes are read from its Transaction
        /// element.
        /// </summary>
        private static readonly XNamespace Esp = "http://www.mosaicsoftware.com/Postilion/eSocket.POS/";
        /// <summary>
        /// xUnit creates a new instance for each test, so every test gets its own TillSettings and
        /// terminal listener, and Dispose disposes both.
        /// </summary>
        private readonly TillSettings settings = new TillSettings();
        private readonly EftTerminalStandIn terminal = EftTerminalStandIn.Start(new IPEndPoint(IPAddress.Loopback, 23001));
        /// <summary>
        /// These are read before the constructor overwrites the statics, so Dispose can restore
        /// them for tests that run later.
        /// </summary>
        private readonly string hostName = EftPayment.HostName;
        private readonly int port = EftPayment.Port;

        public EftPaymentTests()
        {
            // The port is taken from the listener's EndPoint, so the payment talks to the same
            // socket the listener bound.
            EftPayment.HostName = "127.0.0.1";
            EftPayment.Port = terminal.EndPoint.Port;
        }

        public void Dispose()
        {
            EftPayment.HostName = hostName;
            EftPayment.Port = port;
            terminal.Dispose();
            settings.Dispose();
        }

        /// <summary>
        /// PayableAmount is copied from wrapper.Amount; each test supplies PaidAmount itself in the
        /// wrapper.
        /// </summary>
        private static (EftPayment Payment, EFTConfigurationViewModel ViewModel) Open(PaymentWrapper wrapper)
        {
            return TillSettings.Tender<EftPayment, EFTConfigurationViewModel>(new EFTWPF(), wrapper, payment => payment.PayableAmount = wrapper.Amount);
        }

        /// <summary>
        /// On the payment page, with the tenders the client ships: 100 in cash on a bill of 163,
        /// then EFT, whose terminal is charged the 63 still owed (not the whole bill, which the
        /// card's funds of 100 would not cover), and the sale is saved with both tenders.
        /// </summary>
        [Fact]
        public async Task EftAfterACashPartPayment_ChargesTheTerminalWhatIsStillOwed()
        {
            // Port 0 lets the system pick a free port; cloud.Url carries the real address into
            // Till.OpenAsync.
            await using var cloud = await CloudApiStandIn.StartAsync("http://127.0.0.1:0");
            using var till = await Till.OpenAsync(cloud.Url);
            // Cash allows an excess amount; both tenders are offered to this product through
            // PaymentCounter.OfferedToThisProduct.
            till.Connection.InsertOrReplaceWithChildren(new Payment { Id = 1, Name = "Cash", Type = "CASH", Status = "Active", AllowExcess = true, SupportedAddons = PaymentCounter.OfferedToThisProduct() }, true);
            till.Connection.InsertOrReplaceWithChildren(new Payment { Id = 3, Name = "EFT", Type = "EFT", Status = "Active", SupportedAddons = PaymentCounter.OfferedToThisProduct() }, true);
            till.Connection.Insert(new PaymentGroup { Id = 1, Name = "CASH", Status = "ACTIVE", InvoicePrefix = "CA" });
            till.Connection.Insert(new PaymentGroup { Id = 3, Name = "EFT", Status = "ACTIVE", InvoicePrefix = "EF" });
            using var tenders = await PaymentCounter.ShippedTendersAsync(till, Client.ClientStartTests.Extensions("Payments"));
            // With 100 in funds, charging the whole bill of 163 would fail. Charging the 63 left
            // after cash leaves 37, as asserted below.
            terminal.AvailableFunds = 100;
            var (lines, cart) = await till.TwoLineBillAsync();
            cart.IsSynchronousMode = true;
            // The screen completes this when it saves the Sale. The wait below has a 30-second
            // limit, so a save that never happens fails the test instead of hanging it.
            var saved = new TaskCompletionSource<Sale>();
            var page = PaymentCounter.Screen(till, cart, lines, saved).PaymentLibViewModel;
            page.IsPaymentPage = true;

            // Cash gets 100 typed; EFT gets no typed amount and is charged what is left.
            PaymentCounter.Tender(page, ("Cash", "100"), ("EFT", null));
            page.PaymentCompleteCommand.Execute(false);
            var sale = await saved.Task.WaitAsync(TimeSpan.FromSeconds(30));

            var purchase = terminal.Received.Last().Element(Esp + "Transaction");
            Assert.Equal("6300", (string)purchase.Attribute("TransactionAmount"));
            Assert.Equal(37m, terminal.AvailableFunds);
            Assert.Equal(new[] { ("CASH", 100d), ("EFT", 63d) }, sale.Payments.Select(i => (i.Type, i.Amount)));
        }

        [Fact]
        public async Task EftTender_ChargesTheAmountOwedAtTheTerminal()
        {
            terminal.AvailableFunds = 500;
            // PaidAmount of 120.5 stands for the amount the payment page sets. The 50 typed next
            // is put back to "120.50".
            var (payment, viewModel) = Open(new PaymentWrapper { Amount = 120.5, PaidAmount = 120.5 });

            // AutoLoadEFT (on for this app type) keeps the amount owed whatever is typed.
            viewModel.UIEnterAmount = "50";
            var result = await payment.OnPerformPaymentCustomization(CancellationToken.None);

            Assert.Equal("120.50", viewModel.UIEnterAmount);
            Assert.True(payment.AreParametersOk());
            Assert.Equal(120.5, payment.PaymentWrapper.PaidAmount);
            Assert.True(result.Result.IsSuccess);
            // Exactly two messages are sent, in order: Admin, then Transaction.
            Assert.Equal(new[] { "Admin", "Transaction" }, terminal.Received.Select(i => i.Elements().Single().Name.LocalName));
            var purchase = terminal.Received.Last().Element(Esp + "Transaction");
            // The amount goes in cents: 120.50 becomes "12050". Funds fall from 500 to 379.5.
            Assert.Equal(("TERM0001", "PURCHASE", "12050"), ((string)purchase.Attribute("TerminalId"), (string)purchase.Attribute("Type"), (string)purchase.Attribute("TransactionAmount")));
            Assert.Equal(379.5m, terminal.AvailableFunds);
        }

        [Fact]
        public void AutoLoadedAmount_LeavesNoBalanceToPay()
        {
            // A bill of 120.5 with 20.5 already paid and PaidAmount 100 leaves a balance of 0.
            var (payment, _) = Open(new PaymentWrapper { Amount = 120.5, AlreadyPaid = 20.5, PaidAmount = 100 });

            Assert.Equal((100d, 0d), (payment.PaymentWrapper.PaidAmount, payment.PaymentWrapper.Balance));
        }

        [Fact]
        public async Task ShortFundsRefusedInitOrNoTerminalService_FailThePayment()
        {
            // 100 in funds is less than 120.5, so the purchase is declined with "Not sufficient
            // funds" and the funds stay at 100.
            terminal.AvailableFunds = 100;
            var (shortOfFunds, _) = Open(new PaymentWrapper { Amount = 120.5, PaidAmount = 120.5 });
            var declined = (await shortOfFunds.OnPerformPaymentCustomization(CancellationToken.None)).Result;

            // With no terminal ids known, the Admin message is refused and no Transaction follows
            // it.
            terminal.TerminalIds.Clear();
            var (unknownTerminal, _) = Open(new PaymentWrapper { Amount = 20, PaidAmount = 20 });
            var refused = (await unknownTerminal.OnPerformPaymentCustomization(CancellationToken.None)).Result;

            // A listener is bound to a free port and stopped at once, so nothing listens there.
            // The third payment cannot connect and sends nothing. That keeps the total at 3
            // messages: Admin and Transaction for the decline, and Admin alone for the unknown
            // terminal.
            var closed = new TcpListener(IPAddress.Loopback, 0);
            closed.Start();
            EftPayment.Port = ((IPEndPoint)closed.LocalEndpoint).Port;
            closed.Stop();
            var (noService, _) = Open(new PaymentWrapper { Amount = 20, PaidAmount = 20 });
            var unreachable = (await noService.OnPerformPaymentCustomization(CancellationToken.None)).Result;

            Assert.Equal((false, "Not sufficient funds"), (declined.IsSuccess, declined.ErrorMessage));
            Assert.Equal(100m, terminal.AvailableFunds);
            Assert.False(refused.IsSuccess);
            Assert.Equal("Admin", terminal.Received.Last().Elements().Single().Name.LocalName);
            Assert.False(unreachable.IsSuccess);
            Assert.Equal(3, terminal.Received.Count);
        }
    }
}
