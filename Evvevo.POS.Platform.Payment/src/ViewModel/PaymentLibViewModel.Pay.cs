/*
 * Drives the payment page's checkout flow: it keeps the running list of split tenders and its
 * totals, and routes a "pay" request down different paths by cart type and settings. Pay first
 * revalidates offers and can hand control to the offer flow through
 * BillGridModelItems.PaymentAction, which later calls NormalPaymentExecution or
 * PaySoAdvanceAmount. For advance carts with direct orders it checks the server link, asks the
 * cashier to confirm loan and advance amounts, and then either completes payment or seeds the
 * split list with a loan tender. SplitPayments, the UI lists, the totals and the paymentGroup
 * field are shared state written by several of these methods.
 */
using Evvevo.POS.Core;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.LibraryHelper;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.CoreHelper;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.DataAccess.BusinessAccess;
using Evvevo.POS.Platform.Payment.Helpers;
using Evvevo.POS.Platform.Payment.View;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Evvevo.POS.WPF.Shared.ExtensionHelper;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using CartType = Evvevo.POS.Core.Domain.Models.CartType;

namespace Evvevo.POS.Platform.Payment.ViewModel
{
    public partial class PaymentLibViewModel : OkCancelViewModel<ViewModelBase>
    {
        #region Methods
        /// <summary>
        /// Rebuilds the split list from a copy of SplitPayments, adds or removes one tender, then
        /// recomputes every total and the UI lists from that copy. Any exception is logged, the
        /// payment buttons are re-enabled, and the inner exception of the wrapped error is thrown.
        /// </summary>
        private async Task CalculateSplitPayment(PaymentWrapper result, bool isRemoveTender = false)
        {
            try
            {
                var splitPay = SplitPayments?.ToList();

                if (splitPay == null)
                {
                    splitPay = new List<PaymentWrapper>();
                }

                // When the app type forbids repeating a tender, an existing entry with the same
                // POSPaymentTypeId is dropped first, so the new entry replaces it rather than
                // being added beside it.
                if (!AppSettings.WebReporter.AppType.AllowMultipleSameTenders && splitPay.Any(i => i.POSPaymentTypeId == result.POSPaymentTypeId))
                {
                    splitPay.Remove(splitPay.First(i => i.POSPaymentTypeId == result.POSPaymentTypeId));
                }

                if(isRemoveTender)
                {
                    ToastAlertMessage = Resources.Payment_Removed_Msg;
                    ShowToastMsg = Visibility.Visible;
                    // On removal the removed tender's PaidAmount comes off AlreadyPaidAmt, and
                    // AssignPreviousTender is set.
                    AlreadyPaidAmt -= result.PaidAmount;
                    AssignPreviousTender = true;
                    splitPay.Remove(result);
                }
                else
                {
                    splitPay.Add(result);
                }

                TotalAmount = CartSegment.UITotalAmount;
                // TotalPaidAmt is the rounded sum of PaidAmount over the updated list, so it
                // follows the list rather than a running counter.
                TotalPaidAmt = DoubleHelper.RoundedDouble(splitPay.Sum(item => item.PaidAmount));
                // For advance carts the target is the advance plus the net loan, not the cart
                // total. Example: advance 500, loan 1000, tenders summing to 1200 give ToBePaid
                // 300.
                ToBePaid = (CartSegment.CartType == CartType.Advance ? CartSegment.AdvanceAmount + CartSegment.TotalNetLoanAmount : PaymentToClientBridge.TotalAmount) - TotalPaidAmt;

                // ToBePaidWithCurrency is assigned only when the list holds at least one
                // multi-currency tender; otherwise it keeps its previous value.
                if (splitPay.FirstOrDefault(i => i.PaymentCatagory == PaymentCatagory.Multi_Currency) is PaymentWrapper multiTender)
                {
                    ToBePaidWithCurrency = splitPay.FirstOrDefault()?.PaidAmountWithCurrency;
                }
                SplitPayments = splitPay;

                // With this setting, loyalty and multi-currency tenders move to a separate
                // outstanding list, and each section is shown only when its list has entries.
                // Without it, every tender goes to SplitPaymentsUI and both visibility flags stay
                // unchanged.
                if (AppSettings.WebReporter.AppType.PaymentSummaryExcludingOutstanding)
                {
                    SplitPaymentsUI = splitPay?.Where(i => i.PaymentCatagory != PaymentCatagory.Loyalty && i.PaymentCatagory != PaymentCatagory.Multi_Currency).ToList();
                    OutstandingSplitPaymentsUI = splitPay?.Where(i => i.PaymentCatagory == PaymentCatagory.Loyalty || i.PaymentCatagory == PaymentCatagory.Multi_Currency).ToList();

                    if (SplitPaymentsUI != null && SplitPaymentsUI.Count() > 0)
                    {
                        ShowSplitPayments = Visibility.Visible;
                    }
                    else
                    {
                        ShowSplitPayments = Visibility.Collapsed;
                    }

                    if (OutstandingSplitPaymentsUI != null && OutstandingSplitPaymentsUI.Count() > 0)
                    {
                        ShowOutstandingSplitPayments = Visibility.Visible;
                    }
                    else
                    {
                        ShowOutstandingSplitPayments = Visibility.Collapsed;
                    }
                }
                else
                {
                    SplitPaymentsUI = splitPay;
                }

                // The UI total adds service charges and subtracts the net loan, and it sums only
                // SplitPaymentsUI, so tenders moved to the outstanding list are left out. Example:
                // tenders 300 and 200 with a 10 service charge and no loan give 510.
                TotalPaidAmtUI = DoubleHelper.RoundedDouble(SplitPaymentsUI.Sum(item => item.PaidAmount + item.ServiceChargeAmount) - CartSegment.TotalNetLoanAmount);
                EnablePaymentRunning();
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex,
                    string.Empty, "", "", "",
                    InternalExceptionType.Common,
                    ErrorCode.PaymentCalculation, ExceptionType.ERROR, true);

                Log.Error(internalException, MethodBase.GetCurrentMethod());

                EnablePaymentRunning();
                throw internalException.InnerException;
            }
        }

        /// <summary>
        /// Pays this instance.
        /// </summary>
        public async void Pay()
        {
            #region Extension Payment Check

            // When offer validation fails or returns notification offers, the payment is handed to
            // the offer flow on a background task, which is not awaited, and Pay returns without
            // running NormalPaymentExecution.
            if (BillGridModelItems != null)
            {
                var result = await ValidateOfferCalculation();

                if (result.HasError || result?.Result?.NotificationOffers?.Any() == true)
                {
                    Task.Run(async () =>
                    {
                        OperationResult<OfferResult> extenionResult;
                        // With no PaymentAction yet, offers are validated again and
                        // PaySoAdvanceAmount is stored as the follow-up action; otherwise the
                        // first validation result is reused.
                        if (BillGridModelItems.PaymentAction == null)
                        {
                            extenionResult = await ValidateOfferCalculation();
                            BillGridModelItems.PaymentAction = new Action(PaySoAdvanceAmount);
                        }
                        else
                        {
                            extenionResult = result;
                        }

                        SplitExtensionPayment(extenionResult);

                    });

                    return;
                }
            }
             #endregion

            // Only advance carts with direct orders enabled start the running state and need a
            // reachable network and server; on failure a warning is shown, the buttons are
            // re-enabled and payment stops.
            if(CartSegment.CartType == CartType.Advance)
            {
                if (AppSettings.WebReporter.AppType.AllowDirectOrder)
                {
                    StartPaymentRunning();

                    if (!NetworkInterface.GetIsNetworkAvailable() || !(await CheckConnectionHelper.CheckConnection(AppSettings.WebReporter.WebReporterLink)))
                    {
                        OperationResult<bool> result = new OperationResult<bool>();

                        InternalException internalException = ExceptionHandler.Exception(ExceptionHelper.CustomException(ExceptionType.WARNING.ToString()), Resources.UnableToConnectServerWarning, "", "", "", InternalExceptionType.Common, ErrorCode.WarningMessage, ExceptionType.WARNING);

                        result.InternalException = internalException;

                        ShowException.ShowError(internalException);

                        EnablePaymentRunning();

                        result.Result = false;

                        return;
                    }
                        
                    // NormalPaymentExecution is async void, so Pay does not wait for it to finish.
                    NormalPaymentExecution();
                }
                else
                {
                    NormalPaymentExecution();
                }
            }
            else
            {
                NormalPaymentExecution();
            }
        }
        /// <summary>
        /// Reports a failed offer validation and stops, or else points PaymentAction at
        /// NormalPaymentExecution and passes the result to UpdateOfferCalculation. This replaces
        /// any action set earlier in Pay.
        /// </summary>
        private async void SplitExtensionPayment(OperationResult<OfferResult> result)
        {
            if (result.HasError)
            {
                ClientException(result.InternalException, string.Empty);
                return;
            }

            // A NotifyWhenAmountReach offer needs NotifyOffers to return true before the offer
            // calculation is applied; if it returns false, nothing is updated.
            if (result?.Result?.NotificationOffers != null && result.Result.NotificationOffers.Any() && result.Result.NotificationOffers.Any((i) => i.NotificationOfferType == NotificationOfferType.NotifyWhenAmountReach))
            {
                if (!NotifyOffers(result.Result.NotificationOffers))
                    return;

                BillGridModelItems.PaymentAction = new Action(NormalPaymentExecution);
                BillGridModelItems.UpdateOfferCalculation(result);
            }
            else
            {
                BillGridModelItems.PaymentAction = new Action(NormalPaymentExecution);
                BillGridModelItems.UpdateOfferCalculation(result);
            }
        }

        /// <summary>
        /// Marks the payment as an advance and re-enters Pay, which runs the offer and connection
        /// checks again.
        /// </summary>
        private void PaySoAdvanceAmount()
        {
            IsAdvance = true;
            Pay();
        }

        /// <summary>
        /// Stops when CustomerConfigurationCheck returns true; in every other case it seeds the
        /// loan tender and totals through AssignPaymentProperties.
        /// </summary>
        private async Task PaySoAdvance()
        {
            if(CustomerConfigurationCheck())
            {
                return;
            }
            else if(!string.IsNullOrEmpty(CartSegment.DONumber) && IsAdvance)
            {
                await AssignPaymentProperties();
                return;
            }
            await AssignPaymentProperties();
        }

        /// <summary>
        /// Advance carts with direct orders go through the connection check, the confirmation
        /// prompts and the optional advance dialog, in that order. Any negative answer or cancel
        /// returns without completing. Other advance carts complete at once. Non-advance carts go
        /// through the customer check into AssignPaymentProperties.
        /// </summary>
        private async void NormalPaymentExecution()
        {
            if (CartSegment.CartType == CartType.Advance)
            {
                if (AppSettings.WebReporter.AppType.AllowDirectOrder)
                {
                    // Unlike the check in Pay, this failure path does not call
                    // EnablePaymentRunning before returning.
                    if (!NetworkInterface.GetIsNetworkAvailable() || !(await CheckConnectionHelper.CheckConnection(AppSettings.WebReporter.WebReporterLink, 0.02)))
                    {
                        OperationResult<bool> result = new OperationResult<bool>();

                        InternalException internalException = ExceptionHandler.Exception(ExceptionHelper.CustomException(Resources.UnableToConnectServerWarning), Resources.UnableToConnectServerWarning, "", "", "", InternalExceptionType.UnableToAccessServer, ErrorCode.WarningMessage, ExceptionType.ERROR, false);

                        result.InternalException = internalException;

                        ShowException.ShowError(internalException);

                        result.Result = false;

                        return;
                    }
                    // With a delivery order number, the cashier must confirm the net loan amount
                    // against the payment type whose AddonPk equals BFLAddonCode.
                    if (!string.IsNullOrEmpty(CartSegment.DONumber))
                    {
                        if (AlertHelper.BFLSalesOrderAdvanceMessage(DoubleHelper.RoundedStringWithCurrency(CartSegment.TotalNetLoanAmount), PaymentHelper.ActivePaymentTypes.FirstOrDefault(i => i.AddonPk == POSConstants.BFLAddonCode).Name) != DialogResult.Yes)
                            return;
                    }

                    // tobepaid is the part of the cart not covered by the loan. Example: total
                    // 5000 and loan 5000 give 0, which needs a zero-advance confirmation when
                    // there is no delivery order.
                    var tobepaid = (CartSegment?.TotalAmount ?? 0) - (CartSegment?.TotalNetLoanAmount ?? 0);
                    if (tobepaid <= 0.0 && string.IsNullOrEmpty(CartSegment.DONumber))
                    {
                        if(AlertHelper.ZeroAdvanceAmount() != DialogResult.Yes)
                            return;
                    }
                    // The advance dialog is shown only when there is something left to pay and the
                    // order is not being edited. OK copies the entered hand cash into the cart and
                    // the bridge, and cancel stops the payment.
                    if (AppSettings.WebReporter.ConfigurationFactory.PromptAdvanceAmount && tobepaid > 0 && !CartSegment.IsOrderEdit)
                    {
                        AdvanceCashHandViewModel = new AdvanceCashHandViewModel(this);
                        var view = new AdvanceCashHand(AdvanceCashHandViewModel);
                        if (ShowWindowHelper.ShowDialog(Resources.Advance, view, 550, 490, 460, 410, SizeToContent.WidthAndHeight, ResizeMode.NoResize, isDialog: true) == DialogResult.OK)
                        {
                            CartSegment.AdvanceAmount = AdvanceCashHandViewModel.HandCash;
                            if (AdvanceCashHandViewModel.HandCash > 0)
                            {
                                IsAdvance = true;
                            }
                            PaymentToClientBridge.AdvanceAmount = CartSegment.AdvanceAmount;
                            PaymentToClientBridge.UIAdvanceAmount = DoubleHelper.RoundedStringWithCurrency(CartSegment.AdvanceAmount);
                        }
                        else
                        {
                            return;
                        }
                    }

                    // An advance seeds the loan tender and returns. No advance and no delivery
                    // order completes payment on a background task that is not awaited. A delivery
                    // order without an advance seeds the loan tender and then completes.
                    if(IsAdvance)
                    {
                        await PaySoAdvance();
                        return;
                    }
                    else if(!IsAdvance && string.IsNullOrEmpty(CartSegment.DONumber))
                    {
                        Task.Run(async () =>
                        {
                        await PaymentComplete(true);
                        });
                        return;
                    }
                    else if(!IsAdvance && !string.IsNullOrEmpty(CartSegment.DONumber))
                    {
                        await PaySoAdvance();
                    }
                    else
                    {
                        return;
                    }

                    await PaymentComplete(true);
                }
                else
                {
                    await PaymentComplete(true);
                }
            }
            else
            {
                if(CustomerConfigurationCheck())
                {
                    return;
                }
                await AssignPaymentProperties();
            }
        }

        /// <summary>
        /// Builds a single loan tender for a delivery order that has no sales order number yet; in
        /// any other case it returns null. The tender comes from the ThirdPartyFinance payment
        /// extension, falling back to the first extension, and is tagged with the BFL payment
        /// type's name and id.
        /// </summary>
        private async Task<List<PaymentWrapper>> GetPaymentWrappersWithLoanDetails(double totalLoanAmount)
        {
            if (string.IsNullOrEmpty(CartSegment.DONumber) || CartSegment.SalesOrderNumber != 0)
            {
                return null;
            }
            var wrapper = new PaymentWrapper() { Payment = new PaymentType() };

            wrapper.Amount = CartSegment.TotalAmount;
            wrapper.Customer = CartSegment.Customer;
            wrapper.Doctor = CartSegment.VerticalObjects?["Doctor"] as Doctor;
            // Credit and advance carts offer account payment types, and other carts offer all
            // active payment types.
            wrapper.Payments = (CartSegment.CartType == CartType.Credit || CartSegment.CartType == CartType.Advance) ? PaymentHelper.ActiveAccountPaymentTypes : PaymentHelper.ActivePaymentTypes;
            wrapper.CouponMasters = PaymentHelper.ActiveCouponMasters;

            var extensionViewModel = CoreConfigurationHelper.GetPaymentWPFExtensions().Select(p => new ExtensionViewModel(p)).FirstOrDefault(i => i.UniqueName == "ThirdPartyFinance");

            extensionViewModel.CustomTypeName = PaymentHelper.ActivePaymentTypes.FirstOrDefault(i => i.AddonPk == POSConstants.BFLAddonCode).Name;
            extensionViewModel.CustomTypeId = PaymentHelper.ActivePaymentTypes.FirstOrDefault(i => i.AddonPk == POSConstants.BFLAddonCode).Id;
            var payment = (extensionViewModel.Model as IPaymentWPFExtension ?? CoreConfigurationHelper.GetPaymentWPFExtensions().FirstOrDefault()).BuildNew(wrapper);

            payment.CustomTypeName = extensionViewModel.CustomTypeName;
            payment.CustomTypeId = extensionViewModel.CustomTypeId;
            payment.CartType = CartSegment.CartType;
            payment.SyncEngine = SyncEngine;

            wrapper.Payment = await GetPaymentType(payment.CustomTypeId, wrapper);
            string paymentGroupValue = EnumHelper.GetDescription(payment.Catagory);
            // With custom payment groups enabled, a CUSTOM TENDER category is grouped under the
            // payment type's own Type value instead.
            if (AppSettings.WebReporter.AppType.IsCustomPaymentGroup && paymentGroupValue.Equals("CUSTOM TENDER", StringComparison.OrdinalIgnoreCase))
            {
                paymentGroupValue = wrapper.Payment.Type;
            }
            // The group is stored in the shared paymentGroup field as well as on the wrapper.
            paymentGroup = await GetPaymentGroup(paymentGroupValue);
            wrapper.Payment.GroupId = paymentGroup.Id;
            wrapper.Payment.AddonPk = POSConstants.BFLAddonCode;
            wrapper.PaymentCatagory = payment.Catagory;
            wrapper.POSPaymentType = paymentGroup.Name;
            wrapper.POSPaymentTypeName = payment.CustomTypeName;
            wrapper.POSPaymentTypeId = payment.CustomTypeId;

            // The loan counts as both paid and already paid. The balance is the advance when there
            // is one, else the total minus the loan. Example: total 5000, loan 4000 and no advance
            // give balance 1000 and PayableAmount -1000.
            wrapper.PaidAmount = totalLoanAmount;
            wrapper.Product = BillGridModelItems.ModelBillItem;
            wrapper.AlreadyPaid = totalLoanAmount;
            wrapper.Balance = CartSegment.AdvanceAmount > 0 ? CartSegment.AdvanceAmount : CartSegment.TotalAmount - totalLoanAmount;
            payment.PayableAmount = totalLoanAmount - CartSegment.TotalAmount;
            payment.IsExpressTender = IsExpressTender;
            payment.IsPaymentPage = IsPaymentPage;
            List<PaymentWrapper> paymentWrapper = new List<PaymentWrapper>();
            paymentWrapper.Add(wrapper);
            return paymentWrapper;
        }

        /// <summary>
        /// Resets the payment page to a state where only the loan is paid. All three lists get the
        /// same single-item list, or null when no loan tender applies, and both summary sections
        /// are hidden before the bridge refreshes its content.
        /// </summary>
        private async Task AssignPaymentProperties()
        {
            double totalLoanAmount = CartSegment.TotalNetLoanAmount;
            var paymentWrapper = await GetPaymentWrappersWithLoanDetails(totalLoanAmount);
            
            TotalAmount = CartSegment.UITotalAmount.ToString();
            TotalPaidAmt = totalLoanAmount;
            TotalPaidAmtUI = 0.0;
            AlreadyPaidAmt = totalLoanAmount;
            // Same target rule as in CalculateSplitPayment, with the local loan amount. Example:
            // an advance cart with advance 1000 and loan 4000 gives ToBePaid 1000.
            ToBePaid = (CartSegment.CartType == CartType.Advance ? CartSegment.AdvanceAmount + totalLoanAmount : PaymentToClientBridge.TotalAmount) - TotalPaidAmt;
            SplitPayments = paymentWrapper;
            SplitPaymentsUI = paymentWrapper;
            OutstandingSplitPaymentsUI = paymentWrapper;
            ShowSplitPayments = Visibility.Collapsed;
            ShowOutstandingSplitPayments = Visibility.Collapsed;

            PaymentToClientBridge.AssignPaymentContent();
        }

        /// <summary>
        /// Checks the plan limits before PaymentComplete. A restricted invoice quota blocks every
        /// cart except advance carts, and a free plan with no internet asks the cashier again until
        /// the connection returns or the answer is not Yes.
        /// </summary>
        public async void PaymentCompleteTask(bool isdirectCall = false)
        {
            if (CartSegment.CartType != CartType.Advance && AppSettings.WebReporter.IsInvoiceRestricted)
            {
                AlertHelper.InvoiceLimitReachedAlertMessage();
                EnablePaymentRunning();
                return;
            }
            // The condition is evaluated again after each Yes, so the loop ends only when internet
            // is available or the cashier declines, and declining re-enables the buttons.
            while ("Free".Equals(AppSettings.WebReporter.PlanName, StringComparison.OrdinalIgnoreCase) && !AppSettings.WebReporter.IsInternetAvailable())
            {
                DialogResult result = AlertHelper.FreePlanRestrictionAlertMessage();
                if (result != DialogResult.Yes)
                {
                    EnablePaymentRunning();
                    return;
                }
            }
            await PaymentComplete(isdirectCall);
        }
        #endregion
    }
}
