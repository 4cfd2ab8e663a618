/*
 * Exchanges job orders with the web reporter REST API. Each public method builds a URL from
 * AppSettings.WebReporter.WebReporterAPILink plus a resource name, sends the X-Auth-Token header
 * through APIClient, and turns the APIResult into an OperationResult. GetJobOrderFromId chooses a
 * query string and hands the GET to GetJobOrderAsync. PostJobOrderReceive removes duplicate orders
 * and passes them to GenerateJobOrderReceiptRequestBody to build the JSON body. No state is kept
 * between calls, and settings are read from AppSettings on each call. Failures are logged and
 * returned in InternalException rather than thrown, so callers must check that field as well as
 * Result.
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

namespace Evvevo.POS.DataAccess.BusinessAccess
{
    /// <summary>
    /// Every public method is virtual, so a subclass or test double can replace any single call
    /// without touching the others.
    /// </summary>
    public class JobOrderProcessor
    {

        /// <summary>
        /// Add the JobOrder details
        /// </summary>
        /// <param name="jobOrderObj">Ref:JobOrder Model</param>
        /// <param name="syncEngine"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public virtual async Task<OperationResult<string>> PostJobOrderAsync(List<JobOrder> jobOrderObj, Platform.SyncEngine.Helpers.SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<string> result = new OperationResult<string>();
            try
            {
                // Wraps the list under a jobOrders key, so the body is an object such as
                // {"jobOrders": [ ... ]} rather than a bare array.
                var collectionWrapper = new { jobOrders = jobOrderObj };

                var output = Newtonsoft.Json.JsonConvert.SerializeObject(collectionWrapper, Formatting.Indented);

                string host = string.Format(CultureInfo.InvariantCulture, "{0}{1}", AppSettings.WebReporter.WebReporterAPILink, "jobOrders");

                Dictionary<string, string> headers = new Dictionary<string, string>() { { "X-Auth-Token", AppSettings.WebReporter.AthuenticationKey } };

                APIClient client = new APIClient(host, AuthenticationType.CustomToken, HttpMethod.Post, headers, output);

                // The caller's cancellation token is handed to the client here.
                APIResult json = await client.GetAPIResultAsync(token);

                // A reply is parsed only when it is both successful and error-free. When the two
                // flags disagree, neither branch runs and the caller gets a result with no Result
                // and no exception.
                if (json.IsSuccess && !json.HasError)
                {
                    ResultRoot results = Newtonsoft.Json.JsonConvert.DeserializeObject<ResultRoot>(json.JSONString);
                    // Only the IdValue of the first id is returned. A missing result, null Ids or
                    // an empty Ids list leaves Result null.
                    if (results?.Result?.Ids != null && results.Result.Ids.Count > 0)
                    {
                        result.Result = results.Result.Ids.FirstOrDefault().IdValue;
                    }
                }
                else if (json.HasError && !json.IsSuccess)
                {
                    result.InternalException = json.InternalException;
                }
                return result;
            }
            catch (Exception ex)
            {
                // Any throw, including a serialisation or parse failure, is logged and returned to
                // the caller instead of propagating.
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }


        /// <summary>
        /// Gets the List of JobOrder Data
        /// </summary>
        /// <param name="name"></param>
        /// <param name="syncEngine"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public virtual async Task<OperationResult<IEnumerable<JobOrder>>> GetJobOrderFromId(string name, Platform.SyncEngine.Helpers.SyncEngine syncEngine, CancellationToken token)
        {
            Log.Info(" Inside GetJobOrderAccess ", MethodBase.GetCurrentMethod(), "");
            OperationResult<IEnumerable<JobOrder>> operationResult = new OperationResult<IEnumerable<JobOrder>>();

            try
            {
                // A numeric name becomes a jobOrderNo filter. For name "42" the query is
                // q=jobOrderNo==42&order=jobOrderDate%20desc, where %20 is the encoded space
                // between field and sort direction.
                if (DoubleHelper.IsNumeric(name))
                {
                    int code;
                    // If parsing fails, TryParse leaves code at 0, so the filter becomes
                    // jobOrderNo==0.
                    int.TryParse(name, out code);
                    string queryString = "q=jobOrderNo==" + code + "&order=jobOrderDate%20desc";
                    OperationResult<IEnumerable<JobOrder>> jobCollectionResult = await GetJobOrderAsync(queryString , token);
                    // Only Result is copied. An InternalException set by GetJobOrderAsync is not
                    // carried over, so a failed fetch shows up here as a null Result.
                    operationResult.Result = jobCollectionResult?.Result;
                }
                else if (string.IsNullOrEmpty(name))
                {
                    // A null or empty name lists all job orders, newest first, up to the limit
                    // that GetJobOrderAsync appends.
                    string queryString = "order=jobOrderDate%20desc";
                    OperationResult<IEnumerable<JobOrder>> jobCollectionResult = await GetJobOrderAsync(queryString, token);
                    operationResult.Result = jobCollectionResult?.Result;
                }

                // A non-empty name that is not numeric matches neither branch, so the result has
                // neither Result nor InternalException set.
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
        /// Get the List of JobOrder
        /// </summary>
        /// <param name="queryString"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public virtual async Task<OperationResult<IEnumerable<JobOrder>>> GetJobOrderAsync(string queryString, CancellationToken token)
        {
            Log.Info(" Inside GetJobOrderAsync ", MethodBase.GetCurrentMethod(), "");
            OperationResult<IEnumerable<JobOrder>> operationResult = new OperationResult<IEnumerable<JobOrder>>();
            try
            {
                // The query string is placed after "?" and "&limit=1000" is appended to it, giving
                // for example {link}jobOrders?order=jobOrderDate%20desc&limit=1000. Callers
                // therefore pass the query without a leading "?".
                string host = string.Format(CultureInfo.InvariantCulture, "{0}{1}?{2}{3}", AppSettings.WebReporter.WebReporterAPILink, "jobOrders", queryString, "&limit=1000");
                List<JobOrder> order = new List<JobOrder>();
                Dictionary<string, string> headers = new Dictionary<string, string>() { { "X-Auth-Token", AppSettings.WebReporter.AthuenticationKey } };
                APIClient client = new APIClient(host, AuthenticationType.CustomToken, HttpMethod.Get, headers);
                APIResult result = await client.GetAPIResultAsync(CancellationToken.None);

                // Both flags are tested. A reply with HasError and IsSuccess both true, or both
                // false, falls through to an empty result.
                if (result.HasError && !result.IsSuccess)
                    operationResult.InternalException = result.InternalException;
                else if (result.IsSuccess)
                {
                    JsonSerializerSettings settings = new JsonSerializerSettings();
                    // Uses the custom contract resolver. NullValueHandling.Ignore stops JSON nulls
                    // from being assigned, so those properties keep their defaults.
                    settings.ContractResolver = new JsonIgnoreAttributeIgnorerContractResolver();
                    settings.NullValueHandling = NullValueHandling.Ignore;

                    var results = Newtonsoft.Json.JsonConvert.DeserializeObject<ResultType>(result.JSONString, settings);
                    if (results != null)
                    {
                        // Result is whatever JobOrders list the reply holds, possibly null.
                        // Records beyond the 1000 limit are not fetched.
                        operationResult.Result = results?.JobOrders;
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
        /// Post the JobOrder
        /// </summary>
        /// <param name="jobOrders"></param>
        /// <param name="syncEngine"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public virtual async Task<OperationResult<bool>> PostJobOrderReceive(List<JobOrder> jobOrders, Platform.SyncEngine.Helpers.SyncEngine syncEngine, CancellationToken token)
        {
            // Result starts false and becomes true only on a successful reply, so every other
            // path, including exceptions, reports false.
            OperationResult<bool> operationResult = new OperationResult<bool>() { Result = false };
            
            try
            {
                string host = string.Format(CultureInfo.InvariantCulture, "{0}{1}", AppSettings.WebReporter.WebReporterAPILink, "jobOrderReceipts");

                Dictionary<string, string> headers = new Dictionary<string, string>() { { "X-Auth-Token", AppSettings.WebReporter.AthuenticationKey} };

                // Keeps the first order for each JobOrderNo, in first-seen order. Orders numbered
                // 5, 5 and 7 yield two receipts, 5 and 7. A null list throws here and is handled
                // by the catch below.
                var groupedOrders = jobOrders.GroupBy(i => i.JobOrderNo).Select(grp => grp.First())?.ToList();

                var output = GenerateJobOrderReceiptRequestBody(groupedOrders);

                APIClient client = new APIClient(host, AuthenticationType.CustomToken, HttpMethod.Post, headers, output);

                APIResult result = await client.GetAPIResultAsync(CancellationToken.None);

                if (result.HasError && !result.IsSuccess)
                    operationResult.InternalException = result.InternalException;
                else if (result.IsSuccess)
                {
                    operationResult.Result = result.IsSuccess;
                }
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }

            return operationResult;
        }

        /// <summary>
        /// Get the Last JobOrder
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        public virtual async Task<OperationResult<JobOrder>> GetLastJobOrder(CancellationToken token)
        {
            OperationResult<JobOrder> operationResult = new OperationResult<JobOrder>();
            try
            {
                // Reads the optSalesOrder resource with no query or sort, so which order counts as
                // "last" depends on the order the server returns.
                string host = string.Format(CultureInfo.InvariantCulture, "{0}{1}", AppSettings.WebReporter.WebReporterAPILink, "optSalesOrder");
                Dictionary<string, string> headers = new Dictionary<string, string>() { { "X-Auth-Token", AppSettings.WebReporter.AthuenticationKey } };
                APIClient client = new APIClient(host, AuthenticationType.CustomToken, HttpMethod.Get, headers);
                APIResult result = await client.GetAPIResultAsync(CancellationToken.None);

                if (result.HasError && !result.IsSuccess)
                    operationResult.InternalException = result.InternalException;
                else if (result.IsSuccess)
                {
                    JsonSerializerSettings settings = new JsonSerializerSettings();
                    settings.ContractResolver = new JsonIgnoreAttributeIgnorerContractResolver();
                    settings.NullValueHandling = NullValueHandling.Ignore;
                    var results = Newtonsoft.Json.JsonConvert.DeserializeObject<ResultType>(result.JSONString, settings);
                    if (results != null && results.JobOrders != null)
                    {
                        // Takes the first JobOrders entry, or null when the list is empty.
                        operationResult.Result = results.JobOrders?.FirstOrDefault();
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
        /// Each order becomes a JobOrderReceipt carrying only its JobOrderNo as jobOrderPk, giving
        /// {"jobOrders": [{"jobOrderPk": 5}, ...]}. An empty list gives an empty jobOrders array.
        /// </summary>
        private string GenerateJobOrderReceiptRequestBody(List<JobOrder> jobOrders)
        {
            List<JobOrderReceipt> jobOrderReceipts = new List<JobOrderReceipt>();

            foreach (JobOrder jobOrder in jobOrders)
            {
                jobOrderReceipts.Add(new JobOrderReceipt() { JobOrderPk = jobOrder.JobOrderNo });
            }

            var collectionWrapper = new { jobOrders = jobOrderReceipts };

            return Newtonsoft.Json.JsonConvert.SerializeObject(collectionWrapper, Newtonsoft.Json.Formatting.Indented);
        }

    }

    /// <summary>
    /// Item type of the receipt request body. JsonProperty fixes its JSON key as jobOrderPk
    /// regardless of the C# property name.
    /// </summary>
    [JsonObject]
    public class JobOrderReceipt
    {
        [JsonProperty("jobOrderPk")]
        public int JobOrderPk { get; set; }
    }
}
