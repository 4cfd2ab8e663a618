/*
 * Overrides WeighableBarcodeSearch so that finding a weighable product from a filter string and
 * assigning a weighable product both await the base with unchanged arguments and return its result
 * as is.
 */
using System.Threading;
using System.Threading.Tasks;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.BusinessAccess.DataAccess;
using Evvevo.POS.Platform.SyncEngine.Helpers;

namespace Evvevo.POS.BusinessEngine.DataAccess
{
    public class WeighableBarcodeAccess : WeighableBarcodeSearch
    {
        //Override if required
        public override async Task<OperationResult<Product>> GetWeighableProduct(SyncEngine syncEngine, string filter,
            CancellationToken token, bool isItemwiseReturn = false)
        {
            // The isItemwiseReturn default of false applies only through this class's type;
            // callers using the base type get the base's default.
            return await base.GetWeighableProduct(syncEngine, filter, token, isItemwiseReturn);
        }

        public override async Task<WeighableResult> AssignWeighableProduct(Product product, CancellationToken token)
        {
            return await base.AssignWeighableProduct(product, token);
        }
    }
}
