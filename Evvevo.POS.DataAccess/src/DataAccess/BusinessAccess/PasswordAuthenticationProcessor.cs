/*
 * Asks the reporting server whether a user, identified by name and password, holds the permission
 * for a given tag, and returns true or false in an OperationResult<bool>. The password is
 * encrypted with a Blowfish object built from the configured key before it goes into the query
 * string. Auth headers are fetched from AuthHeaders before the call, and the JSON reply is mapped
 * onto CheckPermissionRoot and CheckUserPermission. A refusal yields false together with an
 * exception carrying the server's error text, so callers must look at both Result and
 * InternalException.
 */
using Blowfish;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.Platform.SyncEngine.Client;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Web;


namespace Evvevo.POS.DataAccess.BusinessAccess
{
    public class PasswordAuthenticationProcessor
    {
        public virtual async Task<OperationResult<bool>> CheckPermissionForUser(string userName, string password, string tagId, CancellationToken cancellationToken)
        {
            OperationResult<bool> operationResult = new OperationResult<bool>();

            try
            {
                BlowFish blowfish = new BlowFish(AppSettings.WebReporter.BlowFishKey);
                string encryptedPassword = blowfish.Encrypt_ECB_64(password);
                // The user name and the encrypted password are URL-encoded because they can hold
                // reserved characters. tagId and the configured login id go in unencoded.
                string endPoint = string.Format("{0}?userName={1}&passWord={2}&tagId={3}&loginId={4}", "checkUserPermissions",
                    HttpUtility.UrlEncode(userName), HttpUtility.UrlEncode(encryptedPassword), tagId, AppSettings.WebReporter.UserId);

                string host = string.Format(CultureInfo.InvariantCulture, "{0}{1}", AppSettings.WebReporter.WebReporterAPILink, endPoint);

                // The assembled URL is handed to the current base product's
                // SetCompanyDataContextIfRequired, and the returned string replaces it.
                host = AppSettings.WebReporter.CurrentBaseProduct.SetCompanyDataContextIfRequired(host, true);
                OperationResult<Dictionary<string, string>> authTokenResult = await AuthHeaders.GetAuthHeaders();
                // Without auth headers no request is made: the auth lookup's own exception is
                // returned and Result is left false.
                if (authTokenResult.HasError || authTokenResult.Result == null)
                {
                    operationResult.InternalException = authTokenResult.InternalException;
                    return operationResult;
                }
                Dictionary<string, string> headers = authTokenResult.Result;
                // Add throws if the auth headers already hold this key, and that is caught below
                // as a server access error.
                headers.Add("Requested-With", "539");
                APIClient client = new APIClient(host, AuthenticationType.Token, HttpMethod.Get, headers, null);

                APIResult apiResult = await client.GetAPIResultAsync(cancellationToken);

                if (apiResult.HasError && !apiResult.IsSuccess)
                {
                    // Only the inner exception message of the client error is kept, wrapped under
                    // the password authentication code. The message is empty when there is no
                    // inner exception.
                    Exception exception = ExceptionHelper.CustomException(apiResult.InternalException.InnerException?.Message ?? string.Empty);
                    operationResult.InternalException = ExceptionHandler.Exception(exception, exception.Message, "", "", "", InternalExceptionType.Common, ErrorCode.PasswordAuthentication, ExceptionType.ERROR);
                }
                else if (apiResult.IsSuccess)
                {
                    CheckPermissionRoot checkPermissionRoot = JsonConvert.DeserializeObject<CheckPermissionRoot>(apiResult.JSONString);

                    if (checkPermissionRoot.CheckUserPermission.HasPermission)
                    {
                        operationResult.Result = true;
                    }
                    else
                    {
                        operationResult.Result = false;
                        // Description is itself a JSON string. Its error field, when present,
                        // becomes the message attached to the refusal; otherwise the message is
                        // empty.
                        var desc = checkPermissionRoot.CheckUserPermission.Description;
                        string message = string.Empty;
                        if (!string.IsNullOrEmpty(desc))
                        {
                            var obj = JObject.Parse(desc);
                            if (obj["error"] != null)
                            {
                                message = obj["error"].ToString();
                            }
                        }
                        Exception exception = ExceptionHelper.CustomException(message ?? string.Empty);
                        operationResult.InternalException = ExceptionHandler.Exception(exception, exception.Message, "", "", "", InternalExceptionType.Common, ErrorCode.PasswordAuthentication, ExceptionType.ERROR, false);
                    }
                }
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.ServerAccessProcess, ErrorCode.PasswordAuthentication, ExceptionType.ERROR);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
            }

            return operationResult;
        }
    }

    /// <summary>
    /// Top-level shape of the permission reply: an object with a checkUserPermission member.
    /// </summary>
    public class CheckPermissionRoot
    {
        [JsonProperty("checkUserPermission")]
        public CheckUserPermission CheckUserPermission { get; set; }
    }

    /// <summary>
    /// hasPermission decides the result, and description carries the JSON text that is read for the
    /// error message on a refusal.
    /// </summary>
    public class CheckUserPermission
    {
        [JsonProperty("hasPermission")]
        public bool HasPermission { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }
    }
}
