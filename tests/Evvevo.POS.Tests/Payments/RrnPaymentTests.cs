using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using CloudApi;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.Payments.RRN.Model;
using Evvevo.POS.Payments.RRN.WPF;
using Evvevo.POS.Payments.RRN.WPF.ViewModel;
using Xunit;

namespace Evvevo.POS.Tests.Payments
{
    using Customer = Evvevo.POS.CoreHelper.DataBase.Models.Customer;

    /// <summary>
    /// RRN tender outside sales and fast sales: the complete-configuration view model looks the
    /// return or credit note up on the cloud API (rrnCnDetails, the stand-in) with the query that
    /// LoadRRN builds (LoadRRN itself opens a loading window), and caps what is redeemed.
    /// </summary>
    [Collection("ConfigFileResolver")]
    public class RrnPaymentTests : IAsyncLifetime
    {
        private readonly (string, string, long, string, string) saved = (AppSettings.WebReporter.WebReporterLink, AppSettings.WebReporter.WebReporterAPILink,
            AppSettings.WebReporter.CompanyId, AppSettings.WebReporter.AthuenticationKey, AppSettings.WebReporter.CustomerId);
        private TillSettings settings;
        private CloudApiStandIn cloud;

        public async Task InitializeAsync()
        {
            // This TillSettings lives for the whole test. Its factory, including
            // AdditionalValidationForRRN turned on by the refusal test, is dropped when it is
            // disposed.
            settings = new TillSettings();
            // Port 0 lets the system pick a free port, and cloud.Url then carries the port it
            // picked.
            cloud = await CloudApiStandIn.StartAsync("http://127.0.0.1:0");
            AppSettings.WebReporter.WebReporterLink = cloud.Url + "/WebReporter";
            AppSettings.WebReporter.WebReporterAPILink = cloud.Url + "/api/retail/v1/";
            AppSettings.WebReporter.CompanyId = 1;
            AppSettings.WebReporter.AthuenticationKey = "auth-key";
            AppSettings.WebReporter.CustomerId = "customer-1";
            // RRN-8 is fully redeemed; CN-9 was issued to customer 42.
            cloud.Store.Put("rrnCnDetails", new[]
            {
                Note("RRN-7", "RRN", 0, 50), Note("RRN-8", "RRN", 0, 0), Note("CN-9", "CN", 42, 30)
            });
        }

        public async Task DisposeAsync()
        {
            (AppSettings.WebReporter.WebReporterLink, AppSettings.WebReporter.WebReporterAPILink, AppSettings.WebReporter.CompanyId,
                AppSettings.WebReporter.AthuenticationKey, AppSettings.WebReporter.CustomerId) = saved;
            await cloud.DisposeAsync();
            settings.Dispose();
        }

        /// <summary>
        /// Every note has amount 80 and company 1. The value passed as redeemable is stored as
        /// redeemedAmount, the field the lookup query filters on with redeemedAmount&gt;&gt;0.
        /// </summary>
        private static JsonObject Note(string number, string type, long customerCode, double redeemable)
        {
            return new JsonObject { ["rrnCnNo"] = number, ["type"] = type, ["customerCode"] = customerCode, ["amount"] = 80, ["redeemedAmount"] = redeemable, ["companyId"] = 1 };
        }

        private static (RRNPayment Payment, RRNPaymentCompleteConfigurationViewModel ViewModel) Open(PaymentWrapper wrapper)
        {
            // Tender runs this action before GetEditViewModel, so the editor is created for a
            // tender whose cart type is already SalesOrder.
            return TillSettings.Tender<RRNPayment, RRNPaymentCompleteConfigurationViewModel>(new RRNPaymentWPF(), wrapper, payment => payment.CartType = CartType.SalesOrder);
        }

        private static Task Look(RRNPaymentCompleteConfigurationViewModel viewModel, string number, Customer customer = null)
        {
            // For RRN-7 the query is ?q=redeemedAmount>>0,rrnCnNo==RRN-7,companyId==1. The
            // customer, null unless given, is the one the tests expect a note's customerCode to be
            // checked against.
            return viewModel.AssignRrnCnDetails("?q=redeemedAmount>>0,rrnCnNo==" + number + ",companyId==1", CancellationToken.None, false, customer);
        }

        [Fact]
        public async Task RrnTender_RedeemsANoteFromTheServerUpToWhatItStillHolds()
        {
            var (payment, viewModel) = Open(new PaymentWrapper { Amount = 100 });

            await Look(viewModel, "RRN-7");
            // No row has been adjusted yet, so the tender is refused at this point.
            var beforeAmount = payment.AreParametersOk();
            // The cashier types 80 into the note's row; the note still holds 50.
            viewModel.SelectedRrnCnDetail.AdjustedAmount = 80;
            // Update applies the edited row. The 80 typed is capped to the 50 that RRN-7 still
            // holds, so 50 is paid and 50 of the 100 is left as the balance.
            viewModel.Update();
            var result = await payment.OnPerformPaymentCustomization(CancellationToken.None);

            Assert.False(beforeAmount);
            Assert.True(payment.AreParametersOk());
            Assert.Equal((50d, 50d), (payment.PaymentWrapper.PaidAmount, payment.PaymentWrapper.Balance));
            Assert.Equal("RRN-7", Assert.Single((List<RrnCnDetails>)payment.PaymentWrapper.RrnCnDetails).RrnCnNo);
            Assert.True(result.Result.IsSuccess);
        }

        [Fact]
        public async Task SpentNoteAnotherCustomersNoteAndNoServer_AreRefused()
        {
            var (_, viewModel) = Open(new PaymentWrapper { Amount = 100 });

            // Record.ExceptionAsync captures each refusal instead of failing the test. All four
            // cases therefore run in order, and their messages are checked together at the end.
            var spent = await Record.ExceptionAsync(() => Look(viewModel, "RRN-8"));
            var otherCustomer = await Record.ExceptionAsync(() => Look(viewModel, "CN-9", new Customer { Id = 7 }));
            // This is set only after the first two lookups, so those run without it. With it on,
            // CN-9, which carries customer code 42, is refused when no customer is given.
            AppSettings.WebReporter.ConfigurationFactory.AdditionalValidationForRRN = true;
            var withoutCustomer = await Record.ExceptionAsync(() => Look(viewModel, "CN-9"));
            // A listener started on port 0 and stopped at once leaves a loopback port with nothing
            // listening on it, so the lookup cannot connect.
            var closed = new TcpListener(IPAddress.Loopback, 0);
            closed.Start();
            AppSettings.WebReporter.WebReporterLink = "http://127.0.0.1:" + ((IPEndPoint)closed.LocalEndpoint).Port + "/WebReporter";
            closed.Stop();
            var offline = await Record.ExceptionAsync(() => Look(viewModel, "RRN-7"));

            Assert.Equal("Entered RRN/CN number not available in server", spent.Message);
            Assert.Equal("Entered RRN/CN number not matched with the customer added to cart", otherCustomer.Message);
            Assert.StartsWith("RRN created with customer cannot be redeemed without customer", withoutCustomer.Message);
            Assert.StartsWith("Unable to fetch the RRN details from the server", offline.Message);
            // None of the refused lookups leaves details on the editor.
            Assert.Null(viewModel.RrnCnDetails);
        }
    }
}
