/*
 * Decides whether a credit, loyalty or gift-voucher tender may go ahead, and resets or toggles
 * payment state around it. CreditSaleTenderValidation blocks the walk-in customer and gets a
 * verdict from IsValidCustomerCreditSaleOperations. It turns each verdict other than Success into
 * a dialog through CrediSaleValidationErrors, and runs again when the user answers Yes. Each path
 * in it that rejects the tender returns focus to a search box and calls EnablePaymentRunning,
 * which clears the flags that StartPaymentRunning sets. The loyalty and voucher checks fetch live
 * data, put the needed lists on the PaymentWrapper, and return a status that the matching
 * ...ValidationErrors method maps to an alert.
 */
namespace Evvevo.POS.Platform.Payment.ViewModel
{
    using Evvevo.POS.BusinessEngine.DataAccess;
    using Evvevo.POS.CoreHelper;
    using Evvevo.POS.CoreHelper.DataBase.Models;
    using Evvevo.POS.CoreHelper.HelperModels;
    using Evvevo.POS.DataAccess.BusinessAccess;
    using Evvevo.POS.DataAccess.DBAccess.DataAccess;
    using Evvevo.POS.Core;
    using Evvevo.POS.Core.Common;
    using Evvevo.POS.Core.Domain.Models;
    using Evvevo.POS.Core.Extension;
    using Evvevo.POS.Core.Helpers;
    using Evvevo.POS.Core.LibraryHelper;
    using Evvevo.POS.Core.Properties;
    using Evvevo.POS.Core.Settings;
    using static Evvevo.POS.Core.Settings.AppSettings.WebReporter;
    using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
    using Evvevo.POS.Platform.Payment.BusinessAccess;
    using Evvevo.POS.Platform.Payment.DataAccess;
    using Evvevo.POS.Platform.Payment.View;
    using Evvevo.POS.Platform.SyncEngine.Helpers;
    using Evvevo.POS.WPF.Shared.Helpers;
    using Evvevo.POS.WPF.Shared.ViewModel;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using Helpers = Evvevo.POS.WPF.Shared.Helpers;
    using Payment = Evvevo.POS.CoreHelper.DataBase.Models.Payment;

    /// <summary>
    /// Class PaymentLibViewModel.
    /// </summary>
    /// <seealso cref="Evvevo.POS.WPF.Shared.ViewModel.OkCancelViewModel{Evvevo.POS.WPF.Shared.ViewModel.ViewModelBase}" />
    public partial class PaymentLibViewModel : OkCancelViewModel<ViewModelBase>
    {
        #region Public Methods
        /// <summary>
        /// Credits the sale tender validation.
        /// </summary>
        /// <param name="payment">Type of the payment.</param>
        /// <returns>System.String.</returns>
        public async Task<OperationResult<bool>> CreditSaleTenderValidation(PaymentBase payment)
        {
            // Result is left untouched on every rejecting path and set to true only where the
            // credit tender is accepted.
            OperationResult<bool> result = new();
            // The credit checks apply only when the payment needs a customer, asks for a
            // credit-limit check, and the cart holds a Customer; any other case falls to the else
            // branch and is accepted at once.
            if (payment.IsCustomerNeed
                    && payment.IsCheckCustomerCreditLimit
                    && (CartSegment.Customer != null)
                    && CartSegment.Customer is Customer)
            {
                // The walk-in customer can never buy on credit. Focus goes to the collection
                // search for collection entries and to the sales search view otherwise, and the
                // running flags are cleared.
                if (AppSettings.WebReporter.ConfigurationFactory.WalkInCustomerID == (CartSegment?.Customer as Customer).Id)
                {
                    AlertHelper.CreditSaleRestrictionForWlkcx();
                    if (CartType.CollectionEntry == CartSegment.CartType)
                    {
                        this.PaymentToClientBridge.CollectionSearchFocus();
                    }
                    else
                    {
                        this.PaymentToClientBridge.SearchViewFocus();
                    }
                    this.EnablePaymentRunning();
                    return result;
                }

                // Shows a loading window unless the cart is a bulk order, and may replace
                // CartSegment.Customer with a refreshed copy.
                CreditSaleValidation creditSaleValidation = await IsValidCustomerCreditSaleOperations(payment);
                // AllowAfterWarning means the amount is over the available credit but the settings
                // let the cashier mark it as a credit sale anyway, so a warning dialog asks for
                // that choice.
                if (CreditSaleValidation.AllowAfterWarning == creditSaleValidation)
                {
                    this.CreditSaleExceedViewModel = new CreditSaleExceedViewModel(this);
                    this.CreditSaleExceedViewModel.OkCaption = Resources.Mark_As_CreditSale;                    

                    CreditSaleExceedWarningView view = new CreditSaleExceedWarningView(this.CreditSaleExceedViewModel);
                    if (ShowWindowHelper.ShowDialog(Resources.MarkasCreditSale_Header, view, 550, 490, 550, 490, SizeToContent.WidthAndHeight, ResizeMode.NoResize) == Helpers.DialogResult.OK)
                    {                       
                        // Internet is checked again at this point. If it is gone, the verdict is
                        // downgraded to Fail, which falls through to the error branch below and
                        // shows the credit-limit check dialog.
                        if (!AppSettings.WebReporter.IsInternetAvailable())
                        {
                            creditSaleValidation = CreditSaleValidation.Fail;
                            this.PaymentToClientBridge.SearchViewFocus();
                            this.EnablePaymentRunning();
                        }
                        else
                        {
                            result.Result = true;
                            return result;
                        }

                    }
                    else
                    {
                        if (CartType.CollectionEntry == CartSegment.CartType)
                        {
                            this.PaymentToClientBridge.CollectionSearchFocus();
                        }
                        else
                        {
                            this.PaymentToClientBridge.SearchViewFocus();
                        }
                        this.EnablePaymentRunning();
                        return result;
                    }                   
                }

                // CrediSaleValidationErrors returns a dialog result only for Fail and for unlisted
                // values; the other verdicts show an alert and give None, so they end in the else
                // branch. Answering Yes re-runs the whole check, including the live fetch, and
                // each further Yes recurses again.
                if (CreditSaleValidation.Success != creditSaleValidation)
                {
                    Helpers.DialogResult dialogResult = this.CrediSaleValidationErrors(creditSaleValidation, payment);
                    if (dialogResult == Helpers.DialogResult.Yes)
                    {
                        return await this.CreditSaleTenderValidation(payment);
                    }
                    else
                    {
                        this.PaymentToClientBridge.SearchViewFocus();
                        this.EnablePaymentRunning();
                    }
                }
                else if (!this.isPaymentPage
                    && !this.CartSegment.IsBulkOrder)
                {
                    // A successful check outside the payment page and outside bulk orders still
                    // needs the cashier to confirm the credit sale.
                    Helpers.DialogResult dialogResult = AlertHelper.CreditSaleConfirmation();
                    if (dialogResult == Helpers.DialogResult.Yes)
                    {
                        result.Result = true;
                    }
                    else
                    {
                        if (CartType.CollectionEntry == CartSegment.CartType)
                        {
                            this.PaymentToClientBridge.CollectionSearchFocus();
                        }
                        else
                        {
                            this.PaymentToClientBridge.SearchViewFocus();
                        }
                        this.EnablePaymentRunning();
                    }
                }
                else
                {
                    // On the payment page or for a bulk order, a successful check is accepted
                    // without confirmation.
                    result.Result = true;
                }
            }
            else
            {

                result.Result = true;
            }

            return result;
        }

        /// <summary>
        /// Extensions the payment.
        /// </summary>
        /// <param name="result">The result.</param>
        public async void ExtensionPayment(OperationResult<OfferResult> result)
        {
            // On an error the exception is reported and the running flags are cleared, so nothing
            // is recalculated.
            if (result.HasError)
            {
                this.ClientException(result.InternalException, string.Empty);
                this.EnablePaymentRunning();
                return;
            }
            // Only an express tender whose offers include a NotifyWhenAmountReach notification
            // shows the notifications first. If NotifyOffers returns false, the payment stops and
            // focus goes back to the search view.
            if (IsExpressTender &&
                result?.Result?.NotificationOffers != null &&
                result.Result.NotificationOffers.Any(i => i.NotificationOfferType == NotificationOfferType.NotifyWhenAmountReach))
            {
                if (!NotifyOffers(result.Result.NotificationOffers))
                {
                    this.PaymentToClientBridge.SearchViewFocus();
                    this.EnablePaymentRunning();
                    return;
                }
                // This method is registered as the grid's PaymentAction before the offer
                // calculation is updated; the other branch does the same steps without the
                // notification step.
                BillGridModelItems.PaymentAction = ExtensionPayment;
                BillGridModelItems.UpdateOfferCalculation(result);
            }
            else
            {
                BillGridModelItems.PaymentAction = ExtensionPayment;
                BillGridModelItems.UpdateOfferCalculation(result);
            }
        }

        /// <summary>
        /// Confirms the before billing offers.
        /// </summary>
        /// <returns>IEnumerable&lt;Offer&gt;.</returns>
        public IEnumerable<Offer> ConfirmBeforeBillingOffers()
            => this.PaymentToClientBridge.ConfirmBeforeBillingOffers() as IEnumerable<Offer>;

        /// <summary>
        /// Leaves the payment page and clears the selected tender, every toast and both paid
        /// amounts. IsPaymentPage is set before IsPaymentPageVisibility, which is derived from it,
        /// so the visibility becomes collapsed.
        /// </summary>
        public void ResetValuesWhileBacktoSale()
        {
            IsBackToSalePressed = true;
            SelectedTenderPayment = null;
            ShowToastMsg = Visibility.Collapsed;
            ShowAlertToastMsg = Visibility.Collapsed;
            ShowRedAlertToastMsg = Visibility.Collapsed;
            TotalPaidAmt = 0;
            AlreadyPaidAmt = 0;
            IsPaymentPage = false;
            IsPaymentPageVisibility = BoolHelper.ToVisibility(IsPaymentPage);
        }

        #endregion Public Methods
        #region Private Methods
        /// <summary>
        /// Works in two modes. With no multi-currency splits, every currency gets the whole payment
        /// and is kept if dynamic exchange rates are on or it has a rate valid today. With splits,
        /// each split is matched to a currency by Id, that currency gets the split as its
        /// PaymentObject, and it is kept only if it has a rate valid today.
        /// </summary>
        private List<CurrencyMaster> GetUpdatedCurrencyMaster(List<CurrencyMaster> currencyMasterList, Payment paymentobj)
        {
            List<CurrencyMaster> cList = new();
            CurrencyMaster currency;
            List<ExchangeRateMaster> ex;
            // The currency objects passed in are changed in place: their PaymentObject is set and
            // their ExchangeRateMasters list is cut down.
            if (ListHelper.IsNullOrEmpty(paymentobj.MultiCurrencyPayments))
            {
                foreach (CurrencyMaster item in currencyMasterList)
                {
                    item.PaymentObject = paymentobj;
                    ex = new List<ExchangeRateMaster>();
                    // Only the first rate whose StartDate is on or before today and whose
                    // ValidUpTo is on or after today is kept, so the list ends with zero or one
                    // entry. For example, a rate from yesterday to next week is kept, and any
                    // later match is dropped.
                    if (item.ExchangeRateMasters.FirstOrDefault(i => i.StartDate.Date <= DateTime.Now.Date && i.ValidUpTo >= DateTime.Now.Date) != null)
                        ex.Add(item.ExchangeRateMasters.FirstOrDefault(i => i.StartDate.Date <= DateTime.Now.Date && i.ValidUpTo >= DateTime.Now.Date));
                    item.ExchangeRateMasters = ex;
                    if (AppSettings.WebReporter.CurrentBaseProduct.ConsiderDynamicExchangeRate || !ListHelper.IsNullOrEmpty(item.ExchangeRateMasters))
                    {
                        cList.Add(item);
                    }
                }
            }
            else
            {
                // If two splits share a MultiCurrencyId, the same currency object is added twice,
                // and its PaymentObject ends up as the later split.
                foreach (var pay in paymentobj.MultiCurrencyPayments)
                {
                    // Splits whose MultiCurrencyId matches no currency in the list are skipped.
                    currency = currencyMasterList.FirstOrDefault(i => i.Id == pay.MultiCurrencyId);
                    if (currency != null)
                    {
                        currency.PaymentObject = pay;
                        ex = new List<ExchangeRateMaster>();
                        if (currency.ExchangeRateMasters.FirstOrDefault(i => i.StartDate.Date <= DateTime.Now.Date && i.ValidUpTo >= DateTime.Now.Date) != null)
                            ex.Add(currency.ExchangeRateMasters.FirstOrDefault(i => i.StartDate.Date <= DateTime.Now.Date && i.ValidUpTo >= DateTime.Now.Date));
                        currency.ExchangeRateMasters = ex;
                        if (!ListHelper.IsNullOrEmpty(currency.ExchangeRateMasters))
                        {
                            cList.Add(currency);
                        }
                    }
                }
            }
            return cList;
        }

        /// <summary>
        /// Opens the cash drawer.
        /// </summary>
        public async void OpenCashDrawer()
        {
            // The drawer is opened only when the configuration reports one. Otherwise the
            // cash-drawer error is shown as an alert toast and the plain toast is hidden.
            if (ConfigFileResolver.ConfigInfo.IsCashDrawerAvailable)
            {
                PeripheralsHelper.OpenCashDrawer(CancellationToken.None);
            }
            else
            {
                ToastAlertMessage = Resources.Cash_Drawer_Err_msg;
                ShowToastMsg = Visibility.Collapsed;
                ShowAlertToastMsg = Visibility.Collapsed;
                ShowAlertToastMsg = Visibility.Visible;
            }
        }

        /// <summary>
        /// Adds the customer.
        /// </summary>
        private async void AddCustomer()
        {
            // The customer smart search is set only if cancelling the payment page returns true.
            if (this.PaymentToClientBridge.PaymentPageCancel(true))
            {
                this.PaymentToClientBridge.SetCustomerSmartSearch();
            }
        }
        /// <summary>
        /// Enables the payment running.
        /// </summary>
        public void EnablePaymentRunning()
        {
            // Clears both flags, while StartPaymentRunning sets only isPaymentRunning.
            this.isPaymentRunning = false;
            this.isPaymentSubmitRunning = false;
        }

        /// <summary>
        /// Marks a payment as running; EnablePaymentRunning clears it again.
        /// </summary>
        public void StartPaymentRunning()
        {
            this.isPaymentRunning = true;
        }

        /// <summary>
        /// Notifies the offers.
        /// </summary>
        /// <param name="notificationOffers">The notification offers.</param>
        private bool NotifyOffers(IEnumerable<NotificationOffers> notificationOffers)
            => this.PaymentToClientBridge.SalesLibraryAccess.TriggerNotifyOffer(notificationOffers);

        /// <summary>
        /// Credis the sale validation errors.
        /// </summary>
        /// <param name="creditSaleValidation">The credit sale validation.</param>
        /// <param name="payment">The payment.</param>
        private Helpers.DialogResult CrediSaleValidationErrors(CreditSaleValidation creditSaleValidation, PaymentBase payment)
        {
            // Returns None for every verdict except Fail and unlisted values, whose
            // CustomerCreditLimitCheck answer the caller uses to decide whether to retry.
            var dialogResult = Helpers.DialogResult.None;
            switch (creditSaleValidation)
            {
                case CreditSaleValidation.Exceed:
                    // For a Customer, Exceed opens the credit-limit error window and discards its
                    // result; any other customer type gets the plain excess alert.
                    if (CartSegment.Customer is Customer)
                    {                                      
                        this.CreditSaleExceedViewModel = new CreditSaleExceedViewModel(this);
                        CreditSaleExceedErrorView view = new CreditSaleExceedErrorView(this.CreditSaleExceedViewModel);
                        _ = ShowWindowHelper.ShowDialog(Resources.Credit_Limit_Error_Header, view, 550, 490, 550, 490, SizeToContent.WidthAndHeight, ResizeMode.NoResize);
                    }
                    else
                    {
                        AlertHelper.CustomerExcessCheck();
                    }
                    break;
                case CreditSaleValidation.NotAllowed:
                    AlertHelper.ToAllowCustomerCredit();
                    break;
                case CreditSaleValidation.Fail:
                    dialogResult =  AlertHelper.CustomerCreditLimitCheck();
                    break;
                case CreditSaleValidation.LiveFetchFail:
                    AlertHelper.CustomerFetchingException();
                    break;
                case CreditSaleValidation.Success:
                    break;              
                default:
                    dialogResult = AlertHelper.CustomerCreditLimitCheck();
                    break;
            }
            return dialogResult;
        }

        /// <summary>
        /// Loyalties the points validation errors.
        /// </summary>
        /// <param name="loyaltySaleValidation">The loyalty sale validation.</param>
        private void LoyaltyPointsValidationErrors(LoyaltytSaleValidation loyaltySaleValidation)
        {
            // Unlisted verdicts get the same alert as Fail, and Success shows nothing.
            switch (loyaltySaleValidation)
            {
                case LoyaltytSaleValidation.NotAllowed:
                    AlertHelper.ToAllowCustomerLoyalty();
                    break;
                case LoyaltytSaleValidation.Fail:
                    AlertHelper.CustomerLoyaltyCheck();
                    break;
                case LoyaltytSaleValidation.LiveFetchFail:
                    AlertHelper.CustomerFetchingException();
                    break;
                case LoyaltytSaleValidation.NoActive:
                    AlertHelper.NoActiveLoyalty();
                    break;
                case LoyaltytSaleValidation.NoPoints:
                    AlertHelper.NoPointsOrAmountForLoyalty();
                    break;
                case LoyaltytSaleValidation.Success:
                    break;
                default:
                    AlertHelper.CustomerLoyaltyCheck();
                    break;
            }
        }

        /// <summary>
        /// Gifts the voucher validation errors.
        /// </summary>
        /// <param name="giftVoucherValidation">The gift voucher validation.</param>
        private void GiftVoucherValidationErrors(GiftVoucherValidation giftVoucherValidation)
        {
            // There is no default case, so a value not listed here shows no alert.
            switch (giftVoucherValidation)
            {
                case GiftVoucherValidation.Success:
                    // No operation case.
                    break;
                case GiftVoucherValidation.Fail:
                    AlertHelper.GiftVoucherFailMessage();
                    break;
                case GiftVoucherValidation.NoVouchers:
                    AlertHelper.GiftVoucherNoVouchersAvailable();
                    break;
                case GiftVoucherValidation.NoSoldVouchers:
                    AlertHelper.GiftVoucherNoVouchersSoldMessage();
                    break;
            }
        }

        /// <summary>
        /// Determines whether [is valid customer credit sale operations] [the specified payment].
        /// </summary>
        /// <param name="payment">The payment.</param>
        /// <returns>CreditSaleValidation.</returns>
        private async Task<CreditSaleValidation> IsValidCustomerCreditSaleOperations(PaymentBase payment)
        {
            // Starts at Success, so a payment or customer that skips the checks below is accepted.
            Customer customer;
            CreditSaleValidation finalResult = CreditSaleValidation.Success;
            var customerBuildHelperAccess = new CustomerBuildHelperAccess();

            Window window = null;
            // The loading window is created only for non-bulk carts; it is closed both after the
            // checks and in the catch.
            if (!CartSegment.IsBulkOrder)
                window = ShowWindowHelper.ShowLoadingWindow("Credit Sale Processing...", this, false);
            try
            {
                if (payment.IsCustomerNeed && payment.IsCheckCustomerCreditLimit &&
                    CartSegment.Customer is Customer customerData)
                {
                    // The online path refreshes the customer and judges against live outstanding.
                    // The offline path judges only from the cached customer.
                    if (AppSettings.WebReporter.IsInternetAvailable())
                    {
                        Customer cartSegmentCustomer = CartSegment.Customer as Customer;
                        // Customers with an Id of zero or less are not fetched live, and the
                        // cart's own data is used.
                        if (cartSegmentCustomer.Id > 0)
                        {
                            OperationResult<Customer> customerResult = await customerBuildHelperAccess.GetLiveCustomerAsync(customerData, SyncEngine, CancellationToken.None);
                            if (customerResult != null && !customerResult.HasError && customerResult.Result != null)
                            {
                                customerData = customerResult.Result;
                                // The live record keeps the cart's outstanding and loyalty values,
                                // so those fields are not taken from the server response.
                                customerData.Outstanding = cartSegmentCustomer.Outstanding;
                                customerData.LoyaltyPointsValue = cartSegmentCustomer.LoyaltyPointsValue;
                                customerData.LoyaltyPoints = cartSegmentCustomer.LoyaltyPoints;
                                customerData.LoyaltyAmount = cartSegmentCustomer.LoyaltyAmount;
                                CartSegment.Customer = customerData;
                            }
                            else if (CartSegment.CartType != CartType.SalesReturn)
                            {
                                finalResult = CreditSaleValidation.LiveFetchFail;
                            }
                        }
                        customer = customerData;
                        // Credit not allowed gives NotAllowed. A CreditLimit of zero gives Success
                        // without any outstanding check. Sales returns skip the live credit
                        // lookup.
                        if (!customer.IsCreditAllowed)
                        {
                            finalResult = CreditSaleValidation.NotAllowed;
                        }
                        else if (customer.CreditLimit == 0)
                        {
                            finalResult = CreditSaleValidation.Success;
                        }
                        else if (CartSegment.CartType != CartType.SalesReturn)
                        {
                            OperationResult<CreditInfo> creditResult = await customerBuildHelperAccess.GetLiveCustomerCreditInfosAsync(customer, SyncEngine, CancellationToken.None);
                            if (creditResult != null && !creditResult.HasError && creditResult.Result != null)
                            {
                                var outstanding = creditResult.Result.Outstanding;
                                // Worked example: with CreditLimit 1000 and live outstanding 800,
                                // availableBalanceCredit is 200.
                                var availableBalanceCredit = customer.CreditLimit - outstanding;
                                // Sets the view model's Amount property: the paid amount on the
                                // payment page, and the wrapper amount otherwise.
                                Amount = IsPaymentPage ? payment.PaymentWrapper.PaidAmount : payment.PaymentWrapper.Amount;

                                // The cart gets a copy of its customer carrying the live
                                // outstanding, and that copy is saved through
                                // SaveLiveCustomerAsync before the limit is compared.
                                var newCustomer = ((Customer)CartSegment.Customer).ToModel();
                                newCustomer.Outstanding = outstanding;
                                CartSegment.Customer = newCustomer;
                                await new CustomerRepositryAccess().SaveLiveCustomerAsync(newCustomer, SyncEngine, CancellationToken.None);

                                // Continuing the example, an Amount of 250 is over 200. The
                                // verdict is AllowAfterWarning when the restriction setting is off
                                // and Exceed when it is on, while DontConsiderCreditLimit turns it
                                // into Success.
                                if (Amount > availableBalanceCredit && !AppSettings.WebReporter.ConfigurationFactory.DontConsiderCreditLimit)
                                {
                                    if (!AppSettings.WebReporter.ConfigurationFactory.RestrictCreditSaleAfterLimitReached)
                                    {
                                        finalResult = CreditSaleValidation.AllowAfterWarning;
                                    }
                                    else
                                    {
                                        finalResult = CreditSaleValidation.Exceed;
                                    }
                                }
                                else
                                {
                                    finalResult = CreditSaleValidation.Success;
                                }
                            }
                            else
                            {
                                finalResult = CreditSaleValidation.LiveFetchFail;
                            }
                        }
                    }
                    else if (!customerData.IsCreditAllowed)
                    {
                        finalResult = CreditSaleValidation.Fail;
                    }
                    else if (
                        !AppSettings.WebReporter.ConfigurationFactory.DontConsiderCreditLimit && CartSegment.CartType != CartType.SalesReturn)
                    {
                        finalResult = CreditSaleValidation.Fail;
                    }
                }
            }
            catch
            {
                // Any exception closes the loading window and gives Fail, which the caller shows
                // as the credit-limit check dialog.
                if (window != null)
                {
                    ShowWindowHelper.ShowLoadingClose(window, false);
                }
                return CreditSaleValidation.Fail;
            }
            if (window != null)
            {
                ShowWindowHelper.ShowLoadingClose(window, false);
            }
            return finalResult;
        }

        /// <summary>
        /// Checks that the cart's customer may redeem loyalty with this tender. None lets the
        /// redemption go on, with the loyalty programs handed to the wrapper; any other value names
        /// the alert that LoyaltyPointsValidationErrors shows.
        /// </summary>
        private async Task<LoyaltytSaleValidation> IsValidCustomerLoyaltyPointsOperations(PaymentBase payment, PaymentWrapper wrapper)
        {
            try
            {
                // The checks run in order: active programs exist, internet is available, the
                // customer is loyalty-eligible, live points are fetched, and the points or amount
                // are positive. The first one that fails decides the verdict.
                var loyaltyPrograms = await new LoyaltyProgramRepositry().GetLoyaltyProgram(SyncEngine, CancellationToken.None);
                if (loyaltyPrograms == null || loyaltyPrograms.HasError || ListHelper.IsNullOrEmpty(loyaltyPrograms.Result))
                {
                    return LoyaltytSaleValidation.NoActive;
                }
                // The points live on the server, so they cannot be checked offline.
                if (!AppSettings.WebReporter.IsInternetAvailable())
                {
                    return LoyaltytSaleValidation.Fail;
                }
                // If the cart's customer is not a Customer, the as-cast gives null, the property
                // access throws, and the catch returns Fail.
                Customer customer = CartSegment.Customer as Customer;
                if (!customer.IsLoyaltyApplicable)
                {
                    return LoyaltytSaleValidation.NotAllowed;
                }
                var pointsResult = await new CustomerBuildHelperAccess().GetLiveCustomerLoyaltyPointsInfosAsync(customer, SyncEngine, CancellationToken.None);
                if (pointsResult == null || pointsResult.HasError || pointsResult.Result == null)
                {
                    return LoyaltytSaleValidation.LiveFetchFail;
                }
                // The cart gets a copy carrying the live points; the customer object it held is not
                // changed in place.
                var loyaltyCustomer = customer.ToModel();
                loyaltyCustomer.LoyaltyPoints = pointsResult.Result;
                CartSegment.Customer = loyaltyCustomer;
                // NoPoints needs both sums to be zero or less; for example, 0 points with a
                // loyalty amount of 50 still succeeds. The cart already holds the live points even
                // when NoPoints is returned.
                if (pointsResult.Result.Sum(i => i.LoyaltyPoints) <= 0 && pointsResult.Result.Sum(i => i.LoyaltyAmount) <= 0)
                {
                    return LoyaltytSaleValidation.NoPoints;
                }
                // Only a successful check puts the program list on the wrapper, and the verdict
                // returned is Success.
                wrapper.LoyaltyPrograms = loyaltyPrograms.Result;
                return LoyaltytSaleValidation.Success;
            }
            catch
            {
                return LoyaltytSaleValidation.Fail;
            }
        }

        /// <summary>
        /// Determines whether [is valid gift voucher entry number operations] [the specified payment].
        /// </summary>
        /// <param name="wrapper">The payment wrapper.</param>
        /// <returns>GiftVoucherValidation.</returns>
        private async Task<GiftVoucherValidation> IsFetchGiftVoucherDetails(PaymentWrapper wrapper)
        {
            GiftVoucherValidation finalResult = GiftVoucherValidation.Success;

            Window loadingWindow = null;
            // The loading window is shown only for an express tender, and it is closed on both the
            // normal and the exception path.
            if (IsExpressTender)
            {
                loadingWindow = ShowWindowHelper.ShowLoadingWindow(Resources.Payment, null, false);
            }
            try
            {
                OperationResult<IEnumerable<GiftVoucher>> voucherResult =
                    await new GiftVoucherProcessor().GetGiftVouchersAsync();
                if (voucherResult != null
                    && !voucherResult.HasError
                    && voucherResult.Result != null)
                {                
                    // An empty list gives NoVouchers. For NoSoldVouchers, every voucher must have
                    // a details list with a count of exactly zero, because a null details list
                    // compares false.
                    if (voucherResult.Result.Count() == 0)
                    {                     
                        finalResult = GiftVoucherValidation.NoVouchers;                      
                    }
                    else if (voucherResult.Result.Count() > 0 && voucherResult.Result.All(i => i.GiftVoucherDetails?.Count == 0))
                    {
                        finalResult = GiftVoucherValidation.NoSoldVouchers;
                    }
                    else if (voucherResult.Result.Count() > 0 && voucherResult.Result.Any(i => i.GiftVoucherDetails?.Count > 0))
                    {
                        wrapper.GiftVouchers = voucherResult.Result;                        
                        finalResult = GiftVoucherValidation.Success;
                    }                   
                    else
                    {
                        finalResult = GiftVoucherValidation.Fail;
                    }
                }
                else
                {
                    // A null result, an error, or a null list from the processor gives Fail.
                    finalResult = GiftVoucherValidation.Fail;
                }
            }
            catch
            {
                if (IsExpressTender && loadingWindow != null)
                {
                    ShowWindowHelper.ShowLoadingClose(loadingWindow, false);
                }
                return GiftVoucherValidation.Fail;
            }

            if (IsExpressTender && loadingWindow != null)
            {
                ShowWindowHelper.ShowLoadingClose(loadingWindow, false);
            }

            return finalResult;
        }
        #endregion Private Methods
    }
}
