/*
 * Gets a web-reporter auth token: the credentials input is serialized to JSON, Blowfish-encrypted
 * in ECB mode, sent as an "Encrypted-body" header in a POST to the genAuthToken endpoint, and the
 * "Token" value is read from the JSON reply. GetSmartReportToken builds that input from
 * AppSettings.WebReporter, with the password MD5-hashed, and passes it to GetAuthToken. Neither
 * method throws. Failures come back in InternalException, and Result stays null when the reply has
 * no usable token.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Blowfish;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.Platform.SyncEngine.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Evvevo.POS.Core.Domain.Models;
namespace Evvevo.POS.BusinessAccess.DataAccess
{
    public class SmartReportRepositry
    {
        /// <summary>
        /// GenrateAuthToken API is used in order to get dynamic token.
        /// </summary>
        public const string BlowFishReferenceKey = "BLOWFISH_REFERENCE_KEY_PLACEHOLDER";
        /// <summary>
        /// Returns the token in Result. When the call fails, it returns the client's or handler's
        /// exception in InternalException instead of throwing.
        /// </summary>
        public virtual async Task<OperationResult<string>> GetAuthToken(SmartReportInput smartReportInput, CancellationToken token)
        {
            Log.Info(" Inside GetAuthToken ", System.Reflection.MethodBase.GetCurrentMethod(), "");
            OperationResult<string> operationResult = new OperationResult<string>();
            try
            {
                // The whole input object is serialized, so every property of SmartReportInput that
                // the serializer emits is encrypted into the header.
                string json = JsonConvert.SerializeObject(smartReportInput);
                BlowFish blowfish = new BlowFish(AppSettings.WebReporter.BlowFishKey);
                // The encrypted text travels in a request header rather than the body, using the
                // Blowfish key from AppSettings.WebReporter.
                var headerBody = blowfish.Encrypt_ECB_64(json);
                var host = string.Format(CultureInfo.InvariantCulture, "{0}/webreporter/authToken/genAuthToken", AppSettings.WebReporter.WebReporterLink);
                var headers = new System.Collections.Generic.Dictionary<string, string>();
                headers.Add("Encrypted-body", headerBody);
                var client = new APIClient(host, AuthenticationType.PublicKey, System.Net.Http.HttpMethod.Post, headers);
                var result = await client.GetAPIResultAsync(token, 2d, true,false, true);
                // An unsuccessful or errored API result ends the call here with Result left null
                // and the client's InternalException passed on.
                if (!(result?.IsSuccess ?? false) || result.HasError)
                {
                    operationResult.InternalException = result.InternalException;

                    return operationResult;
                }

                if ((result?.IsSuccess ?? false))
                {
                    dynamic jobj = JObject.Parse(result.JSONString);
                    // If the reply lacks "Token" or it is empty, Result stays null with no
                    // InternalException set, so callers must check Result itself and not only for
                    // an error.
                    if (jobj["Token"] != null && !string.IsNullOrEmpty(jobj["Token"].ToString()))
                    {
                        operationResult.Result = jobj["Token"].ToString();
                    }
                }

                return operationResult;
            }
            catch (Exception ex)
            {
                // Any exception here, including a JSON parse failure on the reply, is logged and
                // reported as UnableToAccessServer with the NoSQLiteInternetAccess code.
                var internalException = ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.UnableToAccessServer, ErrorCode.NoSQLiteInternetAccess, Evvevo.POS.Core.Exceptions.ExceptionType.ERROR);
                Log.Error(internalException, System.Reflection.MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }

        /// <summary>
        /// Builds the credentials from settings and delegates to GetAuthToken, so the returned
        /// Result and InternalException are the ones GetAuthToken produced.
        /// </summary>
        public async Task<OperationResult<string>> GetSmartReportToken(CancellationToken token)
        {
            OperationResult<string> operationResult = new OperationResult<string>();
            try
            {
                BlowFish blowfish = new BlowFish(AppSettings.WebReporter.BlowFishKey);
                // The configured password is sent as its MD5 string, not as plain text.
                string md5Password = StringHelper.ConvertStringtoMD5(AppSettings.WebReporter.Password);
                SmartReportInput smartReportInput = new SmartReportInput { CustomerId = AppSettings.WebReporter.CustomerId, UserName = AppSettings.WebReporter.UserName, Password = md5Password };
                operationResult = await GetAuthToken(smartReportInput, token);
                return operationResult;
            }
            catch (Exception ex)
            {
                // Only exceptions raised while building the input reach this handler, because
                // GetAuthToken catches its own. They are reported as SmartReportTokenFailed and
                // are not logged here.
                var internalException = ExceptionHandler.Exception(ex, ex.Message, string.Empty, string.Empty, string.Empty, InternalExceptionType.ServerAccessProcess, ErrorCode.SmartReportTokenFailed, Evvevo.POS.Core.Exceptions.ExceptionType.ERROR);
                operationResult.InternalException = internalException;
            }

            return operationResult;
        }
    }
}
