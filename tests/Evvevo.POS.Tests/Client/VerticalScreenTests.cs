using System.Linq;
using System.Threading.Tasks;
using Evvevo.POS.Tests.Sales;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Evvevo.POS.Tests.Client
{
    /// <summary>
    /// The trades' own parts of the sales screen, in the client itself (WindowsClient, the actions
    /// in tests/Evvevo.POS.Tests.WindowsClient/Verticals.cs): the restaurant's bill grid and the
    /// doctor associated from the pharmacy's sales screen.
    /// </summary>
    [Collection("WindowsClient")]
    public class VerticalScreenTests
    {
        [Fact]
        public async Task RestaurantBillGridShowsTheLinesTypedIn()
        {
            JObject report = await WindowsClient.RunAsync("syncedTaxFormulas:", "vertical:7", "session:500", "applyManageCart:", "type:" + Shop.Rice, "type:" + Shop.Flask, "type:" + Shop.Rice, "billGrid:");

            Assert.Empty(report["errors"]);
            Assert.Equal("RestaurantVertical", (string)report["vertical"]);
            JToken grid = report["billGrid"];
            Assert.Equal("Evvevo.POS.Platform.Sales.View.SalesCart.RestaurantStandardView", (string)grid["View"]);
            Assert.True((bool)grid["Shown"]);
            // The grid's rows are the bill's lines: rice twice (1224.80), the flask once.
            Assert.Equal(new[] { ("Basmati rice 5kg", 2d, 1224.8), ("Steel flask 1L", 1d, 849d) }, grid["Rows"].Select(i => ((string)i["Name"], (double)i["Quantity"], (double)i["Total"])));
            Assert.Equal(grid["Rows"].Select(i => (string)i["Name"]), report["lines"].Select(i => (string)i["Name"]));
        }

        [Fact]
        public async Task DoctorIsFoundOrAddedFromTheSalesScreenAndAssociatedWithTheBill()
        {
            JObject report = await WindowsClient.RunAsync("vertical:1", "session:500", "doctor:Mehta", "doctor:Dr Ravi Kumar=PR-2231");

            Assert.Empty(report["errors"]);
            Assert.Equal("PharmaVertical", (string)report["vertical"]);
            // Found: the spotlight suggests the stocked doctor, and Return associates him.
            JToken found = report["doctor:Mehta"];
            Assert.Equal(new[] { "Dr Asha Mehta" }, found["suggestions"].Select(i => (string)i));
            Assert.Equal("Dr Asha Mehta", (string)found["doctor"]["Name"]);
            // Not found: Return opens the doctor plug-in's editor, which refuses OK without the
            // practice number and accepts it with one; the new doctor is the bill's.
            JToken added = report["doctor:Dr Ravi Kumar"];
            Assert.Empty(added["suggestions"]);
            Assert.True((bool)added["refusedWithoutPracticeNumber"]);
            Assert.True((bool)added["acceptedWithPracticeNumber"]);
            Assert.Equal("Dr Ravi Kumar", (string)added["doctor"]["Name"]);
            Assert.Equal("PR-2231", (string)added["doctor"]["PracticeNumber"]);
        }
    }
}
