/*
 * Subclasses Receipt with overrides for posting a receipt, listing all receipts, fetching a single
 * receipt from the server and reading receipt values by bill id. Each override awaits the base
 * method and returns its OperationResult unchanged.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Evvevo.POS.BusinessAccess;
using Evvevo.POS.Core.Common;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Platform.SyncEngine.Helpers;

namespace Evvevo.POS.DomainHelper.BusinessEngine.DataAccess
{
    public class ReceiptAccess: Receipt
    {
        public override async Task<OperationResult<string>> POSTReceiptAsync(Receipts receipts, SyncEngine syncEngine, CancellationToken token)
        {
            return await base.POSTReceiptAsync(receipts, syncEngine, token);
        }
        public override async Task<OperationResult<IEnumerable<Receipts>>> GetAllReceiptAccess(CancellationToken token)
        {
            return await base.GetAllReceiptAccess(token);
        }
        /// <summary>
        /// Takes no id, so the base alone decides which receipt comes back.
        /// </summary>
        public override async Task<OperationResult<Receipts>> GetSingleReceiptsFromServer(CancellationToken cancellationToken)
        {
            return await base.GetSingleReceiptsFromServer(cancellationToken);
        }
        public override async Task<OperationResult<Receipts>> GetReceiptInfoValuesFromId(long billId, CancellationToken token)
        {
            return await base.GetReceiptInfoValuesFromId(billId, token);
        }
    }
}
