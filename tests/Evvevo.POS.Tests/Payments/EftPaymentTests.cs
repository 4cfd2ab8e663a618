using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Payments.EFT.WPF;
using Evvevo.POS.Payments.EFT.WPF.ViewModel;
using PaymentServers;
using Xunit;
using EftPayment = Evvevo.POS.Payments.EFT.Model.EFT;

namespace Evvevo.POS.Tests.Payments
{
    /// <summary>
    /// EFT tender: the configuration view model takes the amount owed, and the EFT model sends INIT
    /// and then the PURCHASE to the eSocket terminal service, here the stand-in on 127.0.0.1:23001
    /// (the port the model's own first connection is fixed to).
    /// </summary>
    [Collection("ConfigFileResolver")]
    public class EftPaymentTests : IDisposable
    {
        private static readonly XNamespace Esp = "http://www.mosaicsoftware.com/Postilion/eSocket.POS/";
        private readonly TillSettings settings = new TillSettings();
        private readonly EftTerminalStandIn terminal = EftTerminalStandIn.Start(new IPEndPoint(IPAddress.Loopback, 23001));
        private readonly string hostName = EftPayment.HostName;
        private readonly int port = EftPayment.Port;

        public EftPaymentTests()
        {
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

        private static (EftPayment Payment, EFTConfigurationViewModel ViewModel) Open(PaymentWrapper wrapper)
        {
            return TillSettings.Tender<EftPayment, EFTConfigurationViewModel>(new EFTWPF(), wrapper, payment => payment.PayableAmount = wrapper.Amount);
        }

        [Fact]
        public async Task EftTender_ChargesTheAmountOwedAtTheTerminal()
        {
            terminal.AvailableFunds = 500;
            var (payment, viewModel) = Open(new PaymentWrapper { Amount = 120.5 });

            // AutoLoadEFT (on for this app type) keeps the amount owed whatever is typed.
            viewModel.UIEnterAmount = "50";
            var result = await payment.OnPerformPaymentCustomization(CancellationToken.None);

            Assert.Equal("120.50", viewModel.UIEnterAmount);
            Assert.True(payment.AreParametersOk());
            Assert.Equal(120.5, payment.PaymentWrapper.PaidAmount);
            Assert.True(result.Result.IsSuccess);
            Assert.Equal(new[] { "Admin", "Transaction" }, terminal.Received.Select(i => i.Elements().Single().Name.LocalName));
            var purchase = terminal.Received.Last().Element(Esp + "Transaction");
            Assert.Equal(("TERM0001", "PURCHASE", "12050"), ((string)purchase.Attribute("TerminalId"), (string)purchase.Attribute("Type"), (string)purchase.Attribute("TransactionAmount")));
            Assert.Equal(379.5m, terminal.AvailableFunds);
        }

        [Fact]
        public async Task ShortFundsRefusedInitOrNoTerminalService_FailThePayment()
        {
            terminal.AvailableFunds = 100;
            var (shortOfFunds, _) = Open(new PaymentWrapper { Amount = 120.5 });
            var declined = (await shortOfFunds.OnPerformPaymentCustomization(CancellationToken.None)).Result;

            terminal.TerminalIds.Clear();
            var (unknownTerminal, _) = Open(new PaymentWrapper { Amount = 20 });
            var refused = (await unknownTerminal.OnPerformPaymentCustomization(CancellationToken.None)).Result;

            var closed = new TcpListener(IPAddress.Loopback, 0);
            closed.Start();
            EftPayment.Port = ((IPEndPoint)closed.LocalEndpoint).Port;
            closed.Stop();
            var (noService, _) = Open(new PaymentWrapper { Amount = 20 });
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
