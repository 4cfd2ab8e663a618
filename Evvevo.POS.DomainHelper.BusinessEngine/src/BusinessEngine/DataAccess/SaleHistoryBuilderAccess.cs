/*
 * Overrides SaleHistoryBuilder so that both the history lookup for a product and disposal fall
 * through to the base with the same arguments.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Evvevo.POS.BusinessAccess.DataAccess;
using Evvevo.POS.Core.Common;
using Evvevo.POS.CoreHelper.DataBase.Models;

namespace Evvevo.POS.BusinessEngine.DataAccess
{
    public class SaleHistoryBuilderAccess : SaleHistoryBuilder
    {
        //Override if required
        public override async Task<OperationResult<List<SaleHistory>>> GetSaleHistoryBuilderAsync(Product product, CancellationToken token, string rateHistoryQueryParam = "")
        {
            // The query parameter default declared here is used only for calls made through a
            // SaleHistoryBuilderAccess reference.
            return await base.GetSaleHistoryBuilderAsync(product, token, rateHistoryQueryParam);
        }

        public sealed override void DisposeInstance()
        {
            base.DisposeInstance();
        }
    }
}
