/*
 * Overrides ReceiptBuilder's receipt assembly by awaiting the base method with the cart,
 * outstanding bills, registration data, outstanding summary, customer, payment event and token in
 * the same order, and returning the OperationResult of Receipts unchanged.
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
    public class ReceiptBuilderAccess : ReceiptBuilder
    {
        //Override if required
        public override async Task<OperationResult<Receipts>> GetReceiptBuilderAsync(CartSegment cart, 
            IEnumerable<OutstandingBill> outstandingBills, RegistrationData registrationData,
            CustomerOutstanding customerOutstandings, Customer customer, PaymentMadeEvent paymentMadeEvent, CancellationToken token)
        {
            // Arguments are passed by position, so any reordering of the base parameters must be
            // mirrored here.
            return await base.GetReceiptBuilderAsync(cart, outstandingBills, registrationData, customerOutstandings, customer
                , paymentMadeEvent, token);
        }
    }
}
