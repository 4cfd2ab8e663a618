/*
 * Fetches the organization registration details for a new app install from the third-party adapter
 * service and returns the outcome in an OperationResult instead of throwing. The method builds the
 * orgList URL from configuration and gets auth headers. It then sends the serialized login details
 * with a GET through APIClient, and either deserializes the reply into a Registration or records
 * an error. Auth, transport, body-level errors and exceptions land in InternalException. The
 * exception is error codes containing "ZAK", which are written to the shared
 * AppSettings.WebReporter state instead.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DomainHelper;
using Evvevo.POS.Platform.Registration.DataAccess;
using Evvevo.POS.Platform.Registration.Models.HelperModels;
using Evvevo.POS.Platform.SyncEngine;
using Evvevo.POS.Platform.SyncEngine.Client;
using System;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Net.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Evvevo.POS.Core.Helpers;

namespace Evvevo.POS.Platform.Registration.BusinessAccess
{
    public class ThirdPartyRegistration
    {
        public async Task<OperationResult<Models.HelperModels.Registration>> GetNewAppRegisterDetails(LoginDetails loginRegistration, CancellationToken token)
        {
            Log.Info($" Inside GetOrganizationDetails ", MethodBase.GetCurrentMethod(), "");

            OperationResult<Models.HelperModels.Registration> operationResult = new OperationResult<Models.HelperModels.Registration>();

            try
            {
                // When an app type is set, the configured base URL is passed through its transform
                // link; otherwise the configured URL is used unchanged.
                string url = AppSettings.WebReporter.AppType is null ? ConfigFileResolver.ConfigInfo.ThirdPartyAdapterServiceURL : await AppSettings.WebReporter.AppType.GetThirdPartyTransformLink(ConfigFileResolver.ConfigInfo.ThirdPartyAdapterServiceURL);

                string host = url + $"/orgList?productCode=" + ConfigFileResolver.ConfigInfo.ProductCode;

                string jsonObject = JsonConvert.SerializeObject(loginRegistration);

                var authTokenResult = await AuthHeaders.GetAuthHeaders(false);
                // A failed or empty header result stops before any request is sent, returning only
                // the auth exception with Result left unset.
                if (authTokenResult.HasError || authTokenResult.Result == null)
                {
                    operationResult.InternalException = authTokenResult.InternalException;
                    return operationResult;
                }
                var headers = authTokenResult.Result;

                APIClient client = new APIClient(host, AuthenticationType.KeyGenerator, HttpMethod.Get, headers, jsonObject);

                // The cancellation token lets the caller abort the request.
                APIResult result = await client.GetAPIResultAsync(token, 2);

                if (result.HasError && !result.IsSuccess)
                {
                    // A "ZAK" error code goes to WebReporter instead of InternalException, so the
                    // caller gets a result with neither Result nor InternalException set; a null
                    // code takes the else branch.
                    if (result.ErrorCode != null && result.ErrorCode.Contains("ZAK"))
                    {
                        AppSettings.WebReporter.SalePostErrorCode = result.ErrorCode;
                    }
                    else
                    {
                        operationResult.InternalException = result.InternalException;
                    }
                }
                else if (result.IsSuccess)
                {
                    var resultData = JObject.Parse(result.JSONString);

                    // A successful reply can still carry an "error" object; its message becomes a
                    // ProductActivationFailed business error, and if it has no message nothing is
                    // recorded.
                    if (resultData.ContainsKey("error"))
                    {
                        var error = (JObject)resultData["error"];
                        if (error != null && error["message"] != null)
                        {
                            Exception ex = ExceptionHelper.CustomException(error["message"].ToString());

                            operationResult.InternalException = ExceptionHandler.Exception(ex, ex.Message, "", "", "", InternalExceptionType.BusinessLogic, ErrorCode.ProductActivationFailed, ExceptionType.ERROR);
                        }
                    }
                    else
                    {
                        // Ignoring nulls keeps JSON null values from overwriting the default
                        // property values of Registration.
                        JsonSerializerSettings settings = new JsonSerializerSettings
                        {
                            NullValueHandling = NullValueHandling.Ignore
                        };

                        Models.HelperModels.Registration registration = JsonConvert.DeserializeObject<Models.HelperModels.Registration>(result.JSONString, settings);

                        operationResult.Result = registration;
                    }

                    return operationResult;
                }

                // Reached after the error branch, or when the result reports neither an error nor
                // success, in which case both Result and InternalException stay empty.
                return operationResult;
            }
            catch (Exception ex)
            {
                // Any exception, including a reply that fails JSON parsing or an "error" value
                // that is not an object, is logged and returned as RegistrationFailed.
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.BusinessLogic, ErrorCode.RegistrationFailed, ExceptionType.ERROR, true);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;

                return operationResult;
            }
        }
    }
}
