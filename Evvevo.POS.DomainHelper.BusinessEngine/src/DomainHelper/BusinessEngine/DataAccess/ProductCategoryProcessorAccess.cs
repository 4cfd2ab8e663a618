/*
 * Overrides the product category combination lookup. It sends the sph, cyl and addi strings
 * unchanged to the base ProductCategoryProcessor and returns its list result as is.
 */
using System.Threading;
using System.Threading.Tasks;
using Evvevo.POS.BusinessAccess;
using Evvevo.POS.Core.Common;
using Evvevo.POS.CoreHelper.HelperModels;
using System.Collections.Generic;

namespace Evvevo.POS.DomainHelper.BusinessEngine.DataAccess
{
    public class ProductCategoryProcessorAccess: Evvevo.POS.DataAccess.BusinessAccess.ProductCategoryProcessor
    {
        public override async Task<OperationResult<List<ProductCatCombination>>> GetProductCatCombination(string sph, string cyl, string addi, CancellationToken token)
        {
            return await base.GetProductCatCombination(sph, cyl, addi, token);
        }
    }
    
}
