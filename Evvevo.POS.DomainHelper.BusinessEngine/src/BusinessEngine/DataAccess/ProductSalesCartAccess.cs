/*
 * Overrides the cart product step of ProductSalsCartAccessHelper, awaiting the base call with the
 * same product, cart segment and token and returning the Product it produces without change.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DataAccess.BusinessAccess;

namespace Evvevo.POS.BusinessEngine.DataAccess
{
    public class ProductSalesCartAccess : ProductSalsCartAccessHelper
    {
        //Override if required
        public override async Task<Product> GetProductSalesCartAccessAsync(Product product, CartSegment cartSegment, CancellationToken token)
        {
            return await base.GetProductSalesCartAccessAsync(product, cartSegment, token);
        }
    }
}
