using System.Linq;
using System.Threading.Tasks;
using Evvevo.POS.Tests.Sales;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Evvevo.POS.Tests.Client
{
    /// <summary>
    /// The sales screen's search box and the spotlight search on the client itself
    /// (WindowsClient), typed into as a cashier types, once the session is opened from the screen's
    /// Open session button.
    /// </summary>
    [Collection("WindowsClient")]
    public class SearchBoxTests
    {
        [Fact]
        public async Task CodesTypedIntoTheSearchBoxWithEnterAddTheirLines()
        {
            JObject report = await WindowsClient.RunAsync("syncedTaxFormulas:", "session:500", "type:" + Shop.Rice, "type:" + Shop.Rice, "type:" + Shop.Dryer);

            Assert.True((bool)report["sessionOpen"]);
            Assert.Empty(report["errors"]);
            // The box is cleared after each code, so the second rice is a second code, not one
            // long one.
            Assert.Equal(new[] { ("Basmati rice 5kg", 2d), ("Hair dryer", 1d) }, report["lines"].Select(i => ((string)i["Name"], (double)i["Quantity"])));
            // Two rice at 612.40 inclusive of 5% and the dryer at 1250 with 12% on top: 2624.80.
            Assert.Equal(2625, (double)report["total"], 2);
        }

        [Fact]
        public async Task SpotlightListsWhatIsTypedAndReturnAddsTheSelectedProduct()
        {
            // "Basmati" is no code or name, so Enter opens the spotlight with it.
            JObject report = await WindowsClient.RunAsync("session:500", "spotlight:Basmati| rice");

            Assert.Empty(report["errors"]);
            Assert.Equal("Basmati", (string)report["spotlightText"]);
            Assert.True(report["suggestions"] != null, "The spotlight listed no suggestions.");
            Assert.Equal(new[] { "Basmati rice 5kg" }, report["suggestions"].Select(i => (string)i));
            Assert.Equal("Basmati rice 5kg", (string)report["spotlightSelected"]);
            Assert.Equal(new[] { ("Basmati rice 5kg", 1d) }, report["lines"].Select(i => ((string)i["Name"], (double)i["Quantity"])));
            Assert.DoesNotContain("Scanned item not found", report["messages"].Select(i => (string)i));
        }
    }
}
