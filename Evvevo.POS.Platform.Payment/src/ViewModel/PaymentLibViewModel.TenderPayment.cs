/*
 * Runs one tender from start to finish: it checks plan and invoice limits, collects the tender's
 * input, performs the payment, and then records the result on the sale. A tender with a plug-in
 * view goes through OnViewModelPayment, which shows the PaymentEdit content either as a popup or
 * inline. A tender without a view goes through NonViewModelPayment, which goes straight to split
 * calculation or submission. Payment results come back to PaymentSuccessTask, which rebuilds the
 * PaymentType with GetPaymentType or GetPaymentTypeByName before it calls CalculateSplitPayment or
 * SubmitPaymentAsync. The branches that abandon a tender call EnablePaymentRunning, and
 * PaymentBase, PaymentMadeEvent, PaymentEdit and TransactionId are shared across these steps.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.LibraryHelper;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.DataAccess.BusinessAccess;
using Evvevo.POS.DomainHelper;
using Evvevo.POS.Platform.Payment.Helpers;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using EvvevoPOSException = Evvevo.POS.Core.Exceptions;

namespace Evvevo.POS.Platform.Payment.ViewModel
{
    public partial class PaymentLibViewModel : OkCancelViewModel<ViewModelBase>
    {
        #region Private Methods

        /// <summary>
        /// Builds a PaymentType from a stored payment record found by Id. The record comes from the
        /// account payment types for PreAccount carts and from the active payment types for all
        /// other carts. A multi-currency wrapper with a selected currency uses that currency's
        /// payment record instead. When the record has an addon key, provider, processing type, API
        /// key, service user and AddonPk come from the first addon SaaS config entry. If that
        /// config comes back empty, AddonPk is 0 and the other fields are empty strings. Returns
        /// null when no record is found.
        /// </summary>
        private async Task<PaymentType> GetPaymentType(long id, PaymentWrapper wrapper, CancellationToken token = default)
        {

            // Starts as a fresh result, so the initialisers below can read addonsaas.Result even
            // when no addon lookup runs.
            OperationResult<IEnumerable<AddonSaasConfig>> addonsaas = new OperationResult<IEnumerable<AddonSaasConfig>>();
            string paymentProvider = string.Empty;
            string processingType = string.Empty;

            Evvevo.POS.CoreHelper.DataBase.Models.Payment payment = CartSegment.CartType == CartType.PreAccount ? PaymentHelper.ActiveAccountPaymentTypes.FirstOrDefault(i => i.Id == id) : PaymentHelper.ActivePaymentTypes.FirstOrDefault(i => i.Id == id);

            // The currency's PaymentObject replaces the record found by Id, so the Id lookup above
            // has no effect for a multi-currency tender.
            if (wrapper.PaymentCatagory == PaymentCatagory.Multi_Currency && wrapper.SelectedCurrencyMaster != null)
            {
                payment = (wrapper.SelectedCurrencyMaster as CurrencyMaster).PaymentObject;
            }
            // An AddonPk greater than 0 means the provider details are read from the addon SaaS
            // config, not from the payment record.
            if (payment != null && payment.AddonPk > 0)
            {
                addonsaas = await PaymentProcessor.GetAddonSaasConfig(payment.AddonPk, string.Empty, SyncEngine, CancellationToken.None);
                // The first config entry wins. A null or empty result leaves the provider as an
                // empty string.
                paymentProvider = addonsaas.Result != null && addonsaas.Result.Count() > 0 ? addonsaas.Result.FirstOrDefault().PaymentProvider : string.Empty;
                processingType = addonsaas.Result != null && addonsaas.Result.Count() > 0 ? addonsaas.Result.FirstOrDefault().PaymentType : string.Empty;

            }
            else if (payment != null)
            {
                // A null or empty provider or processing type on the record becomes an empty
                // string.
                paymentProvider = !string.IsNullOrEmpty(payment.PaymentProvider) ? payment.PaymentProvider : string.Empty;
                processingType = !string.IsNullOrEmpty(payment.ProcessingType) ? payment.ProcessingType : string.Empty;
            }

            if (payment != null)
            {
                PaymentType paymentType = new PaymentType()
                {
                    AllowDenominations = payment.AllowDenominations,
                    Id = payment.Id,
                    ImageUrl = payment.ImageUrl,
                    IsAllowExcess = payment.AllowExcess,
                    IsFavorite = payment.IsFavorite,
                    LedgerCode = payment.LedgerCode,
                    Name = payment.Name,
                    OpenCashDrawer = payment.OpenCashDrawer,
                    Status = payment.Status,
                    Priority = payment.Priority,
                    ShowCouponList = payment.ShowCouponList,
                    ShowPosDenominations = payment.ShowPosDenominations,
                    IsCustomerMandatory = payment.IsCustomerMandatory,
                    Type = payment.Type,
                    VendorCode = payment.VendorCode,
                    VendorName = payment.VendorName,
                    ProcessingType = processingType,
                    PaymentProvider = paymentProvider,
                    PaymentApiKey = addonsaas.Result != null && addonsaas.Result.Count() > 0 ? addonsaas.Result.FirstOrDefault().ApiKey : string.Empty,
                    AddonServiceUserId = addonsaas.Result != null && addonsaas.Result.Count() > 0 ? addonsaas.Result.FirstOrDefault().ServiceUserId.ToString() : string.Empty,
                    AddonPk = addonsaas.Result != null && addonsaas.Result.Count() > 0 ? addonsaas.Result.FirstOrDefault().Id : 0,
                    InsurancePk = payment.InsurancePk,
                    ServiceCharge = payment.ServiceCharge
                };
                return paymentType;
            }

            return null;

        }

        /// <summary>
        /// Like GetPaymentType, but matches the record on its Type text instead of Id and copies no
        /// addon or provider fields. ProcessingType, PaymentProvider, PaymentApiKey and AddonPk
        /// keep their defaults. Used to resolve the due bill tender by its type.
        /// </summary>
        private async Task<PaymentType> GetPaymentTypeByName(string type, PaymentWrapper wrapper, CancellationToken token)
        {
            Evvevo.POS.CoreHelper.DataBase.Models.Payment payment = CartSegment.CartType == CartType.PreAccount ? PaymentHelper.ActiveAccountPaymentTypes.FirstOrDefault(i => i.Type == type) : PaymentHelper.ActivePaymentTypes.FirstOrDefault(i => i.Type == type);

            if (wrapper.PaymentCatagory == PaymentCatagory.Multi_Currency && wrapper.SelectedCurrencyMaster != null)
            {
                payment = (wrapper.SelectedCurrencyMaster as CurrencyMaster).PaymentObject;
            }

            if (payment != null)
            {
                PaymentType paymentType = new PaymentType()
                {
                    AllowDenominations = payment.AllowDenominations,
                    Id = payment.Id,
                    ImageUrl = payment.ImageUrl,
                    IsAllowExcess = payment.AllowExcess,
                    IsFavorite = payment.IsFavorite,
                    LedgerCode = payment.LedgerCode,
                    Name = payment.Name,
                    OpenCashDrawer = payment.OpenCashDrawer,
                    Status = payment.Status,
                    Priority = payment.Priority,
                    ShowCouponList = payment.ShowCouponList,
                    ShowPosDenominations = payment.ShowPosDenominations,
                    IsCustomerMandatory = payment.IsCustomerMandatory,
                    Type = payment.Type,
                    VendorCode = payment.VendorCode,
                    VendorName = payment.VendorName,
                    ServiceCharge = payment.ServiceCharge
                };
                return paymentType;
            }

            return null;

        }

        /// <summary>
        /// The tender dialog: the plug-in's content of PaymentEdit with its OK and Cancel.
        /// </summary>
        private object PaymentEditDialog()
        {
            // PaymentEdit must already be set when this is called; OnViewModelPayment creates it
            // before it shows the dialog.
            return new View.PaymentEditView { DataContext = PaymentEdit };
        }

        private async Task OnViewModelPayment(ViewModelBase<PaymentBase> viewModel, PaymentBase payment, PaymentMadeEvent paymentMadeEvent, PaymentWrapper wrapper)
        {
            // The numeric and alphanumeric keyboards are opposites: one is visible exactly when
            // the other is collapsed.
            ShowNumericKeyPad = payment.ShowNumericKeyBoard;
            NumericKeyBoardVisibility = ShowNumericKeyPad.ToVisibility();
            AlphaNumericKeyBoardVisibility = ShowNumericKeyPad.ToInverseVisibility();
            ShowVirtualKeyPad = PaymentToClientBridge.IsVirtualKeyBoardRequired
                ? Visibility.Visible
                : Visibility.Collapsed;
            // Turns off the client's virtual keyboard while the tender is active. Whether it was
            // needed was captured in ShowVirtualKeyPad just above.
            PaymentToClientBridge.DisableVirtualKeyBoard();
            // The virtual keyboard flag is forced to false when the tender shows inline on the
            // payment page (IsPaymentPage without ShowDialogInPaymentPage). The dialog flag is
            // ShowDialogInPaymentPage when isPaymentPage is set; otherwise it is true for express
            // tender or ShowDialogInPaymentPage. The last argument asks for a customer only when
            // the tender needs one and the cart has none.
            PaymentEdit = new PaymentEditViewModel(this, viewModel, !(IsPaymentPage && !ShowDialogInPaymentPage) ? PaymentToClientBridge.IsVirtualKeyBoardRequired : false, (isPaymentPage ? ShowDialogInPaymentPage : (IsExpressTender || ShowDialogInPaymentPage)), payment.IsCustomerNeed && CartSegment.Customer == null);

            PaymentBase = payment;
            PaymentMadeEvent = paymentMadeEvent;
            PaymentEdit.OkCaption = PaymentBase.DialogVirtualOkCaption;
            TenderButtonContent = PaymentBase.TenderButtonContent;
            PopupExtendedGridWidth = PaymentBase.PopupExtendedGridWidth;
            TenderHeaderContent = SelectedTenderPayment?.CustomTypeName;

            // When there is no popup, the edit view is placed in the split-tender area of the
            // page. Otherwise that area is cleared so the content does not appear in two places.
            if (!ShowDialogInPaymentPage)
            {
                PaymentSplitTenderContent = PaymentEdit;
            }
            else
            {
                PaymentSplitTenderContent = null;
            }
            // Focus leaves the current client view while the tender runs and is handed back at the
            // end of this method.
            if (!IsPaymentPage)
            {
                PaymentToClientBridge.CurrentViewOnFocus(false, true);
            }
            // The popup opens only when the tender is not inline and back-to-sale was not pressed.
            // Any answer other than OK falls through to the cancel branch.
            if ((!IsPaymentPage || ShowDialogInPaymentPage) && !IsBackToSalePressed && ShowWindowHelper.ShowDialog(payment.CustomTypeName, PaymentEditDialog(), payment.Width, payment.Height, payment.Width, payment.Height, SizeToContent.WidthAndHeight, ResizeMode.NoResize, true, true, false, true, false, false, false, true, payment.ShowNumericKeyBoard) == DialogResult.OK)
            {
                // Outside the payment page and post-sale carts, a restricted invoice count stops
                // the tender after the dialog returns OK.
                if (CartSegment.CartType != CartType.PostSale && !IsPaymentPage && AppSettings.WebReporter.IsInvoiceRestricted)
                {
                    AlertHelper.InvoiceLimitReachedAlertMessage();
                    EnablePaymentRunning();
                    return;
                }
                // Repeats while the plan is "Free" (case-insensitive) and there is no internet
                // connection. Answering Yes re-checks connectivity, and any other answer abandons
                // the tender.
                while (CartSegment.CartType != CartType.PostSale && !IsPaymentPage && "Free".Equals(AppSettings.WebReporter.PlanName, StringComparison.OrdinalIgnoreCase) && !AppSettings.WebReporter.IsInternetAvailable())
                {
                    var result = AlertHelper.FreePlanRestrictionAlertMessage();
                    if (result != DialogResult.Yes)
                    {
                        EnablePaymentRunning();
                        return;
                    }
                }

                // The plug-in validates its own entered values. If they fail, the tender is
                // released and a parameter alert is shown.
                if (payment.AreParametersOk())
                {
                    IsBusy = false;
                    try
                    {
                        // A collection entry cart cannot be tendered offline, so it gets a toast
                        // and the tender stops.
                        if (!AppSettings.WebReporter.IsInternetAvailable() && CartSegment.CartType == CartType.CollectionEntry)
                        {
                            PaymentToClientBridge.CollectionEntryToast(Resources.Check_Internet_Connection);
                            EnablePaymentRunning();
                            return;
                        }
                        // In asynchronous mode, outside post-sale, the plug-in's customization
                        // runs on a worker thread through ExecuteAsync. Errors go to ShowError
                        // there rather than to the catch below, and completion is handled by
                        // PaymentSuccess. Otherwise the customization is awaited inline and its
                        // result goes straight to PaymentSuccessTask.
                        if (!CartSegment.IsSynchronousMode && CartSegment.CartType != CartType.PostSale)
                        {
                            ExecuteAsync(async token => await Task.Run(() => payment.OnPerformPaymentCustomization(token)),
                                onResult: null,
                                onError: ShowWindowHelper.ShowError,
                                onCompleted: PaymentSuccess);
                        }
                        else
                        {
                            var result = await payment.OnPerformPaymentCustomization(CancellationToken.None);
                            await PaymentSuccessTask(result);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Exceptions from the inline path are logged, shown to the client, and the
                        // tender is released.
                        InternalException internalException = ExceptionHandler.Exception(ex);
                        Log.Error(internalException, MethodBase.GetCurrentMethod());
                        ClientException(internalException);
                        EnablePaymentRunning();
                    }
                }
                else
                {
                    EnablePaymentRunning();
                    AlertHelper.ParameterValidation();
                }
            }
            else
            {
                // A cancelled or closed popup drops the edit view model and clears the inline
                // area, but only when a popup was used.
                if ((!IsPaymentPage || ShowDialogInPaymentPage))
                {
                    PaymentEdit = null;
                    PaymentSplitTenderContent = null;
                }
                EnablePaymentRunning();
            }
            if (!IsPaymentPage)
            {
                PaymentToClientBridge.CurrentViewOnFocus(false, false);
            }

        }


        /// <summary>
        /// Adapter with a void return so the onCompleted callback of ExecuteAsync can run the
        /// awaited success handler.
        /// </summary>
        private async void PaymentSuccess(OperationResult<PaymentWrapper> operationResult)
        {
            await PaymentSuccessTask(operationResult);
        }

        /// <summary>
        /// Records a finished payment on the sale. It requires a non-null result without an error.
        /// A successful wrapper gets its PaymentType refreshed and is sent to split calculation,
        /// or, under express tender, straight to submission. A failed wrapper shows its own message
        /// or a generic one.
        /// </summary>
        private async Task PaymentSuccessTask(OperationResult<PaymentWrapper> operationResult)
        {

            try
            {
                if (operationResult != null && !operationResult.HasError && operationResult.Result != null)
                {
                    PaymentWrapper wrapper = operationResult.Result;
                    // The pending TransactionId moves onto this payment and is cleared, so a later
                    // payment does not reuse it.
                    wrapper.TransactionId = TransactionId;
                    TransactionId = null;
                    IsPaymentAdded = true;
                    if (wrapper.POSPaymentType == "Multi_Currency")
                    {
                        CurrencyMaster currencyMaster = wrapper.SelectedCurrencyMaster as CurrencyMaster;
                        // Works out the gap between the foreign amount tendered and the amount
                        // still due in that currency. For example, Amount 100, AlreadyPaid 40 and
                        // ExchangeRate 3 give 20 due. With CurrencyAmount 25 the absolute gap is
                        // 5, shown as "($5)" when the currency symbol is "$". The round-off value
                        // falls back to 2 when it is missing.
                        var val = Math.Abs((wrapper.CurrencyAmount - AppSettings.WebReporter.CurrentBaseProduct.MultiCurrencyRound((wrapper.Amount - wrapper.AlreadyPaid) / wrapper.ExchangeRate, AppSettings.WebReporter.CurrentBaseProduct?.MultiCurrecyRoundOffValue ?? 2)));
                        var amt = AppSettings.WebReporter.CurrentBaseProduct.MultiCurrencyRound(val, AppSettings.WebReporter.CurrentBaseProduct?.MultiCurrecyRoundOffValue ?? 2);
                        ToBePaidWithMultiCurrency = $"({currencyMaster.Symbol}{amt})";
                    }
                    // This test uses the POSPaymentType text, while the branch below tests the
                    // PaymentCatagory value; the two are checked separately.
                    MultiCurrencyVisibility = (wrapper.POSPaymentType == "Multi_Currency") ? Visibility.Visible : Visibility.Collapsed;
                    if (wrapper.IsSuccess)
                    {
                        // Credit sales get a fixed message. Other payments show the paid amount
                        // with its currency followed by the payment name.
                        ToastAlertMessage = wrapper.PaymentCatagory == PaymentCatagory.CREDIT_SALE ? Resources.Credit_Sale_Recorded : wrapper.PaidAmount.RoundedStringWithCurrency() + " " + Resources.Added_Via + " " + wrapper.Payment.Name;
                        ShowToastMsg = Visibility.Visible;
                        // A multi-type payment reports which concrete type was used, so the
                        // wrapper's PaymentType is rebuilt from POSPaymentTypeId.
                        if (PaymentBase.IsMultiTypePayment && !String.IsNullOrEmpty(wrapper.POSPaymentType))
                        {
                            wrapper.Payment = await GetPaymentType(wrapper.POSPaymentTypeId, wrapper, CancellationToken.None);
                        }

                        if (wrapper.PaymentCatagory == PaymentCatagory.Multi_Currency)
                        {
                            wrapper.Payment = await GetPaymentType(wrapper.POSPaymentTypeId, wrapper, CancellationToken.None);
                            // The payment group is matched to the payment's Type by comparing
                            // upper-cased names. Its prefixes go onto the payment event, and the
                            // bill type is set only under express tender.
                            var paymentGroup = PaymentHelper.ActivePaymentGroups.FirstOrDefault(i => i.Name.ToUpperInvariant() == wrapper.Payment.Type.ToUpperInvariant());

                            if (paymentGroup != null)
                            {
                                PaymentMadeEvent.InvoicePrefix = paymentGroup.InvoicePrefix;
                                PaymentMadeEvent.OrderPrefix = paymentGroup.SalesActAsOrderPrefix;

                                if (IsExpressTender)
                                {
                                    PaymentMadeEvent.BillType = paymentGroup.Name;
                                }
                            }

                        }
                        //Handling due bill
                        if (wrapper.PaymentCatagory == PaymentCatagory.DUE_BILL)
                        {
                            // Due bill tenders are resolved by the literal type "DUE BILL", and
                            // their group by the same name, with the same prefix and bill type
                            // handling as multi-currency.
                            wrapper.Payment = await GetPaymentTypeByName("DUE BILL", wrapper, CancellationToken.None);
                            var paymentGroup = PaymentHelper.ActivePaymentGroups.FirstOrDefault(i => i.Name.ToUpperInvariant() == "DUE BILL");

                            if (paymentGroup != null)
                            {
                                PaymentMadeEvent.InvoicePrefix = paymentGroup.InvoicePrefix;
                                PaymentMadeEvent.OrderPrefix = paymentGroup.SalesActAsOrderPrefix;

                                if (IsExpressTender)
                                {
                                    PaymentMadeEvent.BillType = paymentGroup.Name;
                                }
                            }

                        }
                        // Without express tender the payment joins the split list and the balance
                        // is recalculated. With express tender the sale is submitted at once.
                        if (!IsExpressTender)
                        {
                            await CalculateSplitPayment(wrapper, false);
                        }
                        else
                        {
                            await SubmitPaymentAsync(PaymentBase, PaymentMadeEvent, wrapper, CancellationToken.None);
                        }
                    }
                    else if (!wrapper.IsSuccess && !string.IsNullOrEmpty(wrapper.ErrorMessage))
                    {
                        ShowWindowHelper.ShowMessage(Resources.Payment,
                            wrapper.ErrorMessage, MessageBoxImage.Error,
                            MessageBoxButton.OK);
                        EnablePaymentRunning();
                    }
                    else
                    {
                        ShowWindowHelper.ShowMessage(Resources.Payment,
                            Resources.ExceptionOccuredWhilePerformingPayment, MessageBoxImage.Error,
                            MessageBoxButton.OK);
                        EnablePaymentRunning();
                    }

                    // On the payment page the tender screen is refreshed after any wrapper result,
                    // whether the payment succeeded or failed.
                    if (IsPaymentPage)
                    {
                        RefreshTenderScreen();
                    }
                }
                else
                {
                    ClientException(operationResult.InternalException);
                    EnablePaymentRunning();
                }
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                ClientException(internalException);
                EnablePaymentRunning();
            }

        }

        /// <summary>
        /// Re-opens the selected tender inline so the page is ready for the next amount. Nothing is
        /// done when tenders are shown as popups.
        /// </summary>
        private async void RefreshTenderScreen()
        {
            if (!ShowDialogInPaymentPage)
                await PaymentTask(SelectedTenderPayment);
        }

        /// <summary>
        /// Runs a tender that has no input view, using the same invoice limit and free-plan checks
        /// as the dialog path. A tender that cannot share the sale with other payments is either
        /// refused, when split payments exist, or submitted after the direct payment prompt. Other
        /// tenders pay the remaining balance into the split list, or are submitted directly.
        /// </summary>
        private async Task NonViewModelPayment(PaymentBase payment, PaymentMadeEvent paymentMadeEvent, PaymentWrapper wrapper)
        {

            if (CartSegment.CartType != CartType.PostSale && !IsPaymentPage && AppSettings.WebReporter.IsInvoiceRestricted)
            {
                AlertHelper.InvoiceLimitReachedAlertMessage();
                EnablePaymentRunning();
                return;
            }

            while (CartSegment.CartType != CartType.PostSale && !IsPaymentPage && "Free".Equals(AppSettings.WebReporter.PlanName, StringComparison.OrdinalIgnoreCase) && !AppSettings.WebReporter.IsInternetAvailable())
            {
                var result = AlertHelper.FreePlanRestrictionAlertMessage();
                if (result != DialogResult.Yes)
                {
                    EnablePaymentRunning();
                    return;
                }
            }

            // The direct payment prompt is skipped for bulk orders. Without one, only a Yes answer
            // submits.
            if (!IsExpressTender && !payment.IsWorkWithSplitPayment)
            {
                if (SplitPayments?.Count() > 0)
                {
                    AlertHelper.PaymentNotSupportForThisAction();
                    EnablePaymentRunning();
                }
                else if ((!CartSegment.IsBulkOrder && AlertHelper.SubmitDirectPayment(CartSegment.TotalAmount.RoundedStringWithCurrency(), payment?.Catagory.ToString()) == DialogResult.Yes) || CartSegment.IsBulkOrder)
                {
                    await SubmitPaymentAsync(payment, paymentMadeEvent, wrapper);
                }
                else
                {
                    EnablePaymentRunning();
                    return;
                }
            }
            else
            {
                if (!IsExpressTender && SplitPayments?.Count() > 0)
                {
                    // The remaining balance becomes the paid amount. For example, Amount 100 with
                    // AlreadyPaid 30 pays 70. A negative balance abandons the tender without
                    // adding anything.
                    wrapper.PaidAmount = wrapper.Amount - wrapper.AlreadyPaid;

                    if (wrapper.PaidAmount < 0)
                    {
                        EnablePaymentRunning();
                        return;
                    }
                    await CalculateSplitPayment(wrapper, false);
                }
                else if (!IsExpressTender && (SplitPayments == null || SplitPayments.Count() == 0))
                {
                    // With no split payments, a bulk order submits straight away. Otherwise it
                    // submits only when AllowZeroBillingWithAllTenders is set and the prompt
                    // answer is anything but Yes. All other cases release the tender.
                    if (CartSegment.IsBulkOrder || (AppSettings.WebReporter.AppType.AllowZeroBillingWithAllTenders && AlertHelper.SubmitDirectPayment(CartSegment.TotalAmount.RoundedStringWithCurrency(), payment?.Catagory.ToString()) != DialogResult.Yes))
                    {
                        await SubmitPaymentAsync(payment, paymentMadeEvent, wrapper);
                    }
                    else
                    {
                        EnablePaymentRunning();
                    }
                }
                else
                {
                    // Express tender submits the payment directly, whatever split payments exist.
                    await SubmitPaymentAsync(payment, paymentMadeEvent, wrapper);
                }

            }
        }
        #endregion

    }
}
