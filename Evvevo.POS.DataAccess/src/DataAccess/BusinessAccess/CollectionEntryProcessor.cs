/*
 * Exchanges payment-collection entries with the web reporter API. One method posts a single entry,
 * another fetches the entry list from the refunds endpoint, and a third returns only the first
 * entry of that list. Each call first gets auth headers through AuthHeaders and stops with that
 * error when they are missing, then sends the request through APIClient. Errors come back in
 * OperationResult.InternalException instead of being thrown, and CustomException swaps failures
 * with one particular HResult for an internet-checking exception. Posting also records server-side
 * error codes in the shared AppSettings.WebReporter.SalePostErrorCode setting.
 */
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Platform.SyncEngine.Client;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.Core.Helpers;

#pragma warning disable SA1005 // Single line comments should begin with a single space
namespace Evvevo.POS.DataAccess.BusinessAccess
{
    public class CollectionEntryProcessor
    {
        /// <summary>
        /// Result is never assigned, so callers can judge success only by InternalException being
        /// absent and by SalePostErrorCode. A server reply that reports an error is not turned into
        /// an InternalException.
        /// </summary>
        public virtual async Task<OperationResult<string>> PostCollectionEntry(CoreHelper.DataBase.Models.CollectionEntry collectionEntry, CancellationToken token)
        {
            OperationResult<string> result = new OperationResult<string>();
            try
            {
                PropertyRenameAndIgnoreSerializerContractResolver jsonResolver = new PropertyRenameAndIgnoreSerializerContractResolver();
                // Which property names are passed to RemoveIgnoreProperty depends on the mode.
                // Third-party login passes fourteen names across the bill, payment and entry
                // types; otherwise only billType on bills and billId on payments are passed. The
                // two modes therefore send payloads of different shapes.
                if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
                {
                    jsonResolver.RemoveIgnoreProperty(typeof(CollectionEntryBill), "customerId");
                    jsonResolver.RemoveIgnoreProperty(typeof(CollectionEntryBill), "dueBillId");
                    jsonResolver.RemoveIgnoreProperty(typeof(CollectionEntryBill), "paidAmount");
                    jsonResolver.RemoveIgnoreProperty(typeof(CollectionEntryPayment), "currencyAmount");
                    jsonResolver.RemoveIgnoreProperty(typeof(CollectionEntryPayment), "currencyId");
                    jsonResolver.RemoveIgnoreProperty(typeof(CollectionEntryPayment), "dueBillId");
                    jsonResolver.RemoveIgnoreProperty(typeof(CollectionEntryPayment), "exchangeRate");
                    jsonResolver.RemoveIgnoreProperty(typeof(CollectionEntryPayment), "groupId");
                    jsonResolver.RemoveIgnoreProperty(typeof(CollectionEntryPayment), "note");
                    jsonResolver.RemoveIgnoreProperty(typeof(CollectionEntryPayment), "processingType");
                    jsonResolver.RemoveIgnoreProperty(typeof(CollectionEntryPayment), "referenceDate");
                    jsonResolver.RemoveIgnoreProperty(typeof(CollectionEntryPayment), "serviceCharge");
                    jsonResolver.RemoveIgnoreProperty(typeof(CoreHelper.DataBase.Models.CollectionEntry), "locationId");
                    jsonResolver.RemoveIgnoreProperty(typeof(CoreHelper.DataBase.Models.CollectionEntry), "registerId");
                }
                else
                {
                    jsonResolver.RemoveIgnoreProperty(typeof(CollectionEntryBill), "billType");
                    jsonResolver.RemoveIgnoreProperty(typeof(CollectionEntryPayment), "billId");

                }

                // Properties whose value is null are left out of the JSON rather than sent as
                // null.
                var serializerSettings = new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore,
                    ContractResolver = jsonResolver
                };
                // The entry is wrapped in a one-element list under the property name
                // dueBillPayment, so the indented body has the form {"dueBillPayment": [ {
                // ...entry... } ]}.
                List<CoreHelper.DataBase.Models.CollectionEntry> dueBillPayment = new List<CoreHelper.DataBase.Models.CollectionEntry> { collectionEntry };
                var collectionWrapper = new { dueBillPayment };
                string output = JsonConvert.SerializeObject(collectionWrapper, Formatting.Indented, serializerSettings);
                // The URL is plain concatenation, so WebReporterAPILink must end with a separator;
                // a link ending in /api/ gives .../api/dueBillPayments.
                string host = String.Format(CultureInfo.InvariantCulture, "{0}{1}", AppSettings.WebReporter.WebReporterAPILink, "dueBillPayments"); 

                OperationResult<Dictionary<string, string>> authTokenResult = await AuthHeaders.GetAuthHeaders().ConfigureAwait(false);

                Dictionary<string, string> headers = new Dictionary<string, string>();
                // Missing headers end the call before the POST, and the auth error becomes the
                // result.
                if (authTokenResult.HasError || authTokenResult.Result == null)
                {
                    result.InternalException = authTokenResult.InternalException;
                    return result;
                }
                else
                {
                    headers = authTokenResult.Result;
                }
                APIClient client = new APIClient(host, AuthenticationType.None, HttpMethod.Post, headers, output);
                APIResult json = await client.GetAPIResultAsync(token);

                //code is added to check message will be null if the json string does not have result to restrict post as many times until the service is up

                #region post collection entry 

                if (json.IsSuccess && !json.HasError)
                {
                    // A successful reply whose Result is null is read as an error reply.
                    // TransactionError.Code is tried first, and when it is absent,
                    // sessionStatus.result is read from the raw JSON. Whichever is found
                    // overwrites SalePostErrorCode. When Result is present, the setting is left as
                    // it was.
                    CollectionEntryResultRoot results = JsonConvert.DeserializeObject<CollectionEntryResultRoot>(json.JSONString);
                    if (results.Result == null)
                    {
                        //checks if there is some error present and skip post
                        if (json.JSONString != null)
                        {

                            ResultType resultType = JsonConvert.DeserializeObject<ResultType>(json.JSONString);
                            AppSettings.WebReporter.SalePostErrorCode = resultType?.TransactionError?.Code;
                            if (AppSettings.WebReporter.SalePostErrorCode == null)
                            {
                                dynamic data = JsonConvert.DeserializeObject(json.JSONString);
                                AppSettings.WebReporter.SalePostErrorCode = data.sessionStatus.result; ;
                            }
                        }
                    }
                }
                else
                {
                    // For a failed call, the inner exception is mapped through CustomException and
                    // wrapped under the read error code. The message is then replaced with the API
                    // result's own message.
                    Exception ex = CustomException(json?.InternalException?.InnerException);
                    result.InternalException = ExceptionHandler.Exception(ex, ex?.Message, string.Empty, string.Empty, string.Empty, InternalExceptionType.Common, ErrorCode.WEB_CFG_PaymentCollection_Read_Val, ExceptionType.ERROR);
                    result.InternalException.Message = json?.InternalException?.Message;
                }
                #endregion
                return result;
            }
            catch (Exception ex)
            {
                // Unexpected exceptions are logged under the post error code and returned in the
                // result, never rethrown.
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.Common, ErrorCode.WEB_CFG_PaymentCollection_Post_Val, ExceptionType.ERROR, true);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }

        /// <summary>
        /// Takes the first entry from GetAllCollectionEntryAccess. A null or empty list raises an
        /// exception that is caught below. The caller then gets an InternalException with the read
        /// error code and a null Result, not an empty success.
        /// </summary>
        public virtual async Task<OperationResult<CoreHelper.DataBase.Models.CollectionEntry>> GetCollectionEntryFromServer(CancellationToken token)
        {
            OperationResult<CoreHelper.DataBase.Models.CollectionEntry> operationResult = new OperationResult<CoreHelper.DataBase.Models.CollectionEntry>();

            try
            {
                var receiptsResult = await GetAllCollectionEntryAccess(token);
                // An upstream result flagged HasError but carrying no exception is not returned
                // here; it falls through to the list check.
                if (receiptsResult.HasError && receiptsResult.InternalException != null)
                {
                    operationResult.InternalException = receiptsResult.InternalException;
                    return operationResult;
                }


                if (receiptsResult.Result != null && receiptsResult.Result.Any())
                {
                    operationResult.Result = receiptsResult.Result?.FirstOrDefault();
                }
                else
                {
                    throw new Exception("Receipts details not available in server");
                }

            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.Common, ErrorCode.WEB_CFG_PaymentCollection_Read_Val, ExceptionType.ERROR, true);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;

            }
            return operationResult;
        }


        public virtual async Task<OperationResult<IEnumerable<CoreHelper.DataBase.Models.CollectionEntry>>> GetAllCollectionEntryAccess(CancellationToken token)
        {
            Log.Info(" Inside GetSaleReturnAccess ", MethodBase.GetCurrentMethod(), "");
            OperationResult<IEnumerable<CoreHelper.DataBase.Models.CollectionEntry>> operationResult = new OperationResult<IEnumerable<CoreHelper.DataBase.Models.CollectionEntry>>();

            try
            {
                // The format yields WebReporterAPILink followed by "refunds?&limit=100", which
                // carries a limit query of 100. SetCompanyDataContextIfRequired may then rewrite
                // the URL for the current base product.
                string host = String.Format(CultureInfo.InvariantCulture, "{0}{1}?{2}", AppSettings.WebReporter.WebReporterAPILink, "refunds", "&limit=100");
                host = AppSettings.WebReporter.CurrentBaseProduct.SetCompanyDataContextIfRequired(host);
                OperationResult<Dictionary<string, string>> authTokenResult = await AuthHeaders.GetAuthHeaders().ConfigureAwait(false);
                if (authTokenResult.HasError || authTokenResult.Result == null)
                {
                    operationResult.InternalException = authTokenResult.InternalException;
                    return operationResult;
                }

                Dictionary<string, string> headers = authTokenResult.Result;
                APIClient client = new APIClient(host, AuthenticationType.None, HttpMethod.Get, headers);
                APIResult result = await client.GetAPIResultAsync(token);

                // For a failed or erroring call, the inner exception is mapped by CustomException
                // and stored under the read error code, and Result stays null.
                if (!result.IsSuccess || result.HasError)
                {
                    var ex = CustomException(result?.InternalException?.InnerException);
                    operationResult.InternalException = ExceptionHandler.Exception(ex, ex?.Message, string.Empty, string.Empty, string.Empty, InternalExceptionType.Common, ErrorCode.WEB_CFG_PaymentCollection_Read_Val, ExceptionType.ERROR);
                }
                else if (result.IsSuccess)
                {
                    // Reading uses JsonIgnoreAttributeIgnorerContractResolver, not the
                    // property-list resolver used in PostCollectionEntry, and ignores nulls. The
                    // list is taken from ResultType.CollectionEntry.
                    var settings = new JsonSerializerSettings
                    {
                        NullValueHandling = NullValueHandling.Ignore,
                        ContractResolver = new JsonIgnoreAttributeIgnorerContractResolver()
                    };

                    ResultType jsonResult = JsonConvert.DeserializeObject<ResultType>(result.JSONString,settings);
                    var collectionEntries = jsonResult.CollectionEntry;
                    operationResult.Result = collectionEntries;
                }
                return operationResult;

            }
            catch (Exception ex)
            {
                // As in the other methods, thrown exceptions are logged and returned in the result
                // under the read error code.
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.Common, ErrorCode.WEB_CFG_PaymentCollection_Read_Val, ExceptionType.ERROR, true);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }
     
        /// <summary>
        /// An exception whose HResult is -2146233079 is replaced by the one from
        /// ExceptionHelper.InternertCheckingException(). Any other exception, or null, is returned
        /// unchanged.
        /// </summary>
        private Exception CustomException(Exception exception)
        {
            if (exception?.HResult == -2146233079)
            {
                return ExceptionHelper.InternertCheckingException();
            }

            return exception;
        }
    }
}
