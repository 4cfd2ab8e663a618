/*
 * Sealed subclass of ProfitCalculator whose per-product profit, per-cart profit and disposal all
 * defer to the base with identical arguments, so results and side effects are the base's.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.BusinessAccess.DataAccess;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Platform.SyncEngine.Helpers;

namespace Evvevo.POS.BusinessEngine.DataAccess
{
    public sealed class ProfitCalculatorAccess : ProfitCalculator
    {
        public override async Task<OperationResult<bool>> ProfitCalculateForProductAsync(Product product, SkuDetail skuDetail, double qty, double fqty, SyncEngine syncEngine, CancellationToken token)
        {
            // ConfigureAwait(false) lets the continuation run off the caller's synchronization
            // context, which nothing here needs because the result is returned as is.
            return await base.ProfitCalculateForProductAsync(product, skuDetail, qty, fqty, syncEngine, token).ConfigureAwait(false);
        }

        public override async Task<OperationResult<bool>> ProfitCalculateForCartAsync(IEnumerable<Product> products, CartSegment cartSegment, SyncEngine syncEngine, CancellationToken token)
        {
            return await base.ProfitCalculateForCartAsync(products, cartSegment, syncEngine, token).ConfigureAwait(false);
        }
        
        /// <summary>
        /// Only the base disposal runs; this class has no fields of its own to release.
        /// </summary>
        public sealed override void DisposeInstance()
        {
            base.DisposeInstance();
        }
    }
}
