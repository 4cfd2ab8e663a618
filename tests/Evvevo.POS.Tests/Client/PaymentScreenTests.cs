using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CloudApi;
using Evvevo.POS.Tests.Plugins;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Evvevo.POS.Tests.Client
{
    /// <summary>
    /// A bill paid through the screens' own elements in the client under Wine (WindowsClient, the
    /// actions in tests/Evvevo.POS.Tests.WindowsClient/Payment.cs): the session opened by
    /// the sales screen's Open session button (1000.00), the totals beside the bill, the pay
    /// element, the tender's own field and tender key, the complete key, and the saved-bill page and
    /// its PDF export.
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
        public async Task SplitBillOfCardAndCashIsPostedAndItsPdfDownloaded_ThenCreditSaleOnTheNextBillAsksForACustomer()
        {
            await using var cloud = await CloudApiStandIn.StartAsync("http://127.0.0.1:0");
            DirectoryInfo folder = Directory.CreateTempSubdirectory("evvevo-pdf-");

            // Cashew 498.50: card 300 and cash 200 typed in their fields (1.50 change), the bill
            // downloaded as PDF from the saved-bill page with the sales print profile chosen; on
            // the next bill, credit sale without a customer.
            JObject report = WindowsClient.Run(cloud, Till.Concat(new[] { "printProfile:" + WindowsExport.WindowsPath(folder.FullName), "type:" + Cashew, "payElement:", "tender:Card=300", "tender:Cash=200", "complete:", "download:",
                "nextBill:", "type:" + Cashew, "payElement:", "tender:Credit Sale=498.50" }).ToArray());

            Assert.Empty(report["errors"]);
            Assert.Equal("Change to give ₹1.50", (string)report["tender:Cash=200"]["Balance"]);
            var sale = Assert.Single(cloud.Store.Get("sales"));
            Assert.Equal((498.5, "CREDIT CARD", 300.0, "CASH", 198.5), ((double)sale["totalAmount"], (string)sale["payments"][0]["type"], (double)sale["payments"][0]["amount"], (string)sale["payments"][1]["type"], (double)sale["payments"][1]["amount"]));
            string pdf = Path.Combine(folder.FullName, Assert.Single(report["download"]).ToString());
            using (var document = UglyToad.PdfPig.PdfDocument.Open(pdf))
            {
                Assert.Equal("TAX INVOICE SP1 Cashew 250g 498.50 Page 1 of 1", string.Join(" ", document.GetPages().SelectMany(i => i.GetWords()).Select(i => i.Text)));
            }
            Assert.True((bool)report["tender:Credit Sale=498.50"]["AddCustomer"]);
            folder.Delete(true);
        }
    }
}
