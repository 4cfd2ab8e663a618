/*
 * Sends point-of-sale sales to the web reporter's "sales" endpoint, either one at a time or as a
 * batch, and then stores them in the local SQLite database through the sync engine's connection.
 * Each posting method builds the URL query from the edit, print and branch settings, gets OAuth
 * headers from AuthHeaders, and wraps the sales in a CollectionWrapper payload. It reads the
 * response into the shared AppSettings.WebReporter state, mainly IsInvoiceRestricted and
 * SalePostErrorCode, and that state carries over to later calls. Sales the server did not accept
 * get the status "InActive" before they are written. Every database write locks the shared
 * SQLiteConnection and runs inside a transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.DataAccess.BusinessAccess.Vertical;
using Evvevo.POS.Platform.SyncEngine.Client;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Newtonsoft.Json;
using SQLiteNetExtensions.Extensions;

namespace Evvevo.POS.DataAccess.DBAccess.DataAccess
{
    public partial class SaleRepositry : ISaleRepository
    {
        /// <summary>
        ///  submit data to Single sale API
        /// </summary>
        /// <param name="sale"></param>
        /// <returns>true when the server accepted the sale</returns>
        public virtual async Task<OperationResult<bool>> SaveSalesAsync(
            Evvevo.POS.CoreHelper.DataBase.Models.Sale sale,
            Evvevo.POS.Platform.SyncEngine.Helpers.SyncEngine syncEngine, bool isPrintRequired, CancellationToken token)
        {
            // Result is left unset here and is only set to true once the server answers, so the
            // early returns below report failure through InternalException alone.
            var result = new OperationResult<bool>();
            try
            {
                var serializerSettings = new JsonSerializerSettings { ContractResolver = GetSaleJsonContractResolver(sale, false) };
                string postJson = JsonConvert.SerializeObject(sale, serializerSettings);

                // The single sale goes into a one-element list inside CollectionWrapper, so this
                // call posts the same envelope shape to the same "sales" endpoint that
                // SaveBulkSalesAsync uses.
                var collection = new List<Evvevo.POS.CoreHelper.DataBase.Models.Sale> { sale };
                var collectionWrapper = new CollectionWrapper<List<Evvevo.POS.CoreHelper.DataBase.Models.Sale>>(collection);
                var output = JsonConvert.SerializeObject(collectionWrapper, Newtonsoft.Json.Formatting.Indented, serializerSettings);
                // Worked example: a new sale with server printing configured and isPrintRequired
                // true gives "?isPrintRequired=1". A bill edit without server printing gives
                // "?tranType=edit&isPrintRequired=0".
                var billEditArgs = sale.IsBillEdit ? "?tranType=edit&" : "?";
                var printArgs = "isPrintRequired=" + ((ConfigFileResolver.ConfigInfo.TargetPrinter.IsServerPrint() && isPrintRequired) ? "1" : "0");
                var extraArgs = billEditArgs + printArgs;
                string host = AppSettings.WebReporter.WebReporterAPILink + "sales" + extraArgs;
                // The query string already starts with "?", so the branch restriction is appended
                // with "&".
                if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
                {
                    host += "&isBranchRestricted=true";
                }
                // This runs after every query argument is added, so the company data context sees
                // the final URL.
                host = AppSettings.WebReporter.CurrentBaseProduct.SetCompanyDataContextIfRequired(host);

                var authTokenResult = await AuthHeaders.GetAuthHeaders();
                var headers = new Dictionary<string, string>();

                // When the headers cannot be obtained, the method returns before any HTTP call or
                // local write, so the sale is neither stored nor given a new Status.
                if (authTokenResult.HasError || authTokenResult.Result == null)
                {
                    result.InternalException = authTokenResult.InternalException;
                    return result;
                }
                headers = authTokenResult.Result;
                // These headers are only added when counter-based invoice sequencing is off, so
                // "Continuous-Sequence" is then always "True". Dictionary.Add throws if the auth
                // headers already hold either key, and the catch block handles that.
                if (!AppSettings.WebReporter.ConfigurationFactory.CounterInvoiceSequence)
                {
                    headers.Add("Requested-With", ConfigFileResolver.ConfigInfo.ProductCode);
                    headers.Add("Continuous-Sequence",
                        (!AppSettings.WebReporter.ConfigurationFactory.CounterInvoiceSequence).ToString(CultureInfo
                            .InvariantCulture));
                }

                // A bill edit replaces the existing sale with PUT, while a new sale is created
                // with POST.
                var client = new APIClient(host, AuthenticationType.OAuth, sale.IsBillEdit ? HttpMethod.Put : HttpMethod.Post, headers,
                    output);
                var json = await client.GetAPIResultAsync(token);
                if (json.IsSuccess && !json.HasError)
                {
                    string res = json.JSONString;

                    result.Result = true;
                    // An empty body counts as a rejection even when the HTTP call succeeded: the
                    // sale is marked InActive, and for a bill edit an error is also logged and
                    // returned.
                    if (string.IsNullOrEmpty(res))
                    {
                        result.Result = false;
                        sale.Status = "InActive";
                        if (sale.IsBillEdit)
                        {
                            var exc = ExceptionHandler.Exception(ExceptionHelper.CustomException("Bill edit cannot be processed. Please check the server and try again."), "Bill edit cannot be processed. Please check the server and try again.");
                            Log.Error(exc, System.Reflection.MethodInfo.GetCurrentMethod());
                            result.InternalException = exc;
                        }
                    }
                    else
                    {
                        // Only the invoice-restriction flag is taken from a non-empty response,
                        // and it overwrites the global setting.
                        var resultRoot = JsonConvert.DeserializeObject<SaleResultRoot>(res);

                        if (resultRoot != null && resultRoot.Result != null)
                        {
                            AppSettings.WebReporter.IsInvoiceRestricted = resultRoot.Result.IsInvoiceRestricted;
                        }
                    }
                }
                else
                {
                    // On a failed call the sale is marked InActive. A new sale is still stored
                    // further down, but a failed edit is not.
                    Log.Error(json.InternalException, null);
                    result.InternalException = json.InternalException;
                    result.Result = false;
                    sale.Status = "InActive";
                }

                // This block runs whether or not the call succeeded, and it can turn an accepted
                // response into a failure.
                if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
                {
                    if (json?.JSONString != null)
                    {
                        // The transaction error code and restriction flag are written to the
                        // global settings, where later posts read them.
                        var resultType = JsonConvert.DeserializeObject<ResultType>(json.JSONString);
                        if (resultType?.TransactionError != null)
                        {
                            AppSettings.WebReporter.SalePostErrorCode = resultType?.TransactionError?.Code;
                            AppSettings.WebReporter.IsInvoiceRestricted = resultType?.TransactionError?.IsInvoiceRestricted ?? false;
                        }
                        // When no error code is set, the session status is read from
                        // "result.sessionStatus" in the raw JSON. A body without a "result" object
                        // makes this dynamic access throw, and the catch block then handles it.
                        if (AppSettings.WebReporter.SalePostErrorCode == null)
                        {
                            dynamic data = JsonConvert.DeserializeObject(json.JSONString);
                            AppSettings.WebReporter.SalePostErrorCode = (string)data.result.sessionStatus;
                        }
                        else if (AppSettings.WebReporter.SalePostErrorCode == "ZAK-3004")
                        {
                            result.Result = false;
                            sale.Status = "InActive";
                        }
                    }
                    else if (json?.ErrorCode != null)
                    {
                        // With no response body, the API client's own error code is recorded
                        // instead.
                        AppSettings.WebReporter.SalePostErrorCode = json.ErrorCode;
                    }
                }

                if (sale.IsBillEdit && json.IsSuccess && !json.HasError && result.Result == true)
                {
                    // Only after the server accepts the edit, and no ZAK-3004 answer has made it
                    // fail, is the earlier cart removed by its client UID; doing this earlier
                    // would lose the old sale when the edit fails.
                    DeletSaleUsingCliendId(syncEngine, sale.OldCartClientUID);
                }

                // New sales are always stored, whether Active or InActive. An edit is only stored
                // once accepted, so a failed edit leaves the local copy as it was.
                if (!sale.IsBillEdit || (sale.IsBillEdit && json.IsSuccess && !json.HasError && result.Result == true))
                {
                    // Locking the connection object keeps this transaction from interleaving with
                    // other code that locks the same connection.
                    lock (syncEngine.SQLiteConnection)
                    {
                        syncEngine.SQLiteConnection.RunInTransaction(() =>
                        {
                            // With recursive set, SQLiteNetExtensions also inserts or replaces the
                            // sale's related child entities.
                            syncEngine.SQLiteConnection.InsertOrReplaceWithChildren(sale, recursive: true);
                        });
                        syncEngine.SQLiteConnection.Commit();
                    }
                }

                return result;
            }
            catch (Exception ex)
            {
                // After an exception, a new sale is still stored as InActive, but an edit is not
                // written at all.
                if (!sale.IsBillEdit)
                {
                    CommitSalesTransaction(sale, syncEngine, "InActive");
                }
                InternalException exception = ExceptionHandler.Exception(ex);
                Log.Error(exception, System.Reflection.MethodInfo.GetCurrentMethod());
                result.InternalException = exception;
                return result;
            }
        }

        /// <summary>
        ///  submit data to sale table
        /// </summary>
        /// <param name="salerealm"></param>
        /// <returns>true when the sale was stored</returns>
        public virtual async Task<OperationResult<bool>> CommitSalesTransaction(Evvevo.POS.CoreHelper.DataBase.Models.Sale salerealm, Evvevo.POS.Platform.SyncEngine.Helpers.SyncEngine syncEngine, string status = "")
        {
            // Result starts false and only becomes true once the write succeeds or there is
            // nothing to write.
            var operationResult = new OperationResult<bool> { Result = false };
            try
            {
                // A null sale skips the write and still reports true.
                if (salerealm != null)
                {
                    // The given status always overwrites the sale's own status; with the default
                    // argument it becomes an empty string.
                    salerealm.Status = status;
                    lock (syncEngine.SQLiteConnection)
                    {
                        syncEngine.SQLiteConnection.RunInTransaction(() =>
                        {
                            syncEngine.SQLiteConnection.InsertOrReplaceWithChildren(salerealm, recursive: true);
                        });
                        syncEngine.SQLiteConnection.Commit();
                    }
                }
                operationResult.Result = true;
            }
            catch (Exception ex)
            {
                InternalException exception = ExceptionHandler.Exception(ex);
                operationResult.InternalException = exception;
                Log.Error(exception, System.Reflection.MethodInfo.GetCurrentMethod());
            }
            return operationResult;
        }

        /// <summary>
        ///  submit data to  Bulk sale API
        /// </summary>
        /// <param name="sales"></param>
        /// <returns>true when the server accepted the sales</returns>
        public virtual async Task<OperationResult<bool>> SaveBulkSalesAsync(List<Evvevo.POS.CoreHelper.DataBase.Models.Sale> sales, Evvevo.POS.Platform.SyncEngine.Helpers.SyncEngine syncEngine, CancellationToken token)
        {
            var result = new OperationResult<bool>();
            try
            {
                // Before posting, a sale that has an order number and any product with a non-zero
                // OrderItemId gets its order number cleared. For example, SalesOrderNo "SO1" with
                // products whose OrderItemId is 0 and 5 is sent with an empty SalesOrderNo.
                foreach (var sale in sales.Where(i => i.SalesOrderNo != ""))
                {
                    if (sale.Products.Any(i => i.OrderItemId != 0))
                    {
                        sale.SalesOrderNo = "";
                    }
                }
                var postJson = JsonConvert.SerializeObject(sales);
                var collection = new List<Evvevo.POS.CoreHelper.DataBase.Models.Sale>();
                collection.AddRange(sales);
                var collectionWrapper = new CollectionWrapper<List<Evvevo.POS.CoreHelper.DataBase.Models.Sale>>(collection);
                // No single sale is passed to the resolver here, because the settings apply to the
                // whole batch.
                var serializerSettings = new JsonSerializerSettings { ContractResolver = GetSaleJsonContractResolver(null, false) };
                var output = JsonConvert.SerializeObject(collectionWrapper, Newtonsoft.Json.Formatting.Indented, serializerSettings);
                // Unlike the single-sale post, the print flag depends only on the server-print
                // configuration.
                var extraArgs = "?isPrintRequired=" + (ConfigFileResolver.ConfigInfo.TargetPrinter.IsServerPrint() ? "1" : "0");
                string host = AppSettings.WebReporter.WebReporterAPILink + "sales" + extraArgs;
                if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
                {
                    host += "&isBranchRestricted=true";
                }
                host = AppSettings.WebReporter.CurrentBaseProduct.SetCompanyDataContextIfRequired(host);

                var authTokenResult = await AuthHeaders.GetAuthHeaders();
                var headers = new Dictionary<string, string>();

                if (authTokenResult.HasError || authTokenResult.Result == null)
                {
                    result.InternalException = authTokenResult.InternalException;
                    return result;
                }
                headers = authTokenResult.Result;

                // ConfigurationFactory is null-checked here before its sequencing flag is read.
                if (AppSettings.WebReporter.ConfigurationFactory != null && !AppSettings.WebReporter.ConfigurationFactory.CounterInvoiceSequence )
                {
                    headers.Add("Requested-With", ConfigFileResolver.ConfigInfo.ProductCode);
                    headers.Add("Continuous-Sequence",
                        (!AppSettings.WebReporter.ConfigurationFactory.CounterInvoiceSequence).ToString(CultureInfo
                            .InvariantCulture));
                }

                var client = new APIClient(host, AuthenticationType.OAuth, HttpMethod.Post, headers,
                    output);
                var json = await client.GetAPIResultAsync(token);

                if (json.IsSuccess && !json.HasError)
                {
                    result.Result = true;
                    var res = json.JSONString;
                    if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
                    {
                        var resultType = JsonConvert.DeserializeObject<ResultType>(json.JSONString);
                        // The global error code is only replaced when it is unset, when it is
                        // "-1", or when this response carries "ZAK-3004"; in any other case the
                        // earlier code stays. If the response has no transaction code, the session
                        // status is used instead.
                        if (AppSettings.WebReporter.SalePostErrorCode == null || AppSettings.WebReporter.SalePostErrorCode == "-1" || resultType?.TransactionError?.Code == "ZAK-3004")
                        {
                            AppSettings.WebReporter.SalePostErrorCode = resultType?.TransactionError?.Code;
                            if (AppSettings.WebReporter.SalePostErrorCode == null)
                            {
                                dynamic data = JsonConvert.DeserializeObject(json.JSONString);
                                AppSettings.WebReporter.SalePostErrorCode = (string)data.result.sessionStatus;
                            }
                        }
                    }

                    // An empty body fails the whole batch. "ZAK-3004" fails it only when the batch
                    // holds exactly one sale; a larger batch with that code still reports success.
                    if (string.IsNullOrEmpty(res) || (sales.Count == 1 && AppSettings.WebReporter.SalePostErrorCode != null && AppSettings.WebReporter.SalePostErrorCode == "ZAK-3004"))
                    {
                        result.Result = false;
                        sales.ForEach(i => i.Status = "InActive");
                    }
                    else
                    {
                        // A non-empty body is read as ResultRoot to refresh the
                        // invoice-restriction flag.
                        var resultRoot = JsonConvert.DeserializeObject<ResultRoot>(res);

                        if (resultRoot != null && resultRoot.Result != null)
                        {
                            AppSettings.WebReporter.IsInvoiceRestricted = resultRoot.Result.IsInvoiceRestricted;
                        }
                    }
                }
                else
                {
                    var response = json.ErrorResponseString;
                    if (!string.IsNullOrEmpty(response))
                    {
                        var resultRoot = JsonConvert.DeserializeObject<SaleErrorResultRoot>(response);

                        // When the error lists the client IDs the server did post, only the other
                        // sales become InActive. For example, with sales A, B and C and
                        // PostedClientIds [A, C], only B is marked. Invoicing is then restricted
                        // both in memory and in the Organization table.
                        if (resultRoot != null && resultRoot.Error != null && !resultRoot.Error.PostedClientIds.IsNullOrEmpty())
                        {
                            foreach (var sale in sales)
                            {
                                if (!resultRoot.Error.PostedClientIds.Contains(sale.ClientUID))
                                {
                                    sale.Status = "InActive";
                                }
                            }
                            AppSettings.WebReporter.IsInvoiceRestricted = true;
                            string query = "UPDATE Organization set isInvoiceRestricted = 1";
                            syncEngine.SQLiteConnection.Execute(query);
                        }
                        else
                        {
                            // An error body that cannot be read or lists no posted IDs marks every
                            // sale InActive.
                            sales.ForEach(i => i.Status = "InActive");
                        }
                    }
                    else
                    {
                        // With no error body at all, every sale in the batch is marked InActive.
                        sales.ForEach(i => i.Status = "InActive");
                    }
                    Log.Error(json.InternalException, null);
                    result.InternalException = json.InternalException;
                    result.Result = false;
                    // The API client's description is copied onto the returned exception so
                    // callers can show it.
                    result.InternalException.Description = json.Description;
                }
                // The whole batch is stored whatever the outcome, with each sale carrying the
                // status set above.
                IEnumerable<object> item = sales;
                lock (syncEngine.SQLiteConnection)
                {
                    syncEngine.SQLiteConnection.RunInTransaction(() =>
                    {
                        syncEngine.SQLiteConnection.InsertOrReplaceAllWithChildren(item, recursive: true);
                    });

                    syncEngine.SQLiteConnection.Commit();
                }
                return result;
            }
            catch (Exception ex)
            {
                // After an exception nothing is stored, although some sales' statuses may already
                // have been changed in memory.
                InternalException exception = ExceptionHandler.Exception(ex);
                Log.Error(exception, System.Reflection.MethodInfo.GetCurrentMethod());
                result.InternalException = exception;
                return result;
            }
        }
    }
}
