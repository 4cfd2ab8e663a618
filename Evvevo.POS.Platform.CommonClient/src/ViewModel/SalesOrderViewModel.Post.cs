/*
 * Posts a sales order on a thread-pool task, passing the sync engine reached through the parent
 * model.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DataAccess.BusinessAccess;
using Evvevo.POS.DomainHelper.BusinessEngine.DataAccess;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    public partial class SalesOrderViewModel : ViewModelBase<SalesViewModel>
    {
        public async Task<OperationResult<string>> PostSalesOrderCommonAsync(SalesOrderCommon salesOrderCommon, CancellationToken token)
        {
            var salesOrderProcessorAccess = new SalesOrderCommonProcessorAccess();
            // The token goes only to the post call, not to Task.Run, so cancelling cannot keep the
            // task from starting.
            return await Task.Run(async () => await salesOrderProcessorAccess.PostSalesOrderCommonAsync(salesOrderCommon, true, this.Model.Model.SyncHelper.SyncEngine, token));
        }
    }
}
