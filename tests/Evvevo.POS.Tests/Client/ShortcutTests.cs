using System;
using System.Linq;
using System.Threading.Tasks;
using Evvevo.POS.Tests.Sales;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Evvevo.POS.Tests.Client
{
    /// <summary>
    /// The sales screen worked from the keyboard in the client itself (WindowsClient, the actions
    /// in tests/Evvevo.POS.Tests.WindowsClient/Shortcuts.cs): the session opened from the
    /// screen, codes typed where the focus is, and the screen's shortcut keys, as the client ships
    /// them, pressed as the keyboard presses them. Three runs, each shared by its tests.
    /// </summary>
    [Collection("WindowsClient")]
    public class ShortcutTests
    {
        private static readonly string[] Till = { "user:HOLDBILL=1", "user:RECALLBILL=1", "user:ALWITMDEL=1", "signedIn:", "syncedTaxFormulas:", "tenders:", "salesView:", "session:500", "state:opened" };

        // Rice and the dryer typed; Up selects the last line, whose quantity the Quantity key
        // (Shift+F5) makes 3 in the editor it opens; Up, Up, Down go to the dryer's line through
        // the rice's, which the Delete key removes; the customer key (F11); the cash key (F2).
        private static readonly Lazy<Task<JObject>> Keys = new Lazy<Task<JObject>>(() => WindowsClient.RunAsync(Till.Concat(new[] {
            "typeKeys:" + Shop.Rice, "typeKeys:" + Shop.Dryer, "key:Up", "key:Shift+F5", "answer:Quantity=3", "state:quantity",
            "key:Up", "key:Up", "state:up", "key:Down", "key:Delete", "state:deleted", "key:F11", "answer:", "key:F2", "state:cash" }).ToArray()));

        // Rice twice, the bill held (Ctrl+F5) and recalled (Ctrl+F6, the held bill OK'd).
        private static readonly Lazy<Task<JObject>> Holds = new Lazy<Task<JObject>>(() => WindowsClient.RunAsync(Till.Concat(new[] {
            "typeKeys:" + Shop.Rice, "typeKeys:" + Shop.Rice, "key:Ctrl+F5", "state:held", "key:Ctrl+F6", "answer:OK", "state:recalled" }).ToArray()));

        // Goods with no default billing quantity (the stock action's), whose added line is edited in
        // its Qty cell: the oil's 3 typed there, Enter with nothing typed for the salt,
        // the cashew's 0 refused; each next code goes from the search box to a new line.
        private static readonly Lazy<Task<JObject>> Quantities = new Lazy<Task<JObject>>(() => WindowsClient.RunAsync(
            "signedIn:", "stock:", "tenders:", "salesView:", "session:500", "applyManageCart:",
            "typeKeys:8902000000027", "typeKeys:3", "typeKeys:8902000000034", "key:Enter", "typeKeys:8902000000041", "typeKeys:0"));

        private static async Task<JObject> ReportAsync(Lazy<Task<JObject>> run)
        {
            JObject report = await run.Value;
            Assert.Empty(report["errors"]);
            return report;
        }

        [Fact]
        public async Task WithTheSessionOpenTheFocusIsInTheSearchBoxAndTheOpenSessionButtonIsGone()
        {
            JObject report = await ReportAsync(Keys);

            Assert.False((bool)report["opened"]["openSessionShown"]);
            Assert.Equal("ItemSearch", (string)report["opened"]["focused"]);
        }

        [Fact]
        public async Task QuantityKeyEditsTheSelectedLine()
        {
            JObject report = await ReportAsync(Keys);

            Assert.Equal(new[] { "Basmati rice 5kg x 1", "Hair dryer x 3" }, report["quantity"]["lines"].Select(i => (string)i));
        }

        [Fact]
        public async Task UpAndDownMoveToALineWhichTheDeleteKeyRemoves()
        {
            JObject report = await ReportAsync(Keys);

            Assert.Equal("Basmati rice 5kg", (string)report["up"]["selected"]);
            Assert.Equal(new[] { "Basmati rice 5kg x 1" }, report["deleted"]["lines"].Select(i => (string)i));
        }

        [Fact]
        public async Task CustomerKeyOpensTheCustomerSearch()
        {
            JObject report = await ReportAsync(Keys);

            Assert.Equal("Customer", (string)report["key:F11"]["search"]);
        }

        [Fact]
        public async Task CashKeyOpensTheTenderWithCashPicked()
        {
            JObject report = await ReportAsync(Keys);

            Assert.Equal(("Cash", "PaymentEditViewModel"), ((string)report["key:F2"]["title"], (string)report["key:F2"]["model"]));
            Assert.Equal("Cash", (string)report["cash"]["tender"]);
        }

        [Fact]
        public async Task HoldKeyHoldsTheBillAndRecallKeyOpensTheHeldBills()
        {
            JObject report = await ReportAsync(Holds);

            // The bill emptied, and the recall dialog (which opens only when a bill is held).
            Assert.Null(report["held"]["lines"].FirstOrDefault());
            Assert.Equal(("Held carts", "HoldViewModel"), ((string)report["key:Ctrl+F6"]["title"], (string)report["key:Ctrl+F6"]["model"]));
        }

        [Fact]
        public async Task RecallKeyBringsTheHeldBillBack()
        {
            JObject report = await ReportAsync(Holds);

            Assert.Equal(new[] { "Basmati rice 5kg x 2" }, report["recalled"]["lines"].Select(i => (string)i));
        }

        [Fact]
        public async Task QuantityTypedInTheAddedLinesQtyCellWithEnterSetsItAndTheNextCodeAddsALine()
        {
            JObject report = await ReportAsync(Quantities);

            Assert.Empty(report["windows"]);
            Assert.Equal(new[] { ("Olive Oil", 3d), ("Rock Salt", 1d), ("Cashew 250g", 1d) }, report["lines"].Select(i => ((string)i["Name"], (double)i["Quantity"])));
            Assert.Contains("Enter a valid quantity.", report["messages"].Select(i => (string)i));
        }
    }
}
