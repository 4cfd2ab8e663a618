/*
 * Tests the open session's cash in, cash out and close on a SessionViewModel built without its
 * constructor and backed by a Till's database, checking rows in SessionCashTransactions, records
 * posted to the cloud API and AppSettings counters. SessionScreen builds the bare screen, and
 * SessionScreenAsync adds a saved open session. CashMoveAsync runs one save through
 * CashOutViewModel. Each test sets static AppSettings flags before creating the view model, so the
 * class shares the ConfigFileResolver collection.
 */
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using CloudApi;
using Evvevo.POS.BusinessEngine.DataAccess;
using Evvevo.POS.Core.LibraryHelper;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.DomainHelper.BusinessEngine.DataAccess;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.Platform.Session.ViewModel;
using Evvevo.POS.Tests.DataAccess;
using Evvevo.POS.Tests.Payments;
using Moq;
using Xunit;
using SessionModel = Evvevo.POS.CoreHelper.DataBase.Models.Session;
using Cash = Evvevo.POS.CoreHelper.DataBase.Models.SessionCashTransactions;

namespace Evvevo.POS.Tests.Sessions
{
    /// <summary>
    /// Cash in and out of the open session through CashOutViewModel, as the session screen
    /// and the menu's cash in/out use it, and a session opened, moved and closed (CashHandViewModel)
    /// against the cloud API stand-in. SessionViewModel's constructor builds WPF views, so the
    /// session screen is made without it and given what the screens read: the session repositry
    /// and builder, the open session and the bridge (a mock: the client side is Platform.CommonClient's).
    /// Opening and closing the session beneath the screens is DataAccess/SessionTests.
    /// </summary>
    [Collection("ConfigFileResolver")]
    public class CashOutTests
    {
        [Fact]
        public async Task CashOutOfTheOpenSessionIsKeptAndPosted()
        {
            // Port 0 asks for any free port, and cloud.Url carries the port actually bound.
            await using var cloud = await CloudApiStandIn.StartAsync("http://127.0.0.1:0");
            using var till = await Till.OpenAsync(cloud.Url);
            // Without this flag the switch does not select cashOut, as
            // CashInIsOfferedOnlyWhereItIsShownAndAllowed shows.
            AppSettings.WebReporter.ConfigurationFactory.AllowUserCashOut = 1;
            var cashOut = new CashOutViewModel(await SessionScreenAsync(till));

            // The type must be chosen before saving, because the saved row's Type comes from it.
            cashOut.CashOutSwitchCommand("cashOut");
            // The text is parsed into Amount, so "120.50" is stored as 120.5.
            cashOut.UIAmount = "120.50";
            cashOut.Remarks = "Milk";
            var saved = await cashOut.SaveCashTransactionAsync(CancellationToken.None);

            Assert.True(saved.Result, saved.InternalException?.Message);
            // Assert.Single also fails if the save wrote more than one row.
            var kept = Assert.Single(till.Connection.Table<Cash>().ToList());
            // A posted move is kept as "active", where an unposted one is "InActive" in the
            // offline test below.
            Assert.Equal(("cashOut", 120.5, "Milk", "active"), (kept.Type, kept.Amount, kept.Remarks, kept.Status));
            Assert.Equal(cashOut.Content.ActiveSession.Id, kept.SessionId);
            // The ClientUID of the local row must match the one on the single posted record.
            Assert.Equal(kept.ClientUID, Assert.Single(cloud.Store.Get("sessionCashTransactions"))["clientUID"].ToString());
            // A posted move adds nothing to the offline count.
            Assert.Equal(0, AppSettings.WebReporter.OfflineCashTransactionsCount);
        }

        [Fact]
        public async Task CashInWhileOfflineStaysUnpostedForTheClose()
        {
            // The till is opened with no server address, but the save must still succeed.
            using var till = await Till.OpenAsync();
            // Cash in needs both ShowCashInSession and AllowUserCashIn; dropping either makes the
            // switch fall back to cashOut.
            AppSettings.WebReporter.AppType.ShowCashInSession = true;
            AppSettings.WebReporter.ConfigurationFactory.AllowUserCashIn = 1;
            var cashIn = new CashOutViewModel(await SessionScreenAsync(till));

            cashIn.CashOutSwitchCommand("cashIn");
            cashIn.UIAmount = "50";
            var saved = await cashIn.SaveCashTransactionAsync(CancellationToken.None);

            Assert.True(saved.Result);
            var kept = Assert.Single(till.Connection.Table<Cash>().ToList());
            // With no server, the row is "InActive" and the offline counter goes from 0 to 1.
            Assert.Equal(("cashIn", 50d, "InActive"), (kept.Type, kept.Amount, kept.Status));
            Assert.Equal(1, AppSettings.WebReporter.OfflineCashTransactionsCount);
        }

        [Fact]
        public async Task ClosedSessionShowsItsExpectedCashAndTheShortage()
        {
            await using var cloud = await CloudApiStandIn.StartAsync("http://127.0.0.1:0");
            using var till = await Till.OpenAsync(cloud.Url);
            var factory = AppSettings.WebReporter.ConfigurationFactory;
            (factory.HasSessionTrackingEnabled, factory.AllowSession, factory.AllowUserCashIn, factory.AllowUserCashOut) = (true, true, 1, 1);
            AppSettings.WebReporter.AppType.ShowCashInSession = true;
            // InstallationType is static, so it is reset in the finally block.
            AppSettings.WebReporter.InstallationType = till.Registration.InstallationType;
            try
            {
                var screen = SessionScreen(till);

                // Opened with 600.00 as CashHandViewModel opens it (builder, then repositry), and
                // the screen's history reloaded.
                var opening = (await screen.SessionBuilder.CreateSessionAsync(till.Registration, 600, CancellationToken.None)).Result;
                var session = (await screen.SessionBuilder.CreateSessionAsync(opening, CancellationToken.None)).Result;
                await screen.SessionRepositry.CreateSessionAsync(till.Registration.InstallationType, session, till.SyncEngine, CancellationToken.None);
                // The reload is what sets ActiveSession and IsCreateSession, which are read next.
                screen.GetAllSessionHistory();
                var opened = screen.ActiveSession;
                // This is captured before the close, to assert that an open session disables
                // creating another.
                bool canCreateAfterOpening = screen.IsCreateSession;

                // Cash in 250.00, cash out 85.50, and a bill of 163.00 paid in cash.
                await CashMoveAsync(screen, "cashIn", "250");
                await CashMoveAsync(screen, "cashOut", "85.50");
                var (lines, cart) = await till.TwoLineBillAsync();
                // The sale is tied to the opened session and paid in cash for the cart's full
                // total, so it counts toward expected cash.
                var sale = (await new SaleBuilderAccess().GetSaleBuilderAsync(cart, lines, till.PaidInCash(cart.TotalAmount), till.Registration, opened, null, null, CancellationToken.None)).Result;
                await new SaleRepositryAccess().SaveSalesAsync(sale, till.SyncEngine, false, CancellationToken.None);

                // Closed with 917.50 counted.
                var close = new CashHandViewModel(screen) { UIHandCash = "917.50" };
                // The close posts the counted cash; the closed session is then read from
                // SessionItems by its Id.
                await close.PostSessionAction();
                var closed = screen.SessionItems.Single(i => i.Id == opened.Id);

                Assert.Equal("Open", opened.Status);
                Assert.False(canCreateAfterOpening);
                Assert.Equal(("Closed", 600d, 917.5), (closed.Status, closed.OpeningCash, closed.CloseCashInHand));
                // Expected cash is 600 + 250 − 85.50 + 163 = 927.50, compared to two decimals.
                Assert.Equal(927.5, closed.ExpectedCash, 2);
                // The shortage is counted minus expected: 917.50 − 927.50 = −10.
                Assert.Equal(-10, closed.Shortage, 2);
            }
            finally
            {
                AppSettings.WebReporter.InstallationType = null;
            }
        }

        [Fact]
        public void CashInIsOfferedOnlyWhereItIsShownAndAllowed()
        {
            using var settings = new TillSettings();
            settings.AppType.ShowCashInSession = true;
            settings.Factory.AllowUserCashOut = 1;
            // No session screen is passed, since only the switch and the amount are exercised.
            var cash = new CashOutViewModel(null);

            // Only cash out is allowed here, so the cashIn request leaves the type at cashOut.
            cash.CashOutSwitchCommand("cashIn");
            var cashInRefused = cash.CashType;
            settings.Factory.AllowUserCashIn = 1;
            settings.Factory.AllowUserCashOut = 0;
            // Only cash in is allowed now, so the cashOut request gives cashIn.
            cash.CashOutSwitchCommand("cashOut");
            var onlyCashIn = cash.CashType;
            settings.AppType.ShowCashInSession = false;
            // With ShowCashInSession false, cashIn is refused even though it is allowed, and the
            // type returns to cashOut.
            cash.CashOutSwitchCommand("cashIn");

            Assert.Equal("cashOut", cashInRefused);
            Assert.Equal("cashIn", onlyCashIn);
            Assert.Equal("cashOut", cash.CashType);
        }

        [Fact]
        public void AmountTakesOnlyAPlainNonNegativeNumber()
        {
            using var settings = new TillSettings();
            // The amount starts at a valid 12.5, so each rejected value below must leave it
            // unchanged.
            var cash = new CashOutViewModel(null) { UIAmount = "12.5" };

            // A negative number, a second decimal point and a third decimal place are each
            // refused, so both UIAmount and Amount keep 12.5.
            cash.UIAmount = "-5";
            cash.UIAmount = "1.2.3";
            cash.UIAmount = "3.456";

            Assert.Equal(("12.5", 12.5), (cash.UIAmount, cash.Amount));
        }

        /// <summary>
        /// The session screen with a session opened as CashHandViewModel opens it (builder, then
        /// repositry) against the till's database.
        /// </summary>
        private static async Task<SessionViewModel> SessionScreenAsync(Till till)
        {
            var screen = SessionScreen(till);
            // The session is opened with 500 as its opening cash.
            var opening = (await screen.SessionBuilder.CreateSessionAsync(till.Registration, 500, CancellationToken.None)).Result;
            var session = (await screen.SessionBuilder.CreateSessionAsync(opening, CancellationToken.None)).Result;
            // A fixed Id lets the saved row be fetched by its key of 7L below.
            session.Id = 7;
            session.Status = "Open";
            await screen.SessionRepositry.SaveSessionAsync(session, till.SyncEngine, CancellationToken.None);
            // ActiveSession is read back from the database, not taken from the built object.
            screen.ActiveSession = till.Connection.Get<SessionModel>(7L);
            return screen;
        }

        /// <summary>
        /// The session screen over the till's database, with the till's registration.
        /// </summary>
        private static SessionViewModel SessionScreen(Till till)
        {
            // GetUninitializedObject skips the constructor, so every member is left at its default
            // until it is assigned below.
            var screen = (SessionViewModel)RuntimeHelpers.GetUninitializedObject(typeof(SessionViewModel));
            // Model.MenusToClientBridge.GetSyncEngine() is set up to return the till's sync
            // engine.
            screen.Model = Mock.Of<IMenusToChilderenBridge>(i => i.MenusToClientBridge == Mock.Of<IMenusToClientBridge>(c => c.GetSyncEngine() == till.SyncEngine));
            screen.SessionRepositry = new SessionRepositryAccess();
            screen.SessionBuilder = new SessionBuilderAccess();
            return screen;
        }

        /// <summary>
        /// A cash in or out of the open session from the cash in/out screen.
        /// </summary>
        private static async Task CashMoveAsync(SessionViewModel screen, string type, string amount)
        {
            var cash = new CashOutViewModel(screen);
            cash.CashOutSwitchCommand(type);
            cash.UIAmount = amount;
            // The save is asserted here, so a failed move stops the test at that step and not at
            // the final totals.
            Assert.True((await cash.SaveCashTransactionAsync(CancellationToken.None)).Result);
        }
    }
}
