// Stand-in for the sign-in accounts service that OAuthLib (ZOAuthKit, AccountsHandler,
// NetworkUtil) calls. It has no login page: the authorize call signs in the account it was started
// with and redirects to the app's listener (http://localhost:20000/) with a code and the client
// secret encrypted to the app's key (ss_id); the token, user-info and revoke calls then go to the
// "accounts-server" named in that redirect, i.e. to this stand-in.
// Start: dotnet run --project stubs/AccountsServer -- --urls http://127.0.0.1:5090 --user-email cashier@localhost --user-name Cashier
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace AccountsServer
{
    public sealed class AccountsServerStandIn : IAsyncDisposable
    {
        /// <summary>
        /// Token lifetime; the client adds expires_in to the time in milliseconds.
        /// </summary>
        private const long ExpiresInMilliseconds = 3600000;
        private const string Location = "local";

        private readonly ConcurrentDictionary<string, string> clientSecrets = new ConcurrentDictionary<string, string>();
        private readonly ConcurrentDictionary<string, Grant> grants = new ConcurrentDictionary<string, Grant>();
        private readonly ConcurrentDictionary<string, Grant> refreshTokens = new ConcurrentDictionary<string, Grant>();
        private readonly ConcurrentDictionary<string, (string Zuid, DateTime ValidUntil)> accessTokens = new ConcurrentDictionary<string, (string, DateTime)>();
        private WebApplication app;

        /// <summary>
        /// The account that the authorize call signs in; null refuses the sign-in (access_denied).
        /// </summary>
        public Account SignedInAccount { get; set; }

        public string Url => app.Urls.First();

        public static async Task Main(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            if (string.IsNullOrEmpty(builder.Configuration["urls"]))
            {
                builder.WebHost.UseUrls("http://127.0.0.1:5090");
            }
            var standIn = new AccountsServerStandIn
            {
                SignedInAccount = new Account("1", builder.Configuration["user-email"] ?? "cashier@localhost", builder.Configuration["user-name"] ?? "Cashier"),
            };
            await standIn.Build(builder).RunAsync();
        }

        public static async Task<AccountsServerStandIn> StartAsync(string url, Account account)
        {
            var builder = WebApplication.CreateBuilder();
            builder.WebHost.UseUrls(url);
            var standIn = new AccountsServerStandIn { SignedInAccount = account };
            await standIn.Build(builder).StartAsync();
            return standIn;
        }

        public async ValueTask DisposeAsync()
        {
            await app.StopAsync();
            await app.DisposeAsync();
        }

        private WebApplication Build(WebApplicationBuilder builder)
        {
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            app = builder.Build();
            app.MapGet("/oauth/v2/mobile/auth", Authorize);
            app.MapPost("/oauth/v2/token", Token);
            app.MapPost("/oauth/user/info", UserInfo);
            app.MapGet("/oauth/v2/token/revoke", Revoke);
            return app;
        }

        /// <summary>
        /// Signs in the account and redirects to redirect_uri with state, code, location,
        /// accounts-server, gt_hash and gt_sec (the client secret, RSA/PKCS#1 to ss_id, base 64).
        /// </summary>
        private IResult Authorize(HttpRequest request)
        {
            var q = request.Query;
            string clientId = q["client_id"], redirectUri = q["redirect_uri"], state = q["state"], publicKey = q["ss_id"];
            if (string.IsNullOrEmpty(clientId) || q["response_type"] != "code")
            {
                return Results.BadRequest(new JsonObject { ["error"] = "invalid_client" });
            }
            // Any absolute loopback redirect URI is accepted without being registered first,
            // whereas an OAuth provider checks redirect_uri against the URIs registered for the
            // client.
            if (!Uri.TryCreate(redirectUri, UriKind.Absolute, out var redirect) || !redirect.IsLoopback)
            {
                return Results.BadRequest(new JsonObject { ["error"] = "invalid_redirect_uri" });
            }
            if (SignedInAccount == null)
            {
                return Results.Redirect(redirectUri + "?state=" + Uri.EscapeDataString(state ?? string.Empty) + "&error=access_denied");
            }
            string encryptedSecret;
            // Any client_id is accepted, and its secret is made at random on the first authorize
            // call and kept only in memory, whereas an OAuth provider issues a client's secret
            // when the client is registered, not during sign-in.
            var secret = clientSecrets.GetOrAdd(clientId, _ => RandomHex(20));
            try
            {
                using var rsa = RSA.Create();
                rsa.ImportSubjectPublicKeyInfo(Convert.FromBase64String(string.Concat((publicKey ?? string.Empty).Where(c => !char.IsWhiteSpace(c)))), out _);
                encryptedSecret = Convert.ToBase64String(rsa.Encrypt(Encoding.UTF8.GetBytes(secret), RSAEncryptionPadding.Pkcs1));
            }
            catch (Exception exception) when (exception is FormatException || exception is CryptographicException)
            {
                return Results.Redirect(redirectUri + "?state=" + Uri.EscapeDataString(state ?? string.Empty) + "&error=invalid_client");
            }
            var code = RandomHex(16);
            var grant = new Grant(clientId, redirectUri, RandomHex(16), SignedInAccount.Zuid);
            grants[code] = grant;
            var query = new[]
            {
                ("state", state ?? string.Empty), ("code", code), ("location", Location), ("accounts-server", BaseUrl(request)),
                ("gt_hash", grant.Hash), ("gt_sec", encryptedSecret),
            };
            return Results.Redirect(redirectUri + "?" + string.Join("&", query.Select(p => p.Item1 + "=" + Uri.EscapeDataString(p.Item2))));
        }

        /// <summary>
        /// authorization_code: the code once, with its client, redirect uri, secret and hash, gives
        /// access and refresh tokens and the X-Location-Meta header; refresh_token gives a new access token.
        /// </summary>
        private IResult Token(HttpRequest request, HttpResponse response)
        {
            var q = request.Query;
            string clientId = q["client_id"];
            if (!clientSecrets.TryGetValue(clientId ?? string.Empty, out var secret) || secret != q["client_secret"])
            {
                return Results.BadRequest(new JsonObject { ["error"] = "invalid_client_secret" });
            }
            if (q["grant_type"] == "authorization_code")
            {
                if (!grants.TryRemove(q["code"].ToString(), out var grant) || grant.ClientId != clientId || grant.RedirectUri != q["redirect_uri"] || grant.Hash != q["rt_hash"])
                {
                    return Results.BadRequest(new JsonObject { ["error"] = "invalid_code" });
                }
                var refreshToken = RandomHex(24);
                refreshTokens[refreshToken] = grant;
                var meta = new JsonArray(new JsonObject
                {
                    ["location"] = Location, ["basedomain"] = request.Host.Host, ["server_url"] = BaseUrl(request),
                    ["is_prefixed"] = false, ["equivalent_basedomains"] = string.Empty,
                });
                response.Headers["X-Location-Meta"] = Convert.ToBase64String(Encoding.UTF8.GetBytes(meta.ToJsonString()));
                return Results.Json(new JsonObject
                {
                    ["access_token"] = NewAccessToken(grant.Zuid), ["refresh_token"] = refreshToken,
                    ["expires_in"] = ExpiresInMilliseconds, ["token_type"] = "Bearer", ["api_domain"] = BaseUrl(request),
                });
            }
            if (q["grant_type"] == "refresh_token")
            {
                if (!refreshTokens.TryGetValue(q["refresh_token"].ToString(), out var grant) || grant.ClientId != clientId)
                {
                    return Results.BadRequest(new JsonObject { ["error"] = "invalid_code" });
                }
                if (!string.IsNullOrEmpty(q["mzuid"]) && q["mzuid"] != grant.Zuid)
                {
                    return Results.BadRequest(new JsonObject { ["error"] = "invalid_mobile_code" });
                }
                return Results.Json(new JsonObject { ["access_token"] = NewAccessToken(grant.Zuid), ["expires_in"] = ExpiresInMilliseconds, ["token_type"] = "Bearer" });
            }
            return Results.BadRequest(new JsonObject { ["error"] = "invalid_grant" });
        }

        /// <summary>
        /// The signed-in account for "Authorization: Evdeza-oauthToken &lt;access token&gt;".
        /// </summary>
        private IResult UserInfo(HttpRequest request)
        {
            var header = request.Headers.Authorization.ToString();
            const string Scheme = "Evdeza-oauthToken ";
            var token = header.StartsWith(Scheme, StringComparison.Ordinal) ? header.Substring(Scheme.Length) : null;
            var account = SignedInAccount;
            if (token == null || !accessTokens.TryGetValue(token, out var entry) || entry.ValidUntil < DateTime.UtcNow || account == null || account.Zuid != entry.Zuid)
            {
                return Results.Json(new JsonObject { ["error"] = "invalid_oauthtoken" }, statusCode: StatusCodes.Status401Unauthorized);
            }
            return Results.Json(new JsonObject { ["ZUID"] = account.Zuid, ["Email"] = account.Email, ["Display_Name"] = account.DisplayName });
        }

        /// <summary>
        /// Revokes the refresh token (and with it the sign-in).
        /// </summary>
        private IResult Revoke(HttpRequest request)
        {
            var revoked = refreshTokens.TryRemove(request.Query["token"].ToString(), out _);
            return revoked ? Results.Json(new JsonObject { ["status"] = "success" }) : Results.BadRequest(new JsonObject { ["error"] = "invalid_code" });
        }

        private string NewAccessToken(string zuid)
        {
            var token = RandomHex(24);
            accessTokens[token] = (zuid, DateTime.UtcNow.AddMilliseconds(ExpiresInMilliseconds));
            return token;
        }

        private static string BaseUrl(HttpRequest request)
        {
            return request.Scheme + "://" + request.Host.Value;
        }

        private static string RandomHex(int bytes)
        {
            return Convert.ToHexString(RandomNumberGenerator.GetBytes(bytes)).ToLowerInvariant();
        }

        private sealed record Grant(string ClientId, string RedirectUri, string Hash, string Zuid);
    }

    /// <summary>
    /// An account of the stand-in: its user id (ZUID), e-mail and display name.
    /// </summary>
    public sealed record Account(string Zuid, string Email, string DisplayName);
}
