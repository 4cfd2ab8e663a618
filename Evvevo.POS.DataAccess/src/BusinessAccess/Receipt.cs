/*
 * Sends a single receipt to the web reporter API and reads receipts back from it, as a list of up
 * to 1000, as the one with the highest Id, or as one looked up by id. Each network method builds
 * its URL from AppSettings.WebReporter's API link and passes it through
 * SetCompanyDataContextIfRequired. It then fetches auth headers and calls
 * APIClient.GetAPIResultAsync. If the headers cannot be fetched, it returns at once with that
 * InternalException. Every public method wraps its work in a try/catch that logs the failure and
 * returns it in the OperationResult's InternalException. GetSingleReceiptsFromServer builds on
 * GetAllReceiptAccess.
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
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace Evvevo.POS.BusinessAccess
{
    /// <summary>
    /// Holds no fields, so calls share no state; every call creates its own serializer settings and
    /// APIClient. All public methods are virtual and can be overridden.
    /// </summary>
    public class Receipt
    {
        /// <summary>
        /// Returns the first id the server sends back for the posted receipt. Result is
        /// string.Empty when the call fails or no id comes back. Result stays null when the auth
        /// headers fail or an exception is caught, so callers should check InternalException rather
        /// than only the string.
        /// </summary>
        public virtual async Task<OperationResult<string>> POSTReceiptAsync(Receipts receipt, Platform.SyncEngine.Helpers.SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<string> result = new OperationResult<string>();

            try
            {
                // The body is an object with a "receipts" array holding this one receipt, e.g.
                // {"receipts":[{...}]}, so the endpoint receives a collection even for a single
                // post.
                var collection = new List<Receipts>() { receipt };
                var collectionWrapper = new { receipts = collection };

                // Serialization goes through this contract resolver rather than only the default
                // property mapping, so the posted JSON follows its rules.
                var jsonResolver = new PropertyRenameAndIgnoreSerializerContractResolver();
                var serializerSettings = new JsonSerializerSettings();
                serializerSettings.ContractResolver = jsonResolver;

                var output = JsonConvert.SerializeObject(collectionWrapper, Formatting.Indented, serializerSettings);

                var host = string.Format(CultureInfo.InvariantCulture, "{0}{1}", AppSettings.WebReporter.WebReporterAPILink, "receipts");
                host = AppSettings.WebReporter.CurrentBaseProduct.SetCompanyDataContextIfRequired(host, true);

                var authTokenResult = await AuthHeaders.GetAuthHeaders(false);
                // A failed header fetch returns here without logging and without setting Result.
                if (authTokenResult.HasError == true
                    || authTokenResult.Result == null)
                {
                    result.InternalException = authTokenResult.InternalException;
                    return result;
                }
                var headers = authTokenResult.Result;

                var client = new APIClient(host, AuthenticationType.Basic, HttpMethod.Post, headers: headers, content: output);
                var json = await client.GetAPIResultAsync(token, 2);
                if (json.IsSuccess == true
                    && json.HasError == false)
                {
                    var resultRoot = JsonConvert.DeserializeObject<ResultRoot>(json.JSONString);
                    // Only resultRoot and its Result are null-checked. If Ids is null,
                    // FirstOrDefault throws and the catch below reports it as
                    // ErrorWhilePostInvoice.
                    if (resultRoot != null
                        && resultRoot.Result != null
                        && !string.IsNullOrEmpty(resultRoot.Result.Ids.FirstOrDefault()?.IdValue))
                    {
                        // Only the first id is used, matching the one receipt in the request body.
                        result.Result = resultRoot.Result.Ids.FirstOrDefault()?.IdValue;
                    }
                    else
                    {
                        result.Result = string.Empty;
                    }
                }
                else
                {
                    // An unsuccessful call sets both the client's exception and an empty string,
                    // so this path differs from the auth-failure path.
                    result.InternalException = json.InternalException;
                    result.Result = string.Empty;
                }
                return result;
            }
            catch (Exception ex)
            {
                // Caught failures are wrapped with ErrorWhilePostInvoice at WARNING level, logged,
                // and returned with Result left null.
                var internalException = ExceptionHandler.Exception(ex, string.Empty,
                   "", "", "", InternalExceptionType.ServerAccessProcess,
                    Core.Exceptions.ErrorCode.ErrorWhilePostInvoice, ExceptionType.WARNING);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }

        /// <summary>
        /// Fetches receipts with a limit of 1000 and fills each receipt's Name from its first
        /// customer. On any failure Result stays null.
        /// </summary>
        public virtual async Task<OperationResult<IEnumerable<Receipts>>> GetAllReceiptAccess(CancellationToken token)
        {
            OperationResult<IEnumerable<Receipts>> operationResult = new OperationResult<IEnumerable<Receipts>>();
            try
            {
                // Formats to the API link followed by "receipts?&limit=1000".
                var host = string.Format(CultureInfo.InvariantCulture, "{0}{1}?{2}", AppSettings.WebReporter.WebReporterAPILink, "receipts", "&limit=1000");
                host = AppSettings.WebReporter.CurrentBaseProduct.SetCompanyDataContextIfRequired(host, true);

                var authTokenResult = await AuthHeaders.GetAuthHeaders(false);
                if (authTokenResult.HasError == true
                    || authTokenResult.Result == null)
                {
                    operationResult.InternalException = authTokenResult.InternalException;
                    return operationResult;
                }
                var headers = authTokenResult.Result;

                var client = new APIClient(host, AuthenticationType.Basic, HttpMethod.Get, headers: headers, content: null);
                APIResult result = await client.GetAPIResultAsync(token, 2);
                if (result.IsSuccess == false
                        || result.HasError == true)
                {
                    // The client's inner exception goes through CustomException. If there is none,
                    // exception is null, exception.Message throws, and the catch below handles it
                    // instead.
                    var exception = CustomException(result?.InternalException?.InnerException);
                    operationResult.InternalException = ExceptionHandler.Exception(exception, exception.Message,
                        "", "", "", InternalExceptionType.ServerAccessProcess, Core.Exceptions.ErrorCode.ErrorWhilePostItemMasterRequest,
                        ExceptionType.WARNING, false);
                }
                else if (result.IsSuccess == true)
                {
                    // NullValueHandling.Ignore skips JSON nulls, so those properties keep their
                    // constructed defaults instead of being set to null.
                    JsonSerializerSettings settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore, ContractResolver = new JsonIgnoreAttributeIgnorerContractResolver() };
                    ResultType jsonResult = JsonConvert.DeserializeObject<ResultType>(result.JSONString, settings);
                    // If the response body deserializes to null, this line throws and the catch
                    // returns the error.
                    IEnumerable<Receipts> receipts = jsonResult.Receipts;
                    operationResult.Result = receipts;
                }
                // Runs after both branches. The failure branch leaves Result null, so the loop is
                // skipped there.
                if (operationResult.Result != null)
                {
                    foreach (Receipts item in operationResult.Result)
                    {
                        // Name becomes null when Customers is null or empty.
                        item.Name = item.Customers?.FirstOrDefault()?.Name;
                    }
                }
                return operationResult;
            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex, string.Empty,
                   "", "", "", InternalExceptionType.ServerAccessProcess, Core.Exceptions.ErrorCode.ErrorWhilePostItemMasterRequest, ExceptionType.WARNING);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;

            }

        }
        /// <summary>
        /// Returns the receipt with the largest Id from GetAllReceiptAccess, so it sees only what
        /// that list returned.
        /// </summary>
        public virtual async Task<OperationResult<Receipts>> GetSingleReceiptsFromServer(CancellationToken token)
        {
            OperationResult<Receipts> operationResult = new OperationResult<Receipts>();
            try
            {
                var receiptsResult = await GetAllReceiptAccess(token);
                // A fetch error carrying an InternalException is passed back unchanged, without
                // being wrapped again.
                if (receiptsResult.HasError
                    && receiptsResult.InternalException != null)
                {
                    operationResult.InternalException = receiptsResult.InternalException;
                    return operationResult;
                }
                else if (receiptsResult.Result != null && receiptsResult.Result.Any() == true)
                {
                    // For receipts with Ids 3, 9 and 5, OrderByDescending puts 9 first and that
                    // receipt is returned.
                    operationResult.Result = receiptsResult.Result?.OrderByDescending(i => i.Id).FirstOrDefault();
                }
                else
                {
                    // An empty or null list counts as an error. It is thrown into the catch below,
                    // so the caller gets a logged InternalException with this message.
                    throw new Exception("Receipts details not available in server");
                }
            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex, string.Empty,
                   "", "", "", InternalExceptionType.ServerAccessProcess, Core.Exceptions.ErrorCode.ErrorWhilePostItemMasterRequest, ExceptionType.WARNING);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
            }
            return operationResult;
        }

        /// <summary>
        /// Looks up one receipt through a filter query instead of loading the whole list.
        /// </summary>
        public virtual async Task<OperationResult<Receipts>> GetReceiptInfoValuesFromId(long billId, CancellationToken token)
        {
            Log.Info(" Inside GetReceiptInfoValuesFromId ", MethodBase.GetCurrentMethod());
            OperationResult<Receipts> operationResult = new OperationResult<Receipts>();
            try
            {
                // For billId 42 the URL ends in "receipts?q=id==42".
                var host = string.Format(CultureInfo.InvariantCulture, "{0}{1}?q=id=={2}", AppSettings.WebReporter.WebReporterAPILink, "receipts", billId);
                host = AppSettings.WebReporter.CurrentBaseProduct.SetCompanyDataContextIfRequired(host, true);

                var authTokenResult = await AuthHeaders.GetAuthHeaders(false);
                if (authTokenResult.HasError == true
                    || authTokenResult.Result == null)
                {
                    operationResult.InternalException = authTokenResult.InternalException;
                    return operationResult;
                }
                var headers = authTokenResult.Result;

                var client = new APIClient(host, AuthenticationType.Basic, HttpMethod.Get, headers: headers, content: null);
                APIResult result = await client.GetAPIResultAsync(token, 2);
                if (result.IsSuccess == false
                        || result.HasError == true)
                {
                    var exception = CustomException(result?.InternalException?.InnerException);
                    operationResult.InternalException = ExceptionHandler.Exception(exception, exception.Message,
                        "", "", "", InternalExceptionType.ServerAccessProcess, Core.Exceptions.ErrorCode.ErrorWhilePostItemMasterRequest,
                        ExceptionType.WARNING, false);
                }
                else if (result.IsSuccess == true)
                {
                    JsonSerializerSettings settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore, ContractResolver = new JsonIgnoreAttributeIgnorerContractResolver() };
                    ResultType jsonResult = JsonConvert.DeserializeObject<ResultType>(result.JSONString, settings);
                    // Entries with Id of 0 or below are dropped, and the first remaining one is
                    // returned, or null if none remain. A null Receipts list makes FirstOrDefault
                    // throw, which the catch handles.
                    IEnumerable<Receipts> saleReturns = jsonResult.Receipts?.Where(i => i.Id > 0);
                    operationResult.Result = saleReturns.FirstOrDefault();
                }
                return operationResult;
            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex, string.Empty,
                    "", "", "", InternalExceptionType.ServerAccessProcess, Core.Exceptions.ErrorCode.ErrorWhilePostItemMasterRequest,
                    ExceptionType.WARNING);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }
        /// <summary>
        /// Replaces an exception having this one HResult with
        /// ExceptionHelper.InternertCheckingException(). Any other exception comes back unchanged.
        /// A null argument falls to default and returns null.
        /// </summary>
        private Exception CustomException(Exception exception)
        {
            switch (exception?.HResult)
            {
                case -2146233079:
                    return ExceptionHelper.InternertCheckingException();
                default:
                    return exception;
            }
        }
    }
}
