/*
 * Subclasses SalesOrderProcessor with three overrides that await the base to post a SalesOrder,
 * read a customization status by voucher number, and fetch the last sales order. Each result is
 * returned unchanged.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DataAccess.BusinessAccess;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using System;
using System.Threading.Tasks;

namespace Evvevo.POS.DomainHelper.BusinessEngine.DataAccess
{
    public class SalesOrderProcessorAccess : SalesOrderProcessor
    {
        /// <summary>
        /// Takes the SalesOrder type that SalesOrderBuilderAccess produces; isEditMode and the
        /// SyncEngine go to the base as given.
        /// </summary>
        public override async Task<OperationResult<string>> PostSalesOrderAsync(SalesOrder salesOrder, bool isEditMode, SyncEngine syncEngine, System.Threading.CancellationToken token)
        {
            return await base.PostSalesOrderAsync(salesOrder, isEditMode, syncEngine, token);
        }

        public override async Task<OperationResult<bool>> GetSOCustomizationStatus(int voucherNo,System.Threading.CancellationToken token)
        {
            return await base.GetSOCustomizationStatus(voucherNo, token);
        }

        public override async Task<OperationResult<SalesOrder>> GetLastSalesOrder(System.Threading.CancellationToken token)
        {
            return await base.GetLastSalesOrder(token);
        }
    }
}
