/*
 * Signs this install into the web reporter service and then fetches the signed-in user's login
 * details. GetAuthToken builds request headers and, for non-demo licences, a Blowfish-encrypted
 * credentials body from GenerateLoginCredenctials. It posts these to /mauth/login, returns the
 * token and writes licence-expiry alert fields into the shared AppSettings.WebReporter state.
 * GetLoginInfo takes headers from AuthHeaders, reads /loginInfo and stores the user id and server
 * date back into the same settings before returning the session, location and organization data.
 * Exceptions raised inside either method's try block are reported through
 * OperationResult.InternalException instead of being thrown.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.Platform.Registration.Models.HelperModels;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Blowfish;
using Evvevo.POS.Platform.SyncEngine.Client;

namespace Evvevo.POS.Platform.Registration.BusinessAccess
{
    /// <summary>
    /// Holds no instance fields; everything it reads and writes lives in AppSettings.WebReporter
    /// and ConfigFileResolver.
    /// </summary>
    public class LoginActivator
    {
        /// <summary>
        /// Encrypted with the configured Blowfish key and sent as the Reference-Key header, only on
        /// demo logins.
        /// </summary>
        public   const string BlowFishReferenceKey = "EvveVo";
        /// <summary>
        /// Returns the token in Result on success; on any failure Result stays null and
        /// InternalException is set instead.
        /// </summary>
        public virtual async Task<OperationResult<string>> GetAuthToken(string appLicenceType, CancellationToken token)
        {
            Log.Info($" Inside GetAuthToken ", MethodBase.GetCurrentMethod());
            var operationResult = new OperationResult<string>();

            try
            {
                // Cleared before anything else, so a failed call, or a token with more than 15
                // days left, leaves no stale alert from an earlier login.
                AppSettings.WebReporter.IsExpiryAlert = false;
                AppSettings.WebReporter.ExpiryAlertContent = string.Empty;
                AppSettings.WebReporter.ExpiryAlertShortContent = string.Empty;

                var host = string.Format(CultureInfo.InvariantCulture, "{0}{1}", AppSettings.WebReporter.WebReporterLink, "/mauth/login");
                var headers = new Dictionary<string, string>();

                // A demo licence sends customerId and emailId in the query string, encrypted
                // Request-Type and Reference-Key headers, and an empty body. Any other licence
                // type sends device identity headers and the encrypted credentials body instead.
                if (StringHelper.ConvertLower(appLicenceType).Equals("demo", StringComparison.Ordinal))
                {
                    BlowFish blowfish = new BlowFish(AppSettings.WebReporter.BlowFishKey);
                    host = string.Format(CultureInfo.InvariantCulture, "{0}{1}?customerId={2}&emailId={3}", AppSettings.WebReporter.WebReporterLink, "/mauth/login"
                    , AppSettings.WebReporter.CustomerId, AppSettings.WebReporter.EmailId);
                    // Encrypts the licence type exactly as passed in, not its lowered form.
                    headers.Add("Request-Type", blowfish.Encrypt_ECB_64(appLicenceType));
                    headers.Add("Reference-Key", blowfish.Encrypt_ECB_64(BlowFishReferenceKey));
                }
                else
                {
                    headers.Add("Device-UUID", AppSettings.WebReporter.DeviceId);
                    headers.Add("Device-Auth-Allowed", "true");
                    headers.Add("Device-Model", Environment.MachineName);
                    headers.Add("Register-ID", AppSettings.WebReporter.RegisterName);
                }
                // Added after both branches, so every login carries the product code.
                headers.Add("Requested-With", ConfigFileResolver.ConfigInfo.ProductCode);


                // The demo test is repeated here to pick the body and must stay in step with the
                // branch above.
                var client = new APIClient(host, AuthenticationType.BaseAppKey, HttpMethod.Post, headers,
                StringHelper.ConvertLower(appLicenceType).Equals("demo", StringComparison.Ordinal) ? string.Empty : GenerateLoginCredenctials());


                // The response body is written to the log for this call, unlike in GetLoginInfo.
                var result = await client.GetAPIResultAsync(token, 2, WriteResponseInLog: true);
                // A failed call is tagged ServerAccessProcess, while a successful call whose
                // status is not success is tagged AuthenticationTokenProcess; both use
                // ErrorCode.LoginFailure.
                if (!result.IsSuccess || result.HasError)
                {
                    // CustomException swaps one specific HResult for ExceptionHelper's
                    // internet-check exception, so the caller sees that in place of the raw inner
                    // exception.
                    var exception = CustomException(result?.InternalException?.InnerException);
                    InternalException internalException = ExceptionHandler.Exception(exception, exception.Message
                        , exceptionHandlerType: InternalExceptionType.ServerAccessProcess, exceptionErrorCode: ErrorCode.LoginFailure);
                    operationResult.InternalException = internalException;
                }
                else
                if (result.IsSuccess)
                {
                    var mauthToken = JsonConvert.DeserializeObject<MAuthToken>(result.JSONString);
                    // Only a status of success, compared after lowering, yields a token; any other
                    // status counts as a login failure.
                    if (StringHelper.ConvertLower(mauthToken.Status).Equals("success", StringComparison.Ordinal))
                    {
                        operationResult.Result = mauthToken.Token;
                        // Example: an ExpiredIn of 7 on a non-demo installation sets the alert
                        // with the short text "License expires in 7 days!" and the server's
                        // ExpiryMessage, while 16 leaves the cleared values. This checks the
                        // stored InstallationType, not the appLicenceType argument.
                        if (mauthToken.ExpiredIn <= 15
                            && !StringHelper.ConvertLower(AppSettings.WebReporter.InstallationType).Equals("demo", StringComparison.Ordinal))
                        {
                            AppSettings.WebReporter.IsExpiryAlert = true;
                            AppSettings.WebReporter.ExpiryAlertShortContent = "License expires in " + mauthToken.ExpiredIn + " days!";
                            AppSettings.WebReporter.ExpiryAlertContent = mauthToken.ExpiryMessage;
                        }
                    }
                    else
                    {
                        // Uses the same CustomException mapping as the failed-call path, but is
                        // tagged as a token-process failure.
                        var exception = CustomException(result?.InternalException?.InnerException);
                        InternalException internalException = ExceptionHandler.Exception(exception, exception.Message
                            , exceptionHandlerType: InternalExceptionType.AuthenticationTokenProcess, exceptionErrorCode: ErrorCode.LoginFailure);
                        operationResult.InternalException = internalException;
                    }
                }
                return operationResult;
            }
            catch (Exception exception)
            {
                // Covers any exception from building the request, the call or deserializing the
                // response, such as JSON that does not fit MAuthToken. The exception is logged and
                // returned.
                InternalException internalException = ExceptionHandler.Exception(exception, string.Empty
                    , exceptionHandlerType: InternalExceptionType.AuthenticationTokenProcess, exceptionErrorCode: ErrorCode.LoginFailure);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }

        /// <summary>
        /// Builds {"credentials": &lt;text&gt;}, where the text is the Blowfish-encrypted JSON of
        /// tempAuthToken plus username for SSO logins, or of username plus password otherwise. The
        /// whole inner object is encrypted, so no credential field names appear in plain form.
        /// </summary>
        private string GenerateLoginCredenctials()
        {

            BlowFish blowFish = new BlowFish(AppSettings.WebReporter.BlowFishKey);
            JObject jcredentials;
            if (AppSettings.WebReporter.IsSSOLogin)
            {
                jcredentials = new JObject(new JProperty("tempAuthToken", AppSettings.WebReporter.TempLoginAuthToken),
                        new JProperty("username", AppSettings.WebReporter.UserName));
            }
            else
            {
                jcredentials = new JObject(new JProperty("username", AppSettings.WebReporter.UserName),
                        new JProperty("password", AppSettings.WebReporter.Password));
            }
            var jreqBody = new JObject(new JProperty("credentials", blowFish.Encrypt_ECB_64(jcredentials.ToString())));

            return jreqBody.ToString();
        }
        /// <summary>
        /// Returns the input unchanged unless its HResult equals one specific value; in that case
        /// it returns ExceptionHelper.InternertCheckingException() instead.
        /// </summary>
        private Exception CustomException(Exception exception)
        {

            var  errorCode = exception.HResult;
            if(errorCode == -2146233079)
            {
                return ExceptionHelper.InternertCheckingException();
            }
            return exception;
        }
        /// <summary>
        /// If the headers from AuthHeaders.GetAuthHeaders(false) report an error or are null, that
        /// exception is returned and /loginInfo is never called. On success the method also sets
        /// UserId and ServerDate in AppSettings.WebReporter.
        /// </summary>
        public virtual async Task<OperationResult<LoginInfo>> GetLoginInfo(CancellationToken token)
        {
            Log.Info($" Inside GetLoginInfo ", MethodBase.GetCurrentMethod());
            var operationResult = new OperationResult<LoginInfo>();

            try
            {
                var host = AppSettings.WebReporter.WebReporterLink + "/loginInfo";

                var authTokenResult = await AuthHeaders.GetAuthHeaders(false);

                if (authTokenResult.HasError || authTokenResult.Result == null)
                {
                    operationResult.InternalException = authTokenResult.InternalException;
                    return operationResult;
                }

                var headers = authTokenResult.Result;

                var client = new APIClient(host, AuthenticationType.BaseAppKey, HttpMethod.Get, headers, null);


                var result = await client.GetAPIResultAsync(token, 2, WriteResponseInLog: false);
                // Unlike GetAuthToken, the client's InternalException is passed on as is, with no
                // CustomException mapping.
                if (!result.IsSuccess || result.HasError)
                {
                    operationResult.InternalException = result.InternalException;
                }
                else
                if (result.IsSuccess)
                {
                    // Expects a user object with userOpenSession, id, locations and organization,
                    // plus serverTime when server dates apply. If one of these is missing, a later
                    // ToString call throws and control lands in the catch with
                    // ErrorCode.LoginInfo. Only registrationNo may be absent, through the
                    // null-conditional below.
                    JObject jsonObject = JObject.Parse(result.JSONString);
                    JToken userObject = jsonObject["user"];
                    JToken userOpenedSessionToken = userObject["userOpenSession"];
                    JToken serverDate = userObject["serverTime"];
                    JToken userRegistrationNumber = userObject["registrationNo"];
                    int count = Convert.ToInt32(userOpenedSessionToken.ToString(), CultureInfo.InvariantCulture);

                    JToken jUserId = userObject["id"];
                    AppSettings.WebReporter.UserId = Convert.ToInt64(jUserId.ToString(), CultureInfo.InvariantCulture);
                    // Uses serverTime only when the app type says the server date applies;
                    // otherwise it uses the local current time.
                    AppSettings.WebReporter.ServerDate = (AppSettings.WebReporter.AppType.IsServerDateApplicable)
                        ? Convert.ToDateTime(serverDate.ToString(), CultureInfo.InvariantCulture) : DateTimeOffset.Now;
                    JToken jisRegisterMappingAllowed = jsonObject["isRegisterMappingAllowed"];

                    Log.Debug($" Number Of Open Sessions : {count}", MethodBase.GetCurrentMethod());

                    var loginLocation = new List<LoginLocation>();
                    JToken loginLocations = userObject["locations"];
                    loginLocation = JsonConvert.DeserializeObject<List<LoginLocation>>(loginLocations.ToString());

                    var loginOrganization = new LoginOrganization();
                    JToken loginOrganizationToken = userObject["organization"];
                    loginOrganization = JsonConvert.DeserializeObject<LoginOrganization>(loginOrganizationToken.ToString());

                    var loginInfo = new LoginInfo()
                    {
                        ActiveSessionCount = count,
                        LoginLocation = loginLocation,
                        Organization = loginOrganization,
                        UserRegistrationNumber = userRegistrationNumber?.ToString()
                    };
                    operationResult.Result = loginInfo;
                }


            }
            catch (Exception exception)
            {
                // Parse or conversion failures end here as ErrorCode.LoginInfo, for example a
                // non-numeric userOpenSession or id.
                InternalException internalException = ExceptionHandler.Exception(exception, string.Empty
                    , exceptionHandlerType: InternalExceptionType.AuthenticationTokenProcess, exceptionErrorCode: ErrorCode.LoginInfo);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
            return operationResult;
        }
    }
}
