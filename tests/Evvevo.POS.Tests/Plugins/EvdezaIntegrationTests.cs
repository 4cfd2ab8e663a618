/*
 * Runs the EVDEZA integration as the current one under an EVDEZA app. The tests read the
 * sale-upload auth headers and save audits, with and without a signed-in user. The constructor
 * saves the app type and integration, installs a fresh ConfigFileClass and customer id, then
 * builds and initialises the integration. Dispose clears the signed-in user and restores what was
 * saved. The signed-in user is set through the OAuth kit's non-public SetCurrentUser, and the
 * token through a non-public field, both by reflection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using AccountsServer;
using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.DataAccess.BusinessAccess;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.Inter.EVDEZA.WPF;
using Evvevo.POS.Platform.SyncEngine.Client;
using Evvevo.POS.Tests.Core;
using Evvevo.POS.Tests.DataAccess;
using Evvevo.POS.Tests.StandIns;
using OAuthLib.Evdeza.Accounts.Entity;
using OAuthLib.Evdeza.Accounts.Models;
using Xunit;
using AuditDetail = Evvevo.POS.CoreHelper.DataBase.Models.AuditDetail;
using ClientAudit = Evvevo.POS.CoreHelper.DataBase.Models.ClientAudit;
using HelperAuditDetail = Evvevo.POS.CoreHelper.HelperModels.AuditDetail;
using HelperClientAudit = Evvevo.POS.CoreHelper.HelperModels.ClientAudit;
using MenuAudit = Evvevo.POS.CoreHelper.DataBase.Models.MenuAudit;

namespace Evvevo.POS.Tests.Plugins
{
    /// <summary>
    /// The EVDEZA integration (Inter.EVDEZA, Inter.EVDEZA.Model and Inter.EVDEZA.WPF) as the client starts it (BaseMainViewModel: BuildNew,
    /// InitializeThirdPartyFunctions) and as the sale upload asks it for its request headers
    /// (SyncEngine through AuthHeaders.GetAuthHeaders) in the EVDEZA app.
    /// </summary>
    [Collection("ConfigFileResolver")]
    public sealed class EvdezaIntegrationTests : IDisposable
    {
        /// <summary>
        /// Non-public instance members, used for both reflection lookups below.
        /// </summary>
        private const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Instance;
        private readonly ConfigFolder folder = new ConfigFolder();
        /// <summary>
        /// Read at construction, before the constructor replaces them, so Dispose can put them
        /// back.
        /// </summary>
        private readonly IAppType appType = AppSettings.WebReporter.AppType;
        private readonly IntegrationBase integration = AppSettings.WebReporter.CurrentIntegrationBase;

        public EvdezaIntegrationTests()
        {
            // Each test gets a fresh ConfigInfo, so an IsAuthTokenExpired flag set by one test
            // does not carry into the next.
            ConfigFileResolver.ConfigInfo = new ConfigFileClass();
            AppSettings.WebReporter.AppType = new EVDEZAApp();
            AppSettings.WebReporter.CustomerId = "customer-1";
            // BuildNew and then InitializeThirdPartyFunctions, in the order the client starts an
            // integration.
            AppSettings.WebReporter.CurrentIntegrationBase = new EVDEZAIntegrationWPF().BuildNew();
            AppSettings.WebReporter.CurrentIntegrationBase.InitializeThirdPartyFunctions();
        }

        public void Dispose()
        {
            // Clears the kit's user so a later test does not start signed in.
            SetCurrentUser(null);
            AppSettings.WebReporter.AppType = appType;
            AppSettings.WebReporter.CurrentIntegrationBase = integration;
            folder.Dispose();
        }

        [Fact]
        public async Task SaleUploadHeadersCarryTheSignedInUsersToken()
        {
            // await using stops the accounts server when the test ends.
            await using var accounts = await AccountsServerStandIn.StartAsync("http://127.0.0.1:0", new Account("501", "cashier@shop.test", "Cashier"));
            var (_, tokens, user) = await OAuthSignInTests.SignInAsync(accounts, "YOUR_QA_CLIENT_ID");
            // The kit keeps the signed-in user and its access token (its store encrypts them with
            // Windows' DPAPI, which this machine lacks).
            SetCurrentUser(user);
            // The field is looked up on UserData's base type, because reflection with NonPublic
            // does not return private fields declared on a base class.
            typeof(UserData).BaseType.GetField("OAuthTokenCache", Hidden).SetValue(user, tokens[0]);

            var headers = await AuthHeaders.GetAuthHeaders();

            Assert.Null(headers.InternalException);
            // The header is "Evdeza-oauthtoken " followed by the first token's value.
            Assert.Equal("Evdeza-oauthtoken " + tokens[0].Token, headers.Result["Authorization"]);
            Assert.Equal("customer-1", headers.Result["customerId"]);
            Assert.False(ConfigFileResolver.ConfigInfo.IsAuthTokenExpired);
        }

        [Fact]
        public async Task WithNoSignedInUser_NoHeadersAreGivenAndTheTokenIsMarkedExpired()
        {
            // Set explicitly, since the constructor does not clear a user left in the kit.
            SetCurrentUser(null);

            var headers = await AuthHeaders.GetAuthHeaders();

            // With no user the failure comes back in InternalException with a null Result, not as
            // a thrown exception.
            Assert.NotNull(headers.InternalException);
            Assert.Null(headers.Result);
            Assert.True(ConfigFileResolver.ConfigInfo.IsAuthTokenExpired);
        }

        [Fact]
        public async Task WithNoSignedInUser_NewAuditsAreKeptOnTheTill()
        {
            using var till = await Till.OpenAsync();
            // Audit availability on the app and ShouldPostMenuAudit on the base product make the
            // repository save audits for this test.
            AppSettings.WebReporter.AppType = new EVDEZAApp { AuditAvilability = true };
            AppSettings.WebReporter.CurrentBaseProduct.ShouldPostMenuAudit = true;
            SetCurrentUser(null);
            var audit = new HelperClientAudit { ClientUID = "audit-1", Type = "Delete", Details = new List<HelperAuditDetail> { new HelperAuditDetail { ProductId = 101, Price = 59, Quantity = 2 } } };

            // Both saves report false with no signed-in user, yet the rows are written to the
            // till's database, as the asserts below check.
            var saved = await new AuditRepositryAccess().SaveAuditsAsync(audit, till.SyncEngine, false, CancellationToken.None);
            var menuSaved = await new AuditRepositryAccess().SaveMenuAuditAsync(false, till.SyncEngine, CancellationToken.None, new MenuAudit { MenuId = "7", MenuName = "Reports" });

            Assert.False(saved.Result);
            Assert.False(menuSaved.Result);
            Assert.Equal("audit-1", Assert.Single(till.Connection.Table<ClientAudit>().ToList()).ClientUID);
            Assert.Equal(101, Assert.Single(till.Connection.Table<AuditDetail>().ToList()).ProductId);
            Assert.Equal("Reports", Assert.Single(till.Connection.Table<MenuAudit>().ToList()).MenuName);
        }

        private static void SetCurrentUser(UserData user)
        {
            // Finds the non-public SetCurrentUser and invokes it on the kit's shared instance.
            typeof(ZOAuthKit).GetMethod("SetCurrentUser", Hidden).Invoke(ZOAuthKit.GetInstance(), new object[] { user });
        }
    }
}
