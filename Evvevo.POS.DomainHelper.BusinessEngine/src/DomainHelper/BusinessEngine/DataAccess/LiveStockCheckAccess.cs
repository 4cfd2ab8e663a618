/*
 * Overrides the live stock query for an item code within a domain. The base call is awaited and
 * its double-valued OperationResult is returned unchanged, so stock figures come entirely from the
 * base LiveStockCheck.
 */
using System.Threading;
using System.Threading.Tasks;
using Evvevo.POS.BusinessAccess;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Evvevo.POS.CoreHelper.DataBase.Models;

namespace Evvevo.POS.DomainHelper.BusinessEngine.DataAccess
{
    public class LiveStockCheckAccess: Evvevo.POS.DataAccess.BusinessAccess.LiveStockCheck
    {
        public override async Task<OperationResult<double>> GetLiveStockAsync(string domainName, long itemCode, SyncEngine syncEngine, CancellationToken token)
        {
            return await base.GetLiveStockAsync(domainName, itemCode, syncEngine, token);
        }
    }
}
