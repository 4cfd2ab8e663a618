using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using CloudApi;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Payments.CreditSale;
using Evvevo.POS.Platform.Payment.ViewModel;
using Evvevo.POS.Tests.DataAccess;
using Xunit;

namespace Evvevo.POS.Tests.PaymentLibrary
{
    /// <summary>
    /// The credit check of 111 that runs before a credit sale is taken (PaymentLibViewModel.
    /// IsValidCustomerCreditSaleOperations): the customer's outstanding comes from the cloud API, and
    /// a sale past the credit limit is refused when the store restricts credit sales there. On
    /// Linux the refusal dialog can't open, so the check is run directly and the figures of its
    /// CreditSaleExceed view model are read. A bulk order's cart is used: it takes no loading window.
    /// </summary>
    [Collection("ConfigFileResolver")]
    public class CreditSaleLimitTests
    {
        [Fact]
        public async Task CreditSalePastTheCustomersLimitIsRefused()
        {
            await using var cloud = await CloudApiStandIn.StartAsync("http://127.0.0.1:0");
            using var till = await Till.OpenAsync(cloud.Url);
            PaymentCounter.Open(till);
            AppSettings.WebReporter.ConfigurationFactory.RestrictCreditSaleAfterLimitReached = true;
            using (var backOffice = new HttpClient())
            {
                await backOffice.PostAsync(AppSettings.WebReporter.WebReporterAPILink + "creditInfos", new StringContent(@"{""creditInfos"": [{ ""customerCode"": 7, ""outstanding"": 900 }]}"));
            }
            var (lines, cart) = await till.TwoLineBillAsync();
            cart.IsBulkOrder = true;
            cart.Customer = new Evvevo.POS.CoreHelper.DataBase.Models.Customer { Id = 7, Name = "Ravi Traders", IsCreditAllowed = true, CreditLimit = 1000 };
            var vm = PaymentCounter.Screen(till, cart, lines, new TaskCompletionSource<Sale>()).PaymentLibViewModel;
            var creditSale = new CreditSaleExtension().BuildNew(new PaymentWrapper { Amount = cart.TotalAmount, Customer = cart.Customer });

            var check = (Task<CreditSaleValidation>)typeof(PaymentLibViewModel).GetMethod("IsValidCustomerCreditSaleOperations", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(vm, new object[] { creditSale });

            // 900 outstanding + 163 for this sale is 63 past the limit of 1000.
            Assert.Equal(CreditSaleValidation.Exceed, await check);
            var exceed = new CreditSaleExceedViewModel(vm);
            Assert.Equal(DoubleHelper.RoundedStringWithCurrency(63), exceed.ExceededAmount);
            Assert.Equal(DoubleHelper.RoundedStringWithCurrency(1063), exceed.TotalOutstandingReceivables);
        }
    }
}
