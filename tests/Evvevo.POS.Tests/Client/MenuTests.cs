using System.Linq;
using System.Net.Http;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Xunit;

namespace Evvevo.POS.Tests.Client
{
    /// <summary>
    /// The menu in the client itself under Wine (tests/Evvevo.POS.Tests.WindowsClient, Menus.cs):
    /// opened by the main window's menu button, its items as the user's menus grant them,
    /// and the screens they show.
    /// </summary>
    [Collection("WindowsClient")]
    public class MenuTests
    {
        private static readonly string[] Till = { "user:ALCIN=1", "user:ALCOUT=1", "menu:session", "menu:BULKORDER", "menu:SRETURN", "menu:REPRINT", "user:SORDER=1", "config:ASRWB=1", "signedIn:", "stock:", "tenders:" };

        [Fact]
        public async Task SessionItemShowsTheSessionScreenWhoseButtonsMoveCashAndClose()
        {
            await using var cloud = await ReturnAndSessionCloseTests.OpenSessionAsync();

            // Basmati Rice 425.00 sold in cash; the profile panel from the main window's settings
            // button; Session from the menu, on its screen cash in 250.00, cash out 85.50, then
            // Close session with 1185.00 counted (600.00 + 425.00 + 250.00 - 85.50 expected).
            var report = WindowsClient.Run(cloud, Till.Concat(new[] { "scan:8902000000010", "pay:", "cashInShown:", "profile:", "pick:Session", "sessionCash:in=250", "sessionCash:out=85.50", "sessionClose:1185" }).ToArray());

            Assert.Empty(report["errors"]);
            Assert.Equal(new[] { "Session", "Cash out", "Close session", "Exit" }, report["profile"].Select(i => (string)i));
            Assert.Equal("SessionView", (string)report["screens"]["Session"]);
            Assert.True((bool)report["sessionClosed"]);
            Assert.Contains("Total sales: ₹425.00 | 1 Invoices", report["sessionFigures"].Select(i => (string)i));
            Assert.Equal(new[] { "CASH ₹425.00" }, report["paymentSummary"].Select(i => (string)i));
            using var http = new HttpClient();
            var session = JsonNode.Parse(await http.GetStringAsync(cloud.Url + "/api/retail/v1/sessions/1"))["session"];
            Assert.Equal(("Closed", 1185d, 1189.5, -4.5), ((string)session["status"], (double)session["closeCashInHand"], (double)session["expectedCash"], (double)session["shortage"]));
        }

        [Fact]
        public async Task MenuItemsShowTheirScreens()
        {
            await using var cloud = await ReturnAndSessionCloseTests.OpenSessionAsync();

            // Sale return (by bill, ASRWB), where "@" (the smart search) is typed into its search
            // and Clear clicked, and Reprint, each left by its Back button; Configuration and Bulk
            // order, shown in the menus view; Sales order, the orders screen, which shows that there
            // is no order.
            var report = WindowsClient.Run(cloud, Till.Concat(new[] { "pick:NewSaleReturn", "returnSearchClear:@", "back:", "pick:RePrint", "back:", "pick:Configuration", "pick:BulkOrder", "pick:SalesOrder" }).ToArray());

            Assert.Empty(report["errors"]);
            Assert.Equal("InvoiceNo", (string)report["returnSearch"]);
            Assert.Equal(
                new[] { ("NewSaleReturn", "SalesReturnView"), ("RePrint", "ReprintView"), ("Configuration", "ConfigView"), ("BulkOrder", "BulkOrderView"), ("SalesOrder", "InitialSalesOrder") },
                ((Newtonsoft.Json.Linq.JObject)report["screens"]).Properties().Select(i => (i.Name, (string)i.Value)));
        }
    }
}
