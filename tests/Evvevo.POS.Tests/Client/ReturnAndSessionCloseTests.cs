using System;
using System.Linq;
using System.Net.Http;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using CloudApi;
using Xunit;

namespace Evvevo.POS.Tests.Client
{
    /// <summary>
    /// The return screen and the session close in the client itself under Wine
    /// (tests/Evvevo.POS.Tests.WindowsClient, Returns.cs and Sessions.cs). The till's
    /// session is open at the cloud stand-in when it signs in (600.00 opening cash), so its bills
    /// are numbered by the till from 1.
    /// </summary>
    [Collection("WindowsClient")]
    public class ReturnAndSessionCloseTests
    {
        private const string Rice = "8902000000010", Oil = "8902000000027", Salt = "8902000000034", Cashew = "8902000000041";

        private static readonly string[] Till = { "config:RNDVA=50", "user:ALCIN=1", "user:ALCOUT=1", "menu:SRETURN", "config:ASRWB=1", "signedIn:", "stock:", "tenders:" };

        [Fact]
        public async Task ReturnPickedOnTheReturnScreenIsPostedAsARefundAndNoSale()
        {
            await using var cloud = await OpenSessionAsync();

            // Rice 425.00, oil 2 x 389.50 and salt 3 x 22.00 sold in cash (1270.00); on the
            // return screen oil x 1 and salt x 2 ticked (433.50), Proceed, and the return paid in
            // cash; the session closed with what the drawer holds (600 + 1270 - 433.50) counted.
            var report = WindowsClient.Run(cloud, Till.Concat(new[] { "scan:" + Rice, "scan:" + Oil, "scan:" + Oil, "scan:" + Salt, "scan:" + Salt, "scan:" + Salt, "pay:",
                "returnScreen:1270", "returnLine:Olive Oil=1", "returnLine:Rock Salt=2", "proceed:", "pay:", "closeSession:1436.50" }).ToArray());

            Assert.Empty(report["errors"]);
            Assert.Equal("SalesReturn", (string)report["cartType"]);
            Assert.Equal(1270, (double)Assert.Single(cloud.Store.Get("sales"))["totalAmount"], 2);
            var refund = Assert.Single(cloud.Store.Get("refunds"));
            Assert.Equal(433.5, (double)refund["totalAmount"], 2);
            Assert.Equal(new[] { 389.5, 44 }, refund["products"].AsArray().Select(i => (double)i["amount"]));
            Assert.Equal(("CASH", 433.5), ((string)Assert.Single(refund["payments"].AsArray())["type"], (double)refund["payments"][0]["amount"]));
            Assert.True((bool)report["sessionClosed"]);
            var session = await SessionAsync(cloud);
            Assert.Equal((1436.5, 0d), ((double)session["expectedCash"], (double)session["shortage"]));
        }

        [Fact]
        public async Task CloseSessionClosesAnEmptyBillAndRefusesWithAProductInTheCart()
        {
            await using var cloud = await OpenSessionAsync();
            await using var busy = await OpenSessionAsync();

            // Cash in 250.00, out 85.50, a cash sale of 498.50, then Close Session from the menu
            // with 1250.50 counted; and Close Session with a product on the bill.
            var closed = WindowsClient.Run(cloud, Till.Concat(new[] { "cashIn:250", "cashOut:85.50", "scan:" + Cashew, "pay:", "closeSession:1250.50" }).ToArray());
            var refused = WindowsClient.Run(busy, Till.Concat(new[] { "scan:" + Cashew, "closeSession:1250.50" }).ToArray());

            Assert.Empty(closed["errors"]);
            Assert.True((bool)closed["sessionClosed"]);
            var session = await SessionAsync(cloud);
            Assert.Equal(("Closed", 1250.5, 1263d, -12.5), ((string)session["status"], (double)session["closeCashInHand"], (double)session["expectedCash"], (double)session["shortage"]));
            Assert.False((bool)refused["sessionClosed"]);
            Assert.Equal("Open", (string)(await SessionAsync(busy))["status"]);
        }

        /// <summary>
        /// A cloud stand-in holding the till's open session: cashier's, at Counter 1, 600.00 counted.
        /// </summary>
        internal static async Task<CloudApiStandIn> OpenSessionAsync()
        {
            var cloud = await CloudApiStandIn.StartAsync("http://127.0.0.1:0");
            cloud.Store.Put("sessions", new[]
            {
                new JsonObject { ["userName"] = "cashier", ["registerName"] = "Counter 1", ["startTime"] = DateTime.Today.ToString("yyyy-MM-dd 09:00:00", System.Globalization.CultureInfo.InvariantCulture), ["isAutoMode"] = false, ["openingCash"] = 600.0, ["status"] = "Open" }
            });
            return cloud;
        }

        /// <summary>
        /// The session as the cloud serves it, with its cash figures.
        /// </summary>
        private static async Task<JsonNode> SessionAsync(CloudApiStandIn cloud)
        {
            using var http = new HttpClient();
            return JsonNode.Parse(await http.GetStringAsync(cloud.Url + "/api/retail/v1/sessions/1"))["session"];
        }
    }
}
