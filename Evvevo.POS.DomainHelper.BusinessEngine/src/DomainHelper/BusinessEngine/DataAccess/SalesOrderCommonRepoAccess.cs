/*
 * Subclasses SalesOrderCommonAccess with four overrides that keep no state and await base queries
 * for SalesOrderCommon records: a filtered list, a status search, a lookup by id and a single
 * record from the server. Each returns its result as given.
 */
using Evvevo.POS.BusinessAccess;
using Evvevo.POS.Core.Common;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Evvevo.POS.DomainHelper.BusinessEngine.DataAccess
{
    public class SalesOrderCommonRepoAccess : SalesOrderCommonAccess
    {
        /// <summary>
        /// All eighteen arguments are passed explicitly, so the base declaration's own defaults
        /// never apply inside this call. The defaults written here, such as limit 100 and pageNo 0,
        /// apply only to calls made through a SalesOrderCommonRepoAccess reference, because C#
        /// takes defaults from the declared type at the call site.
        /// </summary>
        public override async Task<OperationResult<IEnumerable<SalesOrderCommon>>> GetSalesOrderAccess(string name, long customerId, bool isCustomerSearch, SyncEngine engine, bool isFulldata, CancellationToken token, int limit = 100, bool isSOLoading = false, DateTime? fromDate = null, DateTime? toDate = null, long salesmanId = 0, bool isSalesmanSearch = false, bool isOnlineOrders = false, bool isSearch = false,bool loadMore = false,long pageNo = 0,bool isInvoicesearch=false,string viewfilter=null)
        {
            return await base.GetSalesOrderAccess(name, customerId, isCustomerSearch, engine, isFulldata, token, limit, isSOLoading, fromDate, toDate, salesmanId, isSalesmanSearch, isOnlineOrders, isSearch, loadMore,pageNo,isInvoicesearch,viewfilter);
        }
        /// <summary>
        /// isSOLoading has no default even though limit after it does, so callers must always
        /// supply it.
        /// </summary>
        public override async Task<OperationResult<IEnumerable<SalesOrderCommon>>> GetSalesOrderStatusSearchResultAsync(string name, SyncEngine syncEngine, string locationIdQueryParam, CancellationToken token, bool isSOLoading, int limit = 100)
        {
            return await base.GetSalesOrderStatusSearchResultAsync(name, syncEngine, locationIdQueryParam, token, isSOLoading, limit);
        }


        public override async Task<OperationResult<SalesOrderCommon>> GetSaleFromID(long id, SyncEngine syncEngine, CancellationToken token, bool isSOLoading = false, bool isOnlineOrders = false)
        {
            return await base.GetSaleFromID(id, syncEngine, token, isSOLoading, isOnlineOrders);
        }

        public override async Task<OperationResult<SalesOrderCommon>> GetSingleSalesOrderFromServer(SyncEngine syncEngine, CancellationToken token)
        {
            return await base.GetSingleSalesOrderFromServer(syncEngine, token);
        }
    }
}
