/*
 * Fetches and posts indent requests against the web reporter's /api/v1/indentRequests endpoint for
 * the configured location. Each call builds its URL from AppSettings.WebReporter, gets auth
 * headers first and returns early with their error if that fails, then sends the request through
 * APIClient. Outcomes come back in an OperationResult: either Result is set or InternalException
 * carries the error, and exceptions inside the request path are caught rather than rethrown. The
 * reads deserialize into ResultType and keep its IndentList, while the save wraps one indent in a
 * list under a Payload property.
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
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace Evvevo.POS.BusinessAccess
{
    /// <summary>
    /// Holds any value under a single Payload property; serialized with default settings, a list
    /// becomes an object shaped like {"Payload":[...]}.
    /// </summary>
    class IndentPayloadWrapper<T>
    {
        public T Payload { get; set; }
        public IndentPayloadWrapper(T payload)
        {
            Payload = payload;
        }
    }
    public class Indent
    {
        /// <summary>
        /// Lists indent requests for AppSettings.WebReporter.LocationId. On success Result is the
        /// deserialized IndentList. On an auth failure, a failed response or a thrown exception,
        /// Result stays unset and InternalException holds the error.
        /// </summary>
        public virtual async Task<OperationResult<IEnumerable<IndentList>>> GetIndentListAccess(Evvevo.POS.Platform.SyncEngine.Helpers.SyncEngine syncEngine, CancellationToken token)
        {
            Log.Info(" Inside GetIndentListAccess ", MethodBase.GetCurrentMethod(), string.Empty);
            var operationResult = new OperationResult<IEnumerable<IndentList>>();
            try
            {
                // The path is appended straight after WebReporterLink, so the link must not end in
                // a slash. With a link L and location 7 the URL is
                // L/api/v1/indentRequests?q=location==7, and InvariantCulture keeps the number's
                // formatting independent of the machine culture.
                var host = string.Format(CultureInfo.InvariantCulture,
                     "{0}{1}?q=location=={2}",
                     AppSettings.WebReporter.WebReporterLink,
                     "/api/v1/indentRequests", AppSettings.WebReporter.LocationId);
                // Headers are fetched before any request. If they fail or come back null, the
                // method returns at once with the auth error and no call is made.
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
                    // Prefers the inner exception of the response's InternalException, and
                    // otherwise builds one from ErrorResponseString. Either passes through
                    // CustomException, and its Message becomes the wrapped error's message.
                    Exception ex = CustomException(result?.InternalException?.InnerException ?? ExceptionHelper.CustomException(result?.ErrorResponseString));
                    // This path passes false as the last argument and does not log, while the
                    // catch block passes true and logs.
                    operationResult.InternalException = ExceptionHandler.Exception(ex, ex.Message, string.Empty, string.Empty, string.Empty, InternalExceptionType.Server, ErrorCode.IndentGeneration1, ExceptionType.ERROR, false);
                }
                else if (result.IsSuccess)
                {
                    // NullValueHandling.Ignore leaves ResultType members at their defaults
                    // wherever the JSON holds null, and the custom contract resolver replaces the
                    // default one for this read.
                    var settings = new JsonSerializerSettings
                    {
                        NullValueHandling = NullValueHandling.Ignore,
                        ContractResolver = new JsonIgnoreAttributeIgnorerContractResolver()
                    };
                    var jsonResult = JsonConvert.DeserializeObject<ResultType>(result.JSONString, settings);
                    // Only IndentList is taken from the envelope. If the body lacks it, Result is
                    // null and InternalException is also unset.
                    operationResult.Result = jsonResult.IndentList;
                }
                return operationResult;
            }
            catch (Exception e)
            {
                // Any exception in the request path, including JSON parse errors, is wrapped under
                // ErrorCode.IndentGeneration1, logged and returned in the result.
                var exception = ExceptionHandler.Exception(e, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.Server, ErrorCode.IndentGeneration1, ExceptionType.ERROR, true);
                Log.Error(exception, MethodBase.GetCurrentMethod());
                operationResult.InternalException = exception;
                return operationResult;
            }
        }

        /// <summary>
        /// Same flow as GetIndentListAccess, but narrowed to one item code and reported under
        /// ErrorCode.IndentGeneration2.
        /// </summary>
        public virtual async Task<OperationResult<IEnumerable<IndentList>>> GetIndentListFromProductCodeAccess(long id, Evvevo.POS.Platform.SyncEngine.Helpers.SyncEngine syncEngine, CancellationToken token)
        {
            Log.Info(" Inside GetIndentListAccess ", MethodBase.GetCurrentMethod(), string.Empty);
            var operationResult = new OperationResult<IEnumerable<IndentList>>();
            try
            {
                // With id 1234 and location 7 the URL is
                // L/api/v1/indentRequests?itemCode=1234&q=location==7, where L is WebReporterLink.
                var host = string.Format(CultureInfo.InvariantCulture,
                     "{0}{1}?itemCode={2}&q=location=={3}",
                     AppSettings.WebReporter.WebReporterLink,
                     "/api/v1/indentRequests", id, AppSettings.WebReporter.LocationId);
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
                    Exception ex = CustomException(result?.InternalException?.InnerException ?? ExceptionHelper.CustomException(result?.ErrorResponseString));
                    operationResult.InternalException = ExceptionHandler.Exception(ex, ex.Message, string.Empty, string.Empty, string.Empty, InternalExceptionType.Server, ErrorCode.IndentGeneration2, ExceptionType.ERROR, false);
                }
                else if (result.IsSuccess)
                {
                    var settings = new JsonSerializerSettings
                    {
                        NullValueHandling = NullValueHandling.Ignore,
                        ContractResolver = new JsonIgnoreAttributeIgnorerContractResolver()
                    };
                    var jsonResult = JsonConvert.DeserializeObject<ResultType>(result.JSONString, settings);
                    operationResult.Result = jsonResult.IndentList;
                }
                return operationResult;
            }
            catch (Exception e)
            {
                var exception = ExceptionHandler.Exception(e, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.Server, ErrorCode.IndentGeneration2, ExceptionType.ERROR, true);
                Log.Error(exception, MethodBase.GetCurrentMethod());
                operationResult.InternalException = exception;
                return operationResult;
            }
        }

        /// <summary>
        /// Posts one indent and returns true only when the response is both successful and
        /// error-free. Otherwise Result is false and the response's InternalException is passed
        /// back without going through CustomException. A thrown exception leaves Result at its
        /// default and sets InternalException.
        /// </summary>
        public virtual async Task<OperationResult<bool>> PostIndentSave(GenerateIndent indent, CancellationToken token)
        {
            var result = new OperationResult<bool>();
            try
            {
                var collection = new List<GenerateIndent> { indent };
                // The single indent is sent as a one-element list inside the Payload wrapper,
                // giving a body shaped like {"Payload":[{...}]}.
                var collectionWrapper = new IndentPayloadWrapper<List<GenerateIndent>>(collection);
                var output = JsonConvert.SerializeObject(collectionWrapper, Newtonsoft.Json.Formatting.Indented);
                // Uses the same indentRequests path, but with toLocation set to ParentLocationId
                // instead of filtering on the store's own LocationId.
                var host = string.Format(CultureInfo.InvariantCulture,
                     "{0}{1}?toLocation={2}",
                     AppSettings.WebReporter.WebReporterLink,
                     "/api/v1/indentRequests", AppSettings.WebReporter.ParentLocationId);
                var authTokenResult = await AuthHeaders.GetAuthHeaders();
                if (authTokenResult.HasError || authTokenResult.Result == null)
                {
                    result.InternalException = authTokenResult.InternalException;
                    return result;
                }
                var headers = authTokenResult.Result;
                var client = new APIClient(host, AuthenticationType.None, System.Net.Http.HttpMethod.Post, headers, output);
                var json = await client.GetAPIResultAsync(token);
                if (json.IsSuccess && !json.HasError)
                {
                    result.Result = true;
                }
                else
                {
                    result.InternalException = json.InternalException;
                    result.Result = false;
                }
                return result;
            }
            catch (Exception e)
            {
                var exception = ExceptionHandler.Exception(e, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.Server, ErrorCode.IndentGeneration2, ExceptionType.ERROR, true);
                Log.Error(exception, MethodBase.GetCurrentMethod());
                result.InternalException = exception;
                return result;
            }
        }

        /// <summary>
        /// Maps one specific HResult to the exception returned by
        /// ExceptionHelper.InternertCheckingException. Any other exception, or null, is returned
        /// unchanged.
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
