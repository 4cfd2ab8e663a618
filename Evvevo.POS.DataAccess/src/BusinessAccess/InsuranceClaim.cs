/*
 * Sends insurance claim requests to the integration server and reads insurance records from the
 * web reporter API, reporting each outcome through OperationResult instead of throwing. Both
 * methods build a URL, pass it through CurrentBaseProduct.SetCompanyDataContextIfRequired, fetch
 * auth headers and return early with their error if that fails, then call APIClient. The claim
 * post keeps only the ClaimPaidResponse property of the reply. The insurance lookup deserializes
 * into ResultType and takes its Insurance list, mapping one specific HResult through
 * CustomException on its failure path.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.Platform.SyncEngine.Client;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace Evvevo.POS.BusinessAccess
{
    /// <summary>
    /// Generic holder that exposes the wrapped value as its single Payload property.
    /// </summary>
    class ClaimPayloadWrapper<T>
    {
        public T Payload { get; set; }
        public ClaimPayloadWrapper(T payload)
        {
            Payload = payload;
        }
    }
    public class InsuranceClaim
    {
        /// <summary>
        /// Posts one claim and returns the reply's ClaimPaidResponse section as an
        /// InsuranceClaimResponse. On a failed response InternalException is copied from it and
        /// Result stays null. Thrown exceptions are logged under ErrorCode.IndentGeneration3.
        /// </summary>
        public virtual async Task<OperationResult<InsuranceClaimResponse>> POSTInsuranceClaimAsync(InsuranceClaimRequest insuranceClaimRequest, Evvevo.POS.Platform.SyncEngine.Helpers.SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<InsuranceClaimResponse> result = new OperationResult<InsuranceClaimResponse>();
            try
            {
                var collection = new List<InsuranceClaimRequest> { insuranceClaimRequest };

                PropertyRenameAndIgnoreSerializerContractResolver jsonResolver = new PropertyRenameAndIgnoreSerializerContractResolver();
                JsonSerializerSettings serializerSettings = new JsonSerializerSettings();
                serializerSettings.ContractResolver = jsonResolver;

                // The request object itself is serialized, not a list, with
                // PropertyRenameAndIgnoreSerializerContractResolver supplying the property
                // contracts for the JSON body.
                string output = JsonConvert.SerializeObject(insuranceClaimRequest, Formatting.Indented, serializerSettings);
                // This format inserts the slash itself, so IntegrationServerUrl must not end with
                // one or the URL gets a doubled separator.
                string host = string.Format(CultureInfo.InvariantCulture, "{0}/{1}", ConfigFileResolver.ConfigInfo.IntegrationServerUrl, "payment/mediscor/claim-request");
                // The URL may be rewritten here for the current company's data context before it
                // is used.
                host = AppSettings.WebReporter.CurrentBaseProduct.SetCompanyDataContextIfRequired(host, true, false);

                // This auth call passes arguments that the lookup omits. If it fails or yields
                // null headers, the method returns before posting.
                var authTokenResult = await AuthHeaders.GetAuthHeaders(true, "YOUR_PRODUCT_ID");
                if (authTokenResult.HasError || authTokenResult.Result == null)
                {
                    result.InternalException = authTokenResult.InternalException;
                    return result;
                }
                var headers = authTokenResult.Result;
                APIClient client = new APIClient(host, AuthenticationType.None, System.Net.Http.HttpMethod.Post, headers, output);
                var json = await client.GetAPIResultAsync(token);

                if (json.IsSuccess && !json.HasError)
                {
                    // The reply is parsed as a JSON object, and only its ClaimPaidResponse
                    // property is deserialized. If that property is absent, the indexer returns
                    // null and the ToString call throws into the catch block.
                    var jobj = JObject.Parse(json.JSONString);
                    var createInsuranceClaimResponse = JsonConvert.DeserializeObject<InsuranceClaimResponse>(jobj["ClaimPaidResponse"].ToString());

                    result.Result = createInsuranceClaimResponse;
                    return result;
                }
                else
                {
                    result.InternalException = json.InternalException;
                }
            }
            catch (Exception e)
            {
                InternalException exception = ExceptionHandler.Exception(e, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.Server, ErrorCode.IndentGeneration3, ExceptionType.ERROR, true);
                Log.Error(exception, MethodBase.GetCurrentMethod());

                result.InternalException = exception;
            }

            return result;
        }

        /// <summary>
        /// Fetches insurance records whose insCode equals companyId. The result or error is
        /// reported in the OperationResult, never thrown.
        /// </summary>
        public virtual async Task<OperationResult<IEnumerable<Insurance>>> GetInsurance(long companyId, CancellationToken token)
        {
            Log.Info(" Inside GetInsurance ", MethodBase.GetCurrentMethod(), string.Empty);
            var operationResult = new OperationResult<IEnumerable<Insurance>>();
            try
            {
                // The path follows WebReporterAPILink with no separator, so the link must end with
                // one. For example, companyId 42 gives that link followed by
                // insurance?q=insCode==42.
                var host = string.Format(CultureInfo.InvariantCulture,
                     "{0}{1}?q=insCode=={2}",
                     AppSettings.WebReporter.WebReporterAPILink,
                     "insurance", companyId);
                host = AppSettings.WebReporter.CurrentBaseProduct.SetCompanyDataContextIfRequired(host, true, false);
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
                    // Only the inner exception of the response's InternalException is mapped here,
                    // with no fallback built from ErrorResponseString as in the indent reads.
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
                    // Null JSON values are ignored so ResultType members keep their defaults, and
                    // only the Insurance list is returned as Result.
                    var jsonResult = JsonConvert.DeserializeObject<ResultType>(result.JSONString, settings);
                    var prescriptions = jsonResult.Insurance;
                    operationResult.Result = prescriptions;
                }
                return operationResult;
            }
            catch (Exception e)
            {
                // Exceptions are wrapped under ErrorCode.IndentGeneration1, logged and returned in
                // the result instead of being rethrown.
                var exception = ExceptionHandler.Exception(e, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.Server, ErrorCode.IndentGeneration1, ExceptionType.ERROR, true);
                Log.Error(exception, MethodBase.GetCurrentMethod());
                operationResult.InternalException = exception;
                return operationResult;
            }
        }
        /// <summary>
        /// Returns the exception from ExceptionHelper.InternertCheckingException for one specific
        /// HResult, and any other exception or null unchanged.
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
