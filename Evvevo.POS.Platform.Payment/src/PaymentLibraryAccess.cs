/*
 * Exposes the payment view model to callers through the IPaymentLibrary interface: each member
 * forwards to, or writes into, the one PaymentLibViewModel given to the constructor, so every
 * caller holding this object shares that view model's state. The express-tender and payment-page
 * flags are read and written straight through. The payment shortcut checks the client bridge and
 * the amounts before it starts a payment.
 */
using Evvevo.POS.Core;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.LibraryHelper;
using Evvevo.POS.CoreHelper;
using Evvevo.POS.Platform.Payment.DataAccess;
using Evvevo.POS.Platform.Payment.Helpers;
using Evvevo.POS.Platform.Payment.ViewModel;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace Evvevo.POS.Platform.Payment
{
    public class PaymentLibraryAccess : IPaymentLibrary
    {
        internal PaymentLibViewModel PaymentProcessViewModel { get; set; }

        public PaymentLibraryAccess(PaymentLibViewModel paymentProcessViewModel)
        {
            PaymentProcessViewModel = paymentProcessViewModel;
        }

        public bool IsExpressTender { get => PaymentProcessViewModel.IsExpressTender; set => PaymentProcessViewModel.IsExpressTender=value; }
        public bool IsPaymentPage { get => PaymentProcessViewModel.IsPaymentPage; set => PaymentProcessViewModel.IsPaymentPage= value; }

        /// <summary>
        /// Points the split-payment list and both UI lists at the same sequence, then collapses
        /// both split-payment panels, so the lists are filled but hidden.
        /// </summary>
        public void SetSplitPaumentValue(IEnumerable<PaymentWrapper> paymentWrappers)
        {
            PaymentProcessViewModel.SplitPayments = paymentWrappers;
            PaymentProcessViewModel.SplitPaymentsUI = paymentWrappers;
            PaymentProcessViewModel.OutstandingSplitPaymentsUI = paymentWrappers;
            PaymentProcessViewModel.ShowSplitPayments = Visibility.Collapsed;
            PaymentProcessViewModel.ShowOutstandingSplitPayments = Visibility.Collapsed;
        }
        public void PaymentShortcut(object extensionModel, bool isProductAvailable, bool isBusy)
        {
            // Returns at once while the bridge reports that item binding is running.
            if (PaymentProcessViewModel.PaymentToClientBridge.IsBindItemRunning)
                return;
            // Ignores the shortcut when the outstanding amount, total minus already paid, is zero
            // or less (total 100, paid 100 gives 0) and the first split payment shown already uses
            // this extension's custom type.
            if (PaymentProcessViewModel.PaymentToClientBridge.TotalAmount - PaymentProcessViewModel.AlreadyPaidAmt <= 0 && PaymentProcessViewModel.SplitPaymentsUI?.FirstOrDefault()?.POSPaymentTypeId == (extensionModel as ExtensionViewModel).CustomTypeId)
                return;
                var select = extensionModel as ExtensionViewModel;
            // Starts a payment only when the selection wraps a payment extension, products are
            // available and nothing is busy; an argument that is not an ExtensionViewModel gives
            // null here and does nothing.
            if (select?.Model is Core.Extension.PaymentExtensionBase && isProductAvailable && !isBusy)
            {
                PaymentProcessViewModel.Payment(select);
            }
        }

        public async Task<OperationResult<IEnumerable>> GetLoyaltyProgram(CancellationToken token)
        {
            // A new repository is made on each call, and it is given the view model's sync engine
            // and the caller's token.
            return await new LoyaltyProgramRepositry().GetLoyaltyProgramCollection(PaymentProcessViewModel.SyncEngine, token);
        }

        public async Task OfferManagementForBulkOrder()
        {
             await PaymentProcessViewModel.OfferManagementForBulkOrder();

        }

        public async Task PaymentTask(object extension)
        {
            // An argument that is not an ExtensionViewModel reaches the view model as null.
            await PaymentProcessViewModel.PaymentTask(extension as ExtensionViewModel);
        }
    }
}
