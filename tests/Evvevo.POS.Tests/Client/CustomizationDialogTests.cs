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
    /// on the client itself (WindowsClient, Customizations.cs): typed into
    /// their own boxes and confirmed with their window's OK. The till allows bill discounts
    /// (ABDISC) up to 15% (MAXBD), and its cashier to hold and recall bills (HOLDBILL,
    /// RECALLBILL: without them the hold and recall buttons do nothing).
    /// </summary>
    [Collection("WindowsClient")]
    public class CustomizationDialogTests
    {
        // Basmati Rice 425.00, Olive Oil 389.50 and Cashew 250g 498.50 (Returns.cs), sold in the
        // session open at the cloud when the till signs in; the last line's quantity, which waits
        // in its Qty cell, kept with Enter.
        private static readonly string[] Till = { "config:MAXBD=15", "user:ABDISC=1", "user:HOLDBILL=1", "user:RECALLBILL=1", "signedIn:", "stock:", "scan:8902000000010", "scan:8902000000027", "scan:8902000000041", "key:Enter" };

        [Fact]
        public async Task BillDiscountAndChargesTypedIntoTheirDialogsAreAppliedAndTheHeldBillIsRecalledWithThem()
        {
            await using var cloud = await OpenSessionAsync();
            JObject report = WindowsClient.Run(cloud, Till.Concat(new[] { "customizations:", "billGridButton:Note", "billDiscount:20", "billDiscount:10", "otherCharges:Packing=40,Delivery=15.50,Misc=-5", "hold:", "recall:" }).ToArray());

            Assert.Empty(report["errors"]);
            Assert.Contains("Quantity", report["billGridButtons"].Values<string>());
            Assert.Equal(new[] { "Hold bill", "Discount", "Other charges" }, report["salesButtons"].Values<string>().Intersect(new[] { "Hold bill", "Discount", "Other charges" }));
            Assert.Equal("Note", (string)report["billGridDialog"]);
            // 20% over the cap: OK stays disabled and the dialog says why; 10% is taken.
            Assert.Equal("20|Discount cannot exceed 15%", (string)report["billDiscount20"]["answer"]);
            Assert.False((bool)report["billDiscount20"]["ok"]);
            Assert.Equal(1313, (double)report["billDiscount20Total"], 2);
            Assert.True((bool)report["billDiscount10"]["ok"]);
            Assert.Equal(1182, (double)report["billDiscount10Total"], 2);
            // The minus sign is refused: the misc charge box stays empty.
            Assert.Equal("Packing=40,Delivery=15.50,Misc=", (string)report["otherCharges"]["answer"]);
            Assert.Equal(1237, (double)report["otherChargesTotal"], 2);
            Assert.True((bool)report["held"]);
            Assert.True((bool)report["recallShown"]);
            Assert.Equal("Walk-in Customer=\u20b91,237.00", (string)report["recall"]["answer"]);
            Assert.Equal(1237, (double)report["recallTotal"], 2);
        }

        /// <summary>
        /// A dialog whose view has its own default button (the sales return's Proceed) gets no
        /// second OK and Cancel from its window.
        /// </summary>
        [Fact]
        public async Task SalesReturnTypeDialogShowsOnlyItsOwnProceed()
        {
            await using var cloud = await OpenSessionAsync();
            JObject report = WindowsClient.Run(cloud, "menu:SRETURN", "signedIn:", "stock:", "tenders:", "returnTypeButtons:", "pick:NewSaleReturn");

            Assert.Empty(report["errors"]);
            Assert.Equal(new[] { "Proceed" }, report["returnTypeButtons"].Values<string>());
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
