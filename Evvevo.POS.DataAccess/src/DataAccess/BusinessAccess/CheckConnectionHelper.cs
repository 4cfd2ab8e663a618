/*
 * Checks whether the web reporter server can be reached and answers. It returns true only when a
 * GET to a status URL, chosen by mode, comes back with status OK. It first gets auth headers
 * through AuthHeaders, then builds an APIClient with them and reads the status code. Every
 * failure, including a thrown exception, gives false rather than an error.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.Platform.SyncEngine.Client;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace Evvevo.POS.DataAccess.BusinessAccess
{
    public static class CheckConnectionHelper
    {
#pragma warning disable SA1649 // File name should match first type name
        public static async Task<bool> CheckConnection(string webReporterLink = "", double timer = 2)
        {
            OperationResult<bool> operationResult = new OperationResult<bool>();
            try
            {
                // In third-party login mode the path is always /statuscheck.do. Otherwise the
                // configured link gets /webreporter/ProductVersionList appended, while a link
                // passed in by the caller is probed as given, with no path added.
                string urlEndpoint = AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? "/statuscheck.do" : String.IsNullOrEmpty(webReporterLink) ? "/webreporter/ProductVersionList" : string.Empty;
                string wrLink = String.IsNullOrEmpty(webReporterLink) ? AppSettings.WebReporter.WebReporterLink : webReporterLink;
                string host = wrLink + urlEndpoint;
                OperationResult<Dictionary<string, string>> authTokenResult = await AuthHeaders.GetAuthHeaders().ConfigureAwait(false);
                // Without auth headers no request is made, and the method returns false, which is
                // the default of Result.
                if (authTokenResult.HasError || authTokenResult.Result == null)
                {
                    operationResult.InternalException = authTokenResult.InternalException;
                    return operationResult.Result;
                }

                Dictionary<string, string> headers = authTokenResult.Result;
                APIClient client = new APIClient(host, AuthenticationType.None, HttpMethod.Get, headers);
                APIResult result = await client.GetAPIResultAsync(CancellationToken.None, timer);

                // A result counts as a failure only when it both has an error and is not a
                // success. Anything else must still have a status code of exactly OK, so any other
                // status returns false.
                if (result.HasError && !result.IsSuccess)
                {
                    operationResult.InternalException = result.InternalException;

                }
                else
                {
                    if (result.StatusCode == "OK")
                    {
                        operationResult.Result = true;
                    }
                }
                return operationResult.Result;
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.Common, ErrorCode.WEB_CFG_Connection_Check_Val, ExceptionType.ERROR, true);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult.Result;
            }

        }
    }
}
