/*
 * Sends stock transfers and pending-transaction checks to the WebReporter API by HTTP POST. Both
 * calls build the URL by appending an endpoint name to AppSettings.WebReporter.WebReporterAPILink.
 * They send the stored key in the X-Auth-Token header and go through APIClient with APIManager
 * authentication. Each returns an OperationResult<bool>, where a failure shows as a false Result
 * plus InternalException; exceptions are logged and caught rather than thrown.
 */
using Evvevo.POS.DataAccess;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Settings;

using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.Platform.SyncEngine.Client;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace Evvevo.POS.BusinessAccess
{
    public class StockTransferProcess
    {
        public virtual async Task<OperationResult<bool>> POSTStockTransferAsync(StockTransfer stockTransfer, SyncEngine syncEngine, CancellationToken token)

        {
            OperationResult<bool> result = new OperationResult<bool>();
            try
            {
                // The transfer is wrapped in a CollectionWrapper before serialising, so the body
                // is the wrapper's JSON rather than the bare transfer object.
                CollectionWrapper<StockTransfer> child = new CollectionWrapper<StockTransfer>(stockTransfer);

                string strJson = JsonConvert.SerializeObject(child, Newtonsoft.Json.Formatting.Indented);
                string url = string.Format(CultureInfo.InvariantCulture, "{0}{1}", AppSettings.WebReporter.WebReporterAPILink, "stockTransfer");
                Dictionary<string, string> headers = new Dictionary<string, string>
                            {
                                { "X-Auth-Token", AppSettings.WebReporter.AthuenticationKey }
                            };
                APIClient client = new APIClient(url, AuthenticationType.APIManager, HttpMethod.Post, headers, strJson);
                Core.Common.APIResult json = await client.GetAPIResultAsync(token);
                // Success needs both IsSuccess and no HasError. Otherwise the API result's
                // exception is passed through with Result set to false.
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
            catch (Exception exception)
            {
                InternalException internalException = ExceptionHandler.Exception(exception);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }

        /// <summary>
        /// Asks the server whether purchase transactions are still pending. Result becomes true
        /// only when the reply's IdValue equals "true", ignoring case. Any other value, a missing
        /// value or a null API result leaves it false with no error.
        /// </summary>
        public virtual async Task<OperationResult<bool>> VerifyPendingTransactionsAsync(CancellationToken token)
        {
            var operationResult = new OperationResult<bool> { Result = false };
            try
            {
                var url = string.Format(CultureInfo.InvariantCulture, "{0}{1}", AppSettings.WebReporter.WebReporterAPILink, "verifyPendingTransaction");
                Dictionary<string, string> headers = new Dictionary<string, string>
                {
                    { "X-Auth-Token", AppSettings.WebReporter.AthuenticationKey }
                };
                string strJson = GetVerifyPendingTransactionPostData("purchase");
                var client = new APIClient(url, AuthenticationType.APIManager, HttpMethod.Post, headers, strJson);
                var result = await client.GetAPIResultAsync(token);
                if (result != null)
                {
                    // A successful call with an empty body also takes the else branch. It is then
                    // logged and reported through whatever InternalException the API result
                    // carries.
                    if (result.IsSuccess && !string.IsNullOrEmpty(result.JSONString))
                    {
                        var results = JsonConvert.DeserializeObject<SingleIdResultRoot>(result.JSONString);
                        var finalResult = results?.Result?.IdValue ?? string.Empty;
                        if (finalResult.Equals("true", StringComparison.OrdinalIgnoreCase))
                        {
                            operationResult.Result = true;
                        }
                    }
                    else
                    {
                        Log.Error(result.InternalException);
                        operationResult.InternalException = result.InternalException;
                        operationResult.Result = false;
                    }
                }
            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
            }
            return operationResult;
        }

        /// <summary>
        /// Builds the nested body {"verifyPendingTransaction":{"transactionType":...}}, with
        /// transactionType as the only field.
        /// </summary>
        private string GetVerifyPendingTransactionPostData(string transactionType)
        {
            var json = new JObject(new JProperty("verifyPendingTransaction", new JObject(new JProperty("transactionType", transactionType))));
            return json.ToString();
        }

    }
}
