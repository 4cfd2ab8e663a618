using System.Linq;
using System.Threading.Tasks;
using Evvevo.POS.Tests.Sales;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Evvevo.POS.Tests.Client
{
    /// <summary>
    /// The department product-input dialog and the bill grid's Quantity editor on the client itself
    /// (WindowsClient), with the till's session open: each dialog's own elements read, typed into
    /// and pressed (see the program's ProductInputAndQuantity).
    /// </summary>
    [Collection("WindowsClient")]
    public class DepartmentInputAndQuantityEditorTests
    {
        [Fact]
        public async Task DepartmentDialogTakesAWholeQuantityAndAddsTheItemAtIt()
        {
            JObject report = await WindowsClient.RunAsync("syncedTaxFormulas", "openCashSession:500", "departmentItem:0||2.5|3");

            JToken dialog = report["department"];
            Assert.Equal("Department", (string)dialog["title"]);
            Assert.Equal(new[] { "Quantity" }, dialog["texts"].Values<string>());
            Assert.Equal(new[] { "1" }, dialog["boxes"].Values<string>());
            Assert.Equal(new[] { "OK", "Cancel" }, dialog["buttons"].Values<string>());
            var steps = dialog["steps"].ToDictionary(i => (string)i["typed"], i => (shown: (string)i["shown"], ok: (bool)i["ok"]));
            // No quantity, or none at all, can't be confirmed; the input takes whole quantities, so
            // the point of 2.5 is not taken.
            Assert.False(steps["0"].ok);
            Assert.False(steps[""].ok);
            Assert.DoesNotContain(".", steps["2.5"].shown);
            Assert.Equal(("3", true), steps["3"]);
            Assert.Empty(report["errors"]);
            // Three at 80.00 inclusive of 5% GST: 240.00 with 11.42 of tax.
            JToken line = Assert.Single(report["lines"]);
            Assert.Equal(("Loose vegetables", 3d, 11.42, 240d), ((string)line["Name"], (double)line["Quantity"], (double)line["Tax"], (double)line["Total"]));
            Assert.Equal(240, (double)report["total"]);
        }

        [Fact]
        public async Task QuantityEditorShowsTheQuantityOnceAndTheQuantityTypedReachesTheLine()
        {
            JObject report = await WindowsClient.RunAsync("syncedTaxFormulas", "openCashSession:500", "scanCode:" + Shop.Rice, "quantityEditor:4");

            JToken editor = report["quantityEditor"];
            Assert.Equal(1, editor["texts"].Values<string>().Count(i => i == "Quantity"));
            Assert.Equal("1", editor["boxes"].Values<string>().First());
            Assert.Empty(report["errors"]);
            // Four rice at 612.40 inclusive of 5% GST: 2449.60 with 116.64 of tax, rounded to 2450.
            JToken line = Assert.Single(report["lines"]);
            Assert.Equal(("Basmati rice 5kg", 4d, 116.64, 2449.6), ((string)line["Name"], (double)line["Quantity"], (double)line["Tax"], (double)line["Total"]));
            Assert.Equal(2450, (double)report["total"]);
        }
    }
}
