/*
 * Tender-selection part of the payment screen's view model. Its bindable properties drive panel
 * widths, keyboards, summaries and the split-payment lists. Assigning SelectedTenderPayment saves
 * the old tender and calls Payment, which runs PaymentTask for the newly chosen tender.
 * CustomerConfigurationCheck and SalesManConfigurationCheck return true when billing must stop,
 * and send the user to pick or edit the missing party. Other methods reorder or restrict tenders
 * to a default, recalculate offers for bulk orders, remove a tender and recompute split amounts,
 * load banks for a payment row, and show toast messages.
 */
using Evvevo.POS.BusinessAccess.DataAccess;
using Evvevo.POS.BusinessEngine.DataAccess;
using Evvevo.POS.Core;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.LibraryHelper;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.DomainHelper.BusinessEngine.DataAccess;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Evvevo.POS.WPF.Shared;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace Evvevo.POS.Platform.Payment.ViewModel
{
    public partial class PaymentLibViewModel : OkCancelViewModel<ViewModelBase>
    {
        #region Properties

        /// <summary>
        /// The setter raises a change notification only when a whole new sequence is assigned, so
        /// the view refreshes by replacement.
        /// </summary>
        public IEnumerable<PaymentWrapper> SplitPaymentsUI
        {
            get
            {
                return this.splitPaymentsUI;
            }

            set
            {
                this.splitPaymentsUI = value;
                this.OnPropertyChanged("SplitPaymentsUI");
            }
        }

        public Visibility ShowSplitPayments
        {
            get
            {
                return this.showSplitPayments;
            }
            set
            {
                this.showSplitPayments = value;
                this.OnPropertyChanged("ShowSplitPayments");
            }
        }

        public IEnumerable<PaymentWrapper> OutstandingSplitPaymentsUI
        {
            get
            {
                return this.outstandingSplitPaymentsUI;
            }

            set
            {
                this.outstandingSplitPaymentsUI = value;
                this.OnPropertyChanged("OutstandingSplitPaymentsUI");
            }
        }

        public Visibility ShowOutstandingSplitPayments
        {
            get
            {
                return this.showOutstandingSplitPayments;
            }
            set
            {
                this.showOutstandingSplitPayments = value;
                this.OnPropertyChanged("ShowOutstandingSplitPayments");
            }
        }

        /// <summary>
        /// Unlike most properties here, this setter raises no change notification. The same is true
        /// of SalesActAsOrderDetails, OrderSummaryVisibility, SalesPersonContent and Modifiers, so
        /// a bound view is not told when code changes them.
        /// </summary>
        public Key KeyPressed
        {
            get
            {
                return this.keyPressed;
            }
            set
            {
                this.keyPressed = value;
            }
        }

        public string SalesActAsOrderDetails
        {
            get
            {
                return salesActAsOrderDetails;
            }
            set
            {
                salesActAsOrderDetails = value;
            }
        }

        public Visibility OrderSummaryVisibility
        {
            get
            {
                return this.orderSummaryVisibility;
            }
            set
            {
                this.orderSummaryVisibility = value;
            }

        }

        public string SalesPersonContent
        {
            get
            {
                return this.salesPersonContent;
            }
            set
            {
                this.salesPersonContent = value;
            }

        }

        public ModifierKeys Modifiers
        {
            get
            {
                return this.modifiers;
            }
            set
            {
                this.modifiers = value;
            }
        }

        public ExtensionViewModel SelectedTenderPayment
        {
            get
            {
                return this.selectedtenderPayment;
            }

            set
            {
                // The outgoing tender is saved before it is overwritten so that
                // AssignPreviousTenderScreen can restore it. Assigning the same tender again makes
                // PreviousSelectedTender equal to the current one.
                this.PreviousSelectedTender = this.selectedtenderPayment;
                this.selectedtenderPayment = value;
                // Any pending add-customer prompt is hidden whenever the tender changes.
                this.ShowAddCustomerMessage = Visibility.Collapsed;
                this.OnPropertyChanged("SelectedTenderPayment");
                // A null tender only clears the selection and starts no payment flow. For a
                // non-null tender, Payment sees it already selected and goes straight to
                // PaymentTask.
                if (value is not null)
                {
                    this.Payment(value);
                }
            }
        }

        public Visibility AlphaNumericKeyBoardVisibility
        {
            get
            {
                return this.alphaNumericKeyBoardVisibility;
            }
            set
            {
                this.alphaNumericKeyBoardVisibility = value;
                this.OnPropertyChanged("AlphaNumericKeyBoardVisibility");
            }
        }

        public Visibility NumericKeyBoardVisibility
        {
            get
            {
                return this.numericKeyboardVisibility;
            }
            set
            {
                this.numericKeyboardVisibility = value;
                this.OnPropertyChanged("NumericKeyBoardVisibility");

            }
        }

        public Visibility ShowPaymenetSummaryForSales
        {
            get
            {
                return this.showPaymenetSummaryForSales;
            }
            set
            {
                this.showPaymenetSummaryForSales = value;
                this.OnPropertyChanged("ShowPaymenetSummaryForSales");
            }
        }

        public Visibility ShowPaymentSummary
        {
            get
            {
                return this.showPaymentSummary;
            }
            set
            {
                this.showPaymentSummary = value;
                this.OnPropertyChanged("ShowPaymentSummary");
            }
        }

        public Visibility ShowTotalAmountForSO
        {
            get
            {
                return this.showTotalAmountForSO;
            }
            set
            {
                this.showTotalAmountForSO = value;
                this.OnPropertyChanged("ShowTotalAmountForSO");
            }
        }

        public Visibility MultiCurrencyVisibility
        {
            get
            {
                return this.multiCurrencyVisibility;
            }
            set
            {
                this.multiCurrencyVisibility = value;
                this.OnPropertyChanged("MultiCurrencyVisibility");
            }
        }

        public Visibility ShowIntegratedPaymentMsg
        {
            get
            {
                return this.showIntegratedPaymentMsg;
            }
            set
            {
                this.showIntegratedPaymentMsg = value;
                this.OnPropertyChanged("ShowIntegratedPaymentMsg");
            }
        }

        public Visibility ShowIntegratedPaymentErrorMsg
        {
            get
            {
                return this.showIntegratedPaymentErrorMsg;
            }
            set
            {
                this.showIntegratedPaymentErrorMsg = value;
                this.OnPropertyChanged("ShowIntegratedPaymentErrorMsg");
            }
        }

        public double LeftPanelMinWidth
        {
            get
            {
                return this.leftPanelMinWidth;
            }
            set
            {
                this.leftPanelMinWidth = value;
                this.OnPropertyChanged("LeftPanelMinWidth");
            }
        }

        public double RightPanelMinWidth
        {
            get
            {
                return this.rightPanelMinWidth;
            }
            set
            {
                this.rightPanelMinWidth = value;
                this.OnPropertyChanged("RightPanelMinWidth");
            }
        }

        public string SalesOrderButtonContent
        {
            get
            {
                return this.salesOrderButtonContent;
            }
            set
            {
                this.salesOrderButtonContent = value;
                this.OnPropertyChanged("SalesOrderButtonContent");
            }
        }

        public string SalesOrderButtonKey
        {
            get
            {
                return this.salesOrderButtonKey;
            }
            set
            {
                this.salesOrderButtonKey = value;
                this.OnPropertyChanged("SalesOrderButtonKey");
            }
        }

        public bool IsCreditSalePopup
        {
            get
            {
                return this.isCreditSalePopup;
            }
            set
            {
                this.isCreditSalePopup = value;
                this.OnPropertyChanged("IsCreditSalePopup");
            }
        }

        public bool BillMarginButtonControl
        {
            get
            {
                return this.billMarginButtonControl;
            }
            set
            {
                this.billMarginButtonControl = value;
                this.OnPropertyChanged("BillMarginButtonControl");
            }
        }
        public bool BillMarginButtonControlSplit
        {
            get
            {
                return this.billMarginButtonControlSplit;
            }
            set
            {
                this.billMarginButtonControlSplit = value;
                this.OnPropertyChanged("BillMarginButtonControlSplit");
            }
        }

        public bool IsAdvance
        {
            get
            {
                return this.isAdvance;
            }
            set
            {
                this.isAdvance = value;
                this.OnPropertyChanged("IsAdvance");
            }
        }

        public string SplitPaymentCompleteButtonContent
        {
            get
            {
                return this.splitPaymentCompleteButtonContent;
            }
            set
            {
                this.splitPaymentCompleteButtonContent = value;
                this.OnPropertyChanged("SplitPaymentCompleteButtonContent");
            }
        }

        public string PaymentSummaryHeader
        {
            get
            {
                return this.paymentSummaryHeader;
            }
            set
            {
                this.paymentSummaryHeader = value;
                this.OnPropertyChanged("PaymentSummaryHeader");
            }
        }

        public string BackContent
        {
            get
            {
                return this.backContent;
            }
            set
            {
                this.backContent = value;
                this.OnPropertyChanged("BackContent");
            }
        }

        public SalesOrder LocalSalesOrder { get; set; }

        public SalesOrderCommon LocalSalesOrderCommon { get; set; }

        public ExtensionViewModel PreviousSelectedTender { get; set; }

        public InvoiceDetailBuilderAccess InvoiceDetailBuilderAccess { get; set; }

        public InvoiceDetailRepositryAccess InvoiceDetailRepositryAccess { get; set; }
        public CreditSaleExceedViewModel CreditSaleExceedViewModel { get; set; }

        #endregion Properties

        /// <summary>
        /// Forwards the exception to the client bridge, with an optional dialog title that defaults
        /// to empty.
        /// </summary>
        internal void ClientException(InternalException internalException, string title = "")
        {
            this.PaymentToClientBridge.PostClientException(internalException, title);
        }

        public void NormalPayment()
        {
            // Nothing happens while items are still being bound. Otherwise payment content is
            // assigned only when the bridge reports products are available.
            if (this.PaymentToClientBridge.IsBindItemRunning)
            {
            }
            else if (this.PaymentToClientBridge.IsProductAvailable)
            {
                this.PaymentToClientBridge.AssignPaymentContent();
            }
        }

        /// <summary>
        /// Puts the configured default tender first in the list, or shows it alone when tender
        /// types are restricted. A DefaultTender of "None" leaves the list alone. "Customer" uses
        /// the customer's payment type passed in. Any other value is taken as the tender name
        /// itself.
        /// </summary>
        public void RefreshPaymentTypes(string customerPaymentType = null)
        {
            string priorityPaymentType = null;
            switch (AppSettings.WebReporter.ConfigurationFactory.DefaultTender)
            {
                case "None":
                    return;
                case "Customer":
                    priorityPaymentType = customerPaymentType;
                    break;
                default:
                    priorityPaymentType = AppSettings.WebReporter.ConfigurationFactory.DefaultTender;
                    break;
            }
            // This covers "Customer" mode with no customer type supplied: the list is left
            // unchanged.
            if (string.IsNullOrEmpty(priorityPaymentType))
            {
                return;
            }

            Log.Debug("priorityPaymentType is " + priorityPaymentType);
            Log.Debug("customerPaymentType is " + customerPaymentType);
            // With restriction on and a matching tender present, only the matching tenders are
            // offered. With restriction on and no match, the code falls through; the lookup below
            // also finds nothing, so the list stays unchanged.
            if (AppSettings.WebReporter.ConfigurationFactory.RestrictPaymentTypes && AvailableTypes.Any(x => x.CustomTypeName == priorityPaymentType))
            {
                AssignAvailableTenderTypes(AvailableTypes.Where(x => x.CustomTypeName == priorityPaymentType));              
                return;
            }

            var paymentType = AvailableTypes.FirstOrDefault(x => x.CustomTypeName == priorityPaymentType);
            if (paymentType != null)
            {
                // The tender is moved ahead of every other by giving it one less than the smallest
                // display order. For example, orders 1, 2, 3 give it 0. This happens even when it
                // already had the smallest order. Min() cannot see an empty list here, because a
                // match was found.
                paymentType.DisplayOrder = AvailableTypes.Select(x => x.DisplayOrder).Min() - 1;
                AssignAvailableTenderTypes(AvailableTypes);
            }
        }

        /// <summary>
        /// Returns true when payment must stop for customer reasons, and false when billing may go
        /// on. The checks run in order, and the first one that fails decides the result.
        /// </summary>
        public bool CustomerConfigurationCheck()
        {
            // Sales Order customer is not mandatory
            if (CartSegment.CartType == CartType.SalesOrderReturn)
                return false;

            // Sales orders and issue returns always need a customer, as do the mandatory or
            // customer-first settings and the cart-level flag. The picker opens only if the user
            // answers Yes, but billing is blocked either way.
            if ((AppSettings.WebReporter.ConfigurationFactory.CustomerMandatory || AppSettings.WebReporter.ConfigurationFactory.PerformCustomerAdditionFirstBeforeBilling || CartSegment.CartType == CartType.SalesOrder || CartSegment.CartType == CartType.IssueReturn || CartSegment.CartConfigSegment.IsCustomermandatory)
                && CartSegment.Customer == null)
            {
                string text = CartSegment.CartType == CartType.SalesOrder ? Resources.Cust_Mandatory_Order : Resources.Cust_Mandatory_Invoice;
                DialogResult result = AlertHelper.CustomerSelectionMandate(text);
                if (result == DialogResult.Yes)
                {
                    this.PaymentToClientBridge.CustomerClick();
                }
                return true;
            }
            // The amount rule applies only when the organisation's country is India, and only when
            // the total is strictly greater than 50000. A total of exactly 50000 passes.
            if (AppSettings.WebReporter.ConfigurationFactory?.Organization?.CountryName?.Equals("India", StringComparison.OrdinalIgnoreCase) == true && CartSegment.TotalAmount > 50000)
            {
                if (CartSegment.Customer == null)
                {
                    // With no customer, the picker opens without asking after the alert.
                    AlertHelper.CustomerSelectionMandateBasedOnAmount(50000);
                    this.PaymentToClientBridge.CustomerClick();
                    return true;
                }
                else if (CartSegment.CartType != CartType.SalesOrder && CartSegment.Customer is Customer c && (string.IsNullOrEmpty(c.Name) || string.IsNullOrEmpty(c.Address1) || c.StateCode == 0))
                {

                    // Customers missing a name, Address1 or a non-zero state code must be
                    // completed, except on sales orders. The edit screen opens only on OK, and
                    // only when quick add and edit are not restricted. The method still returns
                    // true when the edit is skipped.
                    DialogResult result = AlertHelper.CustomerFillingMandateBasedOnAmount(50000, AppSettings.WebReporter.CurrentBaseProduct.RestrictQuickAddCustomerAndEdit);
                    if (result == DialogResult.OK && !AppSettings.WebReporter.CurrentBaseProduct.RestrictQuickAddCustomerAndEdit)
                    {
                        this.PaymentToClientBridge.CustomerEditTrigger();
                    }
                    return true;
                }
            }
            // On invoices with NIF required, a blank or whitespace-only NIF opens the customer
            // editor. The IsNullOrEmpty test runs first, so Trim is never called on null.
            if (CartSegment.CartType == CartType.Invoice && AppSettings.WebReporter.ConfigurationFactory.NifMandatoryForCustomers && CartSegment.Customer is Customer customer && (string.IsNullOrEmpty(customer.NifNumber) || string.IsNullOrWhiteSpace(customer.NifNumber.Trim())))
            {
                AlertHelper.NifNumberMandatoryForCustomer();
                this.PaymentToClientBridge.CustomerEditTrigger();
                return true;
            }

            return false;
        }

        public void SetMinWidthForPanel()
        {
            // Splits the main window 65/35 and sets each panel's minimum to 90% of its share. A
            // 1000-wide window gives 650 → 585 and 350 → 315. This reads
            // Application.Current.MainWindow, so a main window must exist.
            double leftWidth = (Application.Current.MainWindow.ActualWidth * 65) / 100;
            this.LeftPanelMinWidth = (leftWidth * 90) / 100;
            double rightWidth = (Application.Current.MainWindow.ActualWidth * 35) / 100;
            this.RightPanelMinWidth = (rightWidth * 90) / 100;
        }

        /// <summary>
        /// Returns true when payment must stop because a salesperson is missing. Sales-order
        /// returns and issue returns are never checked.
        /// </summary>
        public bool SalesManConfigurationCheck()
        {
            // Sales Order salesperson is not mandatory
            if (CartSegment.CartType == CartType.SalesOrderReturn || CartSegment.CartType == CartType.IssueReturn)
                return false;

            // The conditional operator binds more loosely than ||. With third-party login only
            // OrderSalesPersonMandatory counts; otherwise the BILLSM setting or the cart's own
            // flag does.
            bool shouldCheckSalesmanMandatory = AppSettings.WebReporter.AppType.ThirdPartyLoginAccess 
                ? AppSettings.WebReporter.ConfigurationFactory.OrderSalesPersonMandatory : AppSettings.WebReporter.GetConfigBoolValues("BILLSM") || CartSegment.CartConfigSegment.IsSalesmanMandatory;

            // The first branch covers sales orders that are not payment recordings. The user is
            // prompted, and the result is true even if they decline to pick.
            if (shouldCheckSalesmanMandatory && !CartSegment.IsRecordPayment && CartSegment.CartType == CartType.SalesOrder && CartSegment.SalesMan == null)
            {
                DialogResult result = AlertHelper.SalesManSelectionMandateForOrder();
                if (result == DialogResult.Yes)
                {
                    this.PaymentToClientBridge.SalesManClick();
                }
                return true;
            }
            else if ((AppSettings.WebReporter.GetConfigBoolValues("BILLSM") || CartSegment.CartConfigSegment.IsSalesmanMandatory) 
                && (CartSegment.CartType == CartType.Invoice && CartSegment.SalesMan == null && !CartSegment.IsRecordPayment)
                && AppSettings.WebReporter.CurrentBaseProduct.ShowSalesMan)
            {
                DialogResult result = AlertHelper.SalesManSelectionMandate();
                if (result == DialogResult.Yes)
                {
                    this.PaymentToClientBridge.SalesManClick();
                }
                return true;
            }
            return false;
        }

        public async Task OfferManagementForBulkOrder()
        {
            // Recalculates offers for bulk orders only; other carts are left untouched.
            if (CartSegment.IsBulkOrder)
            {
                // Clears the earlier confirmation state so that an offer accepted in an earlier
                // pass does not carry over into this one.
                BillGridModelItems.PaymentAction = null;
                BillGridModelItems.IsConfirmationAccepted = false;
                BillGridModelItems.ConfirmationOfferList = null;

                // Cart items are refreshed only when a scheme or special bill discount is applied.
                if (CartSegment.TotalSchemeBillDiscountAmount != 0 || CartSegment.TotalSpecialBillDiscountAmount != 0)
                {
                    BillGridModelItems.RefreshCartItems(true);
                }
                // Drops the bill-level entries and keeps the other offer types. A null list stays
                // null because of the ?. chain.
                BillGridModelItems.MultipleOfferList = BillGridModelItems.MultipleOfferList?.Where(i => i.MultipleOffertype != MultipleOffertype.Bill)?.ToList();
                IEnumerable<Offer> activeOffers = ConfirmBeforeBillingOffers();

                // Both this model's and the parent's busy flags are cleared before the calculation
                // is awaited.
                this.IsBusy = false;
                this.ParentModel.IsBusy = false;

                List<Product> sourceItems = BillGridModelItems.BillItem ?? new List<Product>();

                // Items are passed sorted by Key, highest first.
                IEnumerable<Product> sortItems = sourceItems.OrderByDescending(s => s.Key);

                // Returns and issue carts pass null offers. The amount passed excludes every extra
                // charge: a total of 1200 with 100 freight and 50 delivery gives 1050. The result
                // is then applied through UpdateOfferCalculationTask.
                var result = await new OfferCalculationAccess().PerformOfferCalculation(CartSegment.CartType is CartType.SalesOrderReturn or CartType.Issue ? null : activeOffers, sortItems, null, this.SyncEngine, true, (PaymentToClientBridge.TotalAmount - (CartSegment.MiscCharges + CartSegment.PackingCharge + CartSegment.FreightCharges + CartSegment.DeliveryCharge)), CartSegment, BillGridModelItems.MultipleOfferList, BillGridModelItems.NextProductListResult, BillGridModelItems.IsConfirmationAccepted, CancellationToken.None);
                await BillGridModelItems.UpdateOfferCalculationTask(result);
            }
        }

        /// <summary>
        /// Runs the offer calculation over the whole bill, as at payment time, without applying
        /// it: the result carries the offers to notify and any error.
        /// </summary>
        private Task<OperationResult<OfferResult>> ValidateOfferCalculation()
        {
            // Passes the same amount and sorted items as the bulk-order path, but gives offers for
            // every cart type and leaves the confirmation state as it is.
            IEnumerable<Product> sortItems = (BillGridModelItems.BillItem ?? new List<Product>()).OrderByDescending(s => s.Key);
            return new OfferCalculationAccess().PerformOfferCalculation(ConfirmBeforeBillingOffers(), sortItems, null, this.SyncEngine, true, (PaymentToClientBridge.TotalAmount - (CartSegment.MiscCharges + CartSegment.PackingCharge + CartSegment.FreightCharges + CartSegment.DeliveryCharge)), CartSegment, BillGridModelItems.MultipleOfferList, BillGridModelItems.NextProductListResult, BillGridModelItems.IsConfirmationAccepted, CancellationToken.None);
        }

        public async void Payment(ExtensionViewModel extension)
        {
            // Express tender mode ignores selection unless split-margin control is on. A bind in
            // progress also ignores it.
            if (!BillMarginButtonControlSplit && this.IsExpressTender)
                return;

            if (this.PaymentToClientBridge.IsBindItemRunning)
            {
                return;
            }

            // Selecting a tender cancels any pending back-to-sale state.
            this.IsBackToSalePressed = false;

            PaymentToClientBridge.ClearSearchText();
            // A different tender goes through the setter, which calls this method again. On that
            // second call the tender matches, so PaymentTask runs once for it. Choosing the
            // current tender again runs PaymentTask directly and returns focus to search.
            if (this.SelectedTenderPayment != extension)
            {
                this.SelectedTenderPayment = extension;
            }
            else
            {
                await this.PaymentTask(extension);
                PaymentToClientBridge.SearchViewFocus();
            }
        }

        public async void RemoveTender(PaymentWrapper paymentWrapper)
        {
            // Payments already processed outside the screen cannot be removed: advance usage,
            // loyalty through the BFL addon, and wallet through the EFT addon. For these only an
            // alert is shown.
            if (paymentWrapper.PaymentCatagory == PaymentCatagory.AdvanceUsage ||
               (paymentWrapper.PaymentCatagory == PaymentCatagory.Loyalty &&  paymentWrapper.Payment.AddonPk == POSConstants.BFLAddonCode) ||
                (paymentWrapper.PaymentCatagory == PaymentCatagory.WALLET && paymentWrapper.Payment.AddonPk == POSConstants.EFTAddOnCode))
            {
               
                AlertHelper.ProcessedPaymentAlert(paymentWrapper.Payment.Name);
            }
            else
            {
                DialogResult result = AlertHelper.RemoveTenderAlert(paymentWrapper.Payment.Name);
                if (result == DialogResult.Yes)
                {
                    // Leaving integrated payment switches to the first available tender. Through
                    // the setter this starts that tender's payment flow. The Multi Currency check
                    // below then reads the new selection.
                    if (this.SelectedTenderPayment.Name == "IntegratedPayment")
                    {
                        SelectedTenderPayment = AvailableTypes.FirstOrDefault();
                    }
                    if (this.SelectedTenderPayment.Name == "Multi Currency")
                    {
                        MultiCurrencyVisibility = Visibility.Collapsed;
                    }
                    this.ShowToastMsg = Visibility.Collapsed;
                    // The flag is set before the split amounts are recalculated with the removal
                    // flag true, and the screen is refreshed afterwards.
                    this.IsPaymentAdded = true;
                    await this.CalculateSplitPayment(paymentWrapper, true);
                    this.RefreshTenderScreen();
                }
            }
        }

        /// <summary>
        /// Loads banks through the sync engine. When a result comes back, the wrapper's BankDetails
        /// gets a "Select Bank" entry with Id 0 first, followed by the banks. The returned value is
        /// the raw list without that entry. A null result leaves BankDetails untouched.
        /// </summary>
        public async Task<IEnumerable<Banks>> Banks(PaymentWrapper wrapper)
        {
            OperationResult<IEnumerable<Banks>> resultMsg = await new BanksAccess().GetBankDetails(this.SyncEngine, CancellationToken.None);

            if (resultMsg.Result != null)
            {
                List<Banks> banksList = new List<Banks>();
                banksList.Add(new Banks() { Branch = string.Empty, BsrCode = string.Empty, Id = 0, Name = "Select Bank", ShortName = string.Empty });
                banksList.AddRange(resultMsg.Result.ToList());
                wrapper.BankDetails = banksList;
            } 
            
            return resultMsg.Result;
        }

        public void AssignPreviousTenderScreen()
        {
            // Clears the pending action, then restores the earlier tender. The setter records the
            // current one as previous, so calling this twice in a row swaps between the two
            // tenders. A non-null tender restarts the payment flow.
            this.PreviousPaymentAction = null;
            this.SelectedTenderPayment = this.PreviousSelectedTender;
            this.RefreshTenderScreen();
        }

        public void ShowAlertToastMessage(string message)
        {
            this.ToastAlertMessage = message;
            // Goes through Collapsed first so that a toast already on screen still changes to
            // Visible again for the new message. ShowRedAlertToastMessage does the same for the
            // red toast.
            this.ShowAlertToastMsg = Visibility.Collapsed;
            this.ShowAlertToastMsg = Visibility.Visible;
        }

        public void ShowRedAlertToastMessage(string message)
        {
            this.ToastRedAlertMessage = message;
            this.ShowRedAlertToastMsg = Visibility.Collapsed;
            this.ShowRedAlertToastMsg = Visibility.Visible;
        }
    }
}
