/*
 * Payment-side operations: express-tender and payment-page flags, split-payment input from
 * PaymentWrapper items, and a shortcut taking an untyped extension model. Loyalty lookup is
 * cancellable and returns an OperationResult, while bulk-order offers and the payment task are
 * awaitable.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Evvevo.POS.Core.LibraryHelper
{
    public interface IPaymentLibrary
    {
        bool IsExpressTender { get; set; }
        bool IsPaymentPage { get; set; }
        void SetSplitPaumentValue(IEnumerable<PaymentWrapper> paymentWrappers);
        void PaymentShortcut(object extensionModel, bool isProductAvailable, bool isBusy);
        Task<OperationResult<IEnumerable>> GetLoyaltyProgram(CancellationToken token);
        Task OfferManagementForBulkOrder();
        Task PaymentTask(object extension);
    }
}
