using System;
using System.Reflection;
using System.Threading.Tasks;
using AccountsServer;
using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.DataAccess.BusinessAccess;
using Evvevo.POS.Inter.EVDEZA.WPF;
using Evvevo.POS.Platform.SyncEngine.Client;
using Evvevo.POS.Tests.Core;
using Evvevo.POS.Tests.StandIns;
using OAuthLib.Evdeza.Accounts.Entity;
using OAuthLib.Evdeza.Accounts.Models;
using Xunit;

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
        /// Selects non-public instance members, reached by reflection below.
        /// </summary>
        private const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Instance;
        private readonly ConfigFolder folder = new ConfigFolder();
        /// <summary>
        /// These global settings are captured as each test instance is constructed and put back in
        /// Dispose.
        /// </summary>
        private readonly IAppType appType = AppSettings.WebReporter.AppType;
        private readonly IntegrationBase integration = AppSettings.WebReporter.CurrentIntegrationBase;

        public EvdezaIntegrationTests()
        {
            // A fresh ConfigFileClass, so one test's expired-token flag does not carry into the
            // next.
            ConfigFileResolver.ConfigInfo = new ConfigFileClass();
            AppSettings.WebReporter.AppType = new EVDEZAApp();
            AppSettings.WebReporter.CustomerId = "customer-1";
            // The integration is built and then initialised, the same order in which the client
            // starts it.
            AppSettings.WebReporter.CurrentIntegrationBase = new EVDEZAIntegrationWPF().BuildNew();
            AppSettings.WebReporter.CurrentIntegrationBase.InitializeThirdPartyFunctions();
        }

        public void Dispose()
        {
            // The user is signed out first, so the kit holds no user from this test.
            SetCurrentUser(null);
            AppSettings.WebReporter.AppType = appType;
            AppSettings.WebReporter.CurrentIntegrationBase = integration;
            folder.Dispose();
        }

        [Fact]
        public async Task SaleUploadHeadersCarryTheSignedInUsersToken()
        {
            await using var accounts = await AccountsServerStandIn.StartAsync("http://127.0.0.1:0", new Account("501", "cashier@shop.test", "Cashier"));
            var (_, tokens, user) = await OAuthSignInTests.SignInAsync(accounts, "YOUR_QA_CLIENT_ID");
            // The kit keeps the signed-in user and its access token (its store encrypts them with
            // Windows' DPAPI, which this machine lacks).
            SetCurrentUser(user);
            // The cache is a private field of UserData's base type. Type.GetField does not return
            // a base type's private fields, so it is looked up on BaseType.
            typeof(UserData).BaseType.GetField("OAuthTokenCache", Hidden).SetValue(user, tokens[0]);

            var headers = await AuthHeaders.GetAuthHeaders();

            Assert.Null(headers.InternalException);
            // The header scheme is "Evdeza-oauthtoken" followed by the access token.
            Assert.Equal("Evdeza-oauthtoken " + tokens[0].Token, headers.Result["Authorization"]);
            Assert.Equal("customer-1", headers.Result["customerId"]);
            Assert.False(ConfigFileResolver.ConfigInfo.IsAuthTokenExpired);
        }

        [Fact]
        public async Task WithNoSignedInUser_NoHeadersAreGivenAndTheTokenIsMarkedExpired()
        {
            SetCurrentUser(null);

            var headers = await AuthHeaders.GetAuthHeaders();

            Assert.NotNull(headers.InternalException);
            Assert.Null(headers.Result);
            // Without a user the call returns an exception and no headers, and marks the token
            // expired.
            Assert.True(ConfigFileResolver.ConfigInfo.IsAuthTokenExpired);
        }

        private static void SetCurrentUser(UserData user)
        {
            // SetCurrentUser is non-public, so it is invoked by reflection on the ZOAuthKit
            // singleton.
            typeof(ZOAuthKit).GetMethod("SetCurrentUser", Hidden).Invoke(ZOAuthKit.GetInstance(), new object[] { user });
        }
    }
}
