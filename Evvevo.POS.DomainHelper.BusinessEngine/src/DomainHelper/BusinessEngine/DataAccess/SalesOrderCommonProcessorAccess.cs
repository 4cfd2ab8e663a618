/*
 * Subclasses SalesOrderCommonProcessor with two overrides that await the base posting and saving
 * calls and return their string results unchanged. PostSalesOrderCommonAsync takes the
 * SalesOrderCommon that SalesOrderCommonBuilderAccess builds. SaveSalesOrderAsync takes the
 * OrderBillSave that comes from its GetOrdersBilSaveBuildAsync.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DataAccess.BusinessAccess;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using System;
using System.Threading.Tasks;

namespace Evvevo.POS.DomainHelper.BusinessEngine.DataAccess
{
    public class SalesOrderCommonProcessorAccess : SalesOrderCommonProcessor
    {
        /// <summary>
        /// isEditMode is forwarded as given, and the base decides how an edit differs from a new
        /// post.
        /// </summary>
        public override async Task<OperationResult<string>> PostSalesOrderCommonAsync(SalesOrderCommon salesOrder, bool isEditMode, SyncEngine syncEngine, System.Threading.CancellationToken token)
        {
            return await base.PostSalesOrderCommonAsync(salesOrder,isEditMode,syncEngine, token);
        }

        public override async Task<OperationResult<string>> SaveSalesOrderAsync(OrderBillSave salesOrder, SyncEngine syncEngine, System.Threading.CancellationToken token)
        {
            return await base.SaveSalesOrderAsync(salesOrder, syncEngine, token);
        }
    }
}
