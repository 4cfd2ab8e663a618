/*
 * Subclasses StockTransferProcess with two overrides that await the base to post a StockTransfer
 * through a SyncEngine and to verify pending transactions. Each bool result is returned unchanged.
 */
using System.Threading.Tasks;
using System.Threading;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Evvevo.POS.BusinessAccess;
using Evvevo.POS.Core.Common;
using Evvevo.POS.CoreHelper.HelperModels;

namespace Evvevo.POS.DomainHelper.BusinessEngine.DataAccess
{
    public class StockTransferAccess : StockTransferProcess
    {
        public override async Task<OperationResult<bool>> POSTStockTransferAsync(StockTransfer stockTransfer, SyncEngine syncEngine, CancellationToken token)
        {
            return await base.POSTStockTransferAsync(stockTransfer, syncEngine, token);
        }

        /// <summary>
        /// Needs neither a SyncEngine nor a transfer, only the cancellation token.
        /// </summary>
        public override async Task<OperationResult<bool>> VerifyPendingTransactionsAsync(CancellationToken cancellationToken)
        {
            return await base.VerifyPendingTransactionsAsync(cancellationToken);
        }
    }
}
