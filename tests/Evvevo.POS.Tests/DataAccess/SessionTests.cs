/*
 * Drives a till session through SessionBuilderAccess and SessionRepositryAccess: built from the
 * till's registration, opened, given cash moves, closed and read back. The assertions check the
 * till's local database and the cloud store. Each test opens its own Till, pointed either at a
 * CloudApiStandIn server or, in the second test, at no cloud URL, so calls to the server fail
 * there. The nested SessionNotReadBack makes the read that follows a create or close miss. The
 * last two tests use it to see what the repository keeps locally when the server took the change
 * but it cannot be read back.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CloudApi;
using Evvevo.POS.Core.Common;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DomainHelper.BusinessEngine.DataAccess;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Xunit;

namespace Evvevo.POS.Tests.DataAccess
{
    /// <summary>
    /// A till session opened through SessionBuilder and SessionRepositry (with the cloud API
    /// stand-in), a cash-out recorded in it, and the session closed with the counted cash.
    /// </summary>
    [Collection("ConfigFileResolver")]
    public class SessionTests
    {
        [Fact]
        public async Task SessionIsOpenedAndClosedWithItsCashTotals()
        {
            // Port 0 lets the operating system choose a free port; cloud.Url carries the real
            // address, and await using shuts the server down when the test ends.
            await using var cloud = await CloudApiStandIn.StartAsync("http://127.0.0.1:0");
            using var till = await Till.OpenAsync(cloud.Url);
            // No register row is stored on the till yet.
            till.Connection.DeleteAll<Register>();
            var builder = new SessionBuilderAccess();
            var repositry = new SessionRepositryAccess();

            // The first overload builds an opening from the registration with 500 as opening cash;
            // the second turns that into the session to open, named "Morning".
            var opening = (await builder.CreateSessionAsync(till.Registration, 500, CancellationToken.None)).Result;
            var session = (await builder.CreateSessionAsync(opening, CancellationToken.None, "Morning")).Result;
            var opened = await repositry.CreateSessionAsync(till.Registration.InstallationType, session, till.SyncEngine, CancellationToken.None);
            // On failure the message shows the inner exception's full text when there is one,
            // otherwise the exception's message.
            Assert.True(opened.Result, opened.InternalException?.InnerException?.ToString() ?? opened.InternalException?.Message);
            // Single also proves exactly one session was stored; its Id ties the cash moves below
            // to it.
            var stored = (await repositry.GetAllSessions(till.SyncEngine, CancellationToken.None)).Result.Single();
            // The cash-out starts as "InActive"; the assertions below expect it "active" once the
            // session is closed.
            await repositry.SaveCashOutAsync(new SessionCashTransactions { ClientUID = "cash-out-1", SessionId = stored.Id, Type = "CashOut", Amount = 120, Remarks = "Milk", UserName = "cashier", Status = "InActive" }, till.SyncEngine, CancellationToken.None);
            // The cash-in gets no Status, and the assertions expect it to keep none.
            await repositry.SaveCashOutAsync(new SessionCashTransactions { ClientUID = "cash-in-1", SessionId = stored.Id, Type = "CashIn", Amount = 50, UserName = "cashier" }, till.SyncEngine, CancellationToken.None);
            // 380 is the counted cash in hand; no denominations are given.
            var closed = await repositry.CloseSessionAsync(stored, 380, new List<SessionDenomination>(), till.SyncEngine, CancellationToken.None);
            var cashOuts = (await repositry.GetAllCashOutAsync(stored.Id, till.SyncEngine, CancellationToken.None)).Result.ToList();

            // The register name is expected even though every Register row was deleted before
            // opening.
            Assert.Equal("Counter 1", stored.RegisterName);
            Assert.Equal(500, stored.OpeningCash);
            Assert.Equal("cashier", stored.UserName);
            Assert.True(closed.Result, closed.InternalException?.InnerException?.ToString());
            Assert.Equal(380, till.Connection.Get<Session>(stored.Id).CloseCashInHand);
            Assert.Equal(2, cashOuts.Count);
            // The InActive cash-out is expected to become "active" (lower case).
            Assert.Equal("active", cashOuts.Single(i => i.ClientUID == "cash-out-1").Status);
            Assert.Null(cashOuts.Single(i => i.ClientUID == "cash-in-1").Status);
            // Exactly one cash transaction reaches the server: the 120 cash-out, not the 50
            // cash-in.
            Assert.Equal(120, Assert.Single(cloud.Store.Get("sessionCashTransactions"))["amount"].GetValue<double>());
        }

        [Fact]
        public async Task SessionStaysOpenWhileItsCashMovesCannotBePosted()
        {
            // No cloud URL is given, so posting and reading through the server fail, and the local
            // rows must stay as saved.
            using var till = await Till.OpenAsync();
            var repositry = new SessionRepositryAccess();
            var session = (await new SessionBuilderAccess().CreateSessionAsync(till.Registration, 500, CancellationToken.None)).Result;
            // A fixed Id and "Open" status stand in for what opening would set, so the session can
            // be stored and looked up locally.
            session.Id = 41;
            session.Status = "Open";
            await repositry.SaveSessionAsync(session, till.SyncEngine, CancellationToken.None);
            await repositry.SaveCashOutAsync(new SessionCashTransactions { ClientUID = "cash-out-2", SessionId = 41, Type = "CashOut", Amount = 120, Status = "InActive" }, till.SyncEngine, CancellationToken.None);

            // Both close paths are tried: the plain one reports false, the auto one reports an
            // exception.
            var closed = await repositry.CloseSessionAsync(session, 380, new List<SessionDenomination>(), till.SyncEngine, CancellationToken.None);
            var autoClosed = await repositry.CloseSessionAutoAsync(session, 380, new List<SessionDenomination>(), till.SyncEngine, CancellationToken.None);
            var fetched = await repositry.GetSessionAsync(41, till.SyncEngine, CancellationToken.None);

            Assert.False(closed.Result);
            Assert.NotNull(autoClosed.InternalException);
            Assert.NotNull(fetched.InternalException);
            Assert.Null(fetched.Result);
            // The session is still the first open one, its counted cash is untouched at 0, and the
            // cash-out is still InActive.
            Assert.Equal(41, (await repositry.GetFirstOpenSession(till.SyncEngine, CancellationToken.None)).Result.Id);
            Assert.Equal(0, till.Connection.Get<Session>(41L).CloseCashInHand);
            Assert.Equal("InActive", Assert.Single((await repositry.GetInactiveCashOutAsync(till.SyncEngine, CancellationToken.None)).Result).Status);
        }

        [Fact]
        public async Task SessionsOpenedOnTheServerButNotStoredOnTheTillAreNotReportedOpen()
        {
            await using var cloud = await CloudApiStandIn.StartAsync("http://127.0.0.1:0");
            using var till = await Till.OpenAsync(cloud.Url);
            var builder = new SessionBuilderAccess();
            var session = (await builder.CreateSessionAsync(till.Registration, 500, CancellationToken.None)).Result;
            // The server creates the session, but the read back asks for id + 1000, so the open is
            // reported as failed.
            var opened = await new SessionNotReadBack().CreateSessionAsync(till.Registration.InstallationType, session, till.SyncEngine, CancellationToken.None);
            // Dropping the Session table makes storing the auto session locally fail.
            till.Connection.DropTable<Session>();
            // An auto session is built with 0 opening cash.
            var autoSession = (await builder.CreateAutoSessionAsync(0, CancellationToken.None)).Result;

            var autoOpened = await new SessionRepositryAccess().CreateSessionAutoAsync(till.Registration.InstallationType, autoSession, till.SyncEngine, CancellationToken.None);

            // Both creates reached the server even though neither ended as a success on the till.
            Assert.Equal(2, cloud.Store.Get("sessions").Count);
            Assert.False(opened.Result);
            Assert.Null(autoOpened.Result);
            Assert.NotNull(autoOpened.InternalException);
        }

        [Fact]
        public async Task SessionsClosedOnTheServerAreStoredClosedWhenTheyCannotBeReadBack()
        {
            await using var cloud = await CloudApiStandIn.StartAsync("http://127.0.0.1:0");
            using var till = await Till.OpenAsync(cloud.Url);
            var repositry = new SessionNotReadBack();
            var builder = new SessionBuilderAccess();
            var session = (await builder.CreateSessionAsync(till.Registration, 500, CancellationToken.None)).Result;
            var autoSession = (await builder.CreateAutoSessionAsync(0, CancellationToken.None)).Result;
            // Fixed local ids 41 and 42, both Open, so each close has a stored row to update.
            session.Id = 41;
            autoSession.Id = 42;
            session.Status = autoSession.Status = "Open";
            await repositry.SaveSessionAsync(session, till.SyncEngine, CancellationToken.None);
            await repositry.SaveSessionAsync(autoSession, till.SyncEngine, CancellationToken.None);

            var closed = await repositry.CloseSessionAsync(session, 380, new List<SessionDenomination>(), till.SyncEngine, CancellationToken.None);
            var autoClosed = await repositry.CloseSessionAutoAsync(autoSession, 0, new List<SessionDenomination>(), till.SyncEngine, CancellationToken.None);

            // The server marks session 41 Closed although reading it back failed.
            Assert.Equal("Closed", cloud.Store.Find("sessions", "41")["status"].ToString());
            Assert.True(closed.Result, closed.InternalException?.InnerException?.ToString() ?? closed.InternalException?.Message);
            Assert.Null(autoClosed.InternalException);
            // The counted 380 is stored locally despite the failed read back.
            Assert.Equal(380, till.Connection.Get<Session>(41L).CloseCashInHand);
            // Both local rows, the plain and the auto session, are expected Closed.
            Assert.All(till.Connection.Table<Session>().ToList(), i => Assert.Equal("Closed", i.Status));
        }

        /// <summary>
        /// Reads a session back under an id the server does not have, as when the read after a
        /// close fails.
        /// </summary>
        private sealed class SessionNotReadBack : SessionRepositryAccess
        {
            public override Task<OperationResult<Session>> GetSessionAsync(long id, SyncEngine syncEngine, CancellationToken token)
            {
                // Shifting the id sends the read to a session the server lacks, e.g. 41 becomes
                // 1041.
                return base.GetSessionAsync(id + 1000, syncEngine, token);
            }
        }
    }
}
