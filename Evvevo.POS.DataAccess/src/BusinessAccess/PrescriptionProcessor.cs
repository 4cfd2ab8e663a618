/*
 * Looks up prescriptions by userPrescriptionNo on the web reporter API for the current company and
 * returns them in an OperationResult. The URL is adjusted by SetCompanyDataContextIfRequired and
 * auth headers are fetched before the request. The reply is deserialized into ResultType, of which
 * only the Prescription list is kept, and failures go into InternalException rather than being
 * thrown.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Platform.SyncEngine.Client;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace Evvevo.POS.BusinessAccess
{
    public class PrescriptionProcessor
    {
        public virtual async Task<OperationResult<IEnumerable<Prescription>>> GetPrescription(string billId, CancellationToken token)
        {
            Log.Info(" Inside GetPrescription ", MethodBase.GetCurrentMethod(), string.Empty);
            var operationResult = new OperationResult<IEnumerable<Prescription>>();
            try
            {
                // billId goes straight into the query, so a value of B-17 gives WebReporterAPILink
                // followed by prescription?q=userPrescriptionNo==B-17. The link must end with its
                // own separator.
                var host = string.Format(CultureInfo.InvariantCulture,
                     "{0}{1}?q=userPrescriptionNo=={2}",
                     AppSettings.WebReporter.WebReporterAPILink,
                     "prescription", billId);
                host = AppSettings.WebReporter.CurrentBaseProduct.SetCompanyDataContextIfRequired(host, true, false);
                // If the headers fail or are null, the method returns with the auth error and
                // sends nothing.
                var authTokenResult = await AuthHeaders.GetAuthHeaders();
                if (authTokenResult.HasError || authTokenResult.Result == null)
                {
                    operationResult.InternalException = authTokenResult.InternalException;
                    return operationResult;
                }
                var headers = authTokenResult.Result;
                var client = new APIClient(host, AuthenticationType.None, System.Net.Http.HttpMethod.Get, headers);
                var result = await client.GetAPIResultAsync(token);
                if (!result.IsSuccess || result.HasError)
                {
                    // The inner exception of the response's InternalException goes through
                    // CustomException, and its Message becomes the message of the wrapped error.
                    Exception ex = CustomException(result?.InternalException?.InnerException);
                    operationResult.InternalException = ExceptionHandler.Exception(ex, ex.Message, string.Empty, string.Empty, string.Empty, InternalExceptionType.Server, ErrorCode.IndentGeneration1, ExceptionType.ERROR, false);
                }
                else if (result.IsSuccess)
                {
                    var settings = new JsonSerializerSettings
                    {
                        NullValueHandling = NullValueHandling.Ignore,
                        ContractResolver = new JsonIgnoreAttributeIgnorerContractResolver()
                    };
                    // With NullValueHandling.Ignore, null JSON values leave ResultType members at
                    // their defaults. If the body has no Prescription list, Result ends up null
                    // with no error set.
                    var jsonResult = JsonConvert.DeserializeObject<ResultType>(result.JSONString, settings);
                    var prescriptions = jsonResult.Prescription;
                    operationResult.Result = prescriptions;
                }
                return operationResult;
            }
            catch (Exception e)
            {
                // Exceptions from the request or the JSON parse are wrapped under
                // ErrorCode.IndentGeneration1, logged and returned.
                var exception = ExceptionHandler.Exception(e, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.Server, ErrorCode.IndentGeneration1, ExceptionType.ERROR, true);
                Log.Error(exception, MethodBase.GetCurrentMethod());
                operationResult.InternalException = exception;
                return operationResult;
            }
        }
        /// <summary>
        /// One specific HResult is swapped for ExceptionHelper.InternertCheckingException's
        /// exception, and everything else passes through unchanged.
        /// </summary>
        private Exception CustomException(Exception exception)
        {
            switch (exception?.HResult)
            {
                case -2146233079:
                    return ExceptionHelper.InternertCheckingException();
            }
            return exception;
        }
    }
}
