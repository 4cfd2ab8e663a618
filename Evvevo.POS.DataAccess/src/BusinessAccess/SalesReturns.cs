/*
 * Reads and posts sale-return data through a web reporting HTTP API, covering the "sales" and
 * "refunds" endpoints. Every request follows the same path: build a URL from
 * AppSettings.WebReporter, pass it through SetCompanyDataContextIfRequired, fetch headers from
 * AuthHeaders.GetAuthHeaders, send it with an APIClient and map the JSON body with Newtonsoft.Json
 * into Sale or SaleReturn objects, mostly keeping only entries whose Status is "Active". Errors
 * raised inside each method's try block are not rethrown; they are logged and returned in
 * OperationResult.InternalException. GetSalesReturnAccess and GetSingleSalesReturnFromServer do
 * not call the API themselves; they build on GetAllSaleReturnFromId and GetAllSaleReturnAccess. No
 * state is shared between calls: each call makes its own client, headers and serializer settings.
 */
using Evvevo.POS.DataAccess;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Evvevo.POS.Core.Common;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.Platform.SyncEngine.Client;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using System.Linq;
using System.Reflection;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;

namespace Evvevo.POS.BusinessAccess
{
    /// <summary>
    /// Has no fields, so instances hold no state between calls. Every public method is virtual and
    /// async and returns an OperationResult: on success Result is set, and on failure
    /// InternalException is set.
    /// </summary>
    public class SalesReturns
    {
        #region GetSaleReturn
        /// <summary>
        /// Fetches at most 20 sales for the configured location, newest id first, with a reduced
        /// field list. The resulting Sale objects can then be offered as the source of a return.
        /// </summary>
        public virtual async Task<OperationResult<IEnumerable<Sale>>> GetSaleReturnInfoAccess(string attributes, CancellationToken token, bool isItemSearch = false)
        {
            Log.Info(" Inside GetSaleReturnAccess ", MethodBase.GetCurrentMethod(), "");
            OperationResult<IEnumerable<Sale>> operationResult = new OperationResult<IEnumerable<Sale>>();
            try
            {
                // Joins the caller's filter with the location clause. Empty or null input gives
                // "q=locationId==7", and "q=billNo==5" gives "q=billNo==5,locationId==7". Any
                // other text, such as "offset=20", gives "offset=20&q=locationId==7", which opens
                // a new q clause.
                string finalQueryParam = attributes;
                if (string.IsNullOrEmpty(finalQueryParam))
                {
                    finalQueryParam = "q=";
                }
                else
                {
                    if (finalQueryParam.StartsWith("q="))
                    {
                        finalQueryParam += ",";
                    }
                    else
                    {
                        finalQueryParam += "&q=";
                    }
                }

                finalQueryParam += "locationId==" + AppSettings.WebReporter.LocationId;
                // The literal tail orders by id descending (%20 is an encoded space), keeps only
                // the listed header fields, excludes the listed child collections and caps the
                // page at 20 rows.
                string host = $"{AppSettings.WebReporter.WebReporterAPILink}{"sales"}?{finalQueryParam}{"&order=id%20desc&fields=id,clientUID,saleDate,invoiceNo,registerName,totalAmount,billNo,status,locationId&exclude=products,customers,serialDetails,ingredients,matrixDetails,doctors,loyaltyDetails,giftVoucherDetails,taxes,productTaxes,payments,denominations,fuelDetails,rrnDetails,cnDetails"}{"&limit=20"}";
                // The host must go through this call before it is handed to APIClient, because the
                // request is built from the returned string and not from the original one.
                host = AppSettings.WebReporter.CurrentBaseProduct.SetCompanyDataContextIfRequired(host);
                // If no headers can be obtained, the method returns at once with the auth error
                // and Result left null, and no request is sent.
                var authTokenResult = await AuthHeaders.GetAuthHeaders();
                if (authTokenResult.HasError || (authTokenResult.Result == null))
                {
                    operationResult.InternalException = authTokenResult.InternalException;
                    return operationResult;
                }

                Dictionary<string, string> headers = authTokenResult.Result;
                APIClient client = new APIClient(host, AuthenticationType.TokenBased, HttpMethod.Get, headers);
                var result = await client.GetAPIResultAsync(token);
                // A transport or API failure goes through CustomException first, so that one
                // particular inner exception is swapped for a different one. It is then wrapped as
                // a SaleReturnModuleFailure business-logic error.
                if (!result.IsSuccess || result.HasError)
                {
                    var exc = CustomException(result?.InternalException?.InnerException);
                    operationResult.InternalException = ExceptionHandler.Exception(exc, exc.Message, "", "", "", InternalExceptionType.BusinessLogic, ErrorCode.SaleReturnModuleFailure, ExceptionType.ERROR, false);
                }

                else if (result.IsSuccess)
                {
                    // The resolver is told, before it reads the body, to stop ignoring Sale.id,
                    // Sale.billNo and SaleProduct.returnQuantity. This lets these values be read
                    // from the response JSON.
                    PropertyRenameAndIgnoreSerializerContractResolver jsonResolver = new PropertyRenameAndIgnoreSerializerContractResolver();
                    jsonResolver.RemoveIgnoreProperty(typeof(Sale), "id");
                    jsonResolver.RemoveIgnoreProperty(typeof(SaleProduct), "returnQuantity");
                    jsonResolver.RemoveIgnoreProperty(typeof(Sale), "billNo");
                    // With NullValueHandling.Ignore, JSON nulls are skipped during
                    // deserialization, so the matching properties keep the values the models give
                    // them at construction.
                    JsonSerializerSettings settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };
                    settings.ContractResolver = jsonResolver;
                    var jsonResult = JsonConvert.DeserializeObject<ResultType>(result.JSONString, settings);
                    // Where is lazy, so the Status filter only runs when the caller enumerates
                    // Result. The comparison is exact and case-sensitive. If SaleReturnInfo is
                    // null, Result is null and no error is set.
                    var saleReturns = jsonResult.SaleReturnInfo?.Where(i => i.Status == "Active");
                    operationResult.Result = saleReturns;
                }
                return operationResult;
            }
            catch (Exception ex)
            {
                // A failure anywhere above, including in deserialization, is logged here and
                // returned instead of thrown. Result stays null.
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.BusinessLogic, ErrorCode.SaleReturnModuleFailure, ExceptionType.ERROR, true);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }

        /// <summary>
        /// Lists up to 100 refunds for the configured location, newest first, and returns only
        /// those with Status "Active".
        /// </summary>
        public virtual async Task<OperationResult<IEnumerable<SaleReturn>>> GetSaleReturnInfoFilterAccess(string attributes, CancellationToken token)
        {
            Log.Info(" Inside GetSaleReturnAccess ", MethodBase.GetCurrentMethod(), "");
            OperationResult<IEnumerable<SaleReturn>> operationResult = new OperationResult<IEnumerable<SaleReturn>>();
            try
            {
                // Unlike GetSaleReturnInfoAccess, this method adds a comma after any non-empty
                // input, whatever text it starts with. For location 7, "q=billNo==9" becomes
                // "q=billNo==9,locationId==7", and empty input becomes "q=locationId==7".
                string separator = !string.IsNullOrEmpty(attributes) ? "," : "q=";
                string finalParam = attributes + separator + "locationId==" + AppSettings.WebReporter.LocationId;
                // Asks for a smaller field set than the sales query and allows a page of 100 rows
                // instead of 20.
                string host = $"{AppSettings.WebReporter.WebReporterAPILink}{"refunds"}?{finalParam}{"&order=id%20desc&fields=id,clientUID,returnDate,registerName,totalAmount,billNo,status,locationId"}{"&limit=100"}";
                host = AppSettings.WebReporter.CurrentBaseProduct.SetCompanyDataContextIfRequired(host);
                var authTokenResult = await AuthHeaders.GetAuthHeaders();
                if (authTokenResult.HasError || (authTokenResult.Result == null))
                {
                    operationResult.InternalException = authTokenResult.InternalException;
                    return operationResult;
                }

                Dictionary<string, string> headers = authTokenResult.Result;
                APIClient client = new APIClient(host, AuthenticationType.TokenBased, HttpMethod.Get, headers);
                var result = await client.GetAPIResultAsync(token);
                if (!result.IsSuccess || result.HasError)
                {
                    var exc = CustomException(result?.InternalException?.InnerException);
                    operationResult.InternalException = ExceptionHandler.Exception(exc, exc.Message, "", "", "", InternalExceptionType.BusinessLogic, ErrorCode.SaleReturnModuleFailure, ExceptionType.ERROR, false);
                }

                else if (result.IsSuccess)
                {
                    // Refund responses are read with JsonIgnoreAttributeIgnorerContractResolver
                    // instead of the per-property resolver used for sales.
                    JsonSerializerSettings settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore, ContractResolver = new JsonIgnoreAttributeIgnorerContractResolver() };
                    var jsonResult = JsonConvert.DeserializeObject<ResultType>(result.JSONString, settings);
                    // Filters the SaleReturn list of the response, which is separate from the
                    // SaleReturnInfo list used for sales.
                    var saleReturns = jsonResult.SaleReturn?.Where(i =>i.Status == "Active");
                    operationResult.Result = saleReturns;
                }
                return operationResult;
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.BusinessLogic, ErrorCode.SaleReturnModuleFailure, ExceptionType.ERROR, true);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }

        /// <summary>
        /// Looks up a single refund by its numeric id and returns the first Active match, or null
        /// when the response holds no Active entry.
        /// </summary>
        public virtual async Task<OperationResult<SaleReturn>> GetSaleReturnInfoValuesFromId(int billId, SyncEngine syncEngine, CancellationToken token)
        {
            Log.Info(" Inside GetSaleReturnInfoValuesFromId ", MethodBase.GetCurrentMethod(), "");
            OperationResult<SaleReturn> operationResult = new OperationResult<SaleReturn>();
            try
            {
                // Formatting with the invariant culture keeps the id text independent of the
                // thread culture. For billId 42, the query becomes "q=id==42". No location clause
                // is added here.
                string attributes = string.Format(System.Globalization.CultureInfo.InvariantCulture, "q=id=={0}", billId);
                string host = $"{AppSettings.WebReporter.WebReporterAPILink}{"refunds"}?{attributes}";
                host = AppSettings.WebReporter.CurrentBaseProduct.SetCompanyDataContextIfRequired(host);
                var authTokenResult = await AuthHeaders.GetAuthHeaders();
                if (authTokenResult.HasError || (authTokenResult.Result == null))
                {
                    operationResult.InternalException = authTokenResult.InternalException;
                    return operationResult;
                }

                Dictionary<string, string> headers = authTokenResult.Result;
                APIClient client = new APIClient(host, AuthenticationType.TokenBased, HttpMethod.Get, headers);
                var result = await client.GetAPIResultAsync(token);
                if (!result.IsSuccess || result.HasError)
                {
                    var exc = CustomException(result?.InternalException?.InnerException);
                    operationResult.InternalException = ExceptionHandler.Exception(exc, exc.Message, "", "", "", InternalExceptionType.BusinessLogic, ErrorCode.SaleReturnModuleFailure, ExceptionType.ERROR, false);
                }

                else if (result.IsSuccess)
                {
                    JsonSerializerSettings settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore, ContractResolver = new JsonIgnoreAttributeIgnorerContractResolver() };
                    var jsonResult = JsonConvert.DeserializeObject<ResultType>(result.JSONString, settings);
                    var saleReturns = jsonResult.SaleReturn?.Where(i => i.Status == "Active");
                    // FirstOrDefault returns null when every returned entry is inactive, so
                    // callers have to check Result for null even when HasError is false.
                    operationResult.Result = saleReturns.FirstOrDefault();
                }
                return operationResult;
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.BusinessLogic, ErrorCode.SaleReturnModuleFailure, ExceptionType.ERROR, true);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }
        /// <summary>
        /// Fetches one sale by its id. The result keeps the return-quantity fields, so it can be
        /// used to work out what is still returnable.
        /// </summary>
        public virtual async Task<OperationResult<Sale>> GetSaleFromID(string billId, CancellationToken token)
        {
            Log.Info(" Inside GetSaleReturnAccess ", MethodBase.GetCurrentMethod(), "");
            OperationResult<Sale> operationResult = new OperationResult<Sale>();
            try
            {
                // For billId "105" the query is "q=id==105". A null or empty billId leaves the URL
                // ending in "sales?", with no filter, so the first sale the server returns is
                // used.
                string attributes = !string.IsNullOrEmpty(billId) ? string.Format("q=id=={0}", billId) : string.Empty;
                string host = $"{AppSettings.WebReporter.WebReporterAPILink}{"sales"}?{attributes}";
                host = AppSettings.WebReporter.CurrentBaseProduct.SetCompanyDataContextIfRequired(host);
                var authTokenResult = await AuthHeaders.GetAuthHeaders();
                if (authTokenResult.HasError || (authTokenResult.Result == null))
                {
                    operationResult.InternalException = authTokenResult.InternalException;
                    return operationResult;
                }

                Dictionary<string, string> headers = authTokenResult.Result;
                APIClient client = new APIClient(host, AuthenticationType.TokenBased, HttpMethod.Get, headers);
                var result = await client.GetAPIResultAsync(token);
                if (!result.IsSuccess || result.HasError)
                {
                    var exc = CustomException(result?.InternalException?.InnerException);
                    operationResult.InternalException = ExceptionHandler.Exception(exc, exc.Message, "", "", "", InternalExceptionType.BusinessLogic, ErrorCode.SaleReturnModuleFailure, ExceptionType.ERROR, false);
                }
                else if (result.IsSuccess)
                {
                    PropertyRenameAndIgnoreSerializerContractResolver jsonResolver = new PropertyRenameAndIgnoreSerializerContractResolver();
                    jsonResolver.RemoveIgnoreProperty(typeof(Sale), "id");
                    jsonResolver.RemoveIgnoreProperty(typeof(SaleProduct), "returnQuantity");
                    // Unlike GetSaleReturnInfoAccess, this method also reads
                    // SaleProduct.returnFreeQuantity from the JSON.
                    jsonResolver.RemoveIgnoreProperty(typeof(SaleProduct), "returnFreeQuantity");
                    jsonResolver.RemoveIgnoreProperty(typeof(Sale), "billNo");
                    JsonSerializerSettings settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };
                    settings.ContractResolver = jsonResolver;
                    var jsonResult = JsonConvert.DeserializeObject<ResultType>(result.JSONString, settings);
                    // No Status filter is applied here, so an inactive sale is still returned if
                    // it is first.
                    operationResult.Result = jsonResult.SaleReturnInfo?.FirstOrDefault();
                }
                return operationResult;
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.BusinessLogic, ErrorCode.SaleReturnModuleFailure, ExceptionType.ERROR, true);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }
        #endregion

        #region POSTSaleReturn
        /// <summary>
        /// Sends one SaleReturn to the refunds endpoint. On success it returns the first id the
        /// server reports, or an empty string when no id comes back. It can also write a
        /// server-assigned TransactionPrefix back onto the passed object.
        /// </summary>
        public virtual async Task<OperationResult<string>> POSTSaleReturnAsync(SaleReturn sale, SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<string> operationResult = new OperationResult<string>();
            try
            {
                // The endpoint receives a wrapped collection, so the single return is placed in a
                // one-item list before serialization.
                List<SaleReturn> salesReturn = new List<SaleReturn> { sale };

                var returnString = new CollectionWrapper<List<SaleReturn>>(salesReturn);
                PropertyRenameAndIgnoreSerializerContractResolver jsonResolver = new PropertyRenameAndIgnoreSerializerContractResolver();
                // SaleTax.taxGroupPk is left out of the payload unless the app type sets
                // IsExemptedItemRemarkInSalesPOST.
                if (!AppSettings.WebReporter.AppType.IsExemptedItemRemarkInSalesPOST)
                {
                    jsonResolver.IgnoreProperty(typeof(SaleTax), "taxGroupPk");
                }

                // SaleSerialDetail.serialNumber is sent only when the app type sets
                // SerialNoPostRequired.
                if (!AppSettings.WebReporter.AppType.SerialNoPostRequired)
                {
                    jsonResolver.IgnoreProperty(typeof(SaleSerialDetail), "serialNumber");
                }

                JsonSerializerSettings settings = new JsonSerializerSettings();
                settings.ContractResolver = jsonResolver;
                // These settings do not set NullValueHandling, so Newtonsoft's default applies and
                // null properties are written as JSON nulls, unlike the GET paths. Indented output
                // only affects whitespace.
                string jsonData = JsonConvert.SerializeObject(returnString, Newtonsoft.Json.Formatting.Indented, settings);

                // isResponseRequired=true is part of the URL on every post. The parsing below
                // expects a ResultRoot body with an Ids list.
                string host = $"{AppSettings.WebReporter.WebReporterAPILink}{"refunds"}{"?isResponseRequired=true"}";
                host = AppSettings.WebReporter.CurrentBaseProduct.SetCompanyDataContextIfRequired(host);
                var authTokenResult = await AuthHeaders.GetAuthHeaders();
                if (authTokenResult.HasError || (authTokenResult.Result == null))
                {
                    operationResult.InternalException = authTokenResult.InternalException;
                    return operationResult;
                }
                Dictionary<string, string> headers = authTokenResult.Result;
                // Dictionary.Add throws if "PRODUCT-CODE" is already among the returned headers.
                // The catch block below then reports that as a SaleReturnDataPOST error.
                headers.Add("PRODUCT-CODE", ConfigFileResolver.ConfigInfo.ProductCode);
                APIClient client = new APIClient(host, AuthenticationType.TokenBased, HttpMethod.Post, headers, jsonData);

                var result = await client.GetAPIResultAsync(token);
                if (result.IsSuccess && !result.HasError)
                {
                    // The response is parsed with default settings and no custom resolver. A null
                    // root, a null Result or a missing first id all lead to the empty-string
                    // branch.
                    ResultRoot resultRoot = JsonConvert.DeserializeObject<ResultRoot>(result.JSONString);
                    if (resultRoot != null && resultRoot.Result != null && !string.IsNullOrEmpty(resultRoot.Result.Ids?.FirstOrDefault()?.IdValue))
                    {
                        operationResult.Result = resultRoot.Result.Ids?.FirstOrDefault()?.IdValue;
                    }
                    else
                    {
                        operationResult.Result = string.Empty;
                    }
                    // When the first id entry carries a non-empty TransactionPrefix, it is copied
                    // onto the caller's sale object. This is a side effect the caller can see
                    // after the await.
                    if (resultRoot?.Result?.Ids?.FirstOrDefault() != null && !string.IsNullOrEmpty(resultRoot?.Result?.Ids?.FirstOrDefault()?.Data?.TransactionPrefix))
                    {
                        sale.TransactionPrefix = resultRoot.Result.Ids.FirstOrDefault().Data.TransactionPrefix;
                    }
                }
                else
                {
                    // On failure, the client's InternalException is passed through unchanged,
                    // without CustomException, and Result is set to empty instead of being left
                    // null.
                    operationResult.InternalException = result.InternalException;
                    operationResult.Result = string.Empty;
                }
                return operationResult;
            }
            catch (Exception excep)
            {
                // If the failure is a thrown exception, Result stays null rather than empty, so
                // callers should check HasError before using Result.
                InternalException internalException = ExceptionHandler.Exception(excep, string.Empty, "", "", "", InternalExceptionType.BusinessLogic, ErrorCode.SaleReturnDataPOST, ExceptionType.ERROR, true);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }
        #endregion

        #region GetSalesReturn

        /// <summary>
        /// Chooses a lookup from the text of name. Numeric text fetches one return by id, an empty
        /// string fetches the full refunds list, and any other text leaves Result null with no
        /// error.
        /// </summary>
        public virtual async Task<OperationResult<IEnumerable<SaleReturn>>> GetSalesReturnAccess(string name, SyncEngine syncEngine, CancellationToken token)
        {
            Log.Info(" Inside GetSaleReturnAccess ", MethodBase.GetCurrentMethod(), "");
            OperationResult<IEnumerable<SaleReturn>> operationResult = new OperationResult<IEnumerable<SaleReturn>>();
            try
            {
                List<SaleReturn> returns = new List<SaleReturn>();
                int code = 0;
                // For name "15" this takes the id path and asks GetAllSaleReturnFromId for refund
                // 15.
                if (DoubleHelper.IsNumeric(name))
                {
                    // If TryParse fails, code stays 0 and id 0 is queried.
                    int.TryParse(name, out code);
                    var saleOrderResult = await GetAllSaleReturnFromId(code, syncEngine, token);
                    if (saleOrderResult != null && !saleOrderResult.HasError && saleOrderResult.Result != null)
                    {
                        returns.Add(saleOrderResult.Result);
                    }
                    // Errors from the id lookup are not passed on. A failed or empty lookup gives
                    // an empty list with HasError false.
                    operationResult.Result = returns;
                }
                else if (name == string.Empty)
                {
                    var saleRetunCollectionResult = await GetAllSaleReturnAccess(token);
                    if (saleRetunCollectionResult != null && !saleRetunCollectionResult.HasError && saleRetunCollectionResult.Result != null)
                    {
                        // As with the id path, errors from the list call are dropped and an empty
                        // list is returned.
                        returns = saleRetunCollectionResult.Result?.ToList() ?? new List<SaleReturn>();
                    }
                    operationResult.Result = returns;
                }
                return operationResult;
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.BusinessLogic, ErrorCode.GetSaleReturn, ExceptionType.ERROR, true);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }

        /// <summary>
        /// Fetches up to 100 refunds with no location or field filter and keeps those whose Status
        /// is "Active".
        /// </summary>
        public virtual async Task<OperationResult<IEnumerable<SaleReturn>>> GetAllSaleReturnAccess(CancellationToken token)
        {
            Log.Info(" Inside GetSaleReturnAccess ", MethodBase.GetCurrentMethod(), "");
            OperationResult<IEnumerable<SaleReturn>> operationResult = new OperationResult<IEnumerable<SaleReturn>>();
            try
            {
                // The URL becomes "...refunds?&limit=100". There is no order parameter, so the row
                // order is whatever the server returns.
                string host = $"{AppSettings.WebReporter.WebReporterAPILink}{"refunds"}{ "?" + "&limit=100"}";
                host = AppSettings.WebReporter.CurrentBaseProduct.SetCompanyDataContextIfRequired(host);
                var authTokenResult = await AuthHeaders.GetAuthHeaders();
                if (authTokenResult.HasError || (authTokenResult.Result == null))
                {
                    operationResult.InternalException = authTokenResult.InternalException;
                    return operationResult;
                }

                Dictionary<string, string> headers = authTokenResult.Result;
                APIClient client = new APIClient(host, AuthenticationType.TokenBased, HttpMethod.Get, headers);
                var result = await client.GetAPIResultAsync(token);
                if (!result.IsSuccess || result.HasError)
                {
                    var exc = CustomException(result?.InternalException?.InnerException);
                    operationResult.InternalException = ExceptionHandler.Exception(exc, exc.Message, "", "", "", InternalExceptionType.BusinessLogic, ErrorCode.SaleReturnModuleFailure, ExceptionType.ERROR, false);
                }

                else if (result.IsSuccess)
                {
                    JsonSerializerSettings settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore, ContractResolver = new JsonIgnoreAttributeIgnorerContractResolver() };
                    var jsonResult = JsonConvert.DeserializeObject<ResultType>(result.JSONString, settings);
                    // As in the other list methods, a missing SaleReturn list leaves Result null
                    // without an error, and the filter is deferred until enumeration.
                    var saleReturns = jsonResult.SaleReturn?.Where(i => i.Status == "Active");
                    operationResult.Result = saleReturns;
                }
                return operationResult;
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.BusinessLogic, ErrorCode.SaleReturnModuleFailure, ExceptionType.ERROR, true);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }

        /// <summary>
        /// Queries the refunds endpoint by id and returns the first Active entry of its SaleReturn
        /// list.
        /// </summary>
        public virtual async Task<OperationResult<SaleReturn>> GetAllSaleReturnFromId(int billId, SyncEngine syncEngine, CancellationToken token)
        {
            Log.Info(" Inside GetSaleReturnAccess ", MethodBase.GetCurrentMethod(), "");
            OperationResult<SaleReturn> operationResult = new OperationResult<SaleReturn>();
            try
            {
                string attributes = string.Format(System.Globalization.CultureInfo.InvariantCulture, "q=id=={0}", billId);
                string host = $"{AppSettings.WebReporter.WebReporterAPILink}{"refunds"}?{attributes}";
                host = AppSettings.WebReporter.CurrentBaseProduct.SetCompanyDataContextIfRequired(host);
                var authTokenResult = await AuthHeaders.GetAuthHeaders();
                if (authTokenResult.HasError || (authTokenResult.Result == null))
                {
                    operationResult.InternalException = authTokenResult.InternalException;
                    return operationResult;
                }

                Dictionary<string, string> headers = authTokenResult.Result;
                APIClient client = new APIClient(host, AuthenticationType.TokenBased, HttpMethod.Get, headers);
                var result = await client.GetAPIResultAsync(token);
                if (!result.IsSuccess || result.HasError)
                {
                    var exc = CustomException(result?.InternalException?.InnerException);
                    operationResult.InternalException = ExceptionHandler.Exception(exc, exc.Message, "", "", "", InternalExceptionType.BusinessLogic, ErrorCode.SaleReturnModuleFailure, ExceptionType.ERROR, false);
                }

                else if (result.IsSuccess)
                {
                    JsonSerializerSettings settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore, ContractResolver = new JsonIgnoreAttributeIgnorerContractResolver() };
                    var jsonResult = JsonConvert.DeserializeObject<ResultType>(result.JSONString, settings);
                    var saleReturns = jsonResult.SaleReturn?.Where(i => i.Status == "Active");
                    // FirstOrDefault gives null when the id matches no Active refund.
                    operationResult.Result = saleReturns.FirstOrDefault();
                }
                return operationResult;
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.BusinessLogic, ErrorCode.SaleReturnModuleFailure, ExceptionType.ERROR, true);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }
        #endregion

        #region GetSingleSalesReturnFromServer

        /// <summary>
        /// Returns the first Active refund from GetAllSaleReturnAccess. An empty list is treated as
        /// an error, not as a null result.
        /// </summary>
        public virtual async Task<OperationResult<SaleReturn>> GetSingleSalesReturnFromServer(CancellationToken token)
        {
            OperationResult<SaleReturn> operationResult = new OperationResult<SaleReturn>();
            try
            {
                OperationResult<IEnumerable<SaleReturn>> saleReturnResult = await GetAllSaleReturnAccess(token);

                // An error is only passed on when both HasError is true and an InternalException
                // is present. Any other outcome continues to the emptiness check.
                if (saleReturnResult.HasError && saleReturnResult.InternalException != null)
                {
                    operationResult.InternalException = saleReturnResult.InternalException;
                    return operationResult;
                }
                // A null or empty list throws the generic exception below, which the local catch
                // turns into a SaleReturnModuleFailure InternalException with the
                // server-unavailable message.
                if (saleReturnResult.Result != null && saleReturnResult.Result.Any())
                {
                    operationResult.Result = saleReturnResult.Result?.FirstOrDefault();
                }
                else
                {
                    throw new Exception("Sales return details not available in server");
                }
            }
            catch (Exception ex)
            {
                // Both the thrown empty-list exception and any other failure end here. The single
                // return after the catch serves both paths.
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.BusinessLogic, ErrorCode.SaleReturnModuleFailure, ExceptionType.ERROR, true);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
            }
            return operationResult;
        }
        #endregion

        /// <summary>
        /// Maps an inner exception from the API client before it is wrapped. A null input comes
        /// back as null.
        /// </summary>
        private Exception CustomException(Exception exception)
        {
            // Only an exception with exactly this HResult is replaced by the one
            // ExceptionHelper.InternertCheckingException returns. Every other exception is
            // returned unchanged.
            if (exception?.HResult == -2146233079)
            {
                return ExceptionHelper.InternertCheckingException();
            }

            return exception;
        }
    }
}
