/*
 * Gets an access token for one signed-in account. It serves the token from an in-memory cache and
 * renews it through the token endpoint when the token is expired or a refresh is forced.
 * GetOAuthTokenAsync wraps GetToken, which loads the cache from storage on first use and then
 * calls RefreshAccessTokenAsync under a one-slot semaphore. That method reads the stored refresh
 * token and client secret and sends them. It either saves the new token to storage and the cache,
 * or clears the cache and returns a token that carries the error.
 */
using Newtonsoft.Json.Linq;
using OAuthLib.Evdeza.Accounts.Callback;
using OAuthLib.Evdeza.Accounts.Entity;
using OAuthLib.Evdeza.Accounts.Util;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace OAuthLib.Evdeza.Accounts.Models
{
    public class AccountsHandler
    {
        /// <summary>
        /// Shared by every caller. A successful refresh sets it and a failed refresh sets it to
        /// null, and GetToken uses that to tell the two outcomes apart.
        /// </summary>
        internal ZOAuthToken OAuthTokenCache;
        private IZTokenCallback TokenCallback;
        public string Zuid { get; internal set; }
        /// <summary>
        /// Guards only the first load of the cache from storage.
        /// </summary>
        private readonly object cacheLock = new object();
        /// <summary>
        /// Lets one refresh run at a time, and waiting callers check expiry again once they enter.
        /// </summary>
        protected SemaphoreSlim semaphore = new SemaphoreSlim(initialCount: 1, maxCount: 1);

        internal AccountsHandler()
        {
        }
        internal async Task<ZOAuthToken> RefreshAccessTokenAsync(UserData userData, bool specialCase = false)
        {
            ZOAuthToken accessToken = null;
            var oAuthKit = ZOAuthKit.GetInstance();
            // A missing refresh token or client secret returns null, which GetToken turns into an
            // exception.
            var refreshToken = oAuthKit.GetZOAuthToken(userData.Zuid, "RT").Token;
            if (refreshToken == null)
            {
                return null;
            }
            var clientSecret = oAuthKit.GetZOAuthToken(userData.Zuid, "CS").Token;
            if (clientSecret == null)
            {
                return null;
            }
            NetworkUtil.Response response = await NetworkUtil.ConnectAsync(UrlUtil.GetZOAuthTokenUrl(userData.AccountsBaseURL, false, clientSecret, refreshToken: refreshToken, zuid: Zuid)).ConfigureAwait(false);
            if (response.JsonResponse.TryGetValue("access_token", out JToken token))
            {
                string message = "Access Token Refreshed";
                LoggerUtil.LogEvent(message);
                LoggerUtil.GetInstance().LogEventToFile(message);
                // The expiry is the raw expires_in value added to the current Unix time in
                // milliseconds.
                long validUpto = long.Parse(response.JsonResponse["expires_in"].ToString()) + DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                accessToken = new ZOAuthToken(token.ToString(), validUpto, userData.Scopes, "AT");
                oAuthKit.UpdateToken(accessToken.GetTokenTable(userData.Zuid));
                OAuthTokenCache = accessToken;
                // Only this caller gets the offset copy; the cache and storage keep the token
                // unchanged.
                if (specialCase)
                {
                    accessToken = accessToken.ReturnOffsetOAuthToken();
                }
                LoggerUtil.LogEvent($"Token Expires At: {new DateTime(accessToken.ValidUpto).TimeOfDay}");
            }
            else
            {
                // The error field is mapped to an error code when present, otherwise the general
                // error code is used, and the cache is cleared so the next GetToken call reloads
                // it from storage.
                if (response.JsonResponse.TryGetValue("error", out JToken errorToken))
                {
                    accessToken = new ZOAuthToken(ZErrorUtil.GetErrorCode(errorToken.ToString()), new Exception(errorToken.ToString()));
                }
                else
                {
                    accessToken = new ZOAuthToken(ZErrorCodes.generalError, new Exception("Failed To fetch tokens"));
                }
                string log = "Refresh Access Token Failed: ";
                LoggerUtil.LogEvent(log, accessToken.Exception.Message);
                LoggerUtil.GetInstance().LogEventToFile(log, accessToken.Exception.Message);
                OAuthTokenCache = null;
            }
            return accessToken;
        }
        internal async Task<ZOAuthToken> GetOAuthTokenAsync(UserData userData, bool forceRefresh = false, bool specialCase = false)
        {
            var result = await GetToken(userData, forceRefresh, specialCase).ConfigureAwait(false);
            // An invalidMobileCode result removes the account from storage before the result is
            // returned.
            if(result.Status == ZErrorCodes.invalidMobileCode)
            {
                ZOAuthKit.GetInstance().RemoveUserFromDB(userData.Zuid);
            }
            return result;
        }
        internal async Task<ZOAuthToken> GetToken(UserData userData, bool forceRefresh, bool specialCase)
        {
            // Double-checked locking: the outer test skips the lock once the cache is filled, and
            // the inner test keeps two threads from both loading it.
            if (OAuthTokenCache == null)
            {
                lock(cacheLock)
                {
                    if(OAuthTokenCache == null)
                        OAuthTokenCache = ZOAuthKit.GetInstance().GetZOAuthToken(userData.Zuid, "AT");
                }
            }
            if(forceRefresh || OAuthTokenCache.HasExpired(specialCase))
            {
                // If the semaphore is not entered within 30 seconds, WaitAsync throws before the
                // try, so nothing is released for a slot that was never taken.
                var cts = new CancellationTokenSource(30000); // 30s
                await semaphore.WaitAsync(cts.Token).ConfigureAwait(false);

                try
                {
                    // Checked again after waiting, so callers queued behind a refresh that just
                    // finished reuse its token.
                    if (forceRefresh || OAuthTokenCache.HasExpired(specialCase))
                    {
                        var refreshed = await RefreshAccessTokenAsync(userData).ConfigureAwait(false);
                        if(refreshed == null)
                        {
                            throw new Exception("No Tokens present in DB!");
                        }    
                        // A failed refresh has cleared the cache, so the error token is returned.
                        // On success, control falls through and returns the refreshed cache.
                        if(OAuthTokenCache == null)
                        {
                            return refreshed;
                        }
                    }
                }
                catch(Exception ex)
                {
                    // Exceptions that map to the general error code are rethrown, and any other
                    // code is returned inside a token.
                    var errorCode = ZErrorUtil.GetErrorCode(ex.Message);
                    if(errorCode == ZErrorCodes.generalError)
                    {
                        throw;
                    }
                    return new ZOAuthToken(errorCode, ex);
                }
                finally
                {
                    semaphore.Release();
                }
            }
            return specialCase ? OAuthTokenCache.ReturnOffsetOAuthToken() : OAuthTokenCache;
        }
    }
}
