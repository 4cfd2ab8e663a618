using System.Linq;
using System.Threading.Tasks;
using CloudApi;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Evvevo.POS.Tests.Client
{
    /// <summary>
    /// A bill paid through the screens' own elements in the client under Wine (WindowsClient, the
    /// actions in tests/Evvevo.POS.Tests.WindowsClient/Payment.cs), issue 26: the session opened by
    /// the sales screen's Open session button (1000.00), the totals beside the bill, the pay
    /// element, the tender's own field and tender key, the complete key, and the saved-bill page.
    /// </summary>
    [Collection("WindowsClient")]
    public class PaymentScreenTests
    {
        private const string Rice = "8902000000010", Oil = "8902000000027", Salt = "8902000000034", Cashew = "8902000000041";

        private static readonly string[] Till = { "config:RNDVA=50", "signedIn:", "stock:", "payTenders:", "session:1000" };

        [Fact]
        public async Task CashBillIsPaidFromThePayElementAndPosted()
        {
            await using var cloud = await CloudApiStandIn.StartAsync("http://127.0.0.1:0");

            // Rice 425.00, oil 389.50 and salt 22.00 typed in (836.50); cash 0 and none refused,
            // 1000 tendered, completed, and the next bill begun from the saved-bill page.
            JObject report = WindowsClient.Run(cloud, Till.Concat(new[] { "type:" + Rice, "type:" + Oil, "type:" + Salt, "totals:sales", "payElement:", "totals:payment",
                "tender:Cash=0", "tender:Cash=", "tender:Cash=1000", "complete:", "nextBill:" }).ToArray());

            Assert.Empty(report["errors"]);
            Assert.True((bool)report["sessionOpen"]);
            foreach (string screen in new[] { "totals:sales", "totals:payment" })
            {
                Assert.Equal(("₹836.50", "₹80.70"), ((string)report[screen]["UITotalAmount"], (string)report[screen]["UITotalTaxAmount"]));
            }
            Assert.Equal("PaymentView", (string)report["paymentPage"]);
            foreach (string refused in new[] { "tender:Cash=0", "tender:Cash=" })
            {
                Assert.Equal("Payments_Cash", (string)report[refused]["Field"]);
                Assert.Empty(report[refused]["Tendered"] ?? new JArray());
            }
            Assert.Equal("Change to give ₹163.50", (string)report["tender:Cash=1000"]["Balance"]);
            Assert.Equal("SaveSales", (string)report["saved"]);
            var sale = Assert.Single(cloud.Store.Get("sales"));
            Assert.Equal((836.5, 1L), ((double)sale["totalAmount"], (long)sale["invoiceNo"]));
            Assert.Equal(("CASH", 836.5), ((string)sale["payments"][0]["type"], (double)sale["payments"][0]["amount"]));
            Assert.Equal(("SalesView", 0), ((string)report["nextBill"]["Screen"], (int)report["nextBill"]["Lines"]));
        }

        [Fact]
        public async Task CreditSaleWithoutACustomerAsksForOne()
        {
            await using var cloud = await CloudApiStandIn.StartAsync("http://127.0.0.1:0");

            JObject report = WindowsClient.Run(cloud, Till.Concat(new[] { "type:" + Cashew, "payElement:", "tender:Credit Sale=498.50" }).ToArray());

            Assert.Empty(report["errors"]);
            JToken credit = report["tender:Credit Sale=498.50"];
            Assert.True((bool)credit["AddCustomer"]);
            Assert.Empty(credit["Tendered"] ?? new JArray());
            Assert.Empty(cloud.Store.Get("sales"));
        }
    }
}
