/*
 * Fetches RrnCnDetails lists from the web reporter's rrnCnDetails endpoint using authenticated GET
 * requests. Both methods follow one pattern: build the URL from the configured API link, get auth
 * headers, call APIClient, then deserialise the JSON into ResultType and copy its RrnCnDetails
 * into a list. The query variant differs only in appending a caller-supplied string to the URL and
 * in skipping deserialisation when the body is empty. Errors come back in
 * OperationResult.InternalException and are not thrown to the caller.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.Platform.SyncEngine.Client;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Evvevo.POS.DataAccess.BusinessAccess
{
    public class RrnCnProcessor
    {
        /// <summary>
        /// Result is set only on the success path. An auth failure returns the header call's
        /// exception, and a response that is neither an error nor a success falls through with both
        /// Result and InternalException unset.
        /// </summary>
        public virtual async Task<OperationResult<List<RrnCnDetails>>> GetRrnCnDetailsAsync(CancellationToken token)
        {
            var operationResult = new OperationResult<List<RrnCnDetails>>();
            try
            {
                string host = String.Format(CultureInfo.InvariantCulture, "{0}{1}",
                    AppSettings.WebReporter.WebReporterAPILink, "rrnCnDetails");

                var authTokenResult = await AuthHeaders.GetAuthHeaders(false, "", "", "");

                if (authTokenResult.HasError || authTokenResult.Result == null)
                {
                    operationResult.InternalException = authTokenResult.InternalException;
                    return operationResult;
                }

                var headers = authTokenResult.Result;

                var client = new APIClient(host, AuthenticationType.Dapper, HttpMethod.Get, headers, null);

                var result = await client.GetAPIResultAsync(token, 2, false, false, true);

                // A response flagged as both HasError and IsSuccess skips this branch and is
                // treated as a success by the next one.
                if (result.HasError && !result.IsSuccess)
                {
                    operationResult.InternalException = result.InternalException;
                }
                else if (result.IsSuccess)
                {
                    var rrnDetails = JsonConvert.DeserializeObject<ResultType>(result.JSONString);
                    // ToList builds a new List from the deserialised collection, and that list is
                    // what the caller receives.
                    operationResult.Result = rrnDetails.RrnCnDetails.ToList();
                    return operationResult;
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged and returned under the generic config error code, not a
                // request-specific one.
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.Common, ErrorCode.Config_Generic, ExceptionType.ERROR);
                Core.Exceptions.Log.Error(internalException, System.Reflection.MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
            }
            return operationResult;
        }

        /// <summary>
        /// queryString is joined directly after "rrnCnDetails" with no separator, so it must carry
        /// its own leading "?" or "/". For example, "?store=3" gives a URL ending in
        /// "rrnCnDetails?store=3".
        /// </summary>
        public virtual async Task<OperationResult<List<RrnCnDetails>>> GetRrnDetailsByQueryAsync(string queryString, CancellationToken token)
        {
            var operationResult = new OperationResult<List<RrnCnDetails>>();
            try
            {
                string host = String.Format(CultureInfo.InvariantCulture, "{0}{1}{2}",
                    AppSettings.WebReporter.WebReporterAPILink, "rrnCnDetails", queryString);

                var authTokenResult = await AuthHeaders.GetAuthHeaders(false, "", "", "");

                if (authTokenResult.HasError || authTokenResult.Result == null)
                {
                    operationResult.InternalException = authTokenResult.InternalException;
                    return operationResult;
                }

                var headers = authTokenResult.Result;

                var client = new APIClient(host, AuthenticationType.Dapper, HttpMethod.Get, headers, null);

                var result = await client.GetAPIResultAsync(token, 2, false, false, true);

                if (result.HasError && !result.IsSuccess)
                {
                    operationResult.InternalException = result.InternalException;
                }
                else if (result.IsSuccess && !string.IsNullOrEmpty(result.JSONString))
                {
                    var rrnDetails = JsonConvert.DeserializeObject<ResultType>(result.JSONString);
                    operationResult.Result = rrnDetails.RrnCnDetails.ToList();
                    return operationResult;
                }
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.Common, ErrorCode.Config_Generic, ExceptionType.ERROR);
                Core.Exceptions.Log.Error(internalException, System.Reflection.MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
            }
            return operationResult;
        }
    }
}
