/*
 * Translates error strings, as sent by the server or raised inside the library, into ZErrorCodes
 * values, and translates those values into readable messages. GetErrorCode and GetErrorDescription
 * are separate tables, so a description passed back through GetErrorCode only finds its code where
 * the two strings match, as with "User Already Present". HandleErrors is the one part that acts:
 * it can delete a user's stored data and then reports the failure to an optional callback.
 */
using OAuthLib.Evdeza.Accounts.Callback;
using OAuthLib.Evdeza.Accounts.Entity;
using System.Threading.Tasks;

namespace OAuthLib.Evdeza.Accounts.Models
{
    /// <summary>
    /// Holds no state; every member is static.
    /// </summary>
    public static class ZErrorUtil
    {
        // Overall Status
        // OK, invalid_client, invalid_client_secret, invalid_code, invalid_mobile_code, invalid_oauthscope
        // invalid_oauthtoken, invalid_redirect_uri, invalid_scope, no_user, access_token_limit_reached,
        // refresh_token_limit_reached, remote_token_error, access_denied, unauthorized_client, network_error,
        // noTokens, generalError, noUser, invalid_json_response

        // Get Error Code from Error Code
        internal static ZErrorCodes GetErrorCode(string errorCode)
        {
            // Matching is ordinal and case-sensitive, so "OK" or "Access_Denied" miss their cases,
            // and a null or unknown string falls to generalError.
            switch (errorCode)
            {
                case "access_denied":
                    return ZErrorCodes.accessDenied;

                case "access_token_limit_reached":
                    return ZErrorCodes.accessTokenLimitReached;

                // The keys mix snake_case server codes, camelCase library names and spaced
                // phrases, and each must be matched exactly as written.
                case "Bad Request":
                    return ZErrorCodes.badRequest;

                case "invalid_client":
                    return ZErrorCodes.invalidClient;

                case "invalid_client_secret":
                    return ZErrorCodes.invalidClientSecret;

                case "invalid_code":
                    return ZErrorCodes.invalidCode;

                case "invalid_fcm_token":
                    return ZErrorCodes.invalidFcmToken;

                case "invalid_grant":
                    return ZErrorCodes.invalidGrant;

                case "invalid_json_response":
                    return ZErrorCodes.invalidJsonResponse;

                case "invalid_mobile_code":
                    return ZErrorCodes.invalidMobileCode;

                case "invalid_oauthscope":
                    return ZErrorCodes.invalidOAuthScope;

                case "invalid_oauthtoken":
                    return ZErrorCodes.invalidOAuthToken;

                case "invalid_redirect_uri":
                    return ZErrorCodes.invalidRedirectUri;

                case "invalid_scope":
                    return ZErrorCodes.invalidScope;

                case "libraryInitFailed":
                    return ZErrorCodes.libraryInitFailed;

                case "network_error":
                    return ZErrorCodes.networkError;

                case "nodata":
                    return ZErrorCodes.noData;

                case "No_SSO_Account":
                    return ZErrorCodes.noSSOAccount;

                case "noTokens":
                    return ZErrorCodes.noTokens;

                case "no_user":
                    return ZErrorCodes.noUser;

                case "ok":
                    return ZErrorCodes.ok;

                case "refresh_token_limit_reached":
                    return ZErrorCodes.refreshTokenLimitReached;

                case "remote_token_error":
                    return ZErrorCodes.remoteTokenError;

                case "scope_enhancement_failed":
                    return ZErrorCodes.scopeEnhancementFailed;

                case "unauthorized_client":
                    return ZErrorCodes.unauthorizedClient;

                case "User Already Present":
                    return ZErrorCodes.userAlreadyPresent;

                case "user_cancelled":
                    return ZErrorCodes.userCancelled;

                default:
                    return ZErrorCodes.generalError;
            }
        }

        /// <summary>
        /// This is an extension method, so callers write code.GetErrorDescription(); ZOAuthKit uses
        /// it to build exception messages.
        /// </summary>
        public static string GetErrorDescription(this ZErrorCodes errorCode)
        {
            switch (errorCode)
            {
                case ZErrorCodes.accessDenied:
                    return "Multiple requests failed with same Refresh Token";

                case ZErrorCodes.accessTokenLimitReached:
                    return "Limit for access token reached.";

                case ZErrorCodes.invalidClient:
                    return "Invalid Client ID (or) client Credentials did not match";

                case ZErrorCodes.invalidClientSecret:
                    return "Client Secret did not match";

                // invalidCode and invalidOAuthToken share one message, as do invalidOAuthScope and
                // invalidScope, so the text alone cannot tell them apart.
                case ZErrorCodes.invalidCode:
                    return "Code Expired (or) Invalid Refresh Token";

                case ZErrorCodes.invalidFcmToken:
                    return "FCM token is invalid";

                case ZErrorCodes.invalidGrant:
                    return "Invalid grant type";

                case ZErrorCodes.invalidJsonResponse:
                    return "Invalid Json Response";

                case ZErrorCodes.invalidMobileCode:
                    return "Refresh token revoked from web, Logout!";

                case ZErrorCodes.invalidOAuthScope:
                    return "Invalid Scopes";

                case ZErrorCodes.invalidOAuthToken:
                    return "Code Expired (or) Invalid Refresh Token";

                case ZErrorCodes.invalidRedirectUri:
                    return "Invalid Redirect Url configured";

                case ZErrorCodes.invalidScope:
                    return "Invalid Scopes";

                case ZErrorCodes.libraryInitFailed:
                    return "Library initialization failed";

                case ZErrorCodes.networkError:
                    return "Network Error";

                case ZErrorCodes.noData:
                    return "No data in redirection";

                case ZErrorCodes.noSSOAccount:
                    return "OneAuth not installed or No account signed into OneAuth";

                case ZErrorCodes.noTokens:
                    return "No Tokens present in DB!";

                case ZErrorCodes.noUser:
                    return "No User present";

                case ZErrorCodes.ok:
                    return "OK";

                case ZErrorCodes.refreshTokenLimitReached:
                    return "Limit for refresh token reached";

                case ZErrorCodes.remoteTokenError:
                    return "Error when getting remote token";

                case ZErrorCodes.scopeEnhancementFailed:
                    return "Scope enhancement Failed";

                case ZErrorCodes.unauthorizedClient:
                    return "OAuth Client is Invalid";

                case ZErrorCodes.userAlreadyPresent:
                    return "User Already Present";

                case ZErrorCodes.userCancelled:
                    return "User cancelled";

                // badRequest and generalError have no case of their own and land here, as does any
                // undefined enum value.
                default:
                    return "Something went wrong";
            }
        }

        // Handling some Errors which we generate in our side
        internal static async Task HandleErrors(ZErrorCodes errorCode, UserData userData = null, IZTokenCallback callback = null)
        {
            // The method awaits nothing, so it runs to completion before returning its task.
            // GetInstance logs and returns null when the library is not initialised, and the
            // removal below would then throw.
            ZOAuthKit oAuthKit = ZOAuthKit.GetInstance();
            if (errorCode == ZErrorCodes.invalidMobileCode)
            {
                // invalidMobileCode means the refresh token was revoked from the web, so the
                // user's rows are dropped from the database. A caller passing this code must
                // supply userData, because a null one throws here.
                oAuthKit.RemoveUserFromDB(userData.Zuid);
            }

            // The callback is optional, and when given it receives the code with a null exception,
            // so handlers must not depend on having one.
            if (callback != null)
            {
                callback.TokenFetchFailed(errorCode, null);
            }
        }
    }
}
