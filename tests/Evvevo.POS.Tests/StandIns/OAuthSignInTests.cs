using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using System.Web;
using AccountsServer;
using OAuthLib.Evdeza.Accounts.Callback;
using OAuthLib.Evdeza.Accounts.Entity;
using OAuthLib.Evdeza.Accounts.Models;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.X509;
using Xunit;

namespace Evvevo.POS.Tests.StandIns
{
    /// <summary>
    /// The sign-in of OAuthLib against the accounts stand-in, up to its tokens and user.
    /// PresentLoginScreenInBrowser itself needs Windows (WinForms, a browser, DPAPI), so the test
    /// plays the browser and calls the steps it runs after the redirect.
    /// </summary>
    public class OAuthSignInTests
    {
        private const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Instance;

        [Fact]
        public async Task SignInRedirectGivesTokensThatTheAccountsServerAccepts()
        {
            await using var accounts = await AccountsServerStandIn.StartAsync("http://127.0.0.1:0", new Account("501", "cashier@shop.test", "Cashier"));
            ZOAuthKit.Init("pos-client", "POS.sales.ALL", ZBuildType.Live_SSO, false, false, Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")));

            var (grant, tokens, user) = await SignInAsync(accounts, "pos-client");

            Assert.Equal(3, tokens.Count);
            Assert.All(tokens, t => Assert.Equal(ZErrorCodes.ok, t.Status));
            Assert.Equal(accounts.Url, grant["accounts-server"]);
            Assert.Equal("501", user.Zuid);
            Assert.Equal("cashier@shop.test", user.Email);

            // A redirect that does not carry the state this sign-in sent is refused.
            var callback = typeof(ZOAuthKit).GetField("TokenCallback", BindingFlags.NonPublic | BindingFlags.Static);
            callback.SetValue(null, DispatchProxy.Create<IZTokenCallback, FetchFailures>());
            var forged = typeof(ZOAuthKit).GetMethod("HandleRedirection", Hidden).Invoke(ZOAuthKit.GetInstance(), new object[] { new NameValueCollection { { "state", "Test" }, { "code", "forged" } } });
            callback.SetValue(null, null);
            Assert.Null(forged);
            Assert.Equal(new[] { "TokenFetchFailed" }, FetchFailures.Calls);
        }

        public class FetchFailures : DispatchProxy
        {
            public static readonly List<string> Calls = new List<string>();

            protected override object Invoke(MethodInfo targetMethod, object[] args)
            {
                Calls.Add(targetMethod.Name);
                return null;
            }
        }

        /// <summary>
        /// The sign-in of the initialised kit, up to its tokens (access, refresh, client secret) and user.
        /// </summary>
        internal static async Task<(Dictionary<string, string> Grant, List<ZToken> Tokens, UserData User)> SignInAsync(AccountsServerStandIn accounts, string clientId)
        {
            var kit = ZOAuthKit.GetInstance();

            // The key pair the kit decrypts the client secret with, made as PresentLoginScreenInBrowser does.
            var cryptType = typeof(ZOAuthKit).Assembly.GetType("OAuthLib.Evdeza.Accounts.Util.CryptographyUtil");
            var crypt = cryptType.GetMethod("GenerateKeys", Hidden).Invoke(Activator.CreateInstance(cryptType, true), null);
            typeof(ZOAuthKit).GetField("Crypt", Hidden).SetValue(kit, crypt);
            var keyPair = (AsymmetricCipherKeyPair)cryptType.GetField("KeyPair", Hidden).GetValue(crypt);
            var publicKey = Convert.ToBase64String(SubjectPublicKeyInfoFactory.CreateSubjectPublicKeyInfo(keyPair.Public).GetDerEncoded());

            // The browser: the sign-in page redirects to the app's listener with the grant.
            using var browser = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });
            // The state of this sign-in, drawn as GetZOAuthUrl draws it (that needs WinForms).
            var state = Guid.NewGuid().ToString("N");
            typeof(ZOAuthKit).Assembly.GetType("OAuthLib.Evdeza.Accounts.Util.UrlUtil").GetField("State", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, state);
            var signIn = await browser.GetAsync(accounts.Url + "/oauth/v2/mobile/auth?state=" + state + "&response_type=code&access_type=offline&client_id=" + clientId + "&redirect_uri="
                + Uri.EscapeDataString("http://localhost:20000/") + "&ss_id=" + Uri.EscapeDataString(publicKey));
            Assert.Equal(HttpStatusCode.Redirect, signIn.StatusCode);
            NameValueCollection redirect = HttpUtility.ParseQueryString(signIn.Headers.Location.Query);

            var grant = (Dictionary<string, string>)typeof(ZOAuthKit).GetMethod("HandleRedirection", Hidden).Invoke(kit, new object[] { redirect });
            var fetch = (Task)typeof(ZOAuthKit).GetMethod("FetchOAuthTokenAsync", Hidden).Invoke(kit, new object[] { grant });
            await fetch;
            var tokens = ((IEnumerable<ZToken>)fetch.GetType().GetProperty("Result").GetValue(fetch)).ToList();
            var user = await (Task<UserData>)typeof(ZOAuthKit).GetMethod("FetchProfileInfoAsync", Hidden).Invoke(kit, new object[] { tokens[0].Token, grant["location"], grant["accounts-server"] });
            return (grant, tokens, user);
        }
    }
}
