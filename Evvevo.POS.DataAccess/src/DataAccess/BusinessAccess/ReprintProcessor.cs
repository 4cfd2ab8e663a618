/*
 * Sends one reprint request to the web reporter's reprint endpoint and reports success as a bool
 * inside an OperationResult. The single method builds the URL from the configured API link,
 * fetches auth headers, serialises the request, posts it through APIClient and turns any failure
 * into an InternalException with the reprint error code. Failures are returned in the result
 * rather than thrown.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.Platform.SyncEngine.Client;
using Newtonsoft.Json;
using System;
using System.Globalization;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using CoreResources = Evvevo.POS.Core.Properties.Resources;

namespace Evvevo.POS.DataAccess.BusinessAccess
{
    public class ReprintProcessor
    {
        /// <summary>
        /// Returns Result true only when the POST succeeds. On an auth-header failure it returns
        /// early, leaving Result at its default false and passing the header call's exception
        /// through unchanged.
        /// </summary>
        public virtual async Task<OperationResult<bool>> TriggerReprint(Reprint reprint, CancellationToken token)
        {
            Log.Info("Inside Reprint", MethodBase.GetCurrentMethod(), "");
            var operationResult = new OperationResult<bool>();
            try
            {
                // The suffix is appended with no separator, so WebReporterAPILink must already end
                // where "reprint" can follow directly.
                string host = String.Format(CultureInfo.InvariantCulture, "{0}{1}", AppSettings.WebReporter.WebReporterAPILink, "reprint");

                var authTokenResult = await AuthHeaders.GetAuthHeaders(false, "", "", "");

                if (authTokenResult.HasError || authTokenResult.Result == null)
                {
                    operationResult.InternalException = authTokenResult.InternalException;
                    return operationResult;
                }

                var headers = authTokenResult.Result;

                // The reprint goes inside a CollectionWrapper<Reprint> wrapper before serialising, so the request
                // body is the wrapper's JSON and not the bare Reprint.
                var collectionWrapper = new CollectionWrapper<Reprint>(reprint);
                var output = JsonConvert.SerializeObject(collectionWrapper, Newtonsoft.Json.Formatting.Indented);

                var client = new APIClient(host, AuthenticationType.Dapper, HttpMethod.Post, headers, output);

                var result = await client.GetAPIResultAsync(token, 2, false, false, true);

                if (result.HasError)
                {
                    Log.Debug(result.Description, MethodBase.GetCurrentMethod(), "");
                    // Error code 4410 replaces the server's description with a localized
                    // print-mapping message, so that is the text that ends up in the custom
                    // exception below.
                    if (result.ErrorCode == "4410")
                    {
                        result.Description = CoreResources.Reprint_PrintMapping_Error;
                    }
                    Exception ex = ExceptionHelper.CustomException(result.Description);
                    operationResult.InternalException = ExceptionHandler.Exception(ex, ex.Message, "", "", "", InternalExceptionType.Common, ErrorCode.CL_RePrintProcessError, ExceptionType.ERROR);
                    operationResult.Result = false;
                    return operationResult;
                }

                operationResult.Result = true;
                return operationResult;
            }
            catch (Exception ex)
            {
                // Any exception thrown above ends here and is logged and returned instead of being
                // rethrown.
                operationResult.Result = false;
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.Common, ErrorCode.CL_RePrintProcessError, ExceptionType.ERROR);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }
    }
}
