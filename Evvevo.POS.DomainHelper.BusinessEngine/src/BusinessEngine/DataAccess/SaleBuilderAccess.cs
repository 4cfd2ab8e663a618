/*
 * Overrides SaleBuilder's two builders. One produces a Sale from cart, products, payment event,
 * registration, session, insurance claim and GST state data. The other produces ServiceSales from
 * an existing sale object. Each awaits the base with identical arguments and returns its result
 * untouched.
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
    public class SaleBuilderAccess : SaleBuilder
    {
        //Override if required
        public override async Task<OperationResult<Sale>> GetSaleBuilderAsync(CartSegment cart, 
            IEnumerable<Product> products, 
            PaymentMadeEvent paymentEvent, RegistrationData registrationData, Session session,InsuranceClaimResponse insuranceClaimResponses, GstStateMaster gstStateMaster,CancellationToken token, bool dontBuildPayments = false)
        {
            // The dontBuildPayments flag is forwarded as received, so its default of false applies
            // only when callers hold this class's type.
            return await base.GetSaleBuilderAsync(cart, products, paymentEvent, registrationData, session,insuranceClaimResponses,gstStateMaster, token, dontBuildPayments);
        }

        public override async Task<OperationResult<ServiceSales>> GetServiceSalesBuilderAsync(object sale, IEnumerable<Product> products, bool isCopyPrint, CancellationToken token)
        {
            return await base.GetServiceSalesBuilderAsync(sale, products, isCopyPrint, token);
        }
    }
}
