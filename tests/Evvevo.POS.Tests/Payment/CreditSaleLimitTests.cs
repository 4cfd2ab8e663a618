using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using CloudApi;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.Tests.Client;
using Evvevo.POS.Tests.Plugins;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Evvevo.POS.Tests.PaymentLibrary
{
    /// <summary>
    /// The credit check of Platform.Payment that the payment page runs when Credit Sale is tendered
    /// (PaymentLibViewModel.TenderClickEventResult): the customer's outstanding comes from the
    /// cloud API, and a sale past the credit limit is refused, with the credit limit dialog, when
    /// the store restricts credit sales there. The check opens a loading window and the dialog, so
    /// the page runs on Windows' own WPF, in tests/Evvevo.POS.Tests.WindowsScreens under Wine,
    /// against the cloud stand-in run here; that program notes the windows shown and closes the
    /// dialog as the cashier does.
    /// </summary>
    [Collection("ConfigFileResolver")]
    public class CreditSaleLimitTests
    {
        [Fact]
        public async Task CreditSalePastTheCustomersLimitIsRefused()
        {
            await using var cloud = await CloudApiStandIn.StartAsync("http://127.0.0.1:0");
            using (var backOffice = new HttpClient())
            {
                await backOffice.PostAsync(cloud.Url + "/api/retail/v1/creditInfos", new StringContent(@"{""creditInfos"": [{ ""customerCode"": 7, ""outstanding"": 900 }]}"));
            }

            string output = WindowsExport.RunProgram("Evvevo.POS.Tests.WindowsScreens", "CreditSale", cloud.Url, WindowsExport.WindowsPath(ClientStartTests.Extensions("Payments")));

            var report = JObject.Parse(output.Split('\n').Single(i => i.StartsWith("REPORT ")).Substring("REPORT ".Length));
            // The program's figures, in its settings' currency (TillSettings).
            ConfigFileResolver.ConfigInfo = new ConfigFileClass { Currency = "$" };
            try
            {
                // 900 owed + 163 for this sale is 63 past the limit of 1000.
                var dialog = Assert.Single(report["windows"].Where(i => (string)i["content"] == "CreditSaleExceedErrorView"));
                Assert.Equal(Resources.Credit_Limit_Error_Header, (string)dialog["title"]);
                Assert.Equal(DoubleHelper.RoundedStringWithCurrency(63), (string)dialog["ExceededAmount"]);
                Assert.Equal(DoubleHelper.RoundedStringWithCurrency(1063), (string)dialog["TotalOutstandingReceivables"]);
            }
            finally
            {
                ConfigFileResolver.ConfigInfo = null;
            }
            Assert.Empty(report["tendered"]);
            Assert.Equal(JTokenType.Null, report["saved"].Type);
        }
    }
}
