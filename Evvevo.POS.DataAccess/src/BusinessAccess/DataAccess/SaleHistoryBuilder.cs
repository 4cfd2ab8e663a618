/*
 * Fetches the sale history of one product from the web reporting API and returns it as a list
 * inside an OperationResult. The request URL is built from the configured API link, an optional
 * company context, an itemId filter, any query text the caller supplies and a fixed ordering. It
 * is then sent as a GET with the configured auth token header. Errors from the client or from
 * parsing end up in InternalException instead of being thrown.
 */
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Platform.SyncEngine.Client;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Evvevo.POS.BusinessAccess.DataAccess
{
    public class SaleHistoryBuilder : IDisposable
    {
        public virtual async Task<Core.Common.OperationResult<List<SaleHistory>>> GetSaleHistoryBuilderAsync(Product product, CancellationToken token, string rateHistoryQueryParam = "")
        {
            Log.Info(" Inside GetSaleHistoryBuilderAsync ", System.Reflection.MethodBase.GetCurrentMethod());

            var operationResult = new Core.Common.OperationResult<List<SaleHistory>>();

            try
            {
                // The endpoint name is appended directly to the configured link with no separator
                // added, so the link must already end with one.
                var host = AppSettings.WebReporter.WebReporterAPILink + "" + "salesDetails";

                // With a company context the filter is joined with &, because the host returned by
                // SetCompanyDataContextIfRequired is then treated as already carrying a query
                // string. Otherwise the filter opens the query with ?, so a product Id of 42 gives
                // a URL ending in salesDetails?q=itemId==42.
                if (AppSettings.WebReporter.CurrentBaseProduct.IsCompanyDataContextRequired)
                {
                    host = AppSettings.WebReporter.CurrentBaseProduct.SetCompanyDataContextIfRequired(host);

                    host = $@"{host}&q=itemId=={product.Id}";
                }
                else
                {
                    host = $@"{host}?q=itemId=={product.Id}";
                }

                // The caller's text is appended as is, so it must start with & to extend the
                // query; the default empty string adds nothing. The ordering clause always comes
                // last.
                host += rateHistoryQueryParam;
                host += "&order=invoiceDate,invoiceNo desc";

                var headers = new Dictionary<string, string> { { "X-Auth-Token", AppSettings.WebReporter.AthuenticationKey } };

                var client = new APIClient(host, AuthenticationType.Basic, HttpMethod.Get, headers);
                var result = await client.GetAPIResultAsync(CancellationToken.None);

                // A response counts as a failure only when HasError is set and IsSuccess is not;
                // any other combination goes on to parsing.
                if (result.HasError && !result.IsSuccess)
                {
                    operationResult.InternalException = result.InternalException;
                }
                else
                {
                    // An empty body skips parsing and leaves Result null with no exception.
                    if (!string.IsNullOrEmpty(result.JSONString))
                    {
                        var resultType = JsonConvert.DeserializeObject<ResultType>(result.JSONString);

                        if (resultType.SaleHistory != null && resultType.SaleHistory.Any())
                        {
                            var resultSet = resultType.SaleHistory.ToList();

                            if (operationResult.Result == null)
                            {
                                operationResult.Result = resultSet;
                            }
                            else
                            {
                                operationResult.Result.AddRange(resultSet);
                            }
                        }
                        else
                        {
                            // An empty or missing SaleHistory list returns early with Result null
                            // and InternalException cleared, so callers see no data rather than an
                            // error.
                            operationResult.InternalException = null;
                            return operationResult;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Wraps the caught exception with the SaleHistoryException resource message, logs
                // it and returns it in InternalException.
                var exception = ExceptionHandler.Exception(ex, Resources.SaleHistoryException);

                Log.Error(exception, System.Reflection.MethodBase.GetCurrentMethod());

                operationResult.InternalException = exception;
            }

            return operationResult;
        }

        public virtual void DisposeInstance()
        {
            Dispose();
        }

        /// <summary>
        /// Suppresses finalization of this instance, then forces a full garbage collection and
        /// blocks the calling thread until pending finalizers have run.
        /// </summary>
        public virtual void Dispose()
        {
            GC.SuppressFinalize(this);
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }
    }
}
