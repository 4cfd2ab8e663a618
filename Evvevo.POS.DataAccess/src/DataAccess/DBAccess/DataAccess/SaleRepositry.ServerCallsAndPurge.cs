/*
 * Sends sale confirmations and payments to the web reporting server, reads sales and paid status
 * back from it, and purges old sales from the local SQLite store. Each server call follows one
 * pattern: build a host from AppSettings.WebReporter, fetch auth headers, send JSON through
 * APIClient, and put any failure into OperationResult.InternalException instead of throwing. Local
 * writes go through syncEngine.SQLiteConnection, take a lock on that connection object and run
 * inside RunInTransaction, so they are serialized with other code that locks the same instance.
 * The calls share CustomException, which turns one HResult into a connectivity exception before it
 * is wrapped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Reflection;
using System.Threading;
using System.Windows;
using Evvevo.POS.DataAccess.BusinessAccess.Vertical;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.CoreHelper.DataBase;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Core.Common;
using SQLiteNetExtensions.Extensions;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Evvevo.POS.Platform.SyncEngine.Client;
using Newtonsoft.Json;
using System.Net.Http;
using System.Globalization;
using SQLite;
using System.Net.NetworkInformation;
using SyncEngine = Evvevo.POS.Platform.SyncEngine.Helpers.SyncEngine;

namespace Evvevo.POS.DataAccess.DBAccess.DataAccess
{
    public partial class SaleRepositry : ISaleRepository
    {
        /// <summary>
        /// Confirms a sale or order on the server with a PUT, then marks the local copy Active.
        /// isOrder chooses the path segment: id 17 with isOrder false gives the API link plus
        /// sales/17, and with true gives orders/17. Result is true only when the server call
        /// succeeds; any failure leaves it false with InternalException set.
        /// </summary>
        public virtual async Task<OperationResult<bool>> ConfirmSale(ConfirmInvoice sale, string id, bool isOrder, SyncEngine syncEngine, CancellationToken token)
        {
            Log.Info(" Inside CancelSale ", MethodBase.GetCurrentMethod());

            OperationResult<bool> operationResult = new OperationResult<bool>();

            try
            {
                string host = $"{AppSettings.WebReporter.WebReporterAPILink}{(isOrder ? "orders" : "sales")}/{id}";

                // Lets the current base product add the company data context to the URL when it
                // needs one; the returned string replaces host.
                host = AppSettings.WebReporter.CurrentBaseProduct.SetCompanyDataContextIfRequired(host, true);

                OperationResult<Dictionary<string, string>> authTokenResult = await AuthHeaders.GetAuthHeaders();

                // Without headers the request cannot be authenticated, so the method returns early
                // with the header lookup's exception and Result stays false.
                if (authTokenResult.HasError || authTokenResult.Result == null)
                {
                    operationResult.InternalException = authTokenResult.InternalException;
                    return operationResult;
                }

                // Null properties of the invoice are left out of the body instead of being sent as
                // explicit nulls.
                JsonSerializerSettings serializerSettings = new JsonSerializerSettings()
                {
                    NullValueHandling = NullValueHandling.Ignore
                };

                Dictionary<string, string> headers = authTokenResult.Result;

                string output = JsonConvert.SerializeObject(sale, Newtonsoft.Json.Formatting.Indented,
                          serializerSettings);

                // The serialized invoice is sent as the PUT body, using the database override
                // login pass code authentication type.
                APIClient client = new APIClient(host,
                         AuthenticationType.DataBaseOverrideLoginPassCode,
                         HttpMethod.Put, headers, output);

                // The request uses the configured timeout, and a timeout arrives as a failed result
                // rather than as an exception here.
                APIResult result = await client.GetAPIResultAsync(token, 2);

                // A call counts as failed if it did not succeed or if it reported an error. The
                // inner exception goes through CustomException first, so a connectivity failure is
                // reported as one.
                if (!result.IsSuccess || result.HasError)
                {
                    Exception ex = CustomException(result?.InternalException?.InnerException);
                    operationResult.InternalException = ExceptionHandler.Exception(ex, ex.Message, "", "", "", InternalExceptionType.DataAccessProcess, ErrorCode.FailedConfirmSale,
                        ExceptionType.ERROR, false);
                }
                else if (result.IsSuccess)
                {
                    operationResult.Result = true;
                    // The in-memory invoice is marked Active before it is saved, so the local row
                    // records the confirmed state.
                    sale.Status = "Active";

                    // The local row is updated only when a Sale with the same ClientUID already
                    // exists. A sale this device does not know is confirmed on the server without
                    // any local write.
                    if (syncEngine.SQLiteConnection.Table<Sale>().Any(i => i.ClientUID == sale.ClientUID))
                    {
                        // Locking on the shared connection object keeps this write from
                        // interleaving with other code that locks the same connection.
                        // UpdateWithChildren writes the invoice and its related rows inside one
                        // transaction.
                        lock (syncEngine.SQLiteConnection)
                        {
                            syncEngine.SQLiteConnection.RunInTransaction(() =>
                            {
                                syncEngine.SQLiteConnection.UpdateWithChildren(sale);
                            });
                            syncEngine.SQLiteConnection.Commit();
                        }
                    }
                }

                return operationResult;
            }
            catch (Exception ex)
            {
                // Unexpected exceptions, including ones from serialization or the local update,
                // are logged and returned instead of being passed up to the caller.
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.DataAccessProcess, ErrorCode.FailedConfirmSale,
                    ExceptionType.ERROR, true);

                Log.Error(internalException, MethodBase.GetCurrentMethod());

                operationResult.InternalException = internalException;
                return operationResult;
            }
        }

        /// <summary>
        /// Posts a batch of sale payments to the salePayments endpoint. Result is never set to true
        /// here, so callers can detect success only by InternalException being null.
        /// </summary>
        public virtual async Task<OperationResult<bool>> RecordPayment(List<SalePayment> sale, SyncEngine syncEngine, CancellationToken token)
        {
            Log.Info(" Inside CancelSale ", MethodBase.GetCurrentMethod());

            OperationResult<bool> operationResult = new OperationResult<bool>();

            try
            {
                string host = $"{AppSettings.WebReporter.WebReporterAPILink}salePayments";

                host = AppSettings.WebReporter.CurrentBaseProduct.SetCompanyDataContextIfRequired(host, true);

                OperationResult<Dictionary<string, string>> authTokenResult = await AuthHeaders.GetAuthHeaders();

                if (authTokenResult.HasError || authTokenResult.Result == null)
                {
                    operationResult.InternalException = authTokenResult.InternalException;
                    return operationResult;
                }

                // The resolver is created for each call, so the SalePayment property names passed
                // to it below affect only this request's serialization.
                PropertyRenameAndIgnoreSerializerContractResolver jsonResolver = new PropertyRenameAndIgnoreSerializerContractResolver();

                jsonResolver.RemoveIgnoreProperty(typeof(SalePayment), "registerId");
                jsonResolver.RemoveIgnoreProperty(typeof(SalePayment), "clientUID");
                jsonResolver.RemoveIgnoreProperty(typeof(SalePayment), "billId");
                jsonResolver.RemoveIgnoreProperty(typeof(SalePayment), "groupId");
                jsonResolver.RemoveIgnoreProperty(typeof(SalePayment), "isNewTender");
                jsonResolver.RemoveIgnoreProperty(typeof(SalePayment), "customerId");
                jsonResolver.RemoveIgnoreProperty(typeof(SalePayment), "locationId");
                jsonResolver.RemoveIgnoreProperty(typeof(SalePayment), "sessionId");
                jsonResolver.RemoveIgnoreProperty(typeof(SalePayment), "deviceId");
                jsonResolver.RemoveIgnoreProperty(typeof(SalePayment), "tranDate");

                JsonSerializerSettings serializerSettings = new JsonSerializerSettings()
                {
                    NullValueHandling = NullValueHandling.Ignore
                };
                serializerSettings.ContractResolver = jsonResolver;

                // The payment list is wrapped in CollectionWrapper before it is serialized, so the
                // body is the wrapper object rather than a bare JSON array.
                CollectionWrapper<List<SalePayment>> collectionWrapper = new CollectionWrapper<List<SalePayment>>(sale);
                Dictionary<string, string> headers = authTokenResult.Result;

                string output = JsonConvert.SerializeObject(collectionWrapper, Newtonsoft.Json.Formatting.Indented,
                          serializerSettings);

                APIClient client = new APIClient(host,
                         AuthenticationType.DataBaseOverrideLoginPassCode,
                         HttpMethod.Post, headers, output);

                APIResult result = await client.GetAPIResultAsync(token, 2);

                // Failures are recorded with the same error code that sale confirmation uses.
                if (!result.IsSuccess || result.HasError)
                {
                    Exception ex = CustomException(result?.InternalException?.InnerException);
                    operationResult.InternalException = ExceptionHandler.Exception(ex, ex.Message, "", "", "", InternalExceptionType.DataAccessProcess, ErrorCode.FailedConfirmSale,
                        ExceptionType.ERROR, false);
                }

                return operationResult;
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.DataAccessProcess, ErrorCode.FailedConfirmSale,
                    ExceptionType.ERROR, true);

                Log.Error(internalException, MethodBase.GetCurrentMethod());

                operationResult.InternalException = internalException;
                return operationResult;
            }
        }

        /// <summary>
        /// Deletes local sales whose SaleDate falls before a cutoff of numberOfDays whole days ago,
        /// and keeps InActive and Pending sales whatever their age. Result is true when the scan
        /// and any deletion finish, even if nothing matched.
        /// </summary>
        public virtual async Task<OperationResult<bool>> PurgeOldSales(SyncEngine syncEngine, int numberOfDays, CancellationToken cancellationToken)
        {
            OperationResult<bool> operationResult = new OperationResult<bool>
            {
                Result = false
            };

            try
            {
                // The cutoff is midnight today minus numberOfDays. With 30, a sale dated exactly
                // 30 days ago is kept at any time of day because its date equals the cutoff, while
                // one from 31 days ago is purged. Zero purges everything before today, and a
                // negative value moves the cutoff into the future.
                DateTime date = DateTime.Now;
                date = date.Date;
                date = date.AddDays(-1 * numberOfDays);

                DateTime syncDate = date.Date;


                List<string> clientUUidList = new List<string>();

                // Status is filtered in SQLite, but the rows are loaded with ToList before
                // SaleDate is parsed, because DateTime.Parse cannot be turned into a query. A
                // SaleDate that fails to parse throws before any deletion, so the catch returns
                // Result false and nothing is removed.
                clientUUidList.AddRange(syncEngine.SQLiteConnection.Table<Sale>().Where(i => i.Status != "InActive"
                     && i.Status != "Pending").ToList().Where(i => DateTime.Parse(i.SaleDate, CultureInfo.InvariantCulture).Date < syncDate)
                     .Select(j => j.ClientUID).ToList());

                if (clientUUidList.Count > 0)
                {
                    Log.Debug("Purging old records");

                    lock (syncEngine.SQLiteConnection)
                    {
                        // All deletions run in one transaction. If DeleteSales throws for any
                        // ClientUID, sqlite-net rolls the transaction back and rethrows, so either
                        // every listed sale is removed or none is.
                        syncEngine.SQLiteConnection.RunInTransaction(() =>
                        {
                            foreach (string item in clientUUidList)
                            {
                                DeleteSales(syncEngine, item);
                            }
                        });
                        syncEngine.SQLiteConnection.Commit();
                    }
                }

                operationResult.Result = true;
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.DataAccessProcess, ErrorCode.Dummy,
                    ExceptionType.ERROR, true);

                Log.Error(internalException, MethodBase.GetCurrentMethod());

                operationResult.InternalException = internalException;
            }

            return operationResult;
        }

        /// <summary>
        /// Asks the accounts API whether voucherNo has been paid. Result is true only when the
        /// server replies with status success in any letter case, a data block, and IsPaid true.
        /// Any other reply, including one of an unexpected shape, returns false without an
        /// exception.
        /// </summary>
        public virtual async Task<OperationResult<bool>> GetPaidStatus(long voucherNo, CancellationToken token)
        {
            OperationResult<bool> result = new OperationResult<bool>() { Result = false };
            try
            {
                // This endpoint is built from WebReporterLink rather than the API link the sale
                // calls use, and it passes an extra true flag to SetCompanyDataContextIfRequired.
                string host = AppSettings.WebReporter.WebReporterLink + "/api/accounts/v1/getIsPaid?isResponseRequired=true";

                host = AppSettings.WebReporter.CurrentBaseProduct.SetCompanyDataContextIfRequired(host, true, true);

                OperationResult<Dictionary<string, string>> authTokenResult = await AuthHeaders.GetAuthHeaders();

                if (authTokenResult.HasError || authTokenResult.Result == null)
                {
                    result.InternalException = authTokenResult.InternalException;
                    return result;
                }

                string output = GetIsPaidRequestData(voucherNo);

                Dictionary<string, string> headers = authTokenResult.Result;

                APIClient client = new APIClient(host,
                           AuthenticationType.DataBaseOverrideLoginPassCode,
                           HttpMethod.Post, headers, output);

                APIResult apiResult = await client.GetAPIResultAsync(token, 2);

                if (!apiResult.IsSuccess || apiResult.HasError)
                {
                    Exception ex = CustomException(apiResult?.InternalException?.InnerException);
                    result.InternalException = ExceptionHandler.Exception(ex, ex.Message, "", "", "", InternalExceptionType.DataAccessProcess,
                        ErrorCode.Dummy, ExceptionType.ERROR, false);
                }
                else if (apiResult.IsSuccess)
                {
                    // A null root, result or data block after deserializing falls through to the
                    // default false.
                    IsPaidResultRoot jsonResult = JsonConvert.DeserializeObject<IsPaidResultRoot>(apiResult.JSONString);
                    if (jsonResult != null && jsonResult.Result != null && "success".Equals(jsonResult.Result.Status, StringComparison.OrdinalIgnoreCase) && jsonResult.Result.Data != null)
                    {
                        result.Result = jsonResult.Result.Data.IsPaid;
                    }
                }
            }

            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.UnableToAccessServer, ErrorCode.FailedGetAllCompanyProducts,
                    ExceptionType.ERROR, true);

                Log.Error(internalException, MethodBase.GetCurrentMethod());

                result.InternalException = internalException;
            }

            return result;
        }

        /// <summary>
        /// Fetches the customer's most recent Active sale from the retail API, or leaves Result
        /// null when there is none. With isBillEdit the bill being edited is excluded: customerId
        /// 42 and billNo 105 give q=customerId==42,invoiceNo&lt;&gt;105,status==Active&amp;order=id
        /// desc&amp;limit=1.
        /// </summary>
        public virtual async Task<OperationResult<Sale>> GetCustomerUpsaleDetails(long customerId, SyncEngine syncEngine, bool isBillEdit, CancellationToken token, string billNo = "")
        {
            OperationResult<Sale> operationResult = new OperationResult<Sale>();

            try
            {
                // billNo is inserted into the query exactly as given, and only when isBillEdit is
                // true.
                string additionalQuery = isBillEdit ? $",invoiceNo<>{billNo}" : string.Empty;
                string host =
                                    $"{AppSettings.WebReporter.WebReporterLink}/api/retail/v1/" +
                                    $"sales?q=customerId=={customerId}{additionalQuery},status==Active&order=id desc&limit=1";

                // Unlike the other calls, the header is built directly from the stored
                // authentication key instead of AuthHeaders, and the host does not go through
                // SetCompanyDataContextIfRequired.
                Dictionary<string, string> headers = new Dictionary<string, string>
                        {
                            {
                             "X-Auth-Token", AppSettings.WebReporter.AthuenticationKey
                            }
                        };

                APIClient client = new APIClient(host, AuthenticationType.DataBaseOverrideLoginPassCode, System.Net.Http.HttpMethod.Get, headers);

                APIResult result = await client.GetAPIResultAsync(token);

                // Here a result is treated as a failure only when it both has an error and did not
                // succeed; any other result with a non-empty body is parsed.
                if (result.HasError && !result.IsSuccess)
                {
                    operationResult.InternalException = result.InternalException;
                }
                else if (!string.IsNullOrEmpty(result.JSONString))
                {
                    PropertyRenameAndIgnoreSerializerContractResolver jsonResolver = new PropertyRenameAndIgnoreSerializerContractResolver();

                    // The resolver receives the billNo property name for Sale before the response
                    // is deserialized.
                    jsonResolver.RemoveIgnoreProperty(typeof(Sale), "billNo");

                    JsonSerializerSettings settings = new JsonSerializerSettings()
                    {
                        NullValueHandling = NullValueHandling.Ignore,
                        ContractResolver = jsonResolver
                    };

                    ResultType resultType = JsonConvert.DeserializeObject<ResultType>(result.JSONString, settings);

                    // The query asks for at most one row, so the first entry is the latest sale by
                    // descending id.
                    if (resultType.SaleReturnInfo != null && resultType.SaleReturnInfo.Count() > 0)
                    {
                        operationResult.Result = resultType.SaleReturnInfo.FirstOrDefault();
                    }
                }
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.DataAccessProcess, ErrorCode.DBRepositryGetSalesExceptionByCustomerId,
                    ExceptionType.ERROR, true);

                Log.Error(internalException, MethodBase.GetCurrentMethod());

                operationResult.InternalException = internalException;
            }

            return operationResult;
        }

        /// <summary>
        /// Builds a body holding a single getIsPaid object that contains voucherNo and companyCode,
        /// with companyCode taken from AppSettings.WebReporter.CompanyId. The inner JProperty
        /// passed to another JProperty is copied, so the result has that one property, and ToString
        /// returns it as indented JSON.
        /// </summary>
        string GetIsPaidRequestData(long voucherNo)
        {
            var jsonObject = new Newtonsoft.Json.Linq.JObject
                (
                    new Newtonsoft.Json.Linq.JProperty
                    (
                        new Newtonsoft.Json.Linq.JProperty("getIsPaid",
                            new Newtonsoft.Json.Linq.JObject
                            (
                                new Newtonsoft.Json.Linq.JProperty("voucherNo", voucherNo),
                                new Newtonsoft.Json.Linq.JProperty("companyCode", AppSettings.WebReporter.CompanyId)
                            )
                        )
                    )
                );

            return jsonObject.ToString();
        }

        /// <summary>
        /// Maps an exception with one specific HResult to the connectivity exception from
        /// ExceptionHelper and returns any other exception unchanged. A null input comes back as
        /// null, because a null HResult matches no case.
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

        /// <summary>
        /// Reads sales from the server using query text supplied by the caller. On success with at
        /// least one sale, Result holds the list; an empty or missing list leaves Result null with
        /// no exception.
        /// </summary>
        public virtual async Task<OperationResult<IEnumerable<Sale>>> GetSales(string attributes, SyncEngine syncEngine, CancellationToken token, bool isDueBill = false)
        {
            OperationResult<IEnumerable<Sale>> result = new OperationResult<IEnumerable<Sale>>();
            string host = string.Empty;
            try
            {
                // For third-party login the attributes are appended straight after sales, so they
                // must carry their own separator. Otherwise they follow a question mark and
                // results are ordered by billDateTime descending; for example, q=status==Active
                // gives sales?q=status==Active&order=billDateTime%20desc.
                if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
                {
                    host = string.Format(CultureInfo.InvariantCulture, "{0}{1}{2}", AppSettings.WebReporter.WebReporterAPILink, "sales", attributes);
                }
                else
                {
                    host = string.Format(CultureInfo.InvariantCulture, "{0}{1}?{2}&{3}", AppSettings.WebReporter.WebReporterAPILink, "sales", attributes, "order=billDateTime%20desc");
                }

                host = AppSettings.WebReporter.CurrentBaseProduct.SetCompanyDataContextIfRequired(host, true);

                OperationResult<Dictionary<string, string>> authTokenResult = await AuthHeaders.GetAuthHeaders();

                if (authTokenResult.HasError || authTokenResult.Result == null)
                {
                    result.InternalException = authTokenResult.InternalException;
                    return result;
                }

                Dictionary<string, string> headers = authTokenResult.Result;

                APIClient client = new APIClient(host, AuthenticationType.DataBaseOverrideLoginPassCode, System.Net.Http.HttpMethod.Get, headers);

                APIResult apiResult = await client.GetAPIResultAsync(token, 2);

                if (!apiResult.IsSuccess || apiResult.HasError)
                {
                    // Error codes containing ZAK are stored in SalePostErrorCode instead of
                    // becoming an exception. The caller then sees neither a result nor an
                    // InternalException and must check that setting.
                    if (apiResult.ErrorCode != null && apiResult.ErrorCode.Contains("ZAK"))
                    {
                        AppSettings.WebReporter.SalePostErrorCode = apiResult.ErrorCode;
                    }
                    else
                    {
                        Exception ex = CustomException(apiResult?.InternalException?.InnerException);
                        result.InternalException = ExceptionHandler.Exception(ex, ex?.Message, "", "", "", InternalExceptionType.DataAccessProcess,
                        ErrorCode.Dummy, ExceptionType.ERROR, false);
                    }

                    return result;
                }

                if (apiResult.IsSuccess)
                {
                    // A successful read clears any ZAK code stored earlier.
                    AppSettings.WebReporter.SalePostErrorCode = null;

                    PropertyRenameAndIgnoreSerializerContractResolver jsonResolver = new PropertyRenameAndIgnoreSerializerContractResolver();

                    jsonResolver.RemoveIgnoreProperty(typeof(Sale), "id");

                    // For due bills, the resolver also receives the prefixed invoice number and
                    // subtotal property names of Sale.
                    if (isDueBill)
                    {
                        jsonResolver.RemoveIgnoreProperty(typeof(Sale), "invoiceNoWithPrefix");
                        jsonResolver.RemoveIgnoreProperty(typeof(Sale), "subTotalAmount");
                    }

                    JsonSerializerSettings settings = new JsonSerializerSettings()
                    {
                        NullValueHandling = NullValueHandling.Ignore,
                        ContractResolver = jsonResolver
                    };
                    RootSales jsonResult = JsonConvert.DeserializeObject<RootSales>(apiResult.JSONString, settings);

                    IEnumerable<Sale> saleresultTemp = jsonResult.Sales;

                    if (saleresultTemp != null && saleresultTemp.Count() > 0)
                    {
                        List<Sale> saleresult = new List<Sale>();
                        foreach (var sale in saleresultTemp)
                        {
                            // Each sale gets a display name from its first customer, or Walk-in
                            // Customer when it has none.
                            sale.CustomerNameForDisplay = sale?.Customers?.Count > 0 ? sale.Customers.FirstOrDefault().Name : "Walk-in Customer";
                            saleresult.Add(sale);
                        }

                        result.Result = saleresult;
                        return result;
                    }
                }
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.UnableToAccessServer, ErrorCode.FailedGetAllCompanyProducts,
                    ExceptionType.ERROR, true);
                
                Log.Error(internalException, MethodBase.GetCurrentMethod());

                result.InternalException = internalException;
                return result;
            }

            return result;
        }

        /// <summary>
        /// Deletes one sale by ClientUID in its own locked transaction, using the same lock and
        /// transaction pattern as the loop in PurgeOldSales.
        /// </summary>
        private void DeletSaleUsingCliendId(SyncEngine syncEngine, string item)
        {
            lock (syncEngine.SQLiteConnection)
            {
                syncEngine.SQLiteConnection.RunInTransaction(() =>
                {
                    DeleteSales(syncEngine, item);
                });
                syncEngine.SQLiteConnection.Commit();
            }
        }
    }
}
