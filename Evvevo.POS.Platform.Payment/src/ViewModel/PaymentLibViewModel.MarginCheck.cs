/*
 * Decides whether the extension payment may run by comparing the cart's profit percentage with
 * minimum margins from the customer and from configuration. It then either awaits the payment task
 * or calls EnablePaymentRunning, and failures are logged before also calling EnablePaymentRunning.
 */
namespace Evvevo.POS.Platform.Payment.ViewModel
{
    using Evvevo.POS.Core.Exceptions;
    using Evvevo.POS.Core.Settings;
    using Evvevo.POS.CoreHelper.DataBase.Models;
    using Evvevo.POS.WPF.Shared.ViewModel;
    using System;
    using System.Reflection;

    public partial class PaymentLibViewModel : OkCancelViewModel<ViewModelBase>
    {
        private async void ExtensionPayment()
        {
            try
            {
                var customer = (Customer)CartSegment?.Customer;

                // Payment proceeds when the hard margin check is inactive (control off or warning
                // mode on), when both minimums are zero, when the customer minimum is met, or when
                // a positive configured minimum is met. For example, with the control on, warning
                // off, config 0, customer minimum 15 and profit 12, it takes the else branch. A
                // null customer makes the customer comparisons false.
                if (!(!AppSettings.WebReporter.ConfigurationFactory.WarningOnMinimumMarginControl && AppSettings.WebReporter.ConfigurationFactory.ControlOnMinimumMargin)
                    || ((AppSettings.WebReporter.ConfigurationFactory.MinimumMarginFromProfitConfig == 0 && customer?.MinimumMarginControl == 0)
                        || CartSegment?.TotalProfitPercentage >= customer?.MinimumMarginControl
                        || (AppSettings.WebReporter.ConfigurationFactory.MinimumMarginFromProfitConfig > 0 && CartSegment.TotalProfitPercentage >= AppSettings.WebReporter.ConfigurationFactory.MinimumMarginFromProfitConfig)))
                {
                    await ExtensionPaymentTask();
                }
                else
                {
                    EnablePaymentRunning();
                }
            }
            catch (Exception exception)
            {
                // Errors from the awaited task land here too, since an async void method has no
                // caller to observe them.
                InternalException internalException = ExceptionHandler.Exception(exception, exception.Message, string.Empty, string.Empty, string.Empty, InternalExceptionType.Common, ErrorCode.POSPAYMENTEXCEPTION, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, MethodInfo.GetCurrentMethod());
                EnablePaymentRunning();
            }
        }
    }
}
