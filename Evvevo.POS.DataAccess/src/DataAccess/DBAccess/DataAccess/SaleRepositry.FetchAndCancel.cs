/*
 * Reads sales from the local SQLite store held by the sync engine, fetches one sale from the web
 * reporter sales API, and sends a cancellation for a sale back to that API. Exceptions caught in
 * each method are logged and stored in the returned OperationResult's InternalException instead of
 * being thrown, so callers must check that field. A lookup that finds nothing returns a result
 * with neither a Result nor an exception. GetSaleFromID stores the server's copy of the sale as
 * JSON in SalesJSONString, and CancelSale builds its PUT body from that string. A successful
 * cancel marks the local row Canceled, which takes it out of what GetLastSaleInCart can return.
 */
namespace Evvevo.POS.DataAccess.DBAccess.DataAccess
{
    using Evvevo.POS.Core.Common;
    using Evvevo.POS.Core.Domain.Models;
    using Evvevo.POS.Core.Exceptions;
    using Evvevo.POS.Core.Settings;
    using Evvevo.POS.CoreHelper.DataBase.Models;
    using Evvevo.POS.DataAccess.BusinessAccess.Vertical;
    using Evvevo.POS.Platform.SyncEngine.Client;
    using Evvevo.POS.Platform.SyncEngine.Helpers;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Serialization;
    using SQLite;
    using SQLiteNetExtensions.Extensions;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Net.Http;
    using System.Reflection;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    ///  <see cref="class" /> The Sale Repository class implementing the <see cref="ISaleRepository" />.
    /// </summary>
    public partial class SaleRepositry : ISaleRepository
    {
        /// <summary>
        /// Gets the last sale in cart.
        /// </summary>
        /// <param name="cartSegment">The cart segment.</param>
        /// <param name="syncEngine">The sync engine.</param>
        /// <param name="token">Sync cancellation token</param>
        /// <returns>
        /// Returns the last sale.
        /// </returns>
        public virtual async Task<OperationResult<Sale>> GetLastSaleInCart(CartSegment cartSegment, SyncEngine syncEngine, CancellationToken token)
        {
            // The result starts with no Result and no exception, and the early returns below hand
            // it back in that state to mean no sale was found.
            OperationResult<Sale> result = new OperationResult<Sale>();

            try
            {
                Sale saleObj = new Sale();
                // Rows with Status "Canceled" are skipped and the newest BillDateTime wins, so
                // once CancelSale marks a sale Canceled, the next most recent sale by BillDateTime
                // is returned instead.
                saleObj = syncEngine.SQLiteConnection.Table<Sale>()?.Where(i => i.Status != "Canceled")?.OrderByDescending(i => i.BillDateTime)?.FirstOrDefault();

                if (saleObj is null)
                {
                    return result;
                }

                // The first query gives only the row itself; loading it again by ClientUID with
                // its children fills related collections such as Payments.
                var sale = syncEngine.SQLiteConnection.GetWithChildren<Sale>(saleObj?.ClientUID);

                if (sale is null)
                {
                    return result;
                }

                // For every bill type except "SPLIT", each payment's name is copied from the
                // Payment row with the same Id; a payment with no matching row ends up with a null
                // name. SPLIT bills keep the names already stored on their payments.
                if (sale.BillType != "SPLIT")
                {
                    sale.Payments.ForEach(i => { i.PaymentName = syncEngine.SQLiteConnection.Table<Payment>()?.Where(j => j.Id == i.Id)?.FirstOrDefault()?.Name; });
                }

                result.Result = sale;
            }
            catch (Exception ex)
            {
                // Failures are reported through InternalException with error code POS_0098 rather
                // than thrown.
                var customerException = ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.Data, ErrorCode.POS_0098, ExceptionType.ERROR);
                Log.Error(customerException, MethodBase.GetCurrentMethod());
                result.InternalException = customerException;
                return result;
            }

            return result;
        }

        /// <summary>
        /// Gets the sales in active count.
        /// </summary>
        /// <param name="syncEngine">The sync engine.</param>
        /// <param name="token">Sync cancellation token</param>
        /// <returns>
        /// Returns the count of InActive Sales
        /// </returns>
        public virtual async Task<OperationResult<int>> GetSalesInActiveCount(SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<int> result = new OperationResult<int>();

            try
            {
                // Only rows whose Status is exactly the string "InActive" are counted.
                result.Result = syncEngine.SQLiteConnection.Table<Sale>()
                    .Where(i => i.Status == "InActive").Count();
            }
            catch (Exception ex)
            {
                var customerException = ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.Data, ErrorCode.POS_0098, ExceptionType.ERROR);
                Log.Error(customerException, MethodBase.GetCurrentMethod());
                result.InternalException = customerException;
                return result;
            }

            return result;
        }

        /// <summary>
        /// Gets the in active sales of type IEnumerable Sales
        /// </summary>
        /// <param name="syncEngine">The sync engine.</param>
        /// <param name="token">Sync cancellation token</param>
        /// <returns>
        /// Returns the InActive Sales
        /// </returns>
        public virtual async Task<OperationResult<IEnumerable<Sale>>> GetSalesInActive(SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<IEnumerable<Sale>> result = new OperationResult<IEnumerable<Sale>>();

            try
            {
                // The query is not run here: rows are read when the caller enumerates the result,
                // so a database error at that point is raised in the caller, outside this try
                // block, and each enumeration queries again.
                result.Result = syncEngine.SQLiteConnection.Table<Sale>()
                    .Where(i => i.Status == "InActive");
            }
            catch (Exception ex)
            {
                var customerException = ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.Data, ErrorCode.POS_0098, ExceptionType.ERROR);
                Log.Error(customerException, MethodBase.GetCurrentMethod());
                result.InternalException = customerException;
                return result;
            }
            return result;
        }

        /// <summary>
        ///  Method implementation to get the Last Sale.
        /// </summary>
        /// <param name="syncEngine">The sync engine.</param>
        /// <param name="token">Sync cancellation token</param>
        /// <returns>
        /// Returns the last sale.
        /// </returns>
        public virtual async Task<OperationResult<Sale>> GetLastSaleAsync(SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<Sale> operationResult = new OperationResult<Sale>();

            try
            {
                // Unlike GetLastSaleInCart, this orders by SaleDate rather than BillDateTime and
                // does not skip canceled sales.
                Sale saleTemp = syncEngine.SQLiteConnection.Table<Sale>()?.OrderByDescending(i => i.SaleDate).FirstOrDefault();

                // The chosen sale is loaded again by its ClientUID so that its child records are
                // filled in.
                var sale = syncEngine.SQLiteConnection.GetWithChildren<Sale>(saleTemp?.ClientUID);
                operationResult.Result = sale;
            }
            catch (Exception ex)
            {
                var customerException = ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.Data, ErrorCode.POS_0098, ExceptionType.ERROR);
                Log.Error(customerException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = customerException;
                return operationResult;
            }

            return operationResult;
        }

        /// <summary>
        /// Fetch Sale from ID
        /// </summary>
        /// <param name="sale">The sale.</param>
        /// <param name="syncEngine">The synceengine.</param>
        /// <param name="token">Synccancellationtoken</param>
        /// <exclude/>
        /// <returns>Return the sale</returns>
        public virtual async Task<OperationResult<Sale>> GetSaleFromID(Sale sale, SyncEngine syncEngine, CancellationToken token, bool isOrderNo = false)
        {
            Log.Info(" Inside GetSaleReturnAccess ", MethodBase.GetCurrentMethod(), "");

            OperationResult<Sale> operationResult = new OperationResult<Sale>();

            try
            {
                string host = string.Empty;
                string locationdetails = string.Empty;
                // With third party login the sale is fetched by its server SaleId in the path;
                // otherwise it is searched for by invoice number and register name.
                if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
                {
                    if (AppSettings.WebReporter.ConfigurationFactory.LocationDetails != null)
                    {
                        if (AppSettings.WebReporter.ConfigurationFactory.LocationDetails.WarehouseId > 0)
                        {
                            // For example, WarehouseId 7 and SaleId 42 give a path ending in
                            // "sales/42?q=warehouseId==7"; a WarehouseId of zero or less adds no
                            // filter.
                            locationdetails += string.Format("?q=warehouseId=={0}", AppSettings.WebReporter.ConfigurationFactory.LocationDetails.WarehouseId);
                        }
                    }

                    host = string.Format(CultureInfo.InvariantCulture, "{0}{1}/{2}{3}", AppSettings.WebReporter.WebReporterAPILink, "sales", sale.SaleId, locationdetails);
                }
                else
                {
                    // For example, invoice "INV1" on register "R1" gives a query ending in
                    // "sales?q=invoiceNo==INV1,registerName==R1".
                    string attributes = string.Format("q=invoiceNo=={0},registerName=={1}", sale.InvoiceNo, sale.RegisterName);
                    host = string.Format(CultureInfo.InvariantCulture, "{0}{1}?{2}", AppSettings.WebReporter.WebReporterAPILink, "sales", attributes);
                }

                // The finished URL is passed through the current base product, which may rewrite
                // it, before any request is made.
                host = AppSettings.WebReporter.CurrentBaseProduct.SetCompanyDataContextIfRequired(host, true);

                var authTokenResult = await AuthHeaders.GetAuthHeaders();

                // When headers cannot be obtained, no request is sent and the auth result's
                // exception is returned as is, without being logged here.
                if (authTokenResult.HasError || authTokenResult.Result == null)
                {
                    operationResult.InternalException = authTokenResult.InternalException;

                    return operationResult;
                }

                var headers = authTokenResult.Result;

                APIClient client = new APIClient(host, AuthenticationType.Token, HttpMethod.Get, headers);
                var result = await client.GetAPIResultAsync(token, 2);

                if (result.IsSuccess == false || result.HasError)
                {
                    // SalePostErrorCode is app-wide state: a failed fetch records the server's
                    // error code and a successful one clears it below, so it holds whatever the
                    // latest writer set.
                    Evvevo.POS.Core.Settings.AppSettings.WebReporter.SalePostErrorCode = result.ErrorCode;
                    var customerException = CustomException(result?.InternalException?.InnerException);
                    operationResult.InternalException = ExceptionHandler.Exception(customerException, customerException.Message, string.Empty, string.Empty, string.Empty, InternalExceptionType.ServerAccessProcess, ErrorCode.POS_0045, ExceptionType.ERROR);
                }
                else if (result.IsSuccess)
                {
                    Evvevo.POS.Core.Settings.AppSettings.WebReporter.SalePostErrorCode = null;
                    // Several Sale properties and one SaleProduct property are registered with the
                    // resolver; the same settings are used to read the response and to write
                    // SalesJSONString below, so both see the same property set.
                    PropertyRenameAndIgnoreSerializerContractResolver jsonResolver = new PropertyRenameAndIgnoreSerializerContractResolver();
                    jsonResolver.RemoveIgnoreProperty(typeof(Sale), "id");
                    jsonResolver.RemoveIgnoreProperty(typeof(SaleProduct), "returnQuantity");
                    jsonResolver.RemoveIgnoreProperty(typeof(Sale), "voucherNo");
                    jsonResolver.RemoveIgnoreProperty(typeof(Sale), "eInvoiceStatus");
                    jsonResolver.RemoveIgnoreProperty(typeof(Sale), "irn");
                    jsonResolver.RemoveIgnoreProperty(typeof(Sale), "qrCode");
                    jsonResolver.RemoveIgnoreProperty(typeof(Sale), "eWayNo");
                    jsonResolver.RemoveIgnoreProperty(typeof(Sale), "eWayStatus");
                    jsonResolver.RemoveIgnoreProperty(typeof(Sale), "isAcknowledged");
                    JsonSerializerSettings settings = new JsonSerializerSettings
                    {
                        ContractResolver = jsonResolver,
                        NullValueHandling = NullValueHandling.Ignore
                    };

                    // The response body is read as a RootSales wrapper whose Sales list holds the
                    // matching sales.
                    var jsonResult = JsonConvert.DeserializeObject<RootSales>(result.JSONString, settings);

                    Sale targetSale = null;

                    if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
                    {
                        if (result.JSONString != null)
                        {
                            // With third party login the same body is read again as ResultType,
                            // and its transaction error code, or null when there is none,
                            // overwrites the value cleared above.
                            var targetsale = JsonConvert.DeserializeObject<ResultType>(result.JSONString);

                            Evvevo.POS.Core.Settings.AppSettings.WebReporter.SalePostErrorCode = targetsale?.TransactionError?.Code;
                        }
                        else
                        {
                            Evvevo.POS.Core.Settings.AppSettings.WebReporter.SalePostErrorCode = result.ErrorCode;
                        }
                    }

                    // A single returned sale is taken as it is, without comparing its ClientUID or
                    // BillDateTime to the local sale.
                    if (jsonResult.Sales != null && jsonResult.Sales.Count() == 1)
                    {
                        targetSale = jsonResult.Sales.FirstOrDefault();
                    }
                    else if (jsonResult.Sales != null)
                    {
                        //To find the specific sale by ClientUID 
                        if (!string.IsNullOrEmpty(sale.ClientUID))
                        {
                            // When several sales come back, a ClientUID match is preferred because
                            // it names one specific sale.
                            targetSale = jsonResult.Sales.FirstOrDefault(i => i.ClientUID == sale.ClientUID);
                        }
                        if (targetSale == null)
                        {
                            // BillDateTime must compare exactly equal, so any difference in
                            // precision between the local and server values leaves this match
                            // empty.
                            targetSale = jsonResult.Sales.FirstOrDefault(i => i.BillDateTime == sale.BillDateTime);
                        }
                    }

                    // When several sales come back and none matches, no sale is returned rather
                    // than an unrelated one.
                    operationResult.Result = targetSale;
                    if (operationResult.Result != null)
                    {
                        // The chosen sale is serialized with the same settings and kept in
                        // SalesJSONString, which CancelSale later reads to build its request body.
                        var salesPostJson = JsonConvert.SerializeObject(operationResult.Result, settings);
                        operationResult.Result.SalesJSONString = salesPostJson;

                    }

                }

                return operationResult;
            }
            catch (Exception ex)
            {
                // Deserialization errors and any other exception in the fetch end here with error
                // code POS_0045.
                var customerException = ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.ServerAccessProcess, ErrorCode.POS_0045, ExceptionType.ERROR);
                Log.Error(customerException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = customerException;

                return operationResult;
            }
        }

        /// <summary>
        /// Cancels the sale.
        /// </summary>
        /// <param name="sale">The sale.</param>
        /// <param name="reason">The reason.</param>
        /// <param name="syncEngine">The synceengine.</param>
        /// <param name="token">Synccancellatiiontoken</param>
        /// <returns>
        /// Returns the request response
        /// </returns>
        public virtual async Task<OperationResult<bool>> CancelSale(Sale sale, string reason, SyncEngine syncEngine, CancellationToken token)
        {
            Log.Info(" Inside CancelSale ", MethodBase.GetCurrentMethod(), "");

            OperationResult<bool> operationResult = new OperationResult<bool>();

            try
            {
                // The request goes to the sales endpoint with the query "tranType=cancel", for
                // example a URL ending in "sales?tranType=cancel".
                string attributes = string.Format("tranType={0}", "cancel");
                string host = string.Format(CultureInfo.InvariantCulture, "{0}{1}?{2}", AppSettings.WebReporter.WebReporterAPILink, "sales", attributes);

                host = AppSettings.WebReporter.CurrentBaseProduct.SetCompanyDataContextIfRequired(host, true);

                var authTokenResult = await AuthHeaders.GetAuthHeaders();

                if (authTokenResult.HasError || authTokenResult.Result == null)
                {
                    operationResult.InternalException = authTokenResult.InternalException;

                    return operationResult;
                }

                var serializerSettings = new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore, ContractResolver = GetSaleJsonContractResolver(null, true) };
                // The body is built from the server copy stored in SalesJSONString, not from the
                // local sale's fields; a null SalesJSONString makes this call throw, which ends in
                // the catch below with POS_0061.
                var jsonResult = JsonConvert.DeserializeObject<Sale>(sale.SalesJSONString, serializerSettings);
                // The cancel request gets a fresh ClientUID, so it is sent as its own record and
                // not under the original sale's identifier.
                jsonResult.ClientUID = Guid.NewGuid().ToString();
                jsonResult.DeviceId = AppSettings.WebReporter.DeviceId;
                jsonResult.Remark = string.IsNullOrEmpty(reason) ? null : reason;
                // TotalProducts comes from the local sale's product list: a local sale with 3
                // products sends 3 whatever the stored JSON holds.
                jsonResult.TotalProducts = sale.Products.Count();
                jsonResult.DoNumber = !string.IsNullOrEmpty(sale.DoNumber) ? sale.DoNumber.Trim() : string.Empty;
                jsonResult.Products.ForEach(i =>
                {
                    // An empty ConversionName is turned into null so that NullValueHandling.Ignore
                    // leaves the field out of the request.
                    if (i.ConversionName == string.Empty)
                    {
                        i.ConversionName = null;
                    }
                });

                jsonResult.Customers.ForEach(i =>
                {
                    if (string.IsNullOrEmpty(i.Mobile))
                    {
                        // A customer with no mobile number is sent with "0" in its place.
                        i.Mobile = "0";
                    }
                });

                var headers = authTokenResult.Result;

                var postJson = JsonConvert.SerializeObject(sale, serializerSettings);
                // The single cancel record is wrapped in a list inside CollectionWrapper, so the
                // body is a collection holding one sale.
                List<Sale> collection = new List<Sale>() { jsonResult };
                CollectionWrapper<List<Sale>> collectionWrapper = new CollectionWrapper<List<Sale>>(collection);
                string output = JsonConvert.SerializeObject(collectionWrapper, Formatting.Indented, serializerSettings);

                // The cancel is sent as a PUT carrying the serialized body.
                APIClient client = new APIClient(host, AuthenticationType.Token, HttpMethod.Put, headers, output);
                var result = await client.GetAPIResultAsync(token, 2);

                if (result.IsSuccess == false || result.HasError)
                {
                    var customerException = CustomException(result?.InternalException?.InnerException);
                    operationResult.InternalException = ExceptionHandler.Exception(customerException, customerException.Message, string.Empty, string.Empty, string.Empty, InternalExceptionType.ServerAccessProcess, ErrorCode.POS_0061, ExceptionType.ERROR);
                }
                else if (result.IsSuccess)
                {
                    operationResult.Result = true;
                    // The in-memory sale is marked Canceled on success even when no matching local
                    // row exists.
                    sale.Status = "Canceled";

                    // The local row is found by the original sale's ClientUID, not the fresh one
                    // sent in the request.
                    if (syncEngine.SQLiteConnection.Table<Sale>().Any(i => i.ClientUID == sale.ClientUID))
                    {
                        string query = "UPDATE Sale SET Status = 'Canceled' where ClientUID = ?";
                        // Locking the connection object makes this update wait for any other code
                        // that locks the same connection.
                        lock (syncEngine.SQLiteConnection)
                        {
                            syncEngine.SQLiteConnection.RunInTransaction(() =>
                            {
                                syncEngine.SQLiteConnection.Execute(query, sale.ClientUID);
                            });

                            syncEngine.SQLiteConnection.Commit();
                        }
                    }
                }

                return operationResult;
            }
            catch (Exception ex)
            {
                // Any exception while building or sending the cancel is reported with error code
                // POS_0061, and the local row is left unchanged.
                var customerException = ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.ServerAccessProcess, ErrorCode.POS_0061, ExceptionType.ERROR);
                Log.Error(customerException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = customerException;

                return operationResult;
            }
        }
    }
}
