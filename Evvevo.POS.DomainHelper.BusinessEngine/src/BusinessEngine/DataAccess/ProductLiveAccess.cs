/*
 * Overrides the live product lookup of ProductAccessHelper, awaiting the base call with the same
 * product, sync engine, flag and token and returning its OperationResult unchanged.
 */
using System.Threading;
using System.Threading.Tasks;
using Evvevo.POS.Core.Common;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DataAccess.BusinessAccess;
using Evvevo.POS.Platform.SyncEngine.Helpers;

namespace Evvevo.POS.BusinessEngine.DataAccess
{
    public class ProductLiveAccess : ProductAccessHelper
    {
        public override async Task<OperationResult<Product>> GetLiveProductAsync(Product product, SyncEngine syncEngine, bool isPerformingEancodeOptimization, CancellationToken token)
        {
            return await base.GetLiveProductAsync(product, syncEngine, isPerformingEancodeOptimization, token);
        }
    }
}
