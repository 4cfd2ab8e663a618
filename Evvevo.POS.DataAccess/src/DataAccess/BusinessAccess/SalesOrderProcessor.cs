/*
 * Exchanges sales-order data with the web reporter API configured in AppSettings.WebReporter. Each
 * method builds its URL by joining the configured API link with an endpoint name, sends the
 * configured key in an X-Auth-Token header through APIClient, and then reads the JSON reply.
 * Posting an order and fetching the last order share the optSalesOrder endpoint and differ by HTTP
 * method, while the edit check queries soCustomization. HTTP failures pass on the client's
 * InternalException, and any other exception is logged and returned in the OperationResult rather
 * than thrown.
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
using Newtonsoft.Json.Serialization;
using SQLite;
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
    public class SalesOrderProcessor
    {
        /// <summary>
        /// Sends one order and returns the id the server reports for it as a string.
        /// </summary>
        public virtual async Task<OperationResult<string>> PostSalesOrderAsync(SalesOrder salesOrder, bool isEditMode, Platform.SyncEngine.Helpers.SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<string> result = new OperationResult<string>();

            try
            {
                // The single order is wrapped in a CollectionWrapper before serializing, so the
                // body has the wrapper's shape rather than that of a bare order.
                CollectionWrapper<SalesOrder> collectionWrapper = new CollectionWrapper<SalesOrder>(salesOrder);
                string output = JsonConvert.SerializeObject(collectionWrapper, Formatting.Indented);

                // The {0}{1} format puts nothing between the two parts, so the configured link has
                // to end with the path separator itself.
                string host = string.Format(CultureInfo.InvariantCulture, "{0}{1}", AppSettings.WebReporter.WebReporterAPILink, "optSalesOrder");
                Dictionary<string, string> headers = new Dictionary<string, string>
                {
                    { "X-Auth-Token", AppSettings.WebReporter.AthuenticationKey }
                };
                // Edit mode sends PUT and otherwise POST; the endpoint and body are the same in
                // both cases.
                var method = isEditMode ? HttpMethod.Put : HttpMethod.Post;
                APIClient client = new APIClient(host, AuthenticationType.AuthenticationToken, method, headers, output);

                APIResult json = await client.GetAPIResultAsync(token);

                // Both flags are checked, so a reply counted as successful that still carries an
                // error goes to the failure branch.
                if (json.IsSuccess && !json.HasError)
                {
                    var results = JsonConvert.DeserializeObject<SingleIdResultRoot>(json.JSONString);
                    // The null-conditional chain turns a reply without Result or IdValue into a
                    // null Result with no InternalException, so the caller then sees neither an id
                    // nor an error.
                    result.Result = results?.Result?.IdValue?.ToString();
                }
                else
                {
                    result.InternalException = json.InternalException;
                }

                return result;
            }
            catch (Exception exception)
            {
                InternalException internalException = Core.Exceptions.ExceptionHandler.Exception(exception, string.Empty);

                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;

                return result;
            }
        }

        /// <summary>
        /// Asks the server whether the order with this voucher number may be edited; the voucher
        /// number travels in a Voucher-No header, not in the URL.
        /// </summary>
        public virtual async Task<OperationResult<bool>> GetSOCustomizationStatus(int voucherNo, CancellationToken token)
        {
            OperationResult<bool> result = new OperationResult<bool>();

            try
            {
                string host = string.Format(CultureInfo.InvariantCulture, "{0}{1}", AppSettings.WebReporter.WebReporterAPILink, "soCustomization");
                Dictionary<string, string> headers = new Dictionary<string, string>
                {
                    { "X-Auth-Token", AppSettings.WebReporter.AthuenticationKey },
                    { "Voucher-No", voucherNo.ToString() }
                };

                APIClient client = new APIClient(host, AuthenticationType.AuthenticationToken, HttpMethod.Get, headers);

                APIResult json = await client.GetAPIResultAsync(token);

                if (json.IsSuccess && !json.HasError)
                {
                    var res = json.JSONString;
                    // If the reply lacks soCustomization or canEdit, the indexing below throws a
                    // NullReferenceException, which the catch turns into a logged
                    // InternalException.
                    var obj = (JObject)JsonConvert.DeserializeObject(res);
                    var jToken = (JObject)obj["soCustomization"];
                    // Newtonsoft renders a JSON true as "True", so the case-insensitive compare is
                    // what lets a boolean true match; a string such as "TRUE" matches as well.
                    if (jToken["canEdit"].ToString().Equals("true", StringComparison.OrdinalIgnoreCase))
                    {
                        result.Result = true;
                    }
                    else
                    {
                        // When editing is refused, the server's status text becomes the exception
                        // message, reported with code E55 alongside a false Result.
                        var exc = Core.Helpers.ExceptionHelper.CustomException(jToken["status"].ToString());
                        result.InternalException = Core.Exceptions.ExceptionHandler.Exception(exc, exc.Message, "", "", "", InternalExceptionType.Common, ErrorCode.E55, ExceptionType.ERROR, false);
                        result.Result = false;
                    }
                }
                else
                {
                    result.InternalException = json.InternalException;
                }

                return result;
            }
            catch (Exception exception)
            {
                InternalException internalException = Core.Exceptions.ExceptionHandler.Exception(exception, string.Empty);

                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;

                return result;
            }
        }

        /// <summary>
        /// Reads optSalesOrder with GET and returns the first order in the reply's SalesOrder list.
        /// </summary>
        public virtual async Task<OperationResult<SalesOrder>> GetLastSalesOrder(CancellationToken token)
        {
            var operationResult = new OperationResult<SalesOrder>();
            try
            {
                var host = string.Format(CultureInfo.InvariantCulture, "{0}{1}", AppSettings.WebReporter.WebReporterAPILink, "optSalesOrder");
                var headers = new Dictionary<string, string>
                {
                    { "X-Auth-Token", AppSettings.WebReporter.AthuenticationKey }
                };
                var client = new APIClient(host, AuthenticationType.AuthenticationToken, HttpMethod.Get, headers);
                var result = await client.GetAPIResultAsync(CancellationToken.None);
                // The branches split on both flags: error without success records the exception,
                // any success is deserialized even if HasError is also set, and no success with no
                // error returns a result holding neither Result nor InternalException.
                if (result.HasError && !result.IsSuccess)
                {
                    operationResult.InternalException = result.InternalException;
                }
                else if (result.IsSuccess)
                {
                    // Ignoring null JSON values leaves the model's defaults in place instead of
                    // overwriting them with null.
                    var settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore, ContractResolver = new JsonIgnoreAttributeIgnorerContractResolver() };
                    var results = JsonConvert.DeserializeObject<ResultType>(result.JSONString, settings);
                    if (results != null && results.SalesOrder != null)
                        operationResult.Result = results.SalesOrder?.FirstOrDefault();
                    return operationResult;
                }
                return operationResult;
            }
            catch (Exception exception)
            {
                var internalException = Core.Exceptions.ExceptionHandler.Exception(exception, string.Empty);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }
    }
}
