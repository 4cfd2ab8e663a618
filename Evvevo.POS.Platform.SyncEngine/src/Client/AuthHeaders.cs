/*
 * Builds the header dictionary used for API calls. When third-party login access is on,
 * GetAuthHeaders first obtains a fresh key through GetAuthKey and stores it in the shared
 * AppSettings.WebReporter.AthuenticationKey. It then asks the current app type to build headers
 * from a key and the customer id. Failures come back inside the OperationResult instead of being
 * thrown.
 */
namespace Evvevo.POS.Platform.SyncEngine.Client
{
    using Evvevo.POS.Core.Common;
    using Evvevo.POS.Core.Exceptions;
    using Evvevo.POS.Core.Settings;

    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Threading.Tasks;

    /// <summary>
    /// auth header
    /// </summary>
    public static class AuthHeaders
    {
        /// <summary>
        /// Gets the authentication headers.
        /// </summary>
        /// <param name="considerCustomAuthToken">if set to <c>true</c> [consider custom authentication token].</param>
        /// <param name="authKey">The authentication key.</param>
        /// <param name="addonServiceUserId">The addon service user identifier.</param>
        /// <param name="requestJson">The request json.</param>
        /// <returns></returns>
        public static async Task<OperationResult<Dictionary<string, string>>> GetAuthHeaders(bool considerCustomAuthToken = false, string authKey = "", string addonServiceUserId = "", string requestJson = "")
        {
            OperationResult<Dictionary<string, string>> result = new OperationResult<Dictionary<string, string>>();

            try
            {
                // Without third-party login access, no key is fetched and the stored
                // AthuenticationKey is used as is.
                if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
                {
                    if (!AppSettings.WebReporter.IsInternetAvailable())
                    {
                        // When offline, an empty dictionary is returned with no error, so a
                        // request built from it goes out without auth headers.
                        result.Result = new Dictionary<string, string>();
                        return result;
                    }
                    var authKeyResult = await GetAuthKey();
                    // The session is ended only when the fetch reports an error and carries an
                    // exception: the expired flag is saved to config before logout, the same order
                    // APIClient uses on a 401.
                    if (authKeyResult.HasError && authKeyResult.InternalException != null)
                    {
                        result.InternalException = authKeyResult.InternalException;
                        ConfigFileResolver.ConfigInfo.IsAuthTokenExpired = true;
                        ConfigFileResolver.WriteConfigurationFile();
                        await AppSettings.WebReporter.CurrentIntegrationBase.CheckAndLogoutAsync();
                        return result;
                    }
                    // The fetched key overwrites shared state even when considerCustomAuthToken is
                    // true; that flag only chooses which key this one header set uses.
                    AppSettings.WebReporter.AthuenticationKey = authKeyResult.Result;
                }

                // With considerCustomAuthToken true and authKey "abc", headers are built from
                // "abc"; otherwise they are built from the stored key.
                result.Result = AppSettings.WebReporter.AppType.GetAuthHeaders(considerCustomAuthToken ? authKey : AppSettings.WebReporter.AthuenticationKey, AppSettings.WebReporter.CustomerId, considerCustomAuthToken, addonServiceUserId, requestJson);
            }
            catch (Exception ex)
            {
                // The exception is logged and returned, and Result stays null.
                var internalException = ExceptionHandler.Exception(ex, "Error occurred while assigning authentication token", "", "", "", InternalExceptionType.Common, ErrorCode.AuthenticationFailed, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
            }
            return result;
        }

        /// <summary>
        /// Gets the authentication key.
        /// </summary>
        /// <returns></returns>
        public static async Task<OperationResult<string>> GetAuthKey()
        {
            OperationResult<string> result = new OperationResult<string>();

            try
            {
                // The integration's result replaces the local one entirely; only when that call
                // throws does the empty local result carry the exception.
                result = await AppSettings.WebReporter.CurrentIntegrationBase.FatchSequenceToken();
            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex, "Error occurred while fetching authentication token", "", "", "", InternalExceptionType.Common, ErrorCode.AuthenticationFailed, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
            }
            return result;
        }
    }
}
