/*
 * Fetches sales orders from the orders endpoint at AppSettings.WebReporter.WebReporterAPILink and
 * sends order cancellations to it. Each fetch builds a URL from the shared AppSettings.WebReporter
 * settings: third-party login mode, restaurant vertical, location, warehouse and register. It
 * sends a GET and deserializes the JSON into ResultType, using a contract resolver that re-enables
 * chosen ignored properties. GetSalesOrderAccess is the entry point: it routes number lookups to
 * GetAllSaleFromID or GetSaleFromID and filtered listings to GetSalesOrderInitailizeAccess, which
 * GetSingleSalesOrderFromServer also reuses. Exceptions inside each method are caught, logged and
 * returned as the InternalException of an OperationResult, and the single-order and listing
 * fetches also record the last error code in AppSettings.WebReporter.SaleOrderPostErrorCode.
 */
using Evvevo.POS.DataAccess;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Threading.Tasks;
using System.Threading;
using System.Net.Http;
using System.Reflection;
using System.Web;

using Newtonsoft.Json;

using Evvevo.POS.CoreHelper.DataBase.Models;

using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Domain.Models;

using Evvevo.POS.Platform.SyncEngine.Client;
using Evvevo.POS.Platform.SyncEngine.Helpers;

using OnlineOrderStatus = Evvevo.POS.Core.Domain.Models.SalesOrder.OnlineOrderStatus;

namespace Evvevo.POS.BusinessAccess
{
    /// <summary>
    /// Has no fields of its own. Every value it reads or writes lives in AppSettings.WebReporter,
    /// so results depend on that configuration at the moment of the call, and all methods are
    /// virtual so they can be overridden.
    /// </summary>
    public class SalesOrderCommonAccess
    {
         #region Public Methods

        /// <summary>
        /// Routes a query to one of four shapes: a number lookup, a customer listing, a location
        /// listing for an empty name, or an orderNo match under third-party login. When no shape
        /// applies, Result stays null and no exception is set; one such case is a non-numeric name
        /// outside third-party login with no customer search.
        /// </summary>
        public virtual async Task<OperationResult<IEnumerable<SalesOrderCommon>>> GetSalesOrderAccess(string name,
            long customerId, bool isCustomerSearch, Platform.SyncEngine.Helpers.SyncEngine syncEngine, bool isFulldata, CancellationToken token,
            int limit, bool isSOLoading, DateTime? fromDate = null, DateTime? toDate = null, long salesmanId = 0, bool isSalesmanSearch = false,
            bool isOnlineOrders = false, bool isSearch = false, bool loadMore = false, long pageNo = 0, bool isInvoicesearch = false, string viewfilter = null)
        {
            Log.Info(" Inside GetSalesOrderAccess ", MethodInfo.GetCurrentMethod(), "");
            // fromDate is cut to midnight, so any time on the start day gives orderDate>= that day
            // at 00:00:00, and a null or DateTime.MinValue date adds no filter. Each filter starts
            // with a comma so it can be appended to an existing q= list.
            string fromDateFilter = fromDate != null && fromDate != DateTime.MinValue ? $",orderDate>={((DateTime)fromDate).Date:yyyy-MM-dd HH:mm:ss}" : string.Empty;
            // toDate is widened to the last second of its day. Date gives 00:00:00, AddDays(1)
            // moves to the next midnight and AddSeconds(-1) steps back to 23:59:59, so orders
            // placed later on the end day are still included.
            string toDateFilter = toDate != null && toDate != DateTime.MinValue ? $",orderDate<={((DateTime)toDate).Date.AddDays(1).AddSeconds(-1):yyyy-MM-dd HH:mm:ss}" : string.Empty;
            // salesmanId is sent only when isSalesmanSearch is set, so its default of 0 never
            // reaches the query by itself.
            string salesmanFilter = isSalesmanSearch ? $",salesmanId=={salesmanId}" : string.Empty;
            
            // This single result object is filled by whichever branch runs and returned both on
            // the normal path and from the catch.
            OperationResult<IEnumerable<SalesOrderCommon>> operationResult = new OperationResult<IEnumerable<SalesOrderCommon>>();
            try
            {
                
                List<SalesOrderCommon> order = new List<SalesOrderCommon>();
                long code = 0;
                // TryParse checks that the name fits a long and yields the code used by the number
                // lookups. A name such as 12abc fails, so the number branch is skipped.
                bool convert = long.TryParse(name, out code);
                // The number branch needs a numeric name, no customer search and no load-more
                // request, and it is skipped during third-party sales-order loading. That case
                // falls through to the orderNo match under third-party login further down.
                if (name.IsNumeric() && !isCustomerSearch && convert && !(AppSettings.WebReporter.AppType.ThirdPartyLoginAccess && isSOLoading) && !loadMore)
                {
                    // With isSearch every order matching the number is returned. Otherwise
                    // GetSaleFromID yields at most one order, which is wrapped into a one-item
                    // list.
                    if (isSearch)
                    {
                        // invoked only in searchlistpage by add/edit sales page
                        OperationResult<IEnumerable<SalesOrderCommon>> saleOrderResults = await GetAllSaleFromID(code, syncEngine, token, isSOLoading, isOnlineOrders, isSearch, viewfilter);
                        // Only a non-null, error-free result is copied. A failed lookup forwards
                        // just its InternalException and leaves Result null.
                        if (saleOrderResults != null && !saleOrderResults.HasError && saleOrderResults.Result != null)
                        {
                            order.AddRange(saleOrderResults.Result.ToList());
                            operationResult.Result = order;
                        }
                        else if (saleOrderResults.HasError)
                        {
                            // The error is passed through unchanged, so the caller sees the
                            // lookup's own exception and error details.
                            operationResult.InternalException = saleOrderResults.InternalException;
                        }
                    }
                    else
                    {
                        OperationResult<SalesOrderCommon> saleOrderResult = await GetSaleFromID(code, syncEngine, token, isSOLoading, isOnlineOrders);
                        if (saleOrderResult != null && !saleOrderResult.HasError && saleOrderResult.Result != null)
                        {
                            order.Add(saleOrderResult.Result);
                            operationResult.Result = order;
                        }
                        else if (saleOrderResult.HasError)
                        {
                            operationResult.InternalException = saleOrderResult.InternalException;
                        }
                    }
                }
                else if (isCustomerSearch && customerId > 0)
                {
                    // Outside third-party login the fragment starts with & because
                    // GetSalesOrderInitailizeAccess places it after its own ?order=... query. It
                    // limits the listing to the configured location and this customer.
                    string param = $"&q=locationId=={AppSettings.WebReporter.LocationId},customerId=={customerId}";

                    // While sales orders are loading, the register filter is left out, so orders
                    // from every register at the location come back.
                    if (!isSOLoading)
                    {
                        param += $",registerName=={AppSettings.WebReporter.RegisterName}";
                    }
                    // Third-party login replaces the whole fragment with a ?q= form, dropping
                    // location and register, because that host is built without a query of its
                    // own.
                    if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
                    {
                        param = $"?q=customerId=={customerId}";
                    }
                    // On load-more the direct-finalize location is appended in both login modes.
                    // warehouseId is added only when it is positive, and nothing is added when
                    // LocationDetails is null.
                    if (loadMore)
                    {
                        string locationdetail = string.Empty;
                        //for Direct Finalize
                        if (AppSettings.WebReporter.ConfigurationFactory.LocationDetails != null)
                        {
                            locationdetail = $",locationId=={AppSettings.WebReporter.ConfigurationFactory.LocationDetails.Id}";
                            if (AppSettings.WebReporter.ConfigurationFactory.LocationDetails.WarehouseId > 0)
                            {
                                locationdetail += $",warehouseId=={AppSettings.WebReporter.ConfigurationFactory.LocationDetails.WarehouseId}";
                            }
                        }                     
                        param += locationdetail;
                    }
                    // filter for orders
                    if (!string.IsNullOrEmpty(viewfilter))
                    {
                        // pos_online_store filters by sales channel and any other viewfilter value
                        // is sent as a status. param is non-empty in this branch, so the value
                        // joins with a comma.
                        if (viewfilter == "pos_online_store") param += string.IsNullOrEmpty(param) ? $"?q=salesChannel=={viewfilter}" : $",salesChannel=={viewfilter}";
                        else param += string.IsNullOrEmpty(param) ? $"?q=status=={viewfilter}" : $",status=={viewfilter}";
                    }
                    // Example outside third-party login, with location 2, register A, customer 5
                    // and a from date:
                    // &q=locationId==2,customerId==5,registerName==A,orderDate>=... In third-party
                    // login the date and salesman filters are dropped.
                    string locationIdQueryParam = AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? param : $"{param}{fromDateFilter}{toDateFilter}{salesmanFilter}";
                    OperationResult<IEnumerable<SalesOrderCommon>> saleOrderCollectionResult = await GetSalesOrderInitailizeAccess(syncEngine,
                        isFulldata, locationIdQueryParam, token, limit, isSOLoading, pageNo);
                    if (saleOrderCollectionResult != null && !saleOrderCollectionResult.HasError && saleOrderCollectionResult.Result != null)
                    {
                        order = saleOrderCollectionResult.Result?.ToList() ?? new List<SalesOrderCommon>();
                        // Customer results keep the order chosen by GetSalesOrderInitailizeAccess:
                        // newest date first outside third-party login, server order inside it.
                        operationResult.Result = order;
                    }
                    else if (saleOrderCollectionResult.HasError)
                    {
                        operationResult.InternalException = saleOrderCollectionResult.InternalException;
                    }
                }
                else if (string.IsNullOrEmpty(name))
                {
                    // With no name, the location's orders are listed. As in the customer branch,
                    // the & fragment follows ?order=... and registerName is added unless sales
                    // orders are loading.
                    string param = "&q=locationId==" + AppSettings.WebReporter.LocationId;

                    if (!isSOLoading)
                    {
                        param += $",registerName=={AppSettings.WebReporter.RegisterName}";
                    }
                    if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
                    {
                        // Third-party login discards the location and register fragment and
                        // rebuilds it from LocationDetails. It starts with ?q= because it is now
                        // the first filter, and if LocationDetails is null param stays empty.
                        param = string.Empty;
                        //for Direct Finalize
                        string locationdetail = string.Empty;
					
                        if (AppSettings.WebReporter.ConfigurationFactory.LocationDetails != null)
                        {
                            // The warehouse filter is chained with a comma only after the location
                            // has opened the ?q= list, so a positive warehouse without
                            // LocationDetails cannot be sent.
                            locationdetail = $"?q=locationId=={AppSettings.WebReporter.ConfigurationFactory.LocationDetails.Id}";
                            if (AppSettings.WebReporter.ConfigurationFactory.LocationDetails.WarehouseId > 0)
                            {
                                locationdetail += $",warehouseId=={AppSettings.WebReporter.ConfigurationFactory.LocationDetails.WarehouseId}";
                            }
                        }                        
                        param = locationdetail;                    
                    }
                    // filter for orders
                    if (!string.IsNullOrEmpty(viewfilter))
                    {
                        // Here param can be empty in third-party login, which is when the ?q= form
                        // applies. For example, no LocationDetails and viewfilter pending give
                        // ?q=status==pending.
                        if (viewfilter == "pos_online_store") param += string.IsNullOrEmpty(param) ? $"?q=salesChannel=={viewfilter}" : $",salesChannel=={viewfilter}";
                        else param += string.IsNullOrEmpty(param) ? $"?q=status=={viewfilter}" : $",status=={viewfilter}";
                    }

                    string locationIdQueryParam = AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? param
                        : $"{param}{fromDateFilter}{toDateFilter}{salesmanFilter}";
                    OperationResult<IEnumerable<SalesOrderCommon>> saleOrderCollectionResult = await GetSalesOrderInitailizeAccess(syncEngine,
                        isFulldata, locationIdQueryParam, token, limit, isSOLoading, pageNo);
                    if (saleOrderCollectionResult != null && !saleOrderCollectionResult.HasError && saleOrderCollectionResult.Result != null)
                    {
                        order = saleOrderCollectionResult.Result?.ToList() ?? new List<SalesOrderCommon>();
                        // Unlike the other branches, the list is re-sorted by OrderNo descending.
                        // This replaces the date-then-number order outside third-party login and
                        // also orders the third-party results that GetSalesOrderInitailizeAccess
                        // leaves in server order.
                        operationResult.Result = order.OrderByDescending(i => i.OrderNo);
                    }
                    else if (saleOrderCollectionResult.HasError)
                    {
                        operationResult.InternalException = saleOrderCollectionResult.InternalException;
                    }
                }
                else if (!string.IsNullOrEmpty(name) && AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
                {
                    string param = "?q=orderNo==" + name;
                    if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
                    {
                        //for Direct Finalize
                        string locationdetail = string.Empty;
                        if (AppSettings.WebReporter.ConfigurationFactory.LocationDetails != null)
                        {
                            // param already holds the orderNo filter, so location and warehouse
                            // are joined with commas. For example:
                            // ?q=orderNo==A12,locationId==4,warehouseId==9.
                            locationdetail = string.IsNullOrEmpty(param) ? $"?q=locationId=={AppSettings.WebReporter.ConfigurationFactory.LocationDetails.Id}" : $",locationId=={AppSettings.WebReporter.ConfigurationFactory.LocationDetails.Id}";
                            if (AppSettings.WebReporter.ConfigurationFactory.LocationDetails.WarehouseId > 0)
                            {
                                locationdetail += $",warehouseId=={AppSettings.WebReporter.ConfigurationFactory.LocationDetails.WarehouseId}";
                            }
                        }                    
                        param += locationdetail;
                    }
                    //for filter
                    if (!string.IsNullOrEmpty(viewfilter))
                    {
                        if (viewfilter == "pos_online_store") param += string.IsNullOrEmpty(param) ? $"?q==salesChannel={viewfilter}" : $",salesChannel=={viewfilter}";
                        else param += string.IsNullOrEmpty(param) ? $"?q=status=={viewfilter}" : $",status=={viewfilter}";

                    }
                    // The date and salesman filters built at the top are not applied on this
                    // branch.
                    string locationIdQueryParam = param;
                    OperationResult<IEnumerable<SalesOrderCommon>> saleOrderCollectionResult = await GetSalesOrderInitailizeAccess(syncEngine,
                        isFulldata, locationIdQueryParam, token, limit, isSOLoading, pageNo);
                    if (saleOrderCollectionResult != null && !saleOrderCollectionResult.HasError && saleOrderCollectionResult.Result != null)
                    {
                        order = saleOrderCollectionResult.Result?.ToList() ?? new List<SalesOrderCommon>();
                        operationResult.Result = order;
                    }
                    else if (saleOrderCollectionResult.HasError)
                    {
                        operationResult.InternalException = saleOrderCollectionResult.InternalException;
                    }
                }

                // A route that matched nothing, or a fetch that returned neither a result nor an
                // error, reaches here with Result null and no InternalException.
                return operationResult;
            }
            catch (Exception ex)
            {
                // Any exception thrown while building or awaiting the queries is converted, logged
                // and returned rather than rethrown.
                InternalException internalException = ExceptionHandler.Exception(ex);
                Log.Error(internalException, MethodInfo.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }

        /// <summary>
        /// Fetches recent online orders whose status group matches name and sorts them newest
        /// first. name picks one of three fixed server-side filters, and the limit argument is not
        /// used because the page size is fixed at 50 in the URL.
        /// </summary>
        public virtual async Task<OperationResult<IEnumerable<SalesOrderCommon>>> GetSalesOrderStatusSearchResultAsync(string name, Platform.SyncEngine.Helpers.SyncEngine syncEngine,
          string locationIdQueryParam, CancellationToken token, bool isSOLoading, int limit = 100)
        {
            OperationResult<IEnumerable<SalesOrderCommon>> operationResult = new OperationResult<IEnumerable<SalesOrderCommon>>();
            try
            {
                // The two-day window is measured from local now. The lower bound is formatted
                // without an offset and then given the encoded +05:30 suffix.
                DateTime endDate = DateTime.Now;
                DateTime startDate = endDate.AddDays(-2);
                var orderDate = Convert.ToDateTime(startDate).ToString("yyyy-MM-ddTHH\\:mm\\:ss", CultureInfo.InvariantCulture);
                // UrlEncode turns + into %2b and : into %3a, and ToUpper makes them %2B and %3A.
                // This keeps the offset intact in the query string instead of + being read as a
                // space.
                var encodedUrl = HttpUtility.UrlEncode("+05:30").ToUpper();
                List<SalesOrderCommon> order = new List<SalesOrderCommon>();
                string host = null;
                // Matching mixes a substring test with exact upper- and lower-case comparisons;
                // for example, Conf selects the Confirmed query. An empty name is contained in
                // every string and selects this first branch, while a null name makes Contains
                // throw, which the catch returns as an error.
                if (OnlineOrderStatus.New.ToString().Contains(name) || OnlineOrderStatus.Pending.ToString().ToUpper().Equals(name) || OnlineOrderStatus.Pending.ToString().ToLower().Equals(name))
                {
                    // The pending search excludes completed, cancelled and delivery-stage statuses
                    // and one channel, and keeps only orders after the two-day bound. Results are
                    // newest id first, 50 per page.
                    host = String.Format(CultureInfo.InvariantCulture, "{0}{1}?{2}", AppSettings.WebReporter.WebReporterAPILink, "orders", "page=1&limit=50&order=id desc&userId=" + AppSettings.WebReporter.UserId + "&q=channel<>ServQuick,status<>Completed,status<>Cancelled,status<>Out for Delivery,status<>Delivery scheduled,orderDate>>"+ orderDate + encodedUrl);

                }
                else if (OnlineOrderStatus.Confirmed.ToString().Contains(name) || OnlineOrderStatus.Confirmed.ToString().ToUpper().Equals(name) || OnlineOrderStatus.Confirmed.ToString().ToLower().Equals(name))
                {
                    // The confirmed search excludes cancelled, fully sold, ordered and accepted
                    // statuses over the same two-day window.
                    host = String.Format(CultureInfo.InvariantCulture, "{0}{1}?{2}", AppSettings.WebReporter.WebReporterAPILink, "orders", "page=1&limit=50&order=id desc&userId=" + AppSettings.WebReporter.UserId + "&q=channel<>ServQuick,status<>Cancelled,status<>FullSales,status<>Ordered,status<>Accepted,orderDate>>" + orderDate + encodedUrl);

                }
                else if (OnlineOrderStatus.Cancelled.ToString().Contains(name) || OnlineOrderStatus.Cancelled.ToString().ToUpper().Equals(name) || OnlineOrderStatus.Cancelled.ToString().ToLower().Equals(name))
                {
                    // The cancelled search keeps only status Cancelled within the window.
                    host = String.Format(CultureInfo.InvariantCulture, "{0}{1}?{2}", AppSettings.WebReporter.WebReporterAPILink, "orders", "page=1&limit=50&order=id desc&userId=" + AppSettings.WebReporter.UserId + "&q=channel<>ServQuick,status==Cancelled,orderDate>>" + orderDate + encodedUrl);

                }
                // This request authenticates with the stored key in X-Auth-Token instead of
                // AuthHeaders.GetAuthHeaders, and its URL is not passed through
                // SetCompanyDataContextIfRequired.
                Dictionary<string, string> headers = new Dictionary<string, string>()
				{
					 { "X-Auth-Token", AppSettings.WebReporter.AthuenticationKey }
				};
                // The call carries no body, since the filter lives entirely in the query string of
                // host.
                APIClient client = new APIClient(host, AuthenticationType.None, HttpMethod.Get, headers, null);
                APIResult result = await client.GetAPIResultAsync(CancellationToken.None);
                // An error is reported only when the call failed. A response that is neither an
                // error nor a success leaves Result null.
                if (result.HasError && !result.IsSuccess)
                {
                    operationResult.InternalException = result.InternalException;
                }
                else if (result.IsSuccess)
                {
                    //TO REMOVE THE IGNORETAG FOR THE GIVEN PROPERTY TYPE INFO ON THE RESULT TYPE OBJECT
                    PropertyRenameAndIgnoreSerializerContractResolver jsonResolver = new PropertyRenameAndIgnoreSerializerContractResolver();
                    // Only orderNo, status and id are re-enabled here, a shorter list than the
                    // single-order fetches use.
                    jsonResolver.RemoveIgnoreProperty(typeof(SalesOrderCommon), "orderNo");
                    jsonResolver.RemoveIgnoreProperty(typeof(SalesOrderCommon), "status");
                    jsonResolver.RemoveIgnoreProperty(typeof(SalesOrderCommon), "id");
                    // Null JSON values are skipped during deserialization, so they do not
                    // overwrite property defaults.
                    JsonSerializerSettings settings = new JsonSerializerSettings
                    {
                        NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore,
                        ContractResolver = jsonResolver
                    };
                    // The response body is read as a ResultType wrapper whose SalesOrderCommon
                    // property carries the order list.
                    ResultType results = Newtonsoft.Json.JsonConvert.DeserializeObject<ResultType>(result.JSONString, settings);
                    if (results != null)
                    {
                        var values = results.SalesOrderCommon;
                        // OrderDate is compared as stored, without the DateHelper.ToDate parse
                        // used in GetSalesOrderInitailizeAccess. Orders with equal dates fall back
                        // to OrderNo descending.
                        operationResult.Result = values?.OrderByDescending(i => i.OrderDate).ThenByDescending(j => j.OrderNo);

                    }
                    return operationResult;
                }
                return operationResult;
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex);
                Log.Error(internalException, MethodInfo.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }

        }
        /// <summary>
        /// Builds the orders listing URL from a caller-supplied fragment whose leading character
        /// must suit the login mode, fetches it and returns the deserialized list. Outside
        /// third-party login the list is also filtered and sorted.
        /// </summary>
        public virtual async Task<OperationResult<IEnumerable<SalesOrderCommon>>> GetSalesOrderInitailizeAccess(Platform.SyncEngine.Helpers.SyncEngine syncEngine, bool isFullData,
            string locationIdQueryParam, CancellationToken token, int limit, bool isSOLoading, long pageNo = 0)
        {
            Log.Info(" Inside GetSaleReturnAccess ", MethodInfo.GetCurrentMethod(), "");
            OperationResult<IEnumerable<SalesOrderCommon>> operationResult = new OperationResult<IEnumerable<SalesOrderCommon>>();
            try
            {
                // Example outside third-party login, with isFullData false, fragment
                // &q=locationId==4 and limit 20:
                // orders?order=orderNo%20desc&fields=id,orderDate,...&q=locationId==4&limit=20.
                string queryFields = string.Empty;
                string host = string.Empty;
                string loadSOfilter = string.Empty;
                string param = string.Empty;

                // The restaurant vertical asks for extra fields such as id, channel, delivery date
                // and order reference. The field list is sent only when isFullData is false.
                if (AppSettings.WebReporter.CurrentVertical.IsRestaurantVertical)
                {
                    queryFields = "id,channel,orderDate,deliveryDate,registerName,totalAmount,orderNo,orderRefNo,status,onlineStatus,locationId,customers";
                }
                else
                {
                    queryFields = "orderDate,registerName,totalAmount,orderNo,status,onlineStatus,locationId,customers";
                }
                // Outside third-party login the filters open with "&", so the complete query with
                // ordering, a field list unless isFullData is set, and the limit comes first.
                // Third-party login filters open with "?q=" and are passed as is, and limit is not used.
                if (!AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
                    host = String.Format(CultureInfo.InvariantCulture, "{0}{1}?{2}{3}{4}", AppSettings.WebReporter.WebReporterAPILink, "orders",
                        (isFullData) ? "order=orderNo%20desc" : "order=orderNo%20desc&fields=id," + queryFields, locationIdQueryParam, "&limit=" + limit);
                else
                {
                    //if Sales is loading in searchpage then this condition is added
                    if (isSOLoading) loadSOfilter = !string.IsNullOrEmpty(locationIdQueryParam) ? ",status==to_be_invoiced" : "?q=status==to_be_invoiced";
                    // A page number is sent only when it is positive: joined with & when a filter
                    // precedes it and with ? when it is the first parameter. For example, fragment
                    // ?q=locationId==4 with isSOLoading and pageNo 2 gives
                    // orders?q=locationId==4,status==to_be_invoiced&page=2, while an empty
                    // fragment with pageNo 3 and no loading gives orders?page=3.
                    if (pageNo > 0) param = !string.IsNullOrEmpty(locationIdQueryParam + loadSOfilter) ? $"&page={pageNo}" : $"?page={pageNo}";
                    host = String.Format(CultureInfo.InvariantCulture, "{0}{1}{2}{3}{4}", AppSettings.WebReporter.WebReporterAPILink, "orders",
                        locationIdQueryParam, loadSOfilter, param);
                }
                // Every request URL in this class except the status search passes through
                // SetCompanyDataContextIfRequired just before the request is made.
                host = AppSettings.WebReporter.CurrentBaseProduct.SetCompanyDataContextIfRequired(host);
                List<SalesOrderCommon> order = new List<SalesOrderCommon>();
                OperationResult<Dictionary<string, string>> authTokenResult = await AuthHeaders.GetAuthHeaders();
                APIClient client = new APIClient(host, AuthenticationType.None, HttpMethod.Get, authTokenResult.Result, null);
                // The GET is awaited with CancellationToken.None, so the token argument does not
                // reach this request.
                APIResult result = await client.GetAPIResultAsync(CancellationToken.None);
                if (result.HasError && !result.IsSuccess)
                {
                    // The shared SaleOrderPostErrorCode takes the server's error code on failure
                    // and is cleared to null on success, so it reflects the most recent listing or
                    // single-order fetch.
                    AppSettings.WebReporter.SaleOrderPostErrorCode = result.ErrorCode;
                    operationResult.InternalException = result.InternalException;
                }
                else if (result.IsSuccess)
                {
                    AppSettings.WebReporter.SaleOrderPostErrorCode = null;
                    //TO REMOVE THE IGNORETAG FOR THE GIVEN PROPERTY TYPE INFO ON THE RESULT TYPE OBJECT
                    PropertyRenameAndIgnoreSerializerContractResolver jsonResolver = new PropertyRenameAndIgnoreSerializerContractResolver();
                    // The listing re-enables the order id and number, both status fields and each
                    // product's billedQuantity.
                    jsonResolver.RemoveIgnoreProperty(typeof(SalesOrderCommon), "orderNo");
                    jsonResolver.RemoveIgnoreProperty(typeof(SalesOrderCommon), "id");
                    jsonResolver.RemoveIgnoreProperty(typeof(SalesOrderCommon), "onlineStatus");
                    jsonResolver.RemoveIgnoreProperty(typeof(SalesOrderCommon), "status");
                    jsonResolver.RemoveIgnoreProperty(typeof(SalesOrderCommonProduct), "billedQuantity");
                    JsonSerializerSettings settings = new JsonSerializerSettings
                    {
                        NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore,
                        ContractResolver = jsonResolver
                    };
                    // A null deserialization result leaves Result null with no error.
                    ResultType results = Newtonsoft.Json.JsonConvert.DeserializeObject<ResultType>(result.JSONString, settings);
                    if (results != null)
                    {
                        //soloading filter
                        var orders = isSOLoading ? AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? results.SalesOrderCommon
                        : results.SalesOrderCommon?.Where(i => i.Status == "Pending" || i.Status == "Partial supply" || i.Status == "0") : results.SalesOrderCommon;
                        // Outside third-party login the list is sorted by OrderDate parsed through
                        // DateHelper.ToDate, newest first, then by OrderNo descending for equal
                        // dates. Third-party results keep the server's order.
                        operationResult.Result = AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? orders : orders?.OrderByDescending(i => DateHelper.ToDate(i.OrderDate)).ThenByDescending(j => j.OrderNo);
                    }
                    return operationResult;
                }
                // A response that is neither an error nor a success returns Result null without an
                // exception.
                return operationResult;
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex);
                Log.Error(internalException, MethodInfo.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }

        /// <summary>
        /// Looks up orders by a numeric key and returns every match without status filtering.
        /// Depending on vertical and flags, the key is sent as an id filter, an orderNo filter or a
        /// path segment.
        /// </summary>
        public virtual async Task<OperationResult<IEnumerable<SalesOrderCommon>>> GetAllSaleFromID(long id, Platform.SyncEngine.Helpers.SyncEngine syncEngine,
            CancellationToken token, bool isSOLoading, bool isOnlineOrders = false, bool isSearch = false, string filter = null)
        {
            OperationResult<IEnumerable<SalesOrderCommon>> operationResult = new OperationResult<IEnumerable<SalesOrderCommon>>();
            try
            {
                string host = string.Empty;
                // Restaurant vertical: online orders are keyed by id and other orders by orderNo,
                // limited to the register unless sales orders are loading. This check is made
                // before third-party login and takes precedence over it.
                if (AppSettings.WebReporter.CurrentVertical.IsRestaurantVertical)
                {
                    string param = isOnlineOrders ? $"q=id=={id}" : $"q=orderNo=={id}";
                    if (!isSOLoading)
                    {
                        param += $",registerName=={AppSettings.WebReporter.RegisterName}";
                    }
                    // Example: restaurant, not loading, orderNo 55 and register A give
                    // orders?q=orderNo==55,registerName==A.
                    host = String.Format(CultureInfo.InvariantCulture, "{0}{1}?{2}", AppSettings.WebReporter.WebReporterAPILink, "orders", param);
                }
                else
                {
                    if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
                    {
                        //for Direct Finalize
                        string locationdetail = string.Empty;
                        if (AppSettings.WebReporter.ConfigurationFactory.LocationDetails != null)
                        {
                            // Location and warehouse are joined with commas and appended after the
                            // orderNo filter in the search URL.
                            locationdetail = $",locationId=={AppSettings.WebReporter.ConfigurationFactory.LocationDetails.Id}";
                            if (AppSettings.WebReporter.ConfigurationFactory.LocationDetails.WarehouseId > 0)
                            {
                                locationdetail += $",warehouseId=={AppSettings.WebReporter.ConfigurationFactory.LocationDetails.WarehouseId}";
                            }
                        }
                        if (isSearch)
                        {
                            // The search matches by orderNo and narrows by sales channel for
                            // pos_online_store or by status for any other filter. For example,
                            // number 55, filter pending and location 4 give
                            // orders?q=orderNo==55,status==pending,locationId==4.
                            string param =  $"q=orderNo=={id}";
                            if (!string.IsNullOrEmpty(filter))
                            {
                               if(filter == "pos_online_store")
                                {
                                    param += $",salesChannel=={filter}";

                                }
                                else
                                {
                                    param += $",status=={filter}";

                                }
                            }
                            host = String.Format(CultureInfo.InvariantCulture, "{0}{1}?{2}{3}", AppSettings.WebReporter.WebReporterAPILink, "orders", param, locationdetail);
                        }
                        else
                        {
                            // Without search the order is fetched by path, for example orders/55.
                            // ?q=warehouseId==9 is added only when a positive warehouse is
                            // configured, and no location filter is added.
                            string locationdetails = string.Empty;
                            //for Direct Finalize
                            if (AppSettings.WebReporter.ConfigurationFactory.LocationDetails != null)
                            {
                                if (AppSettings.WebReporter.ConfigurationFactory.LocationDetails.WarehouseId > 0)
                                {
                                    locationdetails += $"?q=warehouseId=={AppSettings.WebReporter.ConfigurationFactory.LocationDetails.WarehouseId}";
                                }
                            }                            
                            host = String.Format(CultureInfo.InvariantCulture, "{0}{1}/{2}{3}", AppSettings.WebReporter.WebReporterAPILink, "orders", id, locationdetails);
                        }
                        
                    }
                    else
                        host = isOnlineOrders ? String.Format(CultureInfo.InvariantCulture, "{0}{1}?{2}", AppSettings.WebReporter.WebReporterAPILink, "orders", "q=id==" + id)
                        : String.Format(CultureInfo.InvariantCulture, "{0}{1}?{2}", AppSettings.WebReporter.WebReporterAPILink, "orders", "q=orderNo==" + id);
                }
                host = AppSettings.WebReporter.CurrentBaseProduct.SetCompanyDataContextIfRequired(host);

                OperationResult<Dictionary<string, string>> authTokenResult = await AuthHeaders.GetAuthHeaders();
                // A failed or empty header lookup ends the call before any request, returning
                // whatever InternalException the lookup carried.
                if (authTokenResult.HasError || authTokenResult.Result == null)
                {
                    operationResult.InternalException = authTokenResult.InternalException;
                    return operationResult;
                }
                // The returned dictionary is sent unchanged as the request headers.
                Dictionary<string, string> headers = authTokenResult.Result;
                APIClient client = new APIClient(host, AuthenticationType.None, HttpMethod.Get, headers, null);
                APIResult result = await client.GetAPIResultAsync(CancellationToken.None);
                if (result.HasError && !result.IsSuccess)
                {
                    operationResult.InternalException = result.InternalException;
                }
                else if (result.IsSuccess)
                {
                    //TO REMOVE THE IGNORETAG FOR THE GIVEN PROPERTY TYPE INFO ON THE RESULT TYPE OBJECT
                    PropertyRenameAndIgnoreSerializerContractResolver jsonResolver = new PropertyRenameAndIgnoreSerializerContractResolver();
                    // The single-order fetches re-enable a longer list than the listing: product
                    // tax, packing, batch and abatement fields, sync stamp, transaction prefix,
                    // payment id and tender amount, and the expected delivery date.
                    jsonResolver.RemoveIgnoreProperty(typeof(SalesOrderCommon), "orderNo");
                    jsonResolver.RemoveIgnoreProperty(typeof(SalesOrderCommon), "onlineStatus");
                    jsonResolver.RemoveIgnoreProperty(typeof(SalesOrderCommon), "status");
                    jsonResolver.RemoveIgnoreProperty(typeof(SalesOrderCommonProduct), "billedQuantity");
                    jsonResolver.RemoveIgnoreProperty(typeof(SalesOrderCommonProduct), "inclusiveTax");
                    jsonResolver.RemoveIgnoreProperty(typeof(SalesOrderCommonProduct), "totalInclusiveTax");
                    jsonResolver.RemoveIgnoreProperty(typeof(SalesOrderCommonProduct), "syncTS");
                    jsonResolver.RemoveIgnoreProperty(typeof(SalesOrderCommonProduct), "packingAmount");
                    jsonResolver.RemoveIgnoreProperty(typeof(SalesOrderCommonProduct), "batchDetails");
                    jsonResolver.RemoveIgnoreProperty(typeof(SalesOrderCommonProduct), "abatementPercentage");
                    jsonResolver.RemoveIgnoreProperty(typeof(SalesOrderCommonProduct), "abatementAmount");
                    jsonResolver.RemoveIgnoreProperty(typeof(SalesOrderCommon), "transactionPrefix");
                    jsonResolver.RemoveIgnoreProperty(typeof(SalesOrderCommon), "id");
                    jsonResolver.RemoveIgnoreProperty(typeof(SalesOrderCommonPayment), "autoId");
                    jsonResolver.RemoveIgnoreProperty(typeof(SalesOrderCommonPayment), "tenderAmount");
                    jsonResolver.RemoveIgnoreProperty(typeof(SalesOrderCommon), "expectedDeliveryDate");
                    JsonSerializerSettings settings = new JsonSerializerSettings
                    {
                        NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore,
                        ContractResolver = jsonResolver
                    };
                    ResultType results = Newtonsoft.Json.JsonConvert.DeserializeObject<ResultType>(result.JSONString, settings);
                    // Result is left null when the body has no order list. Otherwise the full list
                    // is returned in server order.
                    if (results != null && results.SalesOrderCommon != null)
                    {
                        operationResult.Result = results.SalesOrderCommon;
                        if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
                        {
                            operationResult.Result = results.SalesOrderCommon;
                        }
                    }
                    return operationResult;
                }
                return operationResult;
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex);
                Log.Error(internalException, MethodInfo.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }

        /// <summary>
        /// Looks up one order using the URL rules of GetAllSaleFromID, minus its search form, and
        /// picks a single order from the response.
        /// </summary>
        public virtual async Task<OperationResult<SalesOrderCommon>> GetSaleFromID(long id, Platform.SyncEngine.Helpers.SyncEngine syncEngine,
            CancellationToken token, bool isSOLoading, bool isOnlineOrders = false)
        {
            OperationResult<SalesOrderCommon> operationResult = new OperationResult<SalesOrderCommon>();
            try
            {
                string host = string.Empty;
                if (AppSettings.WebReporter.CurrentVertical.IsRestaurantVertical)
                {
                    // Restaurant vertical uses the same id-or-orderNo query as the multi-order
                    // lookup and takes precedence over third-party login.
                    string param = isOnlineOrders ? $"q=id=={id}" : $"q=orderNo=={id}";
                    if (!isSOLoading)
                    {
                        param += $",registerName=={AppSettings.WebReporter.RegisterName}";
                    }
                    host = String.Format(CultureInfo.InvariantCulture, "{0}{1}?{2}", AppSettings.WebReporter.WebReporterAPILink, "orders", param);
                }
                else
                {
                    // Under third-party login outside the restaurant vertical, the order is
                    // fetched by path, orders/{id}, with only a positive warehouse filter added.
                    if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
                    {
                        //for Direct Finalize
                        string locationdetails = string.Empty;
                        if (AppSettings.WebReporter.ConfigurationFactory.LocationDetails != null)
                        {
                            if (AppSettings.WebReporter.ConfigurationFactory.LocationDetails.WarehouseId > 0)
                            {
                                locationdetails += $"?q=warehouseId=={AppSettings.WebReporter.ConfigurationFactory.LocationDetails.WarehouseId}";
                            }
                        }
                        host = String.Format(CultureInfo.InvariantCulture, "{0}{1}/{2}{3}", AppSettings.WebReporter.WebReporterAPILink, "orders", id, locationdetails);
                    }
                    else
                        host = isOnlineOrders ? String.Format(CultureInfo.InvariantCulture, "{0}{1}?{2}", AppSettings.WebReporter.WebReporterAPILink, "orders", "q=id==" + id)
                        : String.Format(CultureInfo.InvariantCulture, "{0}{1}?{2}", AppSettings.WebReporter.WebReporterAPILink, "orders", "q=orderNo==" + id);
                }
                // The URL is finished only after all branches, so every form passes through the
                // same company-context step.
                host = AppSettings.WebReporter.CurrentBaseProduct.SetCompanyDataContextIfRequired(host);
                
                OperationResult<Dictionary<string, string>> authTokenResult = await AuthHeaders.GetAuthHeaders();
                if (authTokenResult.HasError || authTokenResult.Result == null)
                {
                    operationResult.InternalException = authTokenResult.InternalException;
                    return operationResult;
                }
                Dictionary<string, string> headers = authTokenResult.Result;
                APIClient client = new APIClient(host, AuthenticationType.None, HttpMethod.Get, headers, null);
                APIResult result = await client.GetAPIResultAsync(CancellationToken.None);
                if (result.HasError && !result.IsSuccess)
                {
                    // Error-code handling matches GetSalesOrderInitailizeAccess. On success,
                    // third-party login later replaces the cleared code with the one read from the
                    // body.
                    AppSettings.WebReporter.SaleOrderPostErrorCode = result.ErrorCode;
                    operationResult.InternalException = result.InternalException;
                }
                else if (result.IsSuccess)
                {
                    AppSettings.WebReporter.SaleOrderPostErrorCode = null;
                    //TO REMOVE THE IGNORETAG FOR THE GIVEN PROPERTY TYPE INFO ON THE RESULT TYPE OBJECT
                    PropertyRenameAndIgnoreSerializerContractResolver jsonResolver = new PropertyRenameAndIgnoreSerializerContractResolver();
                    jsonResolver.RemoveIgnoreProperty(typeof(SalesOrderCommon), "orderNo");
                    jsonResolver.RemoveIgnoreProperty(typeof(SalesOrderCommon), "onlineStatus");
                    jsonResolver.RemoveIgnoreProperty(typeof(SalesOrderCommon), "status");
                    jsonResolver.RemoveIgnoreProperty(typeof(SalesOrderCommonProduct), "billedQuantity");
                    jsonResolver.RemoveIgnoreProperty(typeof(SalesOrderCommonProduct), "inclusiveTax");
                    jsonResolver.RemoveIgnoreProperty(typeof(SalesOrderCommonProduct), "totalInclusiveTax");
                    jsonResolver.RemoveIgnoreProperty(typeof(SalesOrderCommonProduct), "syncTS");
                    jsonResolver.RemoveIgnoreProperty(typeof(SalesOrderCommonProduct), "packingAmount");
                    jsonResolver.RemoveIgnoreProperty(typeof(SalesOrderCommonProduct), "batchDetails");
                    jsonResolver.RemoveIgnoreProperty(typeof(SalesOrderCommonProduct), "abatementPercentage");
                    jsonResolver.RemoveIgnoreProperty(typeof(SalesOrderCommonProduct), "abatementAmount");
                    jsonResolver.RemoveIgnoreProperty(typeof(SalesOrderCommon), "transactionPrefix");
                    jsonResolver.RemoveIgnoreProperty(typeof(SalesOrderCommon), "id");
                    jsonResolver.RemoveIgnoreProperty(typeof(SalesOrderCommonPayment), "autoId");
                    jsonResolver.RemoveIgnoreProperty(typeof(SalesOrderCommonPayment), "tenderAmount");
                    jsonResolver.RemoveIgnoreProperty(typeof(SalesOrderCommon), "expectedDeliveryDate");
                    JsonSerializerSettings settings = new JsonSerializerSettings
                    {
                        NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore,
                        ContractResolver = jsonResolver
                    };
                    // The same null-skipping settings apply, so missing nested values keep their
                    // defaults.
                    ResultType results = Newtonsoft.Json.JsonConvert.DeserializeObject<ResultType>(result.JSONString, settings);
                    if (results != null && results.SalesOrderCommon != null)
                    {
                        // While sales orders are loading, the first order in Pending, Partial
                        // supply or status 0 is chosen, so a single match with another status
                        // gives Result null. Otherwise the first order is taken.
                        operationResult.Result = isSOLoading
                        ? results.SalesOrderCommon.FirstOrDefault(i => i.Status == "Pending" || i.Status == "Partial supply" || i.Status == "0")
                        : results.SalesOrderCommon.FirstOrDefault();
                        // Third-party login overrides that choice with the first order, whatever
                        // its status.
                        if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
                        {
                            operationResult.Result = results.SalesOrderCommon.FirstOrDefault();
                        }
                    }
                    // In third-party login the body is parsed a second time with default settings
                    // to read TransactionError. Its code and message replace the shared error
                    // values, and a body without TransactionError sets both to null.
                    if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess && result.JSONString != null)
                    {
                        ResultType resultType = Newtonsoft.Json.JsonConvert.DeserializeObject<ResultType>(result.JSONString);
                        AppSettings.WebReporter.SaleOrderPostErrorCode = resultType?.TransactionError?.Code;
                        AppSettings.WebReporter.SaleOrderPostErrorMsg = resultType?.TransactionError?.Message;
                    }
                    return operationResult;
                }
                return operationResult;
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex);
                Log.Error(internalException, MethodInfo.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }

        /// <summary>
        /// Fetches one order for the current location as full data, with limit 1, and returns the
        /// first item. Outside third-party login the request asks for orderNo descending, so the
        /// server is asked for the highest order number at that location.
        /// </summary>
        public virtual async Task<OperationResult<SalesOrderCommon>> GetSingleSalesOrderFromServer(Platform.SyncEngine.Helpers.SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<SalesOrderCommon> operationResult = new OperationResult<SalesOrderCommon>();
            try
            {
                // Third-party login sends only forPrintPreview=true as the query. Limit is not
                // used there, so the first of whatever the server returns is taken.
                string locationIdQueryParam = AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? "?forPrintPreview=true" : String.Format(CultureInfo.InvariantCulture, "{0}{1}", "&q=locationId==", AppSettings.WebReporter.LocationId);
                OperationResult<IEnumerable<SalesOrderCommon>> saleOrderCommonResult = await GetSalesOrderInitailizeAccess(syncEngine, true, locationIdQueryParam, token, 1, false);
                // An error without an InternalException does not return early and falls through to
                // the empty-result check.
                if (saleOrderCommonResult.HasError && (saleOrderCommonResult.InternalException != null))
                {
                    operationResult.InternalException = saleOrderCommonResult.InternalException;
                    return operationResult;
                }
                if (saleOrderCommonResult.Result != null && saleOrderCommonResult.Result.Any())
                {
                    // Only the first item is kept, even when the server returns more than the
                    // requested one.
                    operationResult.Result = saleOrderCommonResult.Result?.FirstOrDefault();
                }
                else
                {
                    // An empty or missing list is turned into an exception so the catch below
                    // returns it as an InternalException.
                    throw new Exception("Sales Order details not available in server");
                }
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex);
                Log.Error(internalException, MethodInfo.GetCurrentMethod());
                operationResult.InternalException = internalException;
            }
            return operationResult;
        }

        /// <summary>
        /// Sends a cancel request for sale as a PUT to orders?tranType=cancel with a one-order
        /// collection body. The raw APIResult is returned as Result, so the caller must read any
        /// server-side failure from that object.
        /// </summary>
        public virtual async Task<OperationResult< object>> CancelSalesOrder(SalesOrderCommon sale, Platform.SyncEngine.Helpers.SyncEngine syncEngine, CancellationToken token)
        {
            Log.Info(" Inside CancelSalesOrder ", MethodInfo.GetCurrentMethod(), "");
            OperationResult< object> operationResult = new OperationResult< object>();
            try
            {
                string attributes = String.Format("tranType={0}", "cancel");
                string salesJSONString = string.Empty;
                string host = String.Format(CultureInfo.InvariantCulture, "{0}{1}?{2}", AppSettings.WebReporter.WebReporterAPILink, "orders", attributes);
                host = AppSettings.WebReporter.CurrentBaseProduct.SetCompanyDataContextIfRequired(host);
                OperationResult<Dictionary<string, string>> authTokenResult = await AuthHeaders.GetAuthHeaders();
                if (authTokenResult.HasError || authTokenResult.Result == null)
                {
                    operationResult.InternalException = authTokenResult.InternalException;
                    return operationResult;
                }
                // These settings serve three steps in turn: first without the resolver, then with
                // it attached for the copy and the request body.
                JsonSerializerSettings serializerSettings = new JsonSerializerSettings
                {
                    NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore
                };
                //TO IGNORE THE GIVEN PROPERTY TYPE INFO ON THE RESULT TYPE OBJECT
                PropertyRenameAndIgnoreSerializerContractResolver jsonResolver = new PropertyRenameAndIgnoreSerializerContractResolver();
                // taxGroupPk on SaleTax is ignored in every vertical.
                jsonResolver.IgnoreProperty(typeof(SaleTax), "taxGroupPk");
                // The restaurant vertical re-enables identifiers, status fields, round-off and
                // prefix. Other verticals instead ignore a long list of order, product, customer
                // and tax fields.
                if (AppSettings.WebReporter.CurrentVertical.IsRestaurantVertical)
                {
                    jsonResolver.RemoveIgnoreProperty(typeof(SalesOrderCommon), "status");
                    jsonResolver.RemoveIgnoreProperty(typeof(SalesOrderCommon), "id");
                    jsonResolver.RemoveIgnoreProperty(typeof(SalesOrderCommon), "roundOffAmount");
                    jsonResolver.RemoveIgnoreProperty(typeof(SalesOrderCommon), "transactionPrefix");
                    jsonResolver.RemoveIgnoreProperty(typeof(SalesOrderCommon), "onlineStatus");
                    jsonResolver.RemoveIgnoreProperty(typeof(SalesOrderCommon), "orderNo");
                    jsonResolver.RemoveIgnoreProperty(typeof(SalesOrderCommonProduct), "billedQuantity");
                }
                else
                {
                    // These ignore rules take effect only once the resolver is attached to
                    // serializerSettings further down.
                    jsonResolver.IgnoreProperty(typeof(SalesOrderCommon),
                        "orderPrefix", "paymentStatus", "deliveryStatus", "advanceAmount", "billType", "calamityCessAmount", "cancelledSessionId", "cardAmount", "cardHolderName", "cardName", "cardNo", "cashAmount", "cessAmount", "cgstAmount", "childRefNo", "companyCode",
                        "couponAmount", "couponName", "createdAt", "creditAmount", "deliveryDate", "igstAmount", "invoicePrefix", "isCalamityCessApplicable", "isOfferApplied", "locationName", "orderTypeId", "packingCharge", "paymentAmount",
                        "payments", "modifiers", "refNumber", "modifierTaxes", "registerId", "sgstAmount", "isTrackSerialBatchInPackage", "can_manually_fulfill", "shippingCharge", "shippingId",
                        "shippingMethod", "shippingPincode", "syncTS", "totalVolume", "voucherNo", "configDetails", "isDeliveryBill", "deliveryType", "pendingAmount", "adjustment", "orderNoWithPrefix", "invoices");
                    jsonResolver.IgnoreProperty(typeof(SalesOrderCommonProduct),
                        "itemDiscountMode", "abatementAmount", "additionalOutAttributeDetails", "billDiscountWithTax", "cessAmount",
                        "cessPercentage", "cgstAmount", "cgstPercentage", "companyCode", "configDetails", "gstCode", "igstAmount",
                        "igstPercentage", "itemDiscountWithoutTax", "itemGross", "itemTaxPercentage", "iu", "matrixCombinationId", "offlineRegisterName", "orderNo", "pack",
                        "pDiscAmtPerLitre", "retailerStock", "saleAbatementPercentage", "salesmanCommission", "fulfilledQuantity", "cancelledQuantity",
                        "packedQuantity", "shippedQuantity", "returnedQuantity", "backOrderedQuantity", "dropShippedQuantity", "salesmanCommission",
                        "salesmanId", "sgstAmount", "sgstPercentage", "skuId", "subTotal", "variantId", "variantName", "verticalType", "orderItemId", "warehouseId",
                        "exemptedItemRemark");
                    jsonResolver.IgnoreProperty(typeof(SalesOrderCommonCustomer),
                        "areaCode", "beatCode", "categoryId", "dlNo1", "dlNo2", "id", "locationTypeCode", "marketCode", "mobile1", "mobile2", "mobile3", "repCode", "shippingAddress",
                        "shippingAddress1", "shippingDoorNo", "shippingEmail", "shippingId", "shippingLandMark", "isCustomerUpdate",
                        "isShippingEdit", "shippingMobile", "shippingName", "shippingPinCode", "shippingPlace", "shippingStreet", "countryCode", "shippingStateCode", "shippingCountryCode",
                       "billingId");

                     // billId is ignored on both product-level and bill-level tax entries outside
                     // the restaurant vertical.
                     jsonResolver.IgnoreProperty(typeof(SaleProductTax),
                       "billId");
                    jsonResolver.IgnoreProperty(typeof(SaleTax),
                      "billId");
                }
                if (sale != null)
                {
                    // sale is changed in place: OrderType becomes visit, and the caller's object
                    // keeps that value after the call.
                    sale.OrderType = "visit";
                    // When the first customer has no mobile number, it is set to 0 and the
                    // customer list is replaced by that one customer. For example, two customers
                    // whose first has an empty mobile leave only the first.
                    if (sale.Customers.Any())
                    {
                        SalesOrderCommonCustomer customer = sale.Customers.FirstOrDefault();
                        if ((customer != null) && string.IsNullOrEmpty(customer.Mobile))
                        {
                            customer.Mobile = "0";
                            sale.Customers = new List<SalesOrderCommonCustomer> { customer };
                        }
                    }
                    // This serialization runs before the resolver is attached, so only the
                    // null-skipping setting shapes this JSON.
                    string json = Newtonsoft.Json.JsonConvert.SerializeObject(sale, serializerSettings);
                    salesJSONString = json;

                }
                // From here on, every serialize and deserialize call applies the resolver's ignore
                // and re-enable rules.
                serializerSettings.ContractResolver = jsonResolver;
                // Deserializing with the resolver builds a fresh copy shaped by its rules, and
                // that copy rather than sale is what gets sent.
                SalesOrderCommon jsonResult = Newtonsoft.Json.JsonConvert.DeserializeObject<SalesOrderCommon>(salesJSONString, serializerSettings);
                // Id is copied from sale directly, so the order's identity reaches the body
                // whatever the resolver does with id.
                jsonResult.Id = sale.Id;
                Dictionary<string, string> headers = authTokenResult.Result;
                string postJson = Newtonsoft.Json.JsonConvert.SerializeObject(sale, serializerSettings);
                List<SalesOrderCommon> collection = new List<SalesOrderCommon>{jsonResult};
                // The copy is wrapped in a one-item collection, then serialized indented with the
                // same resolver to form the PUT body.
                CollectionWrapper<List<SalesOrderCommon>> collectionWrapper = new CollectionWrapper<List<SalesOrderCommon>>(collection);
                string output = Newtonsoft.Json.JsonConvert.SerializeObject(collectionWrapper, Newtonsoft.Json.Formatting.Indented, serializerSettings);
                APIClient client = new APIClient(host, AuthenticationType.None, HttpMethod.Put, headers, output);
                APIResult result = await client.GetAPIResultAsync(token);
                // Only exceptions become an InternalException here; an unsuccessful APIResult is
                // returned as is.
                operationResult.Result = result;
                return operationResult;
            }
            catch (Exception ex)
            {
                // Exceptions here are tagged with ErrorCode.OrderPushFailed, unlike the fetch
                // methods, which pass no error code.
                InternalException internalException = ExceptionHandler.Exception(ex, exceptionErrorCode: ErrorCode.OrderPushFailed);
                Log.Error(internalException, MethodInfo.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }
        #endregion
    }
}
