/*
 * Completes a cart's payment and turns it into a posted document. PaymentComplete gathers every
 * split tender into one PaymentMadeEvent, and SubmitPaymentAsync does the same for a single
 * tender; both pass it to RedirectSaleBuilder. The Enter key, tender clicks and the credit-sale
 * checks lead into those two paths. PerformSplitOperation then builds one Sale per bill-item
 * group, and PostInvoiceTask hands the result on to be saved. The isPaymentSubmitRunning flag and
 * calls to EnablePaymentRunning control whether another submit can begin.
 */
using Evvevo.POS.BusinessAccess.DataAccess;
using Evvevo.POS.BusinessEngine;
using Evvevo.POS.BusinessEngine.DataAccess;
using Evvevo.POS.Core;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.LibraryHelper;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.DataAccess;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MessageBoxImage = System.Windows.MessageBoxImage;

namespace Evvevo.POS.Platform.Payment.ViewModel
{
    public partial class PaymentLibViewModel : OkCancelViewModel<ViewModelBase>
    {
        /// <summary>
        /// Builds the event from SplitPayments and posts it. When isdirectCall is true, the event
        /// is skipped unless direct orders are allowed and the cart is a sales order.
        /// </summary>
        private async Task PaymentComplete(bool isdirectCall = false)
        {
            // Any exception is logged and shown through ClientException, and then
            // EnablePaymentRunning runs. The re-entry flag set below is not cleared in this
            // method.
            try
            {
                // Prevent to Run When Offline
                if (CartSegment.IsRecordPayment && !AppSettings.WebReporter.IsInternetAvailable())
                {
                    // This offline check for recording-payment carts runs before the re-entry flag
                    // is set, so a blocked attempt leaves the flag as it was.
                    EnablePaymentRunning();
                    return;
                }
                // Blocks a second submit while items are still binding or an earlier submit is
                // running. This exit skips EnablePaymentRunning.
                if (PaymentToClientBridge.IsBindItemRunning || isPaymentSubmitRunning)
                {
                    return;
                }
                else
                {
                    isPaymentSubmitRunning = true;
                }
                // Sales orders need a connection; other cart types may go ahead offline.
                if (!AppSettings.WebReporter.IsInternetAvailable() && CartSegment.CartType == CartType.SalesOrder)
                {
                    ShowAlertToastMessage(Resources.Check_Internet_Connection);
                    EnablePaymentRunning();
                    return;
                }
              
                if (isdirectCall && (!AppSettings.WebReporter.AppType.AllowDirectOrder || CartSegment.CartType != CartType.SalesOrder))
                {
                    // The null event lets PostPaymentMadeEvent build the document without any
                    // tender data.
                    await RedirectSaleBuilder(null, CancellationToken.None);
                    return;
                }

                // A negative ToBePaid means more was tendered than due. With one tender, that
                // tender must allow excess, and its PaidAmount is then raised to its full Amount.
                if (SplitPayments != null && SplitPayments.Count() == 1 && (ToBePaid < 0))
                {
                    if (!SplitPayments.First().Payment.IsAllowExcess)
                    {
                        AlertHelper.ExcesstenderNotAllowed();
                        EnablePaymentRunning();
                        return;
                    }
                    SplitPayments.First().PaidAmount = SplitPayments.First().Amount;
                }

                // With several tenders, only the last one is checked for IsAllowExcess, so the
                // excess is treated as belonging to that tender.
                if (SplitPayments != null && SplitPayments.Count() > 1 && (ToBePaid < 0) && !SplitPayments.Last().Payment.IsAllowExcess)
                {
                    AlertHelper.ExcesstenderNotAllowed();
                    EnablePaymentRunning();
                    return;
                }

                // Keys are the wrappers themselves. The same wrapper listed twice makes Add throw,
                // and the outer catch reports it.
                Dictionary<PaymentWrapper, string> split = new Dictionary<PaymentWrapper, string>();
                if (SplitPayments != null)
                {
                    foreach (var extensionViewModel in SplitPayments)
                    {
                        split.Add(extensionViewModel, string.Empty);
                    }
                }

                // SPLIT and SP are the defaults for a multi-tender bill. The blocks below may
                // replace them with values from the payment group.
                var paymentMadeEvent = new PaymentMadeEvent()
                {
                    BillType = "SPLIT",
                    TotalAmountPaid = TotalPaidAmt,
                    IsAllPaymentsSuccessful = true,
                    Denominations = new List<List<DenominationHelper>>(),
                    PaymentSplit = split,
                    InvoicePrefix = "SP",
                    OrderPrefix = paymentGroup?.SalesActAsOrderPrefix,
                    RrnCnDetails = new List<RrnCnDetails>()
                };
                // Under this setting, the group of the first tender supplies the prefixes, even
                // when there are several tenders.
                if (AppSettings.WebReporter.AppType.IsSplitPaymentPrefixFromGroup)
                {
                    if (SplitPayments != null && SplitPayments.Count() > 0)
                    {
                        string groupType = SplitPayments.FirstOrDefault().POSPaymentType;
                        paymentGroup = await GetPaymentGroup(groupType);
                        if (paymentGroup != null)
                        {
                            paymentMadeEvent.InvoicePrefix = paymentGroup?.InvoicePrefix;
                            paymentMadeEvent.OrderPrefix = paymentGroup?.SalesActAsOrderPrefix;
                        }
                    }
                }
                // Combines the denominations, RRN/CN details and redeemed vouchers of every tender
                // into the one event.
                foreach (var model in split.Keys)
                {
                    if (model.DenominationHelpers != null && model.DenominationHelpers.Count > 0)
                    {
                        paymentMadeEvent.Denominations.Add(model.DenominationHelpers);
                    }
                    if (model.RrnCnDetails != null)
                    {
                        // RrnCnDetails must hold a List. Any other collection type gives null from
                        // the as-cast, and the Count call then throws into the catch.
                        var localRrnCnDetails = model.RrnCnDetails as List<RrnCnDetails>;
                        if (localRrnCnDetails.Count > 0)
                        {
                            paymentMadeEvent.RrnCnDetails.AddRange(localRrnCnDetails);
                        }
                    }
                    if (model.RedeemedVoucherList != null)
                    {
                        var localGiftVoucherDetails = model.RedeemedVoucherList as List<SaleGiftVoucherDetail>;
                        if (localGiftVoucherDetails.Count > 0)
                        {
                            // GiftVoucherDetails is created only when some tender has vouchers, so
                            // it stays null otherwise.
                            paymentMadeEvent.GiftVoucherDetails = paymentMadeEvent.GiftVoucherDetails ?? new List<SaleGiftVoucherDetail>();
                            paymentMadeEvent.GiftVoucherDetails.AddRange(localGiftVoucherDetails);
                        }
                    }
                }
                // A single tender fetches its group again, even when the setting above already
                // did, and also sets PaymentGroupId. BillType becomes the category description for
                // integrated payments, otherwise the group name.
                if (SplitPayments?.Count() == 1)
                {
                    string groupType = SplitPayments.First().POSPaymentType;
                    paymentGroup = await GetPaymentGroup(groupType);
                    if (paymentGroup != null)
                    {
                        paymentMadeEvent.InvoicePrefix = paymentGroup?.InvoicePrefix;
                        paymentMadeEvent.OrderPrefix = paymentGroup?.SalesActAsOrderPrefix;
                        paymentMadeEvent.PaymentGroupId = paymentGroup.Id;
                        paymentMadeEvent.BillType = PaymentBase?.Catagory == PaymentCatagory.IntegratedPayment ? EnumHelper.GetDescription(PaymentBase.Catagory) : paymentGroup.Name;
                    }
                }
                // The balance is the excess as a positive number. For example, a ToBePaid of -20
                // gives a Balance of 20.
                paymentMadeEvent.Balance = Math.Abs(ToBePaid);
                await RedirectSaleBuilder(paymentMadeEvent, CancellationToken.None);
            }
            catch (Exception ex)
            {
                var exception = ExceptionHandler.Exception(ex);
                Log.Error(exception, MethodInfo.GetCurrentMethod());
                ClientException(exception);
                EnablePaymentRunning();
            }
        }

        /// <summary>
        /// Enter has three uses, checked in order. On a focused tender list item it selects that
        /// tender; otherwise it fires the tender action when tendering is enabled, or submits when
        /// submit is enabled.
        /// </summary>
        private async void ExecuteEnterCommand()
        {
            if (Keyboard.FocusedElement != null && Keyboard.FocusedElement is ListViewItem)
            {
                ListViewItem focusedControl = (ListViewItem)Keyboard.FocusedElement;
                this.SelectedTenderPayment = (ExtensionViewModel)focusedControl.Content;
            }
            else if (IsEnableTender)
            {
                TenderClickEvent();
            }
            else if (IsPaySubmit)
            {
                await PaymentComplete();
            }
        }
        /// <summary>
        /// Disables tendering first so that a repeated click cannot start a second tender.
        /// </summary>
        private async void TenderClickEvent()
        {
            IsEnableTender = false;
            ShowToastMsg = Visibility.Collapsed;
            if (PaymentBase.Catagory == PaymentCatagory.IntegratedPayment)
            {
                // When nothing is left to pay and the IntegrationPayment setting is off, it shows
                // a toast and returns. IsEnableTender stays false on this path.
                if (ToBePaid <= 0 && !AppSettings.WebReporter.AppType.IntegrationPayment)
                {
                    ToastAlertMessage = Resources.Sufficient_amount_received;
                    ShowToastMsg = Visibility.Visible;
                    return;
                }

                // Integrated payments go through the QR flow instead of TenderClickEventResult.
                await IntegratedPaymentQRViewModel.InitializeIntegratedPayment();
                return;
            }

            TenderClickEventResult(new OperationResult<bool> { Result = true });
        }
        /// <summary>
        /// Runs the chosen tender: first the credit-sale checks, then the parameter check, then the
        /// tender's customization step, and finally the success handling.
        /// </summary>
        public async void TenderClickEventResult(OperationResult<bool> operationResult)
        {
            // Exact ordinal match, so only the tender named "Credit Sale" gets the credit checks.
            if (PaymentBase.Name.Equals("Credit Sale", StringComparison.Ordinal))
            {
                IsCreditSalePopup = true;
                // Sales orders that are not express tenders may not use credit with the walk-in
                // customer, and any other customer must confirm with Yes.
                if (CartSegment.CartType == CartType.SalesOrder && !IsExpressTender)
                {
                    if (CartSegment?.Customer != null && AppSettings.WebReporter.ConfigurationFactory.WalkInCustomerID == (CartSegment?.Customer as Customer).Id)
                    {
                        AlertHelper.CreditSaleRestrictionForWlkcx();
                        IsCreditSalePopup = false;
                        EnablePaymentRunning();
                        PaymentToClientBridge.PaymentTextBlockFocus();
                        return;
                    }
                    else
                    {
                        if (AlertHelper.CollectionEntryCreditSaleValidation() != DialogResult.Yes)
                        {
                            IsCreditSalePopup = false;
                            EnablePaymentRunning();
                            PaymentToClientBridge.PaymentTextBlockFocus();
                            return;
                        }
                    }
                }
                IsCreditSalePopup = false;
                var result = await CreditSaleTenderValidation(PaymentBase);
                // A failed credit validation stops here without calling EnablePaymentRunning in
                // this method.
                if (!result.Result) return;
            }
            if (PaymentBase.AreParametersOk())
            {
                IsBusy = false;
                try
                {
                    if (!CartSegment.IsSynchronousMode)
                    {
                        // In asynchronous mode the customization runs on the thread pool through
                        // ExecuteAsync, with a cancellable wait indicator, and PaymentSuccess is
                        // given as onCompleted.
                        ExecuteAsync(
                     operation: async (token) => await Task.Run(() => PaymentBase.OnPerformPaymentCustomization(token)),
                     onResult: null,
                     onError: ShowWindowHelper.ShowError,
                     onCompleted:
                     PaymentSuccess, isCancellable: true, waitIndicatorRequired: true, message: Resources.WPF_Shared_Task_InProgress);
                    }
                    else
                    {
                        // In synchronous mode the customization is awaited directly, and its
                        // response goes straight to PaymentSuccessTask.
                        var response = await PaymentBase.OnPerformPaymentCustomization(CancellationToken.None);
                        await PaymentSuccessTask(response);
                    }
                }
                catch (Exception ex)
                {
                    var exception = ExceptionHandler.Exception(ex);
                    Log.Error(exception, MethodInfo.GetCurrentMethod());
                    ClientException(exception);
                    EnablePaymentRunning();
                }
            }
            else
            {
                EnablePaymentRunning();
            }
        }

        /// <summary>
        /// Counts the tender options as the available types plus one when the express tender is
        /// shown. For example, three types with express tender give 4, and null types without
        /// express give 0.
        /// </summary>
        private int GetExtensionCount()
        {
            int value = IsExpressTender ? 1 : 0;
            if (AvailableTypes != null)
            {
                value = value + AvailableTypes.Count();
            }
            return value;
        }
        /// <summary>
        /// Fills paymentMadeEvent from the one wrapper given, checks the cash rules, runs the
        /// tender's OnSuccess, and posts. Exceptions are logged, re-enable payment, and are
        /// rethrown.
        /// </summary>
        private async Task SubmitPaymentAsync(PaymentBase payment, PaymentMadeEvent paymentMadeEvent, PaymentWrapper wrapper, CancellationToken token = default)
        {
            try
            {
                var split = new Dictionary<PaymentWrapper, string>();
                paymentMadeEvent.TotalAmountPaid = payment.PayableAmount;
                paymentMadeEvent.IsAllPaymentsSuccessful = true;
                // IsPaymentAdded is set before the cash checks below, so it is already true when a
                // check rejects the payment.
                IsPaymentAdded = true;
                paymentMadeEvent.Denominations = paymentMadeEvent.Denominations ?? new List<List<DenominationHelper>>();
                split.Add(wrapper, string.Empty);
                // With two or more denomination lists already present, the wrapper's list is
                // appended. With one or none, the list is replaced by an empty one and the
                // wrapper's denominations are not added.
                if (paymentMadeEvent.Denominations.Count > 1)
                {
                    paymentMadeEvent.Denominations.Add(wrapper.DenominationHelpers);
                }
                else
                {
                    paymentMadeEvent.Denominations = new List<List<DenominationHelper>>();
                }
                paymentMadeEvent.RrnCnDetails = new List<RrnCnDetails>();
                if (wrapper.RrnCnDetails != null)
                {
                    paymentMadeEvent.RrnCnDetails.AddRange(wrapper.RrnCnDetails as List<RrnCnDetails>);
                }
                else
                {
                    paymentMadeEvent.RrnCnDetails = new List<RrnCnDetails>();
                }
                paymentMadeEvent.GiftVoucherDetails = new List<SaleGiftVoucherDetail>();
                if (wrapper.RedeemedVoucherList != null)
                {
                    paymentMadeEvent.GiftVoucherDetails.AddRange(wrapper.RedeemedVoucherList as List<SaleGiftVoucherDetail>);
                }
                else
                {
                    paymentMadeEvent.GiftVoucherDetails = new List<SaleGiftVoucherDetail>();
                }
                paymentMadeEvent.PaymentSplit = split;
                paymentMadeEvent.Balance = wrapper.Balance;

                // Cash change is not allowed for sales orders or estimations. Any positive balance
                // on the tender rejects it before OnSuccess runs.
                if (payment.Catagory == PaymentCatagory.CASH
                    && CartSegment.CartType == CartType.SalesOrder
                    && payment.PaymentWrapper.Balance > 0)
                {
                    AlertHelper.ExcesstenderNotAllowed();
                    EnablePaymentRunning();
                    return;
                }

                if (payment.Catagory == PaymentCatagory.CASH
                    && CartSegment.CartType == CartType.Estimation
                    && payment.PaymentWrapper.Balance > 0)
                {
                   AlertHelper.ExcesstenderNotAllowed();
                    EnablePaymentRunning();
                    return;
                }
                // Waits synchronously for OnSuccess. A false result shows a failure message and
                // posts nothing.
                if (!payment.OnSuccess().Result)
                {
                    ShowWindowHelper.ShowMessage(payment.Name, "Payment Failed", MessageBoxImage.Error);
                    EnablePaymentRunning();
                }
                else
                {
                    // A positive amount recalculates the splits, and a zero amount sets the
                    // displayed total to 0. A negative amount does neither, but the event is still
                    // posted.
                    if (wrapper.Amount > 0)
                    {
                        await CalculateSplitPayment(wrapper);
                    }
                    else
                    {
                        if (wrapper.Amount == 0)
                        {
                            TotalPaidAmtUI = DoubleHelper.RoundedDouble(wrapper.Amount);
                        }
                    }
                    await RedirectSaleBuilder(paymentMadeEvent, token);
                }
            }
            catch (Exception ex)
            {
                var exception = ExceptionHandler.Exception(ex, ex.Message);
                Log.Error(exception, MethodInfo.GetCurrentMethod());
                EnablePaymentRunning();
                // Rethrows the InnerException of the wrapped exception, not the wrapper itself,
                // after the log entry is written.
                throw exception.InnerException;
            }
        }

        /// <summary>
        /// Gets a null event from the direct-call path in PaymentComplete.
        /// </summary>
        private async Task RedirectSaleBuilder(PaymentMadeEvent paymentMadeEvent, CancellationToken token)
        {
            // PostPaymentMadeEvent builds and posts the document of the cart's type: a return, an
            // order, a receipt or collection, or the sale (PerformSplitOperation, PostInvoiceTask).
            await PostPaymentMadeEvent(paymentMadeEvent, token);
        }

        /// <summary>
        /// Splits the bill items into groups and builds one Sale per group. Tax is recalculated per
        /// group only when there is more than one group. The first build error stops the loop and
        /// returns that error, and any sales built so far are dropped.
        /// </summary>
        public async Task<OperationResult<List<Sale>>> PerformSplitOperation(PaymentMadeEvent paymentMadeEvent,
            OperationResult<GstStateMaster> stateMaster, CancellationToken token)
        {
            OperationResult<List<Sale>> operationResult = new OperationResult<List<Sale>>();
            try
            {
                bool splitBill = false;
                SaleBuilderAccess saleBuilderAccess = new SaleBuilderAccess();
                var splitProductList = SplitBillItems(BillGridModelItems.ModelBillItem);

                List<Sale> salesList = new List<Sale>();

                if (splitProductList.Count > 1)
                    splitBill = true;

                foreach (var productGroup in splitProductList)
                {
                    var splitItemProducts = productGroup;

                    if (splitBill)
                    {
                        // The as-cast yields null if the tax calculation returns something other
                        // than an ObservableCollection<Product>.
                        splitItemProducts = PaymentToClientBridge.SalesLibraryAccess.CalculateSplitBillTax(productGroup) as ObservableCollection<Product>;
                    }

                    var saleResult = await saleBuilderAccess.GetSaleBuilderAsync(CartSegment, splitItemProducts, paymentMadeEvent,
                    (RegistrationData)PaymentToClientBridge.RegistrationData, PaymentToClientBridge.SessionLibrary.ActiveSession as Session, InsuranceClaimResponse,
                    stateMaster.Result, token, splitBill);

                    if (saleResult.HasError)
                    {
                        operationResult.InternalException = saleResult.InternalException;
                        return operationResult;
                    }
                    else
                    {
                        Sale sale = saleResult.Result;
                        salesList.Add(sale);
                    }

                }

                // The first sale keeps the ClientUID from the builder, and each later sale gets a
                // new Guid. For three sales, iteration is false for the first and true from then
                // on, so the second and third get fresh ids.
                bool iteration = false;
                foreach (var sale in salesList)
                {
                    if (iteration)
                        sale.ClientUID = Guid.NewGuid().ToString();

                    if (CartSegment.VerticalObjects != null)
                    {
                        // This call sits inside the loop, so it runs once per sale. With two sales
                        // the vertical objects are processed twice.
                        await ProcessVerticalObjects(CartSegment.VerticalObjects);
                    }
                    // A BillType of exactly "Integrated Payment" is stored as WALLET; any other
                    // BillType is kept as it is.
                    sale.BillType = paymentMadeEvent.BillType == "Integrated Payment" ? "WALLET" : paymentMadeEvent.BillType;
                    sale.TransactionTypeMessage = Resources.Paid_Successfully;

                    iteration = salesList.Count > 1;
                }

                operationResult.Result = salesList;
            }
            catch (Exception ex)
            {
                // On an exception, Result stays null and only InternalException is set, so callers
                // must check for the error first.
                InternalException exception = ExceptionHandler.Exception(ex, ex.Message);
                Log.Error(exception, MethodInfo.GetCurrentMethod());
                operationResult.InternalException = exception;
            }
            return operationResult;
        }

        /// <summary>
        /// Hands the built sales to InvoiceSuccess, which numbers and saves them, or reports the
        /// build error.
        /// </summary>
        public async Task PostInvoiceTask(OperationResult<List<Sale>> saleResult)
        {
            await InvoiceSuccess(saleResult);
        }
        /// <summary>
        /// Callers get no Task to await here; use PostInvoiceTask when completion or exceptions
        /// must be observed.
        /// </summary>
        public async void PostInvoice(OperationResult<List<Sale>> saleResult)
        {
            await PostInvoiceTask(saleResult);
        }
    }
}
