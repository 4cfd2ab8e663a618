/*
 * Fetches sales orders and sales order items from a remote reporting web API and wraps each
 * outcome in an OperationResult instead of throwing. Every fetch follows the same path: build a
 * query URL from AppSettings.WebReporter, send a GET with an X-Auth-Token header through
 * APIClient, and deserialize the JSON body into ResultType. GetSalesOrderAccess is the entry point
 * that routes by its text argument: numeric text goes to the single-order lookup, and an empty
 * string goes to the register-filtered list. Exceptions are converted to InternalException,
 * logged, and returned on the result.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Evvevo.POS.CoreHelper.DataBase.Models;
using SQLiteNetExtensions.Extensions;
using System.Threading;
using Evvevo.POS.Core.Exceptions;
using System.Globalization;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.Core.Helpers;
using Newtonsoft.Json;
using System.Reflection;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Evvevo.POS.Platform.SyncEngine.Client;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.Core.Common;
using SQLite;
using System.Net.Http;

namespace Evvevo.POS.BusinessAccess
{
    /// <summary>
    /// Holds no state of its own; each call reads the API link, register name and key from
    /// AppSettings at call time, so changes to those settings apply to the next request.
    /// </summary>
    public class SalesOrderAccess
    {
        /// <summary>
        /// Returns a list in both routed cases: at most one order for numeric text, or the full
        /// register list for an empty string. For any other text, Result is never assigned here.
        /// </summary>
        public virtual async Task<OperationResult<IEnumerable<SalesOrder>>> GetSalesOrderAccess(string name, Evvevo.POS.Platform.SyncEngine.Helpers.SyncEngine syncEngine, bool isFulldata, CancellationToken token)
        {
            Log.Info(" Inside GetSaleReturnAccess ", MethodBase.GetCurrentMethod(), "");
            OperationResult<IEnumerable<SalesOrder>> operationResult = new OperationResult<IEnumerable<SalesOrder>>();
            try
            {
                List<SalesOrder> order = new List<SalesOrder>();
                int code = 0;
                if (DoubleHelper.IsNumeric(name))
                {
                    // If the text passes IsNumeric but is not a valid int, TryParse leaves code at
                    // 0. For example, "3000000000" is above int.MaxValue, so the lookup runs for
                    // order number 0.
                    int.TryParse(name, out code);
                    OperationResult<SalesOrder> saleOrderResult = await GetSaleFromID(code, syncEngine, token);
                    if (saleOrderResult != null)
                    {
                        // A failed or empty lookup is not passed on to the caller. Its
                        // InternalException is dropped, and the caller just gets an empty list.
                        if (!saleOrderResult.HasError && saleOrderResult.Result != null)
                        {
                            order.Add(saleOrderResult.Result);
                        }
                    }
                    operationResult.Result = order;
                }
                else if (name == string.Empty)
                {
                    // The list's own error is also dropped here. The outer result carries an
                    // exception only if this method itself throws.
                    OperationResult<IEnumerable<SalesOrder>> saleOrderCollectionResult = await GetSalesOrderInitailizeAccess(syncEngine, isFulldata, token);
                    if (saleOrderCollectionResult != null)
                    {
                        if (!saleOrderCollectionResult.HasError && saleOrderCollectionResult.Result != null)
                        {
                            order = saleOrderCollectionResult.Result?.ToList() ?? new List<SalesOrder>();
                        }
                    }
                    operationResult.Result = order;
                }
                return operationResult;
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }


        public virtual async Task<OperationResult<IEnumerable<SalesOrder>>> GetSalesOrderInitailizeAccess(Evvevo.POS.Platform.SyncEngine.Helpers.SyncEngine syncEngine, bool isFullData, CancellationToken token)
        {
            Log.Info(" Inside GetSaleReturnAccess ", MethodBase.GetCurrentMethod(), "");
            OperationResult<IEnumerable<SalesOrder>> operationResult = new OperationResult<IEnumerable<SalesOrder>>();
            try
            {
                // With isFullData true and register name R, the query part becomes
                // "q=SOstatus<>2,counterCode==R&order=orderPk%20desc&limit=1000". The non-full
                // form adds a fields list that limits each order to the listed columns. The
                // register name is inserted as-is, without URL escaping.
                string host = string.Format(CultureInfo.InvariantCulture, "{0}{1}?{2}{3}", AppSettings.WebReporter.WebReporterAPILink, "optSalesOrder", isFullData == true ? string.Format(CultureInfo.InvariantCulture, "q=SOstatus<>{0},counterCode=={1}&order=orderPk%20desc", 2, AppSettings.WebReporter.RegisterName) : string.Format(CultureInfo.InvariantCulture, "q=SOstatus<>{0},counterCode=={1}&order=orderPk%20desc&fields=orderNo,orderDate,orderAmnt,status,orderPk,voucherNo,counterCode", 2, AppSettings.WebReporter.RegisterName), "&limit=1000");
                List<SalesOrder> order = new List<SalesOrder>();
                Dictionary<string, string> headers = new Dictionary<string, string>() { { "X-Auth-Token", AppSettings.WebReporter.AthuenticationKey } };
                APIClient client = new APIClient(host, AuthenticationType.None, HttpMethod.Get, headers);
                // The caller's token is not passed through; the request always runs with
                // CancellationToken.None.
                APIResult result = await client.GetAPIResultAsync(CancellationToken.None, 2);
                // Three outcomes are possible. An error without success copies the API's
                // exception. Success deserializes the body. Any other combination returns an empty
                // result with neither Result nor InternalException set.
                if (result.HasError && !result.IsSuccess)
                {
                    operationResult.InternalException = result.InternalException;
                }
                else if (result.IsSuccess)
                {
                    // NullValueHandling.Ignore leaves properties at their defaults when the JSON
                    // holds null, instead of assigning null.
                    JsonSerializerSettings settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore, ContractResolver = new JsonIgnoreAttributeIgnorerContractResolver() };
                    ResultType results = JsonConvert.DeserializeObject<ResultType>(result.JSONString, settings);
                    if (results != null)
                        operationResult.Result = results.SalesOrder?.OrderByDescending(i => i.OrderDate);

                    return operationResult;
                }
                return operationResult;
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }


        /// <summary>
        /// Same request and handling as GetSalesOrderInitailizeAccess, but without the counterCode
        /// filter. It therefore returns matching orders from every register, still asking for at
        /// most 1000.
        /// </summary>
        public virtual async Task<OperationResult<IEnumerable<SalesOrder>>> GetAllSalesOrderInitailizeAccess(Evvevo.POS.Platform.SyncEngine.Helpers.SyncEngine syncEngine, bool isFullData, CancellationToken token)
        {
            Log.Info(" Inside GetSaleReturnAccess ", MethodBase.GetCurrentMethod(), "");
            OperationResult<IEnumerable<SalesOrder>> operationResult = new OperationResult<IEnumerable<SalesOrder>>();
            try
            {
                // The query part here is just "q=SOstatus<>2&order=orderPk%20desc" plus the
                // optional fields list and "&limit=1000".
                string host = string.Format(CultureInfo.InvariantCulture, "{0}{1}?{2}{3}", AppSettings.WebReporter.WebReporterAPILink, "optSalesOrder", isFullData == true ? string.Format(CultureInfo.InvariantCulture, "q=SOstatus<>{0}&order=orderPk%20desc", 2) : string.Format(CultureInfo.InvariantCulture, "q=SOstatus<>{0}&order=orderPk%20desc&fields=orderNo,orderDate,orderAmnt,status,orderPk,voucherNo,counterCode", 2), "&limit=1000");
                List<SalesOrder> order = new List<SalesOrder>();
                Dictionary<string, string> headers = new Dictionary<string, string>() { { "X-Auth-Token", AppSettings.WebReporter.AthuenticationKey } };
                APIClient client = new APIClient(host, AuthenticationType.None, HttpMethod.Get, headers);
                APIResult result = await client.GetAPIResultAsync(CancellationToken.None, 2);
                if (result.HasError && !result.IsSuccess)
                {
                    operationResult.InternalException = result.InternalException;
                }
                else if (result.IsSuccess)
                {
                    JsonSerializerSettings settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore, ContractResolver = new JsonIgnoreAttributeIgnorerContractResolver() };
                    ResultType results = JsonConvert.DeserializeObject<ResultType>(result.JSONString, settings);
                    if (results != null)
                        operationResult.Result = results.SalesOrder?.OrderByDescending(i => i.OrderDate);

                    return operationResult;
                }
                return operationResult;
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }

        /// <summary>
        /// Looks up orders whose orderNo equals id. No limit is sent, and only the first returned
        /// row is kept.
        /// </summary>
        public virtual async Task<OperationResult<SalesOrder>> GetSaleFromID(long id, Evvevo.POS.Platform.SyncEngine.Helpers.SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<SalesOrder> operationResult = new OperationResult<SalesOrder>();
            try
            {
                // Because the server sorts by orderPk descending, FirstOrDefault below picks the
                // match with the highest orderPk when several share the same orderNo.
                string host = string.Format(CultureInfo.InvariantCulture, "{0}{1}?{2}", AppSettings.WebReporter.WebReporterAPILink, "optSalesOrder", "order=orderPk%20desc&q=orderNo==" + id);
                Dictionary<string, string> headers = new Dictionary<string, string>() { { "X-Auth-Token", AppSettings.WebReporter.AthuenticationKey } };
                APIClient client = new APIClient(host, AuthenticationType.None, HttpMethod.Get, headers);
                APIResult result = await client.GetAPIResultAsync(CancellationToken.None, 2);
                if (result.HasError && !result.IsSuccess)
                {
                    operationResult.InternalException = result.InternalException;
                }
                else if (result.IsSuccess)
                {
                    JsonSerializerSettings settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore, ContractResolver = new JsonIgnoreAttributeIgnorerContractResolver() };
                    ResultType results = JsonConvert.DeserializeObject<ResultType>(result.JSONString, settings);
                    if (results != null)
                    {
                        if (results.SalesOrder != null)
                        {
                            // An empty SalesOrder array gives a null Result with no exception,
                            // which GetSalesOrderAccess treats as "not found".
                            operationResult.Result = results.SalesOrder.FirstOrDefault();
                        }
                    }
                    return operationResult;
                }
                return operationResult;
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }


        /// <summary>
        /// Queries the salesOrderItems endpoint filtered on jobOrderPk. It returns only the first
        /// item in the response, not the whole item list.
        /// </summary>
        public virtual async Task<OperationResult<SalesOrderItem>> GetSalesOrderItemsFromIrderPK(int jobOrderPk, CancellationToken token)
        {
            OperationResult<SalesOrderItem> operationResult = new OperationResult<SalesOrderItem>();
            try
            {
                // The filter value is appended directly, so jobOrderPk 57 yields
                // "salesOrderItems?q=jobOrderPk==57". No ordering is requested, so which item
                // comes first depends on the server.
                string host = string.Format(CultureInfo.InvariantCulture, "{0}{1}?{2}", AppSettings.WebReporter.WebReporterAPILink, "salesOrderItems", "q=jobOrderPk=="+ jobOrderPk);
                Dictionary<string, string> headers = new Dictionary<string, string>() { { "X-Auth-Token", AppSettings.WebReporter.AthuenticationKey } };
                APIClient client = new APIClient(host, AuthenticationType.None, HttpMethod.Get, headers);
                APIResult result = await client.GetAPIResultAsync(CancellationToken.None, 2);
                if (result.HasError && !result.IsSuccess)
                {
                    // An error without success leaves Result null and carries the API's own
                    // exception rather than a new one.
                    operationResult.InternalException = result.InternalException;
                }
                else if (result.IsSuccess)
                {
                    JsonSerializerSettings settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore, ContractResolver = new JsonIgnoreAttributeIgnorerContractResolver() };
                    ResultType results = JsonConvert.DeserializeObject<ResultType>(result.JSONString, settings);
                    if (results != null)
                    {
                        if (results.SalesOrderItem != null)
                        {
                            // If the response has no SalesOrderItem array, or an empty one, Result
                            // stays null and no exception is set. Callers must check for null as
                            // well as HasError.
                            operationResult.Result = results.SalesOrderItem.FirstOrDefault();
                        }
                    }
                    return operationResult;
                }
                return operationResult;
            }
            catch (Exception ex)
            {
                // Catches failures from URL building, the HTTP call and JSON parsing alike, so
                // malformed JSON also ends up here as an InternalException rather than
                // propagating.
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }

    }
}
