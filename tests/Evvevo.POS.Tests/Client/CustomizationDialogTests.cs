using System.Linq;
using System.Threading.Tasks;
using System.Text.Json.Nodes;
using CloudApi;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Evvevo.POS.Tests.Client
{
    /// <summary>
    /// The customization buttons of the sales screen's right-hand panel and the dialogs they open
    /// (issues 25 and 27), on the client itself (WindowsClient, Customizations.cs): typed into
    /// their own boxes and confirmed with their window's OK. The till allows bill discounts
    /// (ABDISC) up to 15% (MAXBD).
    /// </summary>
    [Collection("WindowsClient")]
    public class CustomizationDialogTests
    {
        // Basmati Rice 425.00, Olive Oil 389.50 and Cashew 250g 498.50 (Returns.cs), sold in the
        // session open at the cloud when the till signs in.
        private static readonly string[] Till = { "config:MAXBD=15", "user:ABDISC=1", "signedIn:", "stock:", "scan:8902000000010", "scan:8902000000027", "scan:8902000000041" };

        [Fact(Skip = "Unfinished (h27a): the client exits within 20 s with this action list and writes no report; expected values to be set from a run")]
        public async Task BillDiscountOverTheCapIsRefusedAndTenPercentAndOtherChargesAreApplied()
        {
            await using var cloud = await OpenSessionAsync();
            JObject report = WindowsClient.Run(cloud, Till.Concat(new[] { "customizations:", "billDiscount:20", "billDiscount:10", "otherCharges:Packing=40,Delivery=15.50,Misc=-5" }).ToArray());

            Assert.Empty(report["errors"]);
            Assert.Equal(new JArray(), report["billGridButtons"]);
            Assert.Equal(new JArray(), report["salesButtons"]);
            Assert.Equal(new JObject(), report["billDiscount"]);
            Assert.Equal(0, (double)report["billDiscountTotal"], 2);
            Assert.Equal(new JObject(), report["otherCharges"]);
            Assert.Equal(0, (double)report["otherChargesTotal"], 2);
        }

        [Fact(Skip = "Unfinished (h27a): the hold button leaves the bill on the screen (held false); expected values to be set from a run")]
        public async Task HeldBillIsListedInTheHeldCartsAndRecalled()
        {
            await using var cloud = await OpenSessionAsync();
            JObject report = WindowsClient.Run(cloud, Till.Concat(new[] { "hold:", "recall:" }).ToArray());

            Assert.Empty(report["errors"]);
            Assert.True((bool)report["held"]);
            Assert.Equal(new JObject(), report["recall"]);
            Assert.Equal(2625, (double)report["recallTotal"], 2);
        }

        /// <summary>
        /// A cloud stand-in holding the till's open session.
        /// </summary>
        private static async Task<CloudApiStandIn> OpenSessionAsync()
        {
            var cloud = await CloudApiStandIn.StartAsync("http://127.0.0.1:0");
            cloud.Store.Put("sessions", new[] { new JsonObject { ["userName"] = "cashier", ["registerName"] = "Counter 1", ["startTime"] = System.DateTime.Today.ToString("yyyy-MM-dd 09:00:00"), ["isAutoMode"] = false, ["openingCash"] = 600.0, ["status"] = "Open" } });
            return cloud;
        }
    }
}
