/*
 * Handles leaving the payment page of a sale. CancelCommand, bound through CancelPaymentCommand,
 * resets the splitter column widths and, for a sales invoice, restores the totals from its
 * selected sale. It calls Cancel only when the settings flyout is closed. Cancel refuses to leave
 * when an integrated payment is among the split payments, and asks before discarding recorded
 * payments. It then clears credit-cart advance state and the split payments, swaps the main
 * content back to the sale view and focuses the search box.
 */
namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Management;
    using System.Windows;
    using System.Windows.Input;

    using Evvevo.POS.Core.Common;
    using Evvevo.POS.Core.Domain.Models;
    using Evvevo.POS.Core.Exceptions;
    using Evvevo.POS.Core.Helpers;
    using Evvevo.POS.Core.Properties;
    using Evvevo.POS.Core.Settings;
    using Evvevo.POS.CoreHelper;
    using Evvevo.POS.CoreHelper.DataBase.Models;
    using Evvevo.POS.CoreHelper.HelperModels;
    using Evvevo.POS.Platform.CommonClient.Helpers;
    using Evvevo.POS.WPF.Shared.Helpers;
    using Evvevo.POS.WPF.Shared.ViewModel;

    [SuppressMessage(
        "Microsoft.Security",
        "CA2109:ReviewVisibleEventHandlers",
        Justification = "[Review][New Change]Need to Review in below face.")]
    public class PaymentPageViewModel : ViewModelBase<SalesViewModel>
    {
        private ICommand cancelCommand;

        private ICommand okCommand;

        public PaymentPageViewModel(SalesViewModel model)
            : base(model)
        {
        }

        public PaymentMadeEvent PaymentMadeEvent { get; set; }

        public ICommand CancelPaymentCommand
        {
            get
            {
                // Created on first read and cached, so every binding gets the same command
                // instance; the same pattern backs OkPaymentCommand.
                return this.cancelCommand ??
                       (this.cancelCommand =
                        new RelayCommand<bool>(this.CancelCommand, null));
            }
        }

        public ICommand OkPaymentCommand
        {
            get
            {
                return this.okCommand ??
                       (this.okCommand =
                        new RelayCommand(this.Tender, null));
            }
        }

        /// <summary>
        /// The command parameter is forwarded to Cancel, whose result is not checked here, so the
        /// flyout is closed and focus moved even when Cancel declines to leave.
        /// </summary>
        public void CancelCommand(bool isBackToSale)
        {
            // Both splitter widths, plus the collection entry one when that view model exists, are
            // reset to the configured width converted to a string.
            this.Model.Model.SalesViewModel.RightHandUserFirstColumnDefinitionWidth = AppSettings.WebReporter.GridSplitterWidth.ToString();
            this.Model.Model.SalesViewModel.StandardUserFirstColumnDefinitionWidth = AppSettings.WebReporter.GridSplitterWidth.ToString();
            if (this.Model.Model.SalesViewModel.CollectionEntryViewModel != null)
            {
                this.Model.Model.SalesViewModel.CollectionEntryViewModel.StandardUserFirstColumnDefinitionWidth = AppSettings.WebReporter.GridSplitterWidth.ToString();
            }

            // When a sales invoice is being paid, total and subtotal both take the selected sale's
            // total, e.g. 42.5 fills all four fields with 42.5 or its rounded currency text, and
            // record-payment mode is switched off.
            if (this.Model.Model.SalesViewModel.SalesInvoiceViewModel != null)
            {
                this.Model.TotalViewModel.TotalAmount = this.Model.Model.SalesViewModel
                                                            .SalesInvoiceViewModel.SelectedSale.TotalAmount;

                this.Model.TotalViewModel.SubTotal = this.Model.Model.SalesViewModel.SalesInvoiceViewModel.SelectedSale.TotalAmount;

                this.Model.TotalViewModel.UITotalAmount = DoubleHelper.RoundedStringWithCurrency(this.Model.Model.SalesViewModel
                                                            .SalesInvoiceViewModel.SelectedSale.TotalAmount);

                this.Model.TotalViewModel.UISubTotal = DoubleHelper.RoundedStringWithCurrency(this.Model.Model.SalesViewModel.SalesInvoiceViewModel.SelectedSale.TotalAmount);

                this.Model.Model.SalesViewModel.IsProductAvailable = false;
                this.Model.CartSegment.IsRecordPayment = false;
                this.Model.Model.SalesViewModel.SalesInvoiceViewModel.SalesInvoiceSelectionViewModel.RecordPaymentFailed();
            }

            // Cancel runs only while the settings flyout is closed, and the flyout is forced
            // closed afterwards in either case.
            if (!this.Model.Model.SettingsBasicViewModel.IsFlyoutsOpen)
            {
                this.Cancel(isBackToSale);
            }

            this.Model.Model.SettingsBasicViewModel.IsFlyoutsOpen = false;
            this.Model.PaymentViewModel.PaymentLibraryInstance.PaymentToClientBridge.PaymentTextBlockFocus();
        }

        /// <summary>
        /// Returns true only after navigating back to the sale view. It returns false when an
        /// integrated payment blocks leaving or when the user does not confirm discarding recorded
        /// payments.
        /// </summary>
        public bool Cancel(bool isBackToSale, bool isSelectCustomerClicked = false, bool isRecordPayment = false)
        {
            // Integrated payments are not undone here: if any split payment has that category, an
            // alert is shown, receiving isSelectCustomerClicked, and nothing else changes.
            if (this.Model.PaymentViewModel.PaymentLibViewModel.SplitPayments != null && this.Model.PaymentViewModel.PaymentLibViewModel.SplitPayments.Any(i => i.PaymentCatagory == PaymentCatagory.IntegratedPayment))
            {
                AlertHelper.ProcessedPaymentAlert(isSelectCustomerClicked);
                return false;
            }
            else
            {
                // Recorded money needs a Yes before it is discarded, except on the record-payment
                // path. For example, TotalPaidAmt 12.5 with isRecordPayment false prompts, while a
                // value of 0 goes straight on.
                if (this.Model.PaymentViewModel.PaymentLibViewModel.TotalPaidAmt > 0 && !isRecordPayment)
                {
                    DialogResult res = AlertHelper.RemoveRecorderdPaymentsAlert();
                    if (res != DialogResult.Yes)
                    {
                        return false;
                    }
                }

                // For credit carts the advance flag and amount are cleared, and both currency
                // labels show a rounded zero.
                if (this.Model.CartSegment.CartType == CartType.CreditCartType)
                {
                    this.Model.PaymentViewModel.PaymentLibViewModel.IsAdvance = false;
                    this.Model.CartSegment.AdvanceAmount = 0;
                    this.Model.PaymentViewModel.PaymentLibViewModel.ToBePaidWithCurrency = DoubleHelper.RoundedStringWithCurrency(0);
                    this.Model.PaymentViewModel.PaymentLibViewModel.TotalPaidAmtUIWithCurrency = DoubleHelper.RoundedStringWithCurrency(0);
                }

                // Clears the split payments before the view is swapped, so the next payment starts
                // with none.
                this.Model.PaymentViewModel.PaymentLibraryAccess.SetSplitPaumentValue(null);

                // Replaces the main content with the view returned by GetView, then puts focus on
                // the search box.
                this.Model.Model.AssignNewContent(this.Model.Model.GetView());
                this.Model.SearchViewModel.Focus();

                return true;
            }
        }

        private void Tender()
        {
            if (this.PaymentMadeEvent != null)
            {
            }
        }
    }
}
