/*
 * Builds URLInfo request descriptions for an OAuth sign-in flow: the browser authorization URL,
 * code and refresh-token exchanges, user info and photo fetches, extra-scope token and scope
 * enhancement requests, and token revocation. UrlUtil keeps client configuration in static fields
 * that callers must fill before use, and each builder copies the values it needs into a fresh
 * URLInfo. URLInfo carries the address, form parameters, headers, HTTP method, a request-kind tag
 * and the user id. Its ToString renders log lines that print only selected parameters and show
 * secret values as their lengths.
 */
using OAuthLib.Evdeza.Accounts.Callback;
using OAuthLib.Evdeza.Accounts.Entity;
using OAuthLib.Evdeza.Accounts.Models;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;

namespace OAuthLib.Evdeza.Accounts.Util
{
    /// <summary>
    /// The static fields below are process-wide mutable state shared by every builder; ClientId and
    /// RedirectUri are read by several methods, so changing them affects every URL built
    /// afterwards.
    /// </summary>
    internal static class UrlUtil
    {
        internal static string ClientId = null;
        internal static string SharedSecret = null;
        internal static string RedirectUri = "http://localhost:20000/";
        internal static string Scopes = null;
        internal static string BaseUrl = null;
        /// <summary>
        /// Overwritten by each GetZOAuthUrl call with a new GUID in 32-hex-digit N format, so only
        /// the most recent authorization request's value is kept.
        /// </summary>
        internal static string State = null;
        internal static URLInfo GetZOAuthUrl(string Scopes, Dictionary<string, string> ExtraParam, string publicKey)
        {
            State = Guid.NewGuid().ToString("N");
            // rook_cook joins the machine name, a fixed app label, the current Unix time in
            // milliseconds and the Windows user name with the __i__ separator, then encrypts the
            // result with SharedSecret, so SharedSecret must be set before this call.
            string rookCook = CryptographyUtil.EncryptWithSymmetricKey(string.Format("{0}__i__{1}__i__{2}__i__{3}", SystemInformation.ComputerName, "Evdeza.Windows.OneAuth", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), SystemInformation.UserName), SharedSecret);
            URLInfo urlInfo = new URLInfo
            {
                UrlString = "https://" + BaseUrl + "/oauth/v2/mobile/auth",
                Parameters = new Dictionary<string, string> {
                    { "state", State },
                    { "response_type", "code" },
                    { "access_type", "offline" },
                    { "client_id", ClientId },
                    { "redirect_uri", RedirectUri },
                    { "ss_id", publicKey },
                    { "rook_cook", rookCook }
                },
                ZSSOUrl = URLInfo.ZSSOUrls.SignInUrl
            };
            if (Scopes != null)
            {
                urlInfo.Parameters.Add("scope", Scopes);
            }
            // Dictionary.Add throws ArgumentException on a duplicate key, so ExtraParam must not
            // repeat any of the seven fixed keys, nor scope when Scopes is given.
            if (ExtraParam != null)
            {
                foreach (var pair in ExtraParam)
                {
                    urlInfo.Parameters.Add(pair.Key, pair.Value);
                }
            }
            return urlInfo;
        }

        /// <summary>
        /// baseUrl is used as given, so unlike BaseUrl in GetZOAuthUrl it must already include the
        /// scheme. firstFetch picks the grant: true exchanges an authorization code along with
        /// rt_hash, and false exchanges refreshToken and sends zuid as mzuid. Arguments the chosen
        /// branch does not use stay out of the parameters, though zuid is always stored on the
        /// result.
        /// </summary>
        internal static URLInfo GetZOAuthTokenUrl(string baseUrl, bool firstFetch, string gtSec = null, string code = null, string gtHash = null, string refreshToken = null, string zuid = null)
        {
            URLInfo urlInfo = new URLInfo
            {
                UrlString = baseUrl + "/oauth/v2/token",
                Method = HttpMethod.Post,
                ZSSOUrl = URLInfo.ZSSOUrls.TokenFetchUrl,
                Zuid = zuid
            };
            if (firstFetch)
            {
                urlInfo.Parameters = new Dictionary<string, string>
                {
                     { "client_id", ClientId },
                    { "redirect_uri", RedirectUri },
                    { "client_secret", gtSec },
                    { "code", code },
                    { "grant_type", "authorization_code" },
                    { "rt_hash", gtHash }
                };
            }
            else
            {
                urlInfo.Parameters = new Dictionary<string, string>
                {
                    { "client_id", ClientId },
                    { "client_secret", gtSec },
                    { "refresh_token", refreshToken },
                    { "grant_type", "refresh_token" },
                    { "mzuid", zuid }
                };
            }
            return urlInfo;
        }
        internal static URLInfo GetZOAuthProfileInfoUrl(string baseUrl, Dictionary<string, string> headers)
        {
            return new URLInfo
            {
                UrlString = baseUrl + "/oauth/user/info",
                ClientHeaders = headers,
                Method = HttpMethod.Post,
                ZSSOUrl = URLInfo.ZSSOUrls.UserInfoFetchUrl
            };
        }

        internal static URLInfo GetZOAuthImageUrl(UserData userData, JArray locationMeta, Dictionary<string, string> clientHeaders)
        {
            // BaseUrl must be non-null here, since Contains is called on it. A BaseUrl containing
            // the local-domain substring checked here selects the matching contacts host; any
            // other value selects the default host.
            string baseUrl = BaseUrl.Contains("localzoho") ? "https://contacts.localzoho.com" : "https://contacts.evdeza.com";
            ImageClass imageClass = new ImageClass();
            // Without location metadata the request goes to the bare contacts host. Otherwise the
            // address is replaced by what ImageClass.TransformURL returns for the metadata, the
            // user's location, the host plus /file/download, and the user id.
            if (locationMeta != null)
            {
                baseUrl = imageClass.TransformURL(locationMeta, userData.Location, baseUrl + "/file/download", userData.Zuid);
            }
            return new URLInfo
            {
                UrlString = baseUrl,
                ClientHeaders = clientHeaders,
                Method = HttpMethod.Get,
                ZSSOUrl = URLInfo.ZSSOUrls.PhotoFetchUrl,
                Zuid = userData.Zuid
            };
        }
        /// <summary>
        /// Sends client_secret and scope with the enhancement_scope grant. Unlike
        /// GetZOAuthTokenUrl, this builder also attaches the caller's headers to the request.
        /// </summary>
        internal static URLInfo GetScopeTokenUrl(string base_Url, string zuid, string newScopes, string clientSecret, Dictionary<string, string> headers)
        {
            return new URLInfo
            {
                UrlString = base_Url + "/oauth/v2/token/internal/getextrascopes",
                Parameters = new Dictionary<string, string> {
					{ "client_secret", clientSecret },
					{ "scope", newScopes },
                    { "client_id", ClientId },
					{ "grant_type", "enhancement_scope" }
				},
                ClientHeaders = headers,
                Method = HttpMethod.Post,
                ZSSOUrl = URLInfo.ZSSOUrls.ScopeTokenUrl,
                Zuid = zuid
            };
        }

        /// <summary>
        /// No Method is set, so it stays null and URLInfo.ToString omits the method line. The state
        /// is taken from the argument rather than from UrlUtil.State.
        /// </summary>
        internal static URLInfo GetScopeEnhancementUrl(string base_Url, string zuid, string newScopes, string scopeToken, string state)
        {
            return new URLInfo
            {
                UrlString = base_Url + "/oauth/v2/token/addscope",
                Parameters = new Dictionary<string, string> {
					{ "scope_token", scopeToken },
					{ "scope", newScopes },
					{ "client_id", ClientId },
					{ "redirect_uri", RedirectUri },
					{ "response_type", "code" },
					{ "state", state },
					{ "access_type", "offline" }
				},
                ZSSOUrl = URLInfo.ZSSOUrls.ScopeEnhanceUrl,
                Zuid = zuid
            };
        }

        /// <summary>
        /// The refresh token is sent as the token parameter, and zuid goes both into the mzuid
        /// parameter and onto the result; the request uses GET.
        /// </summary>
        internal static URLInfo GetRevokeUrl(string accountsBaseUrl, string refreshToken, string zuid)
        {
            return new URLInfo
            {
                UrlString = accountsBaseUrl + "/oauth/v2/token/revoke",
                Parameters = new Dictionary<string, string> {
					{ "token", refreshToken },
					{ "mzuid", zuid }
				},
                Method = HttpMethod.Get,
                ZSSOUrl = URLInfo.ZSSOUrls.SignOutUrl,
                Zuid = zuid
            };
        }
    }
    internal class URLInfo
    {
        /// <summary>
        /// Tags each URLInfo with the kind of request it describes; every builder in UrlUtil sets
        /// one.
        /// </summary>
        internal enum ZSSOUrls
        {
            SignInUrl,
            SignUpUrl,
            AuthToOAuthUrl,
            TokenFetchUrl,
            UserInfoFetchUrl,
            PhotoFetchUrl,
            ScopeTokenUrl,
            ScopeEnhanceUrl,
            SignOutUrl
        }

        internal string UrlString;
        internal Dictionary<string, string> Parameters;
        internal Dictionary<string, string> ClientHeaders;
        internal HttpMethod Method;
        internal ZSSOUrls ZSSOUrl;
        internal string Zuid;

        private const string Event_TAG = "ZSSOEventLog: ";
        private const string NETWORK_TAG = "ZSSONetworkLog: ";
        private const string RESPONSE_TAG = "ZSSOResponseLog: ";
        private const string HEADERS_TAG = "Headers: ";
        private const string URL_TAG = "Url: ";
        private const string PARAMETERS_TAG = "Parameters: ";
        private const string REQUEST_HEADERS_TAG = "RequestHeaders: ";

        public override string ToString()
        {
            var sb = new System.Text.StringBuilder();
            // A null address short-circuits with a single line, so no other field is inspected.
            if (UrlString == null)
            {
                sb.AppendLine("ZSSONetworkLog:  Input Url is Null");
                return sb.ToString();
            }
            if (Method != null)
            {
                sb.AppendLine(NETWORK_TAG + Method);
            }
            // When the address already holds a query, it is split at '?': for a?x=1 the Url line
            // shows a and the Parameters line shows x=1; with several '?' only the text after the
            // last one is shown.
            if (UrlString.Contains('?'))
            {
                sb.AppendLine(URL_TAG + UrlString.Split('?').FirstOrDefault());
                sb.AppendLine(PARAMETERS_TAG + UrlString.Split('?').Last());
                sb.AppendLine(System.Environment.NewLine);
            }
            else
            {
                sb.AppendLine(URL_TAG + UrlString);
            }
            if (Parameters != null)
            {
                // The Parameters label is printed here only when no query line was printed, so the
                // dictionary entries always follow a single label.
                if (!UrlString.Contains('?'))
                {
                    sb.AppendLine(PARAMETERS_TAG);
                }
                foreach (KeyValuePair<string, string> entry in Parameters)
                {
                    string val;
                    // Only ss_id, grant_type and scope appear with their values. client_secret,
                    // refresh_token and scope_token are logged as their lengths, so a 40-character
                    // secret shows as 40, and every other key is left out.
                    if (entry.Key == "ss_id" || entry.Key == "grant_type" || entry.Key == "scope")
                        val = entry.Value;
                    else if (entry.Key == "client_secret" || entry.Key == "refresh_token" || entry.Key == "scope_token")
                        val = entry.Value.Length.ToString();
                    else
                        continue;
                    sb.AppendLine(entry.Key + " = " + val);
                }
            }
            else if (!UrlString.Contains('?'))
            {
                sb.AppendLine("Parameters: No Params");
            }
            else
            {
                sb.AppendLine("No Params");
            }
            if (ClientHeaders != null)
            {
                sb.AppendLine(REQUEST_HEADERS_TAG);
                foreach (KeyValuePair<string, string> entry in ClientHeaders)
                {
                    // Authorization headers are skipped so that their values never reach the log;
                    // every other header is printed in full.
                    if (entry.Key == "Authorization")
                        continue;
                    sb.AppendLine(entry.Key + " = " + entry.Value);
                }
            }
            else
            {
                sb.AppendLine("RequestHeaders: No Headers");
            }

            return sb.ToString();
        }
    }
}
