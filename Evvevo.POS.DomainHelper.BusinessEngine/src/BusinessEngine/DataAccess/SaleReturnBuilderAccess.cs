/*
 * Overrides SaleReturnBuilder's return assembly. It awaits the base with the cart, products,
 * payment event, registration data, session, the Sale passed as saleReturn and the token, and
 * returns the OperationResult of SaleReturn unchanged.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.BusinessAccess.DataAccess;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.CoreHelper.DataBase.Models;

namespace Evvevo.POS.BusinessEngine.DataAccess
{
    public class SaleReturnBuilderAccess : SaleReturnBuilder
    {
        //Override if required
        public override async Task<OperationResult<SaleReturn>> GetSaleReturnBuilderAsync(CartSegment cart, 
            IEnumerable<Product> products, 
            PaymentMadeEvent paymentEvent, RegistrationData registrationData, Session session,Sale saleReturn, CancellationToken token)
        {
            // Nothing is checked or altered before the base call, so handling of every argument is
            // left to the base.
            return await base.GetSaleReturnBuilderAsync(cart, products, paymentEvent, registrationData, session,saleReturn, token);
        }
    }
}
