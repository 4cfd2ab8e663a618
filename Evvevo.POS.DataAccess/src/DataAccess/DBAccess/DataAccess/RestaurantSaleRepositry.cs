/*
 * Stores restaurant bills in the local SQLite database reached through syncEngine.SQLiteConnection
 * and exchanges them with the web reporter sales API. Reads load parent rows first and then reload
 * each bill with its child rows through SQLiteNetExtensions, converting between the RestaurantSale
 * and Sale models with SaleConverter. Posting methods send the bill, set its status from the reply
 * ("InActive" on failure), and then write it back locally. SyncUnsyncedSales later re-posts
 * InActive and Pending rows in batches of 50, and PurgeOldSales deletes old rows that have other
 * statuses. Local writes lock the connection object, run in a transaction and then call Commit.
 * Most methods catch errors and return them in OperationResult.InternalException rather than
 * throwing.
 */
using System.Globalization;
using Jurassic;
using Newtonsoft.Json;
using System.Threading.Tasks;
using System.Net.Http;
using System.Collections.Generic;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.BusinessAccess.DataAccess;
using Evvevo.POS.DataAccess.BusinessAccess.Vertical;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Core.Common;
using System.Threading;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using System.Linq;
using Evvevo.POS.Platform.SyncEngine.Client;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.Core.Helpers;
using System.Collections.Concurrent;
using Newtonsoft.Json.Linq;
using Evvevo.POS.Core.Domain.Models;
using System;
using System.Reflection;
using SQLiteNetExtensions.Extensions;

namespace Evvevo.POS.DataAccess.DBAccess.DataAccess
{
    /// <summary>
    /// Implements ISaleRepository for the restaurant models. The status strings "Active",
    /// "InActive", "Pending" and "Canceled" are compared exactly, so any other spelling falls
    /// outside every filter below.
    /// </summary>
    public class RestaurantSaleRepositry : ISaleRepository
    {
        /// <summary>
        /// Backing field for SaleConverter. It stays null until the property is read for the first
        /// time.
        /// </summary>
        private SaleConverter saleConverter;
        /// <summary>
        /// Creates the converter on first use and returns the same instance after that.
        /// GetSalesAllAsync creates its own converter instead of using this one.
        /// </summary>
        public SaleConverter SaleConverter
        {
            get
            {
                if (saleConverter == null) { saleConverter = new SaleConverter(); }
                return saleConverter;
            }
        }

        /// <summary>
        /// Finds the non-Canceled Sale with the latest BillDateTime and returns it with its child
        /// rows loaded. Result stays null when the table is empty or every row is Canceled.
        /// </summary>
        public virtual async Task<OperationResult<CoreHelper.DataBase.Models.Sale>> GetLastSaleInCart(Core.Domain.Models.CartSegment cartSegment, Platform.SyncEngine.Helpers.SyncEngine syncEngine, CancellationToken token)
        {

            OperationResult<CoreHelper.DataBase.Models.Sale> result = new OperationResult<CoreHelper.DataBase.Models.Sale>();

            try
            {
                // The new Sale is replaced straight away by the query result, which is null when
                // no row qualifies.
                CoreHelper.DataBase.Models.Sale? saleObj = new CoreHelper.DataBase.Models.Sale();
                // Ordering and filtering run against the Sale table. Only the top row is kept, and
                // it still lacks its child collections at this point.
                saleObj = syncEngine.SQLiteConnection.Table<CoreHelper.DataBase.Models.Sale>()?.Where(i => i.Status != "Canceled")?.OrderByDescending(i => i.BillDateTime)?.FirstOrDefault();
                if (saleObj != null)
                {
                    // Reloads the same bill by its ClientUID key so that Payments and the other
                    // related lists are filled.
                    CoreHelper.DataBase.Models.Sale? sale = syncEngine.SQLiteConnection.GetWithChildren<CoreHelper.DataBase.Models.Sale>(saleObj?.ClientUID);
                    // SPLIT bills skip the name lookup, so their payments keep whatever
                    // PaymentName was stored.
                    if (sale != null && sale.BillType != "SPLIT")
                    {
                        // Runs one Payment table query per payment and copies that row's Name. A
                        // payment with no matching Payment Id gets a null name.
                        sale.Payments.ForEach(i => { i.PaymentName = syncEngine.SQLiteConnection.Table<CoreHelper.DataBase.Models.Payment>()?.Where(j => j.Id == i.Id)?.FirstOrDefault()?.Name; });
                    }
                    result.Result = sale;
                }
                return result;

            }
            catch (Exception e)
            {
                // Any failure is wrapped and logged and then returned in the result, leaving
                // Result null, so callers must check InternalException.
                InternalException internalException = ExceptionHandler.Exception(e);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }

        }
        /// <summary>
        /// Looks up an Active bill by invoice number. If none matches, the result is null.
        /// </summary>
        public virtual async Task<OperationResult<CoreHelper.DataBase.Models.Sale>> GetSalesAsyncId(long id, Platform.SyncEngine.Helpers.SyncEngine syncEngine, CancellationToken token)
        {

            // Result stays at its default until the reloaded bill is assigned below.
            OperationResult<CoreHelper.DataBase.Models.Sale> result = new OperationResult<CoreHelper.DataBase.Models.Sale>();

            try
            {
                // Matches on both the invoice number and the exact "Active" status. If several
                // rows match, only the first row the query returns is used.
                var saleObj = syncEngine.SQLiteConnection.Table<CoreHelper.DataBase.Models.Sale>()?.Where(i => i.InvoiceNo == id && i.Status=="Active")?.FirstOrDefault();
                // Reloads the matched bill with its children. It uses the ClientUID from the first
                // query, which is null when nothing matched.
                var salerealm= syncEngine.SQLiteConnection.GetWithChildren<CoreHelper.DataBase.Models.Sale>(saleObj?.ClientUID);
                List<CoreHelper.DataBase.Models.Sale> saleresult = new List<CoreHelper.DataBase.Models.Sale>();

                // As in GetLastSaleInCart, payment names are filled in only for bills whose
                // BillType is not SPLIT.
                if (salerealm != null && salerealm.BillType != "SPLIT")
                {
                    // Performs one lookup per payment by Id. A payment with no matching row gets a
                    // null name.
                    salerealm.Payments.ForEach(i => { i.PaymentName = syncEngine.SQLiteConnection.Table<CoreHelper.DataBase.Models.Payment>()?.Where(j => j.Id ==i.Id)?.FirstOrDefault()?.Name; });
                }
                // Adding to a one-item list and taking FirstOrDefault hands back salerealm itself,
                // null included.
                saleresult.Add(salerealm);
                result.Result = saleresult.FirstOrDefault();
                return result;

            }
            catch (Exception e)
            {
                // Failures are returned in InternalException with a null Result, not rethrown.
                InternalException internalException = ExceptionHandler.Exception(e);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }

        /// <summary>
        /// Posts one bill to the restaurant sales endpoint and then stores it locally with
        /// children. A failed post leaves it stored as InActive so SyncUnsyncedSales can resend it.
        /// An auth failure or an exception returns before any local write.
        /// </summary>
        public virtual async Task<OperationResult<bool>> SaveSalesAsync(CoreHelper.DataBase.Models.Sale sale, Platform.SyncEngine.Helpers.SyncEngine syncEngine, bool isPrintRequired, System.Threading.CancellationToken token)
        {
            // The conversion runs outside the try block, so an exception here reaches the caller
            // instead of being wrapped in the result.
            CoreHelper.DataBase.Models.RestaurantSale salerealm = SaleConverter.ConvertSaleToRestaurantSale(sale);

            OperationResult<bool> result = new OperationResult<bool>();
            try
            {
                // Builds the resolver that decides which JSON properties are sent, based on the
                // app flags (see GetSaleJsonContractResolver).
                PropertyRenameAndIgnoreSerializerContractResolver? contractResolver = GetSaleJsonContractResolver(salerealm);
                var postJson = JsonConvert.SerializeObject(sale, new JsonSerializerSettings() { ContractResolver = contractResolver });
                var collection = new List<CoreHelper.DataBase.Models.RestaurantSale> { salerealm };
                var collectionWrapper = new CollectionWrapper<List<CoreHelper.DataBase.Models.RestaurantSale>>(collection);
                // The body is the converted bill inside a one-item list wrapped by
                // CollectionWrapper. This is the same shape SaveBulkSalesAsync sends for many
                // bills.
                var output = JsonConvert.SerializeObject(collectionWrapper, Formatting.Indented, new JsonSerializerSettings { ContractResolver = contractResolver });

                // The format joins its four parts with no separators, so
                // RestaurantWebReporterAPILink must end with one. For example, with server
                // printing on and isPrintRequired true, the URL ends in "sales?isPrintRequired=1".
                // If either condition is false, it ends in "=0".
                string host = string.Format(CultureInfo.InvariantCulture, "{0}{1}{2}{3}", AppSettings.WebReporter.RestaurantWebReporterAPILink, "sales", "?", "isPrintRequired=" + (ConfigFileResolver.ConfigInfo.TargetPrinter.IsServerPrint() && isPrintRequired ? 1 : 0));
                // Lets the base product adjust the URL for the company data context before the
                // request is made.
                host = AppSettings.WebReporter.CurrentBaseProduct.SetCompanyDataContextIfRequired(host, true, false);
                var authTokenResult = await AuthHeaders.GetAuthHeaders(false);

                Dictionary<string, string> headers = new Dictionary<string, string>();
                // Without usable auth headers the method stops here. Result stays false and the
                // bill is not saved locally.
                if (authTokenResult.HasError || authTokenResult.Result == null)
                {
                    result.InternalException = authTokenResult.InternalException;
                    return result;
                }
                // The auth dictionary itself receives the extra headers below. Dictionary.Add
                // throws if either key is already present, and the catch block would then return
                // the error.
                headers = authTokenResult.Result;

                // The two headers are added only when CounterInvoiceSequence is off. In that
                // branch, Continuous-Sequence is the negation of false and always serializes as
                // "True".
                if (!AppSettings.WebReporter.ConfigurationFactory.CounterInvoiceSequence)
                {
                    headers.Add("Requested-With", ConfigFileResolver.ConfigInfo.ProductCode);
                    headers.Add("Continuous-Sequence", (!AppSettings.WebReporter.ConfigurationFactory.CounterInvoiceSequence).ToString(CultureInfo.InvariantCulture));
                }

                var client = new APIClient(host, AuthenticationType.APIToken, HttpMethod.Post, headers, output);
                var json = await client.GetAPIResultAsync(token, 2, false);

                // Success needs both IsSuccess and no HasError. Anything else takes the failure
                // branch, which marks the bill InActive.
                if (json.IsSuccess && !json.HasError)
                {
                    string? res = json.JSONString;
                    // Outside Backoffice, the reply body is not read. Only Backoffice parses it so
                    // it can copy the server id onto the bill before the local save.
                    if (ConfigFileResolver.ConfigInfo.AppType != AppType.Backoffice) 
                    {
                        result.Result = true;
                    }
                    else
                    {
                        // The reply must deserialize into ResultRoot. Only the first entry in Ids
                        // is used, and only when its IdValue is non-empty.
                        ResultRoot? resultRoot = JsonConvert.DeserializeObject<ResultRoot>(res);
                        if (resultRoot != null && resultRoot.Result != null
                            && !string.IsNullOrEmpty(resultRoot.Result.Ids?.FirstOrDefault()?.IdValue))
                        {
                            salerealm.SaleId = resultRoot.Result.Ids?.FirstOrDefault()?.IdValue;
                        }
                    }

                    // Result is true for every successful post, whichever AppType branch ran
                    // above.
                    result.Result = true;

                }
                else
                {
                    Log.Error(json.InternalException);
                    result.InternalException = json.InternalException;
                    result.Result = false;
                    // Marks the bill InActive so it is saved as unsynced, which is the status
                    // SyncUnsyncedSales and GetSalesInActiveCount look for.
                    salerealm.Status = "InActive";
                }

                // The lock on the shared connection object keeps writers in this class from
                // interleaving. The transaction makes the parent row and child rows land together.
                lock (syncEngine.SQLiteConnection)
                {
                    // InsertOrReplaceWithChildren overwrites any existing row with the same key,
                    // so re-saving a bill replaces it rather than duplicating it.
                    syncEngine.SQLiteConnection.RunInTransaction(() => { syncEngine.SQLiteConnection.InsertOrReplaceWithChildren(salerealm); });
                    syncEngine.SQLiteConnection.Commit();
                }

                return result;

            }
            catch (Exception e)
            {
                InternalException internalException = ExceptionHandler.Exception(e);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }

        }

        /// <summary>
        /// Fetches the customer's latest Active sale from the retail v1 API. Result stays null when
        /// the reply is empty or lists no sales.
        /// </summary>
        public virtual async Task<OperationResult<CoreHelper.DataBase.Models.Sale>> GetCustomerUpsaleDetails(long customerId, Platform.SyncEngine.Helpers.SyncEngine syncEngine, bool isBillEdit, CancellationToken token, string billNo = "")
        {
            OperationResult<CoreHelper.DataBase.Models.Sale> operationResult = new OperationResult<CoreHelper.DataBase.Models.Sale>();
            try
            {
                // When editing a bill, that bill is excluded. For example, billNo "105" adds
                // ",invoiceNo<>105" to the filter.
                string additionalQuery = isBillEdit ? ",invoiceNo<>" + billNo : string.Empty;
                // For customerId 42 with the edit filter, the query becomes
                // "q=customerId==42,invoiceNo<>105,status==Active&order=id desc&limit=1", which
                // asks for at most one row, newest id first.
                string host = string.Format("{0}{1}sales?q=customerId=={2}{3},status==Active&order=id desc&limit=1", AppSettings.WebReporter.WebReporterLink, "/api/retail/v1/", customerId, additionalQuery);
                // Authenticates with the X-Auth-Token header taken from AthuenticationKey, not
                // through AuthHeaders as the other calls in this class do.
                Dictionary<string, string> headers = new Dictionary<string, string>
                {
                    {"X-Auth-Token", AppSettings.WebReporter.AthuenticationKey }
                };
                var client = new APIClient(host, AuthenticationType.APIToken, HttpMethod.Get, headers, null);
                // CancellationToken.None is passed, so the caller's token does not cancel this
                // request.
                var result = await client.GetAPIResultAsync(CancellationToken.None, 0.1);

                // Returns early only when HasError is set and IsSuccess is not. Any other
                // combination goes on to parse JSONString.
                if (result.HasError && !result.IsSuccess)
                {
                    operationResult.InternalException = result.InternalException;
                    return operationResult;
                }

                if (!string.IsNullOrEmpty(result.JSONString))
                {
                    // Lifts the ignore on "billNo" for Sale so that field is read from the reply.
                    // Null values are skipped during deserialization.
                    PropertyRenameAndIgnoreSerializerContractResolver jsonResolver =
                        new PropertyRenameAndIgnoreSerializerContractResolver();
                    jsonResolver.RemoveIgnoreProperty(typeof(CoreHelper.DataBase.Models.Sale), "billNo");
                    var settings = new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore, ContractResolver = jsonResolver };
                    var jsonResult = JsonConvert.DeserializeObject<ResultType>(result.JSONString, settings);
                    // Takes the first SaleReturnInfo entry. An empty or missing list leaves Result
                    // null.
                    if (jsonResult.SaleReturnInfo != null && jsonResult.SaleReturnInfo.Count() > 0)
                    {
                        operationResult.Result = jsonResult.SaleReturnInfo.FirstOrDefault();
                    }
                }
                return operationResult;
            }
            catch (Exception exp)
            {
                // Errors are tagged as a server access failure with the CustomerUpsaleFetchFailed
                // code.
                InternalException internalException = ExceptionHandler.Exception(exp, string.Empty, "", "", "", InternalExceptionType.ServerAccessProcess, ErrorCode.CustomerUpsaleFetchFailed);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }

        /// <summary>
        /// Re-posts every InActive or Pending bill in batches of 50 through SaveBulkSalesAsync.
        /// Result starts true, so having nothing to sync counts as success.
        /// </summary>
        public virtual async Task<OperationResult<bool>> SyncUnsyncedSales(Platform.SyncEngine.Helpers.SyncEngine syncEngine, CancellationToken token, bool isAutosync)
        {
            OperationResult<bool> operationResult = new OperationResult<bool>();
            operationResult.Result = true;


            try
            {
                // The count is taken once, before any batch runs, and sets how many passes the
                // loop makes.
                long count = syncEngine.SQLiteConnection.Table<CoreHelper.DataBase.Models.RestaurantSale>().Where(s => s.Status == "InActive" || s.Status=="Pending")?.Count() ?? 0;
          

                if (count > 0)
                {
                    // The loop makes count / 50 + 1 passes. For example, 120 unsynced bills give
                    // passes 0, 1 and 2, handling 50, 50 and 20. Each pass re-queries from the
                    // start, relying on posted bills no longer being InActive or Pending.
                    for (int i = 0; i <= count / 50; i++)
                    {
                        // Loads every matching bill with its children and then keeps the first 50
                        // in memory.
                        List<CoreHelper.DataBase.Models.RestaurantSale> tempSaleList = syncEngine.SQLiteConnection.GetAllWithChildren<CoreHelper.DataBase.Models.RestaurantSale>(s => s.Status == "InActive" || s.Status=="Pending").Take(50).ToList();
						// The first open session is looked up again on every pass.
						var sessionResult = await new SessionRepositry().GetFirstOpenSession(syncEngine, token);
						// Bills are marked Active before posting. If the post fails,
						// SaveBulkSalesAsync sets them back to InActive and saves them, so they
						// are picked up again next time.
						tempSaleList.ForEach(j => j.Status = "Active");
                        if (!sessionResult.HasError && sessionResult?.Result != null)
                        {
                            // When an open session exists, each bill in the batch is moved to it.
                            // If the lookup fails or finds none, the stored SessionId is kept.
                            tempSaleList.ForEach(j => j.SessionId = sessionResult.Result.Id);
                        }

                        var postResult = await SaveBulkSalesAsync(tempSaleList, syncEngine, token);
                        // The first failed batch stops the loop and sets Result false. Batches
                        // posted before it stay saved as Active.
                        if (postResult == null || postResult.HasError || !postResult.Result)
                        {
                            operationResult.Result = false;
                            break;
                        }

                    }
                }

                return operationResult;
            }
            catch (Exception e)
            {
                InternalException internalException = ExceptionHandler.Exception(e);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }

        /// <summary>
        /// Bulk version of SaveSalesAsync for RestaurantSale lists. It posts all bills in one
        /// request and then writes them all back with their children. On failure every bill in the
        /// list is saved as InActive.
        /// </summary>
        public virtual async Task<OperationResult<bool>> SaveBulkSalesAsync(List<RestaurantSale> sales, Platform.SyncEngine.Helpers.SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<bool> result = new OperationResult<bool>();

            try
            {
                var postJson = JsonConvert.SerializeObject(sales);
                var collection = new List<object>();
                // The bills are copied into a List<object> for the wrapper. Json.NET serializes
                // each item by its runtime type, so the RestaurantSale fields are still written.
                collection.AddRange(sales);
                var collectionWrapper = new CollectionWrapper<List<object>>(collection);
                // Called with no argument, so the same app-flag rules apply as for single posts.
                PropertyRenameAndIgnoreSerializerContractResolver? contractResolver = GetSaleJsonContractResolver();
                var output = JsonConvert.SerializeObject(collectionWrapper, Formatting.Indented, new JsonSerializerSettings { ContractResolver = contractResolver });
                // The print flag depends only on the server-print setting, because the bulk path
                // has no per-call print choice. For example, with server printing the URL ends in
                // "sales?isPrintRequired=1".
                string host = string.Format(CultureInfo.InvariantCulture, "{0}{1}{2}", AppSettings.WebReporter.RestaurantWebReporterAPILink, "sales", "?isPrintRequired=" + (ConfigFileResolver.ConfigInfo.TargetPrinter.IsServerPrint() ? 1 : 0));
                host = AppSettings.WebReporter.CurrentBaseProduct.SetCompanyDataContextIfRequired(host, true, false);
                var authTokenResult = await AuthHeaders.GetAuthHeaders(false);

                Dictionary<string, string> headers = new Dictionary<string, string>();
                // With no auth headers the method returns at once, with Result false and no local
                // write, so the bills keep the Active status set by SyncUnsyncedSales only in
                // memory.
                if (authTokenResult.HasError || authTokenResult.Result == null)
                {
                    result.InternalException = authTokenResult.InternalException;
                    return result;
                }
                headers = authTokenResult.Result;

                // Same conditional headers as SaveSalesAsync. Continuous-Sequence is always "True"
                // when it is added.
                if (!AppSettings.WebReporter.ConfigurationFactory.CounterInvoiceSequence)
                {
                    headers.Add("Requested-With", ConfigFileResolver.ConfigInfo.ProductCode);
                    headers.Add("Continuous-Sequence", (!AppSettings.WebReporter.ConfigurationFactory.CounterInvoiceSequence).ToString(CultureInfo.InvariantCulture));
                }

                var client = new APIClient(host, AuthenticationType.APIToken, HttpMethod.Post, headers, output);
                var json = await client.GetAPIResultAsync(token, 2, false);

                if (json.IsSuccess && !json.HasError)
                {
                    // Only Backoffice reads the returned ids. Other app types accept any
                    // successful reply without parsing it.
                    if (ConfigFileResolver.ConfigInfo.AppType == AppType.Backoffice)
                    {
                        string? res = json.JSONString;

                        ResultRoot? resultRoot = JsonConvert.DeserializeObject<ResultRoot>(res);
                        if (resultRoot != null && resultRoot.Result != null
                            && !string.IsNullOrEmpty(resultRoot.Result.Ids?.FirstOrDefault()?.IdValue))
                        {
                            // Ids are matched to bills by position, and only when the counts
                            // agree. For example, three bills and three ids map as 0→0, 1→1 and
                            // 2→2. Two ids for three bills assigns none.
                            if (sales.Count == resultRoot.Result.Ids.Count)
                            {
                                for (int i = 0; i < sales.Count; i++)
                                {
                                    // Null bills and null id entries are skipped, so those
                                    // positions keep their previous SaleId.
                                    if(sales[i] != null && resultRoot.Result.Ids.ElementAt(i) != null)
                                    sales[i].SaleId = resultRoot.Result.Ids.ElementAt(i).IdValue;
                                }
                            }

                        }
                    }

					result.Result = true;

                }
                else
                {
                    Log.Error(json.InternalException);
                    result.InternalException = json.InternalException;
                    result.Result = false;
                    // Every bill in the request becomes InActive, because the whole batch failed
                    // together.
                    sales.ForEach(i => i.Status = "InActive");
                }

                lock (syncEngine.SQLiteConnection)
                {
                    // Writes the whole list in one transaction. On success this persists the
                    // Active status and any new SaleId values.
                    syncEngine.SQLiteConnection.RunInTransaction(() => { syncEngine.SQLiteConnection.InsertOrReplaceAllWithChildren(sales); });
                    syncEngine.SQLiteConnection.Commit();
                }

                return result;

            }
            catch (Exception e)
            {
                InternalException internalException = ExceptionHandler.Exception(e);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }

        /// <summary>
        /// Builds a Json.NET contract resolver from app settings. IgnoreProperty hides a JSON
        /// property name for a type, and RemoveIgnoreProperty lifts an ignore so that name is
        /// written or read.
        /// </summary>
        private PropertyRenameAndIgnoreSerializerContractResolver GetSaleJsonContractResolver(object? sale = null)
        {
            PropertyRenameAndIgnoreSerializerContractResolver jsonResolver = new PropertyRenameAndIgnoreSerializerContractResolver();
            // Unless the app type sends exemption remarks in sales POSTs, the two remark fields
            // and the tax group key are left out.
            if (!AppSettings.WebReporter.AppType.IsExemptedItemRemarkInSalesPOST)
            {
                jsonResolver.IgnoreProperty(typeof(SaleProduct), "exemptedItemRemark");
                jsonResolver.IgnoreProperty(typeof(SaleCustomer), "exemptedCustomerRemark");
                jsonResolver.IgnoreProperty(typeof(SaleTax), "taxGroupPk");
            }

            // Serial numbers are sent only for app types that require them.
            if (!AppSettings.WebReporter.AppType.SerialNoPostRequired)
            {
                jsonResolver.IgnoreProperty(typeof(SaleSerialDetail), "serialNumber");
            }

            // isPaid is never sent with a restaurant sale, whatever the flags say.
            jsonResolver.IgnoreProperty(typeof(RestaurantSale), "isPaid");

            // Third-party login access lifts the ignores on the register, sequence-digit and
            // payment note and grouping fields.
            if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
            {
                jsonResolver.RemoveIgnoreProperty(typeof(CoreHelper.DataBase.Models.RestaurantSale), "registerId");
                jsonResolver.RemoveIgnoreProperty(typeof(CoreHelper.DataBase.Models.RestaurantSale), "invoiceSequenceDigits");
                jsonResolver.RemoveIgnoreProperty(typeof(CoreHelper.DataBase.Models.RestaurantSale), "orderSequenceDigits");
                jsonResolver.RemoveIgnoreProperty(typeof(CoreHelper.DataBase.Models.SalePayment), "note");
                jsonResolver.RemoveIgnoreProperty(typeof(CoreHelper.DataBase.Models.SalePayment), "isNewTender");
                jsonResolver.RemoveIgnoreProperty(typeof(CoreHelper.DataBase.Models.SalePayment), "groupId");
            }

            // When sales act as orders, the order number and prefix on Sale are included.
            if (AppSettings.WebReporter.AppType.SalesActAsOrder)
            {
                jsonResolver.RemoveIgnoreProperty(typeof(CoreHelper.DataBase.Models.Sale), "salesOrderNo");
                jsonResolver.RemoveIgnoreProperty(typeof(CoreHelper.DataBase.Models.Sale), "orderPrefix");
            }

            // SKU number and expiry date are dropped only when the product restricts posting SKU
            // numbers and batches are grouped. Either condition alone keeps them.
            if (AppSettings.WebReporter.CurrentBaseProduct.RestrictPostSkuNoWithSale
                && !AppSettings.WebReporter.ConfigurationFactory.DoNotGroupBatches)
            {
                jsonResolver.IgnoreProperty(typeof(CoreHelper.DataBase.Models.SaleProduct), "skuNo");
                jsonResolver.IgnoreProperty(typeof(CoreHelper.DataBase.Models.SaleProduct), "expiryDate");
            }

            return jsonResolver;
        }

        /// <summary>
        /// Saves a bill locally with the given status and contacts no server. status defaults to an
        /// empty string, which overwrites the bill's current status.
        /// </summary>
        public virtual async Task<OperationResult<bool>> CommitSalesTransaction(CoreHelper.DataBase.Models.Sale sale, Platform.SyncEngine.Helpers.SyncEngine syncEngine, string status = "")
        {
            OperationResult<bool> operationResult = new OperationResult<bool>();
            operationResult.Result = false;
            // The conversion runs outside the try block, so its exceptions reach the caller.
            CoreHelper.DataBase.Models.RestaurantSale salerealm = SaleConverter.ConvertSaleToRestaurantSale(sale);
            try
            {
                // A null conversion result skips the write, yet Result is still set to true below.
                if (salerealm != null)
                {
                    salerealm.Status = status; 
                    lock (syncEngine.SQLiteConnection)
                    {
                        syncEngine.SQLiteConnection.RunInTransaction(() => { syncEngine.SQLiteConnection.InsertOrReplaceWithChildren(salerealm); });
                        syncEngine.SQLiteConnection.Commit();
                    }
                }
                // Result becomes true only when the write finished or was skipped. An exception
                // leaves it false.
                operationResult.Result = true;

            }
            catch (Exception exp)
            {
                InternalException internalException = ExceptionHandler.Exception(exp);
                operationResult.InternalException = internalException;
                Log.Error(internalException, MethodBase.GetCurrentMethod());
            }
            return operationResult;
        }

        /// <summary>
        /// Lists every Active RestaurantSale, newest SaleDate first, each reloaded with children
        /// and converted to Sale. Result stays null when there are none.
        /// </summary>
        public virtual async Task<OperationResult<IEnumerable<CoreHelper.DataBase.Models.Sale>>> GetSalesAsync(Platform.SyncEngine.Helpers.SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<IEnumerable<CoreHelper.DataBase.Models.Sale>> result = new OperationResult<IEnumerable<CoreHelper.DataBase.Models.Sale>>();
            try
            {
                // SaleDate is text (other methods parse it), so this ordering compares strings and
                // follows date order only when the stored format sorts that way.
                var saleresultTemp = syncEngine.SQLiteConnection.Table<CoreHelper.DataBase.Models.RestaurantSale>()?.Where(i => i.Status == "Active")?.OrderByDescending(i => i.SaleDate)?.ToList();

                if (saleresultTemp != null && saleresultTemp.Count() > 0)
                {
                    List<CoreHelper.DataBase.Models.Sale> saleresult = new List<CoreHelper.DataBase.Models.Sale>();
                    foreach (var item in saleresultTemp)
                    {
                        // Runs one GetWithChildren call per bill. The converter also receives
                        // syncEngine for any lookups it needs.
                        saleresult.Add(SaleConverter.ConvertRestaurantSaleToSale(syncEngine.SQLiteConnection.GetWithChildren<CoreHelper.DataBase.Models.RestaurantSale>(item.ClientUID), syncEngine));
                    }

                    result.Result = saleresult;
                }
                return result;

            }
            catch (Exception e)
            {
                InternalException internalException = ExceptionHandler.Exception(e);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }

        /// <summary>
        /// Returns the Sale rows whose status is "InActive".
        /// </summary>
        public virtual async Task<OperationResult<IEnumerable<CoreHelper.DataBase.Models.Sale>>> GetSalesInActive(Platform.SyncEngine.Helpers.SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<IEnumerable<CoreHelper.DataBase.Models.Sale>> result = new OperationResult<IEnumerable<CoreHelper.DataBase.Models.Sale>>();
            try
            {
                // The result is the query object itself, so the database is read when the caller
                // enumerates it, not inside this try block.
                result.Result = syncEngine.SQLiteConnection.Table<CoreHelper.DataBase.Models.Sale>()?.Where(i => i.Status == "InActive");
                return result;

            }
            catch (Exception e)
            {
                InternalException internalException = ExceptionHandler.Exception(e);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }

        /// <summary>
        /// Chooses between the local store and the server. With no search text and no customer
        /// search, it shows up to 200 recent local bills. With live fetching on and offline
        /// fetching off, it sends invoice-number or customer searches to GetSales. Otherwise
        /// customer searches run locally.
        /// </summary>
        public virtual async Task<OperationResult<IEnumerable<CoreHelper.DataBase.Models.Sale>>> GetSalesAllAsync(string attributes, long customerId, bool isCustomerSearch, Platform.SyncEngine.Helpers.SyncEngine syncEngine, CancellationToken token, bool isSaleasSO = false, bool loadmore = false, long pageNo = 0, bool noInternet = false, string filter = null, bool isDueBill = false)
        {
            OperationResult<IEnumerable<CoreHelper.DataBase.Models.Sale>> result = new OperationResult<IEnumerable<CoreHelper.DataBase.Models.Sale>>();

            try
            {
                IEnumerable<CoreHelper.DataBase.Models.RestaurantSale>? saleresultTemp = null;

                // Default listing path: no search text and not a customer search.
                if (string.IsNullOrEmpty(attributes) && !isCustomerSearch)
                {
                    // A positive ShowlastNdaysbills limits the list to recent days. For example, 7
                    // on the 10th keeps bills dated from the 3rd at midnight onward.
                    if(AppSettings.WebReporter.ConfigurationFactory.ShowlastNdaysbills>0)
                    {
                        var configday = AppSettings.WebReporter.ConfigurationFactory.ShowlastNdaysbills;
                        var configDate = DateTime.Now.AddDays((configday*-1)).Date;
                        // Rows are pulled into memory and each SaleDate is parsed with the current
                        // culture. A value that cannot be parsed throws, and the outer catch
                        // returns the error.
                        saleresultTemp = syncEngine.SQLiteConnection.Table<CoreHelper.DataBase.Models.RestaurantSale>()?.AsEnumerable()?.Where(i => DateTime.Parse(i.SaleDate) >= configDate);
                    } 
                    else
                    {
                        saleresultTemp = syncEngine.SQLiteConnection.Table<CoreHelper.DataBase.Models.RestaurantSale>();
                    }
                    // Orders by SaleDate text and then InvoiceNo, both descending, and keeps at
                    // most 200 bills.
                    saleresultTemp = saleresultTemp?.OrderByDescending(i => i.SaleDate)?.ThenByDescending(j => j.InvoiceNo)?.Take(200)?.ToList();
                }
                else
                {
                    // A numeric search text, with live fetching on and offline fetching off, is
                    // treated as an invoice number and searched on the server for this register.
                    if(!isCustomerSearch && !string.IsNullOrEmpty(attributes) && DoubleHelper.IsNumeric(attributes)
                        && AppSettings.WebReporter.AppType.LiveProductFetching && !AppSettings.WebReporter.ConfigurationFactory.TransacionFetchFromOffline)
                    {
                        // The text was already checked as non-empty, so this always yields the
                        // filter. For example, "105" gives
                        // "q=invoiceNo==105,registerName==<register>".
                        string attributesFilter = (attributes != string.Empty) ? $"q=invoiceNo=={attributes},registerName=={AppSettings.WebReporter.RegisterName}" : string.Empty;
                        return await GetSales(attributesFilter, syncEngine, token);
                    }
                    else if(isCustomerSearch && AppSettings.WebReporter.AppType.LiveProductFetching && !AppSettings.WebReporter.ConfigurationFactory.TransacionFetchFromOffline)
                    {
                        // Server customer search for this register. Both server paths return
                        // GetSales' result directly and skip the local steps below.
                        string attributesFilter = $"q=customerId=={customerId},registerName=={AppSettings.WebReporter.RegisterName}";
                        return await GetSales(attributesFilter, syncEngine, token);
                    }
                }

                if (isCustomerSearch)
                {
                    // A customer search with no positive customerId falls back to the latest 200
                    // bills. Otherwise it takes the bills whose customer row is this customer.
                    if (customerId <= 0)
                        saleresultTemp = syncEngine.SQLiteConnection.Table<CoreHelper.DataBase.Models.RestaurantSale>()?.OrderByDescending(i => i.SaleDate)?.ThenByDescending(j => j.InvoiceNo)?.Take(200)?.ToList();
                    else
                    {
                        // Collects the ClientUIDs of all customer rows for this customer, then
                        // selects the bills with those keys.
                        var clientUIDs = syncEngine.SQLiteConnection.Table<RestaurantSaleCustomer>().Where(i => i.CustomerId == customerId).ToList().Select(i => i.ClientUID).ToList();
                        saleresultTemp = syncEngine.SQLiteConnection.Table<CoreHelper.DataBase.Models.RestaurantSale>()?.Where(i => clientUIDs.Contains(i.ClientUID))?.ToList()?.OrderByDescending(i => i.SaleDate)?.ThenByDescending(j => j.InvoiceNo);
                    }

                    if (!string.IsNullOrEmpty(attributes) && DoubleHelper.IsNumeric(attributes))
                    {
                        // The search text is parsed with the invariant culture, and bills are
                        // compared with its text form. For example, "0105" becomes 105 and is
                        // compared as "105".
                        long invoice = Convert.ToInt64(attributes, CultureInfo.InvariantCulture);
                        saleresultTemp = saleresultTemp?.Where(i => i.InvoiceNo.Equals(invoice.ToString()));
                    }
                }

                // A non-customer search that did not go to the server leaves saleresultTemp null
                // here, so Result stays null.
                if (saleresultTemp != null && saleresultTemp.Count() > 0)
                {
                    // Reloads up to 50 bills at once. The ConcurrentBag accepts additions from
                    // those threads but does not keep their order.
                    ConcurrentBag<CoreHelper.DataBase.Models.RestaurantSale> saleresult = new ConcurrentBag<CoreHelper.DataBase.Models.RestaurantSale>();
                    System.Threading.Tasks.Parallel.ForEach(saleresultTemp, new ParallelOptions { MaxDegreeOfParallelism = 50 }, (item) =>
                    {
                        CoreHelper.DataBase.Models.RestaurantSale? legacysale = syncEngine.SQLiteConnection.GetWithChildren<CoreHelper.DataBase.Models.RestaurantSale>(item.ClientUID);
                        // Bills with no customer rows show "Walk-in Customer". Otherwise the first
                        // customer's Name is shown.
                        legacysale.CustomerNameForDisplay = legacysale?.Customers?.Count > 0 ? legacysale.Customers?.FirstOrDefault()?.Name : "Walk-in Customer";
                        saleresult.Add(legacysale);
                    });

                    // Sorts again by SaleDate and then InvoiceNo, both descending, because the
                    // parallel loop lost the original order.
                    var tempResult = saleresult?.OrderByDescending(i => i.SaleDate)?.ThenByDescending(j => j.InvoiceNo); ;

                    List<CoreHelper.DataBase.Models.Sale> sales = new List<CoreHelper.DataBase.Models.Sale>();
                    var converter = new SaleConverter();
                    if (tempResult != null)
                    {
                        foreach (var restaurantSale in tempResult)
                        {
                            // Conversion back to Sale runs one bill at a time, in the sorted
                            // order.
                            sales.Add(converter.ConvertRestaurantSaleToSale(restaurantSale , syncEngine));
                        }
                    }
                    result.Result = sales;
                }

                return result;

            }
            catch (Exception e)
            {
                InternalException internalException = ExceptionHandler.Exception(e);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }

        /// <summary>
        /// Queries the restaurant sales API with a ready-made query string and converts each
        /// returned RestaurantSale to Sale. Result stays null when the reply holds no sales.
        /// </summary>
        public async Task<OperationResult<IEnumerable<CoreHelper.DataBase.Models.Sale>>> GetSales(string attributes, Platform.SyncEngine.Helpers.SyncEngine syncEngine, CancellationToken token, bool isDueBill = false)
        {
            OperationResult<IEnumerable<CoreHelper.DataBase.Models.Sale>> result = new OperationResult<IEnumerable<CoreHelper.DataBase.Models.Sale>>();
            try
            {
                // attributes is placed after "sales?" unchanged, so callers supply the whole
                // query, such as "q=invoiceNo==105,registerName==R1".
                string host = string.Format(CultureInfo.InvariantCulture, "{0}{1}?{2}", AppSettings.WebReporter.RestaurantWebReporterAPILink, "sales", attributes);
                host = AppSettings.WebReporter.CurrentBaseProduct.SetCompanyDataContextIfRequired(host, true, false);
                var authTokenResult = await AuthHeaders.GetAuthHeaders(false);
                if (authTokenResult.HasError || authTokenResult.Result == null)
                {
                    result.InternalException = authTokenResult.InternalException;
                    return result;
                }

                Dictionary<string, string> headers = authTokenResult.Result;
                var client = new APIClient(host, AuthenticationType.APIToken, HttpMethod.Get, headers, null);
                var apiResult = await client.GetAPIResultAsync(token, 2, false);

                if (!apiResult.IsSuccess || apiResult.HasError)
                {
                    // The request's inner exception goes through CustomException and is reported
                    // with the SalesFetchFailed code.
                    var exception = CustomException(apiResult?.InternalException?.InnerException);
                    result.InternalException = ExceptionHandler.Exception(exception, exception.Message, "", "", "", InternalExceptionType.ServerAccessProcess, ErrorCode.SalesFetchFailed, ExceptionType.ERROR, false);
                    return result;
                }
                if (apiResult.IsSuccess)
                {
                    var settings = new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore };
                    // Null JSON values are skipped. The reply is expected to hold its bills under
                    // RestaurantRootSales.Sales.
                    var jsonResult = JsonConvert.DeserializeObject<RestaurantRootSales>(apiResult.JSONString, settings);

                    var saleresultTemp = jsonResult.Sales;
                    if (saleresultTemp != null && saleresultTemp.Count() > 0)
                    {
                        List<CoreHelper.DataBase.Models.Sale> saleresult = new List<CoreHelper.DataBase.Models.Sale>();
                        foreach (var sale in saleresultTemp)
                        {
                            // Sets the same display name rule as the local path: the first
                            // customer's Name, or "Walk-in Customer" when there are none.
                            sale.CustomerNameForDisplay = sale?.Customers?.Count > 0 ? sale.Customers.FirstOrDefault().Name : "Walk-in Customer";
                            saleresult.Add(SaleConverter.ConvertRestaurantSaleToSale(sale , syncEngine));
                      }
                      result.Result = saleresult;
                      return result;
                   }
                }
            }
            catch (Exception exp)
            {
                InternalException internalException = ExceptionHandler.Exception(exp);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
            return result;
		}

        /// <summary>
        /// Swaps one specific HResult for the exception from
        /// ExceptionHelper.InternertCheckingException. Any other exception, or null, is returned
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

        /// <summary>
        /// Counts RestaurantSale rows with status "InActive". Pending rows are not included,
        /// although SyncUnsyncedSales sends both.
        /// </summary>
        public virtual async Task<OperationResult<int>> GetSalesInActiveCount(Platform.SyncEngine.Helpers.SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<int> result = new OperationResult<int>();
            try
            {
                // The count runs in SQLite, and the null fallback gives 0.
                result.Result = syncEngine.SQLiteConnection.Table<CoreHelper.DataBase.Models.RestaurantSale>().Where(i => i.Status == "InActive")?.Count() ?? 0;
                return result;

            }
            catch (Exception e)
            {
                InternalException internalException = ExceptionHandler.Exception(e);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }

        /// <summary>
        /// Returns the RestaurantSale with the greatest SaleDate text, whatever its status,
        /// reloaded with children and converted to Sale.
        /// </summary>
        public virtual async Task<OperationResult<CoreHelper.DataBase.Models.Sale>> GetLastSaleAsync(Platform.SyncEngine.Helpers.SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<CoreHelper.DataBase.Models.Sale> operationResult = new OperationResult<CoreHelper.DataBase.Models.Sale>();
            try
            {
                // FirstOrDefault gives null on an empty table, so the ClientUID passed below is
                // null as well.
                var saleTemp = syncEngine.SQLiteConnection.Table<CoreHelper.DataBase.Models.RestaurantSale>()?.OrderByDescending(i => i.SaleDate).FirstOrDefault();

                CoreHelper.DataBase.Models.RestaurantSale? sale = syncEngine.SQLiteConnection.GetWithChildren<CoreHelper.DataBase.Models.RestaurantSale>(saleTemp?.ClientUID);

                operationResult.Result = SaleConverter.ConvertRestaurantSaleToSale(sale, syncEngine);
            }
            catch (Exception exp)
            {
                InternalException internalException = ExceptionHandler.Exception(exp);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }

            return operationResult;
        }

        /// <summary>
        /// Returns the newest Sale whose payment type is "DUE BILL", with its child rows.
        /// </summary>
        public virtual async Task<OperationResult<CoreHelper.DataBase.Models.Sale>> GetLastDueInvoiceSaleAsync(Platform.SyncEngine.Helpers.SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<CoreHelper.DataBase.Models.Sale> operationResult = new OperationResult<CoreHelper.DataBase.Models.Sale>();
            try
            {
                // The subquery is compared as a single value, so when a bill has several
                // SalePayment rows, SQLite compares only the first one it returns. The ?
                // placeholder is bound to "DUE BILL".
                var saleTemp = syncEngine.SQLiteConnection.Query<CoreHelper.DataBase.Models.Sale>("SELECT * FROM Sale WHERE (SELECT type FROM SalePayment WHERE SalePayment.clientUID = Sale.clientUID) = ? ORDER BY saleDate DESC LIMIT 1"
                    , "DUE BILL").FirstOrDefault();

                CoreHelper.DataBase.Models.Sale? sale = syncEngine.SQLiteConnection.GetWithChildren<CoreHelper.DataBase.Models.Sale>(saleTemp?.ClientUID);

                operationResult.Result = sale;
            }
            catch (Exception exp)
            {
                InternalException internalException = ExceptionHandler.Exception(exp);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }

            return operationResult;
        }

        /// <summary>
        /// Fetches one bill from the server, either by order number or by server id and register,
        /// and converts it to Sale. The chosen bill's JSON is stored in SalesJSONString, which
        /// CancelSale later posts back.
        /// </summary>
        public virtual async Task<OperationResult<CoreHelper.DataBase.Models.Sale>> GetSaleFromID(CoreHelper.DataBase.Models.Sale sale, Platform.SyncEngine.Helpers.SyncEngine syncEngine, CancellationToken token, bool isOrderNo = false)
        {
            Log.Info(" Inside GetSaleReturnAccess ", MethodBase.GetCurrentMethod());

            OperationResult<CoreHelper.DataBase.Models.Sale> operationResult = new OperationResult<CoreHelper.DataBase.Models.Sale>();
            try
            {
                string attributes = string.Empty;
                // With isOrderNo, the filter is "q=orderNo==<OrderNo>". Otherwise, for SaleId "S1"
                // on register "R1", it is "q=id==S1,registerName==R1".
                if (isOrderNo)
                    attributes = string.Format("q={0}=={1}", "orderNo", sale.OrderNo.ToString());
                else
                {
                    attributes = string.Format("q={0}=={1},registerName=={2}", "id", sale.SaleId, AppSettings.WebReporter.RegisterName);
                }

                string host = string.Format(CultureInfo.InvariantCulture, "{0}{1}?{2}", AppSettings.WebReporter.RestaurantWebReporterAPILink, "sales", attributes);
                // This call passes only the URL and true, unlike the three-argument form used by
                // the save and list calls.
                host = AppSettings.WebReporter.CurrentBaseProduct.SetCompanyDataContextIfRequired(host, true);
                var authTokenResult = await AuthHeaders.GetAuthHeaders(false);
                if (authTokenResult.HasError || authTokenResult.Result == null)
                {
                    operationResult.InternalException = authTokenResult.InternalException;
                    return operationResult;
                }

                Dictionary<string, string> headers = authTokenResult.Result;
                var client = new APIClient(host, AuthenticationType.APIToken, HttpMethod.Get, headers, null);
                var result = await client.GetAPIResultAsync(token, 2, false);

                // Request failures are stored in InternalException and Result stays null. The
                // method still returns normally.
                if (!result.IsSuccess || result.HasError)
                {
                    var exception = CustomException(result?.InternalException?.InnerException);
                    operationResult.InternalException = ExceptionHandler.Exception(exception, exception.Message, "", "", "", InternalExceptionType.ServerAccessProcess, ErrorCode.SalesFetchFailed, ExceptionType.ERROR, false);
                }
                else if (result.IsSuccess)
                {
                    // Lifts the ignores on the server id, the return quantity, the voucher number
                    // and the e-invoice and e-way fields so they are read from the reply.
                    PropertyRenameAndIgnoreSerializerContractResolver jsonResolver = new PropertyRenameAndIgnoreSerializerContractResolver();
                    jsonResolver.RemoveIgnoreProperty(typeof(CoreHelper.DataBase.Models.RestaurantSale), "id");
                    jsonResolver.RemoveIgnoreProperty(typeof(CoreHelper.DataBase.Models.SaleProduct), "returnQuantity");
                    jsonResolver.RemoveIgnoreProperty(typeof(CoreHelper.DataBase.Models.RestaurantSale), "voucherNo");
                    jsonResolver.RemoveIgnoreProperty(typeof(CoreHelper.DataBase.Models.RestaurantSale), "eInvoiceStatus");
                    jsonResolver.RemoveIgnoreProperty(typeof(CoreHelper.DataBase.Models.RestaurantSale), "irn");
                    jsonResolver.RemoveIgnoreProperty(typeof(CoreHelper.DataBase.Models.RestaurantSale), "qrCode");
                    jsonResolver.RemoveIgnoreProperty(typeof(CoreHelper.DataBase.Models.RestaurantSale), "eWayNo");
                    jsonResolver.RemoveIgnoreProperty(typeof(CoreHelper.DataBase.Models.RestaurantSale), "eWayStatus");
                    var settings = new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore };
                    settings.ContractResolver = jsonResolver;
                    var jsonResult = JsonConvert.DeserializeObject<RestaurantRootSales>(result.JSONString, settings);

                    RestaurantSale? targetSale = null;
                    // A single returned bill is used as is. With several, the one with the
                    // caller's ClientUID is chosen.
                    if (jsonResult.Sales != null && jsonResult.Sales.Count() == 1)
                    {
                        targetSale = jsonResult.Sales.FirstOrDefault();
                    }
                    else if (jsonResult.Sales != null)
                    {
                        if (!string.IsNullOrEmpty(sale.ClientUID))
                        {
                            targetSale = jsonResult.Sales.FirstOrDefault(i => i.ClientUID == sale.ClientUID);
                        }
                    }

                    // If nothing matched by ClientUID, the bill with the highest SaleId is used
                    // instead.
                    operationResult.Result = SaleConverter.ConvertRestaurantSaleToSale(targetSale ?? jsonResult.Sales?.OrderByDescending(i => i.SaleId).FirstOrDefault(), syncEngine);

                    if (operationResult.Result != null)
                    {
                        // The converted bill is serialized with the same settings, so the lifted
                        // fields and the skipping of nulls carry into SalesJSONString.
                        var json = JsonConvert.SerializeObject(operationResult.Result, settings);
                        operationResult.Result.SalesJSONString = json;
                    }
                }
                return operationResult;
            }
            catch (Exception exp)
            {
                InternalException internalException = ExceptionHandler.Exception(exp, string.Empty, "", "", "", InternalExceptionType.ServerAccessProcess, ErrorCode.SalesFetchFailed);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }

        /// <summary>
        /// Cancels a bill on the server with a PUT to "sales?tranType=cancel". On success the sale
        /// is marked Canceled and the local copy is updated.
        /// </summary>
        public virtual async Task<OperationResult<bool>> CancelSale(CoreHelper.DataBase.Models.Sale sale, string reason, Platform.SyncEngine.Helpers.SyncEngine syncEngine, CancellationToken token)
        {
            // The conversion runs outside the try block. Its SalesJSONString must hold the server
            // JSON from GetSaleFromID, because the request body is rebuilt from it.
            var restaurantSale = SaleConverter.ConvertSaleToRestaurantSale(sale);
            Log.Info(" Inside CancelSale", MethodBase.GetCurrentMethod());
            OperationResult<bool> operationResult = new OperationResult<bool>();
            try
            {

                string attributes = string.Format("tranType={0}", "cancel");
                string host = string.Format(CultureInfo.InvariantCulture, "{0}{1}?{2}", AppSettings.WebReporter.RestaurantWebReporterAPILink, "sales", attributes);
                host = AppSettings.WebReporter.CurrentBaseProduct.SetCompanyDataContextIfRequired(host, true);

                var authTokenResult = await AuthHeaders.GetAuthHeaders(false);
                if (authTokenResult.HasError || authTokenResult.Result == null)
                {
                    operationResult.InternalException = authTokenResult.InternalException;
                    return operationResult;
                }

                var serializerSettings = new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore };

                PropertyRenameAndIgnoreSerializerContractResolver jsonResolver = new PropertyRenameAndIgnoreSerializerContractResolver();
                // The id and remarks fields are lifted so that both survive the round trip through
                // SalesJSONString.
                jsonResolver.RemoveIgnoreProperty(typeof(CoreHelper.DataBase.Models.RestaurantSale), "id");
                jsonResolver.RemoveIgnoreProperty(typeof(CoreHelper.DataBase.Models.RestaurantSale), "remarks");
                serializerSettings.ContractResolver = jsonResolver;
                var jsonResult = JsonConvert.DeserializeObject<CoreHelper.DataBase.Models.RestaurantSale>(restaurantSale.SalesJSONString, serializerSettings);
                // Each cancel request gets a fresh ClientUID. TotalProducts is set from the item
                // count of the local copy.
                jsonResult.ClientUID = Guid.NewGuid().ToString();
                jsonResult.TotalProducts = restaurantSale.Items.Count();
                // Customers with an empty mobile number are sent "0" instead.
                jsonResult.Customers.ForEach(i=>
                { 
                 if (string.IsNullOrEmpty(i.Mobile)) 
                    {
                        i.Mobile = "0";
                    }
                });

                Dictionary<string, string> headers = authTokenResult.Result;
                var postJson = JsonConvert.SerializeObject(sale, serializerSettings);
                var collection = new List<CoreHelper.DataBase.Models.RestaurantSale> { jsonResult };
                var collectionWrapper = new CollectionWrapper<List<CoreHelper.DataBase.Models.RestaurantSale>>(collection);
                // Sends the rebuilt server bill, not the local sale, as a one-item wrapped list.
                // Null fields are left out.
                var output = JsonConvert.SerializeObject(collectionWrapper, Formatting.Indented, serializerSettings);
                var client = new APIClient(host, AuthenticationType.APIToken, HttpMethod.Put, headers, output);
                var result = await client.GetAPIResultAsync(token, 2, false);

                if (!result.IsSuccess || result.HasError)
                {
                    var exception = CustomException(result?.InternalException?.InnerException);
                    operationResult.InternalException = ExceptionHandler.Exception(exception, exception.Message, "", "", "", InternalExceptionType.ServerAccessProcess, ErrorCode.SaleCancelFailed, ExceptionType.ERROR, false);
                }
                else if (result.IsSuccess)
                {
                    operationResult.Result = true;
					// The caller's sale object becomes Canceled only after the server accepts the
					// request. On failure its status is unchanged.
					sale.Status = "Canceled";
                    // The local row is updated only if the bill exists locally. The object written
                    // is the original sale argument, which carries the Canceled status.
                    if (syncEngine.SQLiteConnection.Table<CoreHelper.DataBase.Models.Sale>().Any(i => i.ClientUID == restaurantSale.ClientUID))
                    {
                        lock (syncEngine.SQLiteConnection)
                        {
                            syncEngine.SQLiteConnection.RunInTransaction(() => { syncEngine.SQLiteConnection.UpdateWithChildren(sale); });
                            syncEngine.SQLiteConnection.Commit();
                        }
                    }
                }
                return operationResult;
            }
            catch (Exception exp)
            {
                InternalException internalException = ExceptionHandler.Exception(exp, string.Empty, "", "", "", InternalExceptionType.ServerAccessProcess, ErrorCode.SaleCancelFailed);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }

        /// <summary>
        /// Asks the accounts API whether a voucher is paid. Result is true only when the reply's
        /// status is "success" (in any letter case) and its data says IsPaid. Every other case
        /// returns false.
        /// </summary>
        public virtual async Task<OperationResult<bool>> GetPaidStatus(long voucherNo, CancellationToken token)
        {
            OperationResult<bool> result = new OperationResult<bool>
            {
                Result = false
            };

            try
            {
                string host = AppSettings.WebReporter.WebReporterLink + "/api/accounts/v1/getIsPaid?isResponseRequired=true";
                // Both flags are true here, unlike the sales calls, which pass false as the last
                // argument.
                host = AppSettings.WebReporter.CurrentBaseProduct.SetCompanyDataContextIfRequired(host, true, true);
                var authTokenResult = await AuthHeaders.GetAuthHeaders(false);
                if (authTokenResult.HasError || authTokenResult.Result == null)
                {
                    result.InternalException = authTokenResult.InternalException;
                    return result;
                }

                // The request body is built by GetIsPaidRequestData from the voucher number and
                // company id.
                string output = GetIsPaidRequestData(voucherNo);

                Dictionary<string, string> headers = authTokenResult.Result;
                var client = new APIClient(host, AuthenticationType.APIToken, HttpMethod.Post, headers, output);
                var apiResult = await client.GetAPIResultAsync(token, 2, false);

                if (!apiResult.IsSuccess || apiResult.HasError)
                {
                    var exception = CustomException(apiResult?.InternalException?.InnerException);
                    result.InternalException = ExceptionHandler.Exception(exception, exception.Message, "", "", "", InternalExceptionType.ServerAccessProcess, ErrorCode.SalesFetchFailed, ExceptionType.ERROR, false);
                }
                else if (apiResult.IsSuccess)
                {
                    IsPaidResultRoot? jsonResult = JsonConvert.DeserializeObject<IsPaidResultRoot>(apiResult.JSONString);
                    // A reply that deserializes to null, has no Result, or has no Data leaves
                    // Result false with no error set.
                    if (jsonResult != null && jsonResult.Result != null
                        && "success".Equals(jsonResult.Result.Status, StringComparison.OrdinalIgnoreCase)
                        && jsonResult.Result.Data != null)
                    {
                        result.Result = jsonResult.Result.Data.IsPaid;
                    }
                }
            }
            catch (Exception exp)
            {
                InternalException internalException = ExceptionHandler.Exception(exp);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
            }

            return result;
        }

        /// <summary>
        /// Builds the JSON body for the paid-status query. For voucher 42 it produces an object
        /// whose "getIsPaid" property holds voucherNo 42 and companyCode set to the configured
        /// CompanyId.
        /// </summary>
        private string GetIsPaidRequestData(long voucherNo)
        {
            // The outer JProperty is built from the inner one, which makes a copy of the
            // "getIsPaid" property, and the JObject holds that single property.
            JObject isPaidJson = new JObject(
                new JProperty(
                    new JProperty(
                        "getIsPaid",
                        new JObject(
                            new JProperty("voucherNo", voucherNo),
                            new JProperty("companyCode", AppSettings.WebReporter.CompanyId)
                        )
                    )
                )
            );
            // JToken.ToString writes indented JSON by default.
            return isPaidJson.ToString();
        }

        /// <summary>
        /// Deletes local bills dated before a cutoff, skipping InActive and Pending bills so
        /// unsynced work is never purged. Result is true when the run finishes, even if nothing was
        /// old enough.
        /// </summary>
        public virtual async Task<OperationResult<bool>> PurgeOldSales(Platform.SyncEngine.Helpers.SyncEngine syncEngine, int numberOfDays, CancellationToken cancellationToken)
        {
            OperationResult<bool> operationResult = new OperationResult<bool>();
            operationResult.Result = false;

            try
            {
                // The cutoff is today at midnight minus numberOfDays. For example, 30 days on the
                // 31st removes bills dated before the 1st, and 0 removes bills dated before today.
                DateTime date = DateTime.Now.Date.AddDays(-1 * numberOfDays).Date;

                List<string> clientUUidList = new List<string>();
                // The status filter runs in SQLite. Dates are parsed in memory with the invariant
                // culture, and a SaleDate that cannot be parsed throws before any row is deleted.
                clientUUidList.AddRange(syncEngine.SQLiteConnection.Table<RestaurantSale>().Where(i => i.Status != "InActive" && i.Status != "Pending").ToList()
                    .Where(i => DateTime.Parse(i.SaleDate, CultureInfo.InvariantCulture).Date < date).Select(j => j.ClientUID).ToList());

                if (clientUUidList.Count > 0)
                {
                    Log.Debug("Purging old records");
                    // All deletions share one lock and one transaction, so the purge is written as
                    // a single unit.
                    lock (syncEngine.SQLiteConnection)
                    {
                        syncEngine.SQLiteConnection.RunInTransaction(() =>
                        {
                            foreach (var item in clientUUidList)
                            {
                                DeleteSales(syncEngine, item);
                            }

                        });
                        syncEngine.SQLiteConnection.Commit();
                    }
                }
                operationResult.Result = true;
            }
            catch (Exception exp)
            {
                InternalException internalException = ExceptionHandler.Exception(exp, string.Empty, "", "", "", InternalExceptionType.ServerAccessProcess, ErrorCode.SalesFetchFailed);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
            }
            return operationResult;
        }

        /// <summary>
        /// Removes a bill and its rows in twelve child tables, all matched on ClientUID. It runs
        /// inside the caller's transaction and does not commit on its own.
        /// </summary>
        private void DeleteSales(Platform.SyncEngine.Helpers.SyncEngine syncEngine, string item)
        {
            syncEngine.SQLiteConnection.Table<CoreHelper.DataBase.Models.RestaurantSale>().Delete(i => i.ClientUID == item);
            syncEngine.SQLiteConnection.Table<CoreHelper.DataBase.Models.RestaurantSaleProduct>().Delete(i => i.ClientUID == item);
            syncEngine.SQLiteConnection.Table<CoreHelper.DataBase.Models.RestaurantSaleItemTax>().Delete(i => i.ClientUID == item);
            syncEngine.SQLiteConnection.Table<CoreHelper.DataBase.Models.RestaurantSaleTax>().Delete(i => i.ClientUID == item);
            syncEngine.SQLiteConnection.Table<CoreHelper.DataBase.Models.RestaurantSaleDeliveryDetail>().Delete(i => i.ClientUID == item);
            syncEngine.SQLiteConnection.Table<CoreHelper.DataBase.Models.RestaurantSalePayment>().Delete(i => i.ClientUID == item);
            syncEngine.SQLiteConnection.Table<CoreHelper.DataBase.Models.RestaurantSaleModifier>().Delete(i => i.ClientUID == item);
            syncEngine.SQLiteConnection.Table<CoreHelper.DataBase.Models.RestaurantSaleComboItem>().Delete(i => i.ClientUID == item);
            syncEngine.SQLiteConnection.Table<CoreHelper.DataBase.Models.RestaurantSaleDiscount>().Delete(i => i.ClientUID == item);
            syncEngine.SQLiteConnection.Table<CoreHelper.DataBase.Models.RestaurantSaleModifierTax>().Delete(i => i.ClientUID == item);
            syncEngine.SQLiteConnection.Table<CoreHelper.DataBase.Models.RestaurantSalePackingItem>().Delete(i => i.ClientUID == item);
            syncEngine.SQLiteConnection.Table<CoreHelper.DataBase.Models.RestaurantSaleCustomerLoyalty>().Delete(i => i.ClientUID == item);
            syncEngine.SQLiteConnection.Table<CoreHelper.DataBase.Models.RestaurantSaleCustomer>().Delete(i => i.ClientUID == item);
        }

        /// <summary>
        /// This overload, which takes Sale lists, returns Result true without contacting the server
        /// or the store. SyncUnsyncedSales binds to the RestaurantSale overload because of its list
        /// type.
        /// </summary>
        public virtual async Task<OperationResult<bool>> SaveBulkSalesAsync(List<CoreHelper.DataBase.Models.Sale> sales, Platform.SyncEngine.Helpers.SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<bool> operationResult = new OperationResult<bool>();
            operationResult.Result = true;
            return operationResult;
        }

        /// <summary>
        /// Sends a ConfirmInvoice with a PUT to "sales/&lt;id&gt;" on WebReporterAPILink, not the
        /// restaurant link. On success it marks the object Canceled and updates the matching local
        /// Sale row.
        /// </summary>
        public virtual async Task<OperationResult<bool>> ConfirmSale(ConfirmInvoice sale, string id, bool isOrder, Platform.SyncEngine.Helpers.SyncEngine syncEngine, CancellationToken token)
        {
            Log.Info(" Inside CancelSale ", MethodBase.GetCurrentMethod());
            OperationResult<bool> operationResult = new OperationResult<bool>();
            try
            {

                string attributes = string.Format("tranType={0}", "cancel");
                // For id "77" the URL ends in "sales/77". The id is part of the path, not a query.
                string host = string.Format(CultureInfo.InvariantCulture, "{0}{1}/{2}", AppSettings.WebReporter.WebReporterAPILink, "sales", id);
                host = AppSettings.WebReporter.CurrentBaseProduct.SetCompanyDataContextIfRequired(host, true);

                var authTokenResult = await AuthHeaders.GetAuthHeaders(false);
                if (authTokenResult.HasError || authTokenResult.Result == null)
                {
                    operationResult.InternalException = authTokenResult.InternalException;
                    return operationResult;
                }

                var serializerSettings = new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore };


                Dictionary<string, string> headers = authTokenResult.Result;
                var postJson = JsonConvert.SerializeObject(sale, serializerSettings);
                var collection = new List<ConfirmInvoice> { sale };
                var collectionWrapper = new CollectionWrapper<List<ConfirmInvoice>>(collection);
                // The body is the invoice in a one-item wrapped list, with null fields left out.
                var output = JsonConvert.SerializeObject(collectionWrapper, Formatting.Indented, serializerSettings);
                var client = new APIClient(host, AuthenticationType.APIToken, HttpMethod.Put, headers, output);
                var result = await client.GetAPIResultAsync(token, 2, false);

                if (!result.IsSuccess || result.HasError)
                {
                    var exception = CustomException(result?.InternalException?.InnerException);
                    // Failures are reported with the SaleCancelFailed code, and Result stays
                    // false.
                    operationResult.InternalException = ExceptionHandler.Exception(exception, exception.Message, "", "", "", InternalExceptionType.ServerAccessProcess, ErrorCode.SaleCancelFailed, ExceptionType.ERROR, false);
                }
                else if (result.IsSuccess)
                {
                    operationResult.Result = true;
                    // The status is set only after the server accepts the request.
                    sale.Status = "Canceled";
                    // The local update runs only when a Sale row with the invoice's ClientUID
                    // already exists, and it goes through the same lock and transaction as other
                    // writes.
                    if (syncEngine.SQLiteConnection.Table<CoreHelper.DataBase.Models.Sale>().Any(i => i.ClientUID == sale.ClientUID))
                    {
                        lock (syncEngine.SQLiteConnection)
                        {
                            syncEngine.SQLiteConnection.RunInTransaction(() => { syncEngine.SQLiteConnection.UpdateWithChildren(sale); });
                            syncEngine.SQLiteConnection.Commit();
                        }
                    }
                }
                return operationResult;
            }
            catch (Exception exp)
            {
                InternalException internalException = ExceptionHandler.Exception(exp, string.Empty, "", "", "", InternalExceptionType.ServerAccessProcess, ErrorCode.SaleCancelFailed);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }
    }
}
