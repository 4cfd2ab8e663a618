/*
 * Subclasses SalesOrderAccess with five overrides that keep no state and await base reads of
 * SalesOrder data: by name, for initial loading, for initial loading of all orders, by id, and of
 * items by key. Each result is returned unchanged.
 */
using Evvevo.POS.BusinessAccess;
using Evvevo.POS.Core.Common;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Evvevo.POS.DomainHelper.BusinessEngine.DataAccess
{
    public class SalesOrderRepoAccess : SalesOrderAccess
    {
        public override async Task<OperationResult<IEnumerable<SalesOrder>>> GetSalesOrderAccess(string name, SyncEngine engine, bool isFulldata, CancellationToken token)
        {
            return await base.GetSalesOrderAccess(name, engine, isFulldata, token);
        }
        public override async Task<OperationResult<IEnumerable<SalesOrder>>> GetSalesOrderInitailizeAccess(SyncEngine engine, bool isFulldata, CancellationToken token)
        {
            return await base.GetSalesOrderInitailizeAccess(engine, isFulldata, token);
        }

        public override async Task<OperationResult<IEnumerable<SalesOrder>>> GetAllSalesOrderInitailizeAccess(SyncEngine engine, bool isFulldata, CancellationToken token)
        {
            return await base.GetAllSalesOrderInitailizeAccess(engine, isFulldata, token);
        }

        /// <summary>
        /// Unlike the lookup by id in SalesOrderCommonRepoAccess, this one has no optional loading
        /// flags and returns a SalesOrder.
        /// </summary>
        public override async Task<OperationResult<SalesOrder>> GetSaleFromID(long id,SyncEngine engine,CancellationToken token)
        {
            return await base.GetSaleFromID(id, engine, token);
        }

        /// <summary>
        /// The method name must match the base spelling exactly for the override to compile. The
        /// key here is an int, while the id above is a long.
        /// </summary>
        public override async Task<OperationResult<SalesOrderItem>> GetSalesOrderItemsFromIrderPK(int jobOrderPk, CancellationToken token)
        {
            return await base.GetSalesOrderItemsFromIrderPK(jobOrderPk, token);
        }
    }
}
