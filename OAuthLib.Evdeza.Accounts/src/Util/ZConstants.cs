/*
 * Holds the fixed strings for request and response fields, header names and the token prefix, plus
 * local storage names, log names and a port number. All are compile-time constants with no
 * behaviour.
 */
using System;

namespace OAuthLib.Evdeza.Accounts.Util
{
    /// <summary>
    /// JSON Constants and general Constants
    /// </summary>
    internal static class ZConstants
    {
        #region Configs
        internal const String JsonAccessToken = "access_token";
        internal const String JsonAccessType = "access_type";
        internal const String JsonAccountsServer = "accounts-server";
        internal const String JsonAuthorizationCode = "authorization_code";
        internal const String JsonAuthorizationHeader = "Authorization";
        internal const String JsonClientId = "client_id";
        internal const String JsonClientSecret = "client_secret";
        internal const String JsonCode = "code";
        /// <summary>
        /// Unlike the snake_case keys, this one is capitalised, as are Signature and ZUID below;
        /// the exact casing is the key's value.
        /// </summary>
        internal const String JsonEmail = "Email";
        internal const String JsonError = "error";
        internal const String JsonExpiresIn = "expires_in";
        internal const String JsonForceLogout = "forcelogout";
        internal const String JsonGrantType = "grant_type";
        internal const String JsonLocation = "location";
        /// <summary>
        /// Ends in a space, so a value appended directly after it stays separated from the prefix.
        /// </summary>
        internal const String JsonOAuthPrefix = "Evdeza-oauthToken ";
        internal const String JsonRedirectUri = "redirect_uri";
        internal const String JsonRefreshToken = "refresh_token";
        internal const String JsonResponseType = "response_type";
        internal const String JsonRookCook = "rook_cook";
        internal const String JsonGTHash = "gt_hash"; // get token hash
        internal const String JsonGTSec = "gt_sec"; // device secret					
        internal const String JsonScope = "scope";
        internal const String JsonSignature = "Signature";
        internal const String JsonSecretKey = "secretkey";
        internal const String JsonScopeToken = "scope_token";
        internal const String JsonSSID = "ss_id";
        internal const String JsonState = "state";
        internal const String JsonStatus = "status";
        internal const String JsonXLocationMeta = "X-Location-Meta";
        internal const String JsonZuid = "ZUID";


        /// <summary>
        /// Names for local storage: the SQLite database file, its folder, the settings container
        /// and the event and failure log files with their folder.
        /// </summary>
        internal const String DBName = "zoauth.lib.sqlite";
        internal const String ZFolderName = "zouthLib";
        internal const String LOCAL_SETTINGS_CONTAINER_NAME = "Sso_Framework_Container";
        internal const String LogFileName_Event = "Event.log";
        internal const String LogFileName_Failure = "Failure.log";
        internal const String LogFolderName = "SSOLogs";
        /// <summary>
        /// Being const, this value is compiled into every place that uses it, so changing it means
        /// rebuilding those callers.
        /// </summary>
        internal const Int32 PortNumber = 20000;
        #endregion
    }
}
