/*
 * Overrides StockService's three live stock operations: the single-product register, the direct
 * clear for a cart and the bulk register. Each awaits the base with the same arguments and returns
 * its OperationResult of bool unchanged.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Evvevo.POS.DataAccess.BusinessAccess;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Platform.SyncEngine.Helpers;

namespace Evvevo.POS.BusinessEngine.DataAccess
{
    public class StockServiceAccess : StockService
    {
        public override async Task<OperationResult<bool>> LiveStockRegisterAsync(Product productSKU, IEnumerable<Product> products, CartSegment cart, SyncEngine syncEngine, ReserveStockType reserveStockType, CancellationToken token)
        {
            // The reserveStockType value is passed through untouched, so how each reservation kind
            // is handled is decided in the base.
            return await base.LiveStockRegisterAsync(productSKU, products, cart, syncEngine, reserveStockType, token);
        }

        public override async Task<OperationResult<bool>> LiveStockRegisterDirectClearAsync(CartSegment cart, SyncEngine syncEngine, CancellationToken token)
        {
            return await base.LiveStockRegisterDirectClearAsync(cart, syncEngine, token);
        }


        public override async Task<OperationResult<bool>> BulkLiveStockRegisterAsync(IEnumerable<Product> products, CartSegment cart, SyncEngine syncEngine, ReserveStockType reserveStockType, CancellationToken token)
        {
            return await base.BulkLiveStockRegisterAsync(products, cart, syncEngine, reserveStockType, token);
        }

    }
}
