/*
 * Builds an insurance claim from an insurer read over HTTP, posts it to the integration server
 * URL, and opens the claim tender's editor with the answer. InitializeAsync starts two local
 * servers, points the static API link and integration server URL at them, and seeds insurer code
 * 5. Both tests go through ClaimAsync, which returns the built request, the tender and its view
 * model. DisposeAsync restores the API link and then stops the servers.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using CloudApi;
using Evvevo.POS.BusinessEngine.DataAccess;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DomainHelper.BusinessEngine.DataAccess;
using Evvevo.POS.Payments.InsuranceClaim.Model;
using Evvevo.POS.Payments.InsuranceClaim.WPF;
using Evvevo.POS.Payments.InsuranceClaim.WPF.ViewModel;
using PaymentServers;
using Xunit;

namespace Evvevo.POS.Tests.Payments
{
    using Customer = Evvevo.POS.CoreHelper.DataBase.Models.Customer;

    /// <summary>
    /// Insurance claim tender: as the payment screen does (its claim dialog is WPF), the insurer is
    /// read from the cloud API, the claim is built and posted to the integration server (both
    /// stand-ins), and the answer opens the tender's configuration view model.
    /// </summary>
    [Collection("ConfigFileResolver")]
    public class InsuranceClaimPaymentTests : IAsyncLifetime
    {
        /// <summary>
        /// Captured when the class is constructed, before InitializeAsync overwrites it, so
        /// DisposeAsync can put it back.
        /// </summary>
        private readonly string apiLink = AppSettings.WebReporter.WebReporterAPILink;
        private TillSettings settings;
        private CloudApiStandIn cloud;
        private PaymentServersStandIn server;

        public async Task InitializeAsync()
        {
            // Must come first: the TillSettings constructor replaces
            // ConfigFileResolver.ConfigInfo, so URLs set before it would be lost.
            settings = new TillSettings();
            // Port 0 lets the system pick a free port; the server's Url then carries the address
            // the settings below point at.
            cloud = await CloudApiStandIn.StartAsync("http://127.0.0.1:0");
            server = await PaymentServersStandIn.StartAsync("http://127.0.0.1:0");
            AppSettings.WebReporter.WebReporterAPILink = cloud.Url + "/api/retail/v1/";
            ConfigFileResolver.ConfigInfo.IntegrationServerUrl = server.Url;
            ConfigFileResolver.ConfigInfo.APIRequestTimeOut = 1;
            // insCode 5 is the code ClaimAsync asks for. insCompanyMedicalId "MH" and bhnNumber
            // "BHF-77" come back as the request's SkewCode and ProviderBHFNumber.
            cloud.Store.Put("insurance", new[] { new JsonObject { ["insCode"] = 5, ["insCompanyName"] = "Medihelp", ["bhnNumber"] = "BHF-77", ["insCompanyMedicalId"] = "MH" } });
        }

        public async Task DisposeAsync()
        {
            AppSettings.WebReporter.WebReporterAPILink = apiLink;
            await server.DisposeAsync();
            await cloud.DisposeAsync();
            // TillSettings.Dispose restores the app statics and sets ConfigInfo to null, dropping
            // the URLs set for this test.
            settings.Dispose();
        }

        /// <summary>
        /// Claims the two lines for the customer and opens the tender with the answer.
        /// </summary>
        private static async Task<(InsuranceClaimRequest, InsuranceClaimPayment, InsuranceClaimPaymentConfigurationViewModel)> ClaimAsync(Customer customer)
        {
            var doctor = new Doctor { Name = "Dr Naidoo", PracticeNumber = "P-1", PrescriberBhfNumber = "BHF-9" };
            // The two lines are 59 + 45 = 104, which is the wrapper Amount below and the "104.00"
            // the first test expects as claimed and payable.
            var lines = new ObservableCollection<Product>
            {
                new Product { Id = 101, Name = "Amoxicillin", Price = 59, Quantity = 1, DiseaseId = "J06.9" },
                new Product { Id = 102, Name = "Paracetamol", Price = 45, Quantity = 1, DiseaseId = "J06.9" }
            };
            var cart = new CartSegment(System.Guid.NewGuid()) { VerticalObjects = new Dictionary<string, dynamic> { ["Prescription"] = new Prescription { UserPrescriptionid = "RX-3" } } };
            // Single throws unless the seeded insurer list yields exactly one entry for code 5.
            var insurer = (await new InsuranceClaimAccess().GetInsurance(5, CancellationToken.None)).Result.Single();
            // The 12 ends up as the claim header's SequenceNumber, "12" in the first test.
            var request = (await new InsuranceClaimBuilderAccess().GetInsuranceClaimBuilderAsync(lines, doctor, cart, customer, insurer, 12, CancellationToken.None)).Result;
            var answer = await new InsuranceClaimAccess().POSTInsuranceClaimAsync(request, null, CancellationToken.None);
            // The failure message carries the exception and its inner exception, so a failed post
            // shows why.
            Assert.False(answer.HasError, answer.InternalException?.Message + answer.InternalException?.InnerException);

            // The server's answer goes in as InsuranceResponse, and the view model is built from
            // it.
            var (payment, viewModel) = TillSettings.Tender<InsuranceClaimPayment, InsuranceClaimPaymentConfigurationViewModel>(new InsuranceClaimPaymentWPF(), new PaymentWrapper
            {
                Amount = 104, Customer = customer, Doctor = doctor, Product = lines, PrescriptionNumber = "RX-3", InsuranceResponse = answer.Result
            });
            return (request, payment, viewModel);
        }

        [Fact]
        public async Task ClaimPaidByTheScheme_IsTenderedForTheAmountItPays()
        {
            // MediClaimId becomes the claim's MemberNumber and Mobile becomes the view model's
            // CustomerDetail1.
            var customer = new Customer { Id = 7, Name = "Thandi", LastName = "Mokoena", Title = "Mrs", Mobile = "0821234567", BirthDate = "1980-04-01", MediClaimId = "MH-4411" };

            var (request, payment, viewModel) = await ClaimAsync(customer);
            var result = await payment.OnPerformPaymentCustomization(CancellationToken.None);

            Assert.Equal(("MH", "BHF-77", "MH-4411", "12"), (request.SkewCode, request.ClaimHeader.ProviderBHFNumber, request.ClaimHeader.MemberNumber, request.ClaimHeader.SequenceNumber));
            Assert.Equal(("Thandi", "Mokoena"), (request.ClaimHeader.PatientFirstName, request.ClaimHeader.PatientSurname));
            Assert.Equal(("104.00", "104.00"), (viewModel.TotalAmountClaimed, viewModel.TotalAmountToBePaid));
            Assert.Equal(104, payment.PaymentWrapper.Amount);
            // The ICD code is the lines' DiseaseId. "Collapsed" means no reject message is shown
            // for an accepted claim.
            Assert.Equal(("J06.9", "0821234567", "Collapsed"), (viewModel.ICDCode, viewModel.CustomerDetail1, TillSettings.Visibility(viewModel, "RejectResponseVisibility")));
            Assert.True(payment.AreParametersOk());
            Assert.True(result.Result.IsSuccess);
        }

        [Fact]
        public async Task ClaimWithoutMemberNumber_IsShownRejected_AndNoServerGivesAnError()
        {
            // With no MediClaimId the answer is a rejection, which the view model shows.
            var (_, _, viewModel) = await ClaimAsync(new Customer { Id = 8, Name = "Sipho", BirthDate = "1975-09-12" });
            // Start and then dispose a server, keeping its URL, so the next post goes to an
            // address with nothing listening.
            var gone = await PaymentServersStandIn.StartAsync("http://127.0.0.1:0");
            ConfigFileResolver.ConfigInfo.IntegrationServerUrl = gone.Url;
            await gone.DisposeAsync();
            // The failed post is reported through HasError with a null Result, not thrown.
            var offline = await new InsuranceClaimAccess().POSTInsuranceClaimAsync(new InsuranceClaimRequest(), null, CancellationToken.None);

            Assert.Equal("Visible", TillSettings.Visibility(viewModel, "RejectResponseVisibility"));
            // The shown text is the resource message, " : ", then the server's reason.
            Assert.Equal(Resources.InsuranceClaimRejected + " : Member number missing", viewModel.RejectResponse);
            Assert.True(offline.HasError);
            Assert.Null(offline.Result);
        }
    }
}
