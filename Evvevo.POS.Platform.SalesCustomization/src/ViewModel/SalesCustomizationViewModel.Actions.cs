/*
 * Recalls a held cart into the current invoice cart and lets the cashier set other charges on the
 * cart. PerformRecallBill checks that recall is enabled and the cart is an invoice, asks for a
 * password, and loads the held carts. It then fills the cart's charges, delivery address and
 * visibility flags from the first held cart and shows the held-carts dialog. When that dialog
 * returns OK, it starts ReCallAsync with RecallAsyncSuccess as the callback. OtherCharges checks
 * OtherChargesVisibility, which PerformRecallBill can set, then copies the charges entered in its
 * dialog into CartSegment and the display properties.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Threading.Tasks;
using Evvevo.POS.Core;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Platform.SalesCustomization.View;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Platform.SalesCustomization.Helpers;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Core.Domain;

using Evvevo.POS.WPF.Shared.ViewModel;

namespace Evvevo.POS.Platform.SalesCustomization.ViewModel
{
    public partial class SalesCustomizationViewModel : ViewModelBase
    {
        /// <summary>
        /// When isCrashRecall is true and at least one hold is marked crashed, only crashed holds
        /// are offered; otherwise all holds are. If recall is disabled or the cart is not an
        /// invoice, the method does nothing.
        /// </summary>
        public async Task PerformRecallBill(bool isCrashRecall = false)
        {
            // Any exception is logged here and not rethrown, so callers always see the method
            // complete normally.
            try
            {
                if (IsRecallEnable && CartSegment.CartType == CartType.Invoice)
                {
                    var passwordValidationResult = await SalesCustomizationToClientBridge.PerformPasswordAuthentication("RECALLBILL", System.Threading.CancellationToken.None);

                    // An error without an attached exception is not reported here; it falls
                    // through to the result check below.
                    if (passwordValidationResult.HasError && passwordValidationResult.InternalException != null)
                    {
                        SalesCustomizationToClientBridge.PostClientException(passwordValidationResult.InternalException, Resources.Clear_Cart);
                        return;
                    }

                    // Only success or disabled password protection go on; any other result ends
                    // the method without a message or a hold-count refresh.
                    if (passwordValidationResult.Result == PasswordAuthenticationResult.AuthenticationSuccess
                            || passwordValidationResult.Result == PasswordAuthenticationResult.ConfigurationDisabled)
                    {
                        var result = await HoldRepositryAccess.GeAllHoldsAsync(SyncEngine);

                        // Requiring at least one hold means the repeated FirstOrDefault calls
                        // below read the first hold rather than a default.
                        if (!result.HasError && result.Result != null
                                && result.Result.ToList().Count > 0)
                        {
                            var holds = result.Result;
                            // Example: three holds, one crashed, isCrashRecall true, so holds
                            // becomes that single hold; with none crashed, all three remain.
                            if (isCrashRecall && result.Result.Where(i => i.IsCrashedHold).Count() > 0)
                            {
                                holds = result.Result.Where(i => i.IsCrashedHold);
                            }
                            // Cart fields are filled from the first hold before the user chooses,
                            // and this is the same hold the dialog preselects.
                            CartSegment.DONumber = holds.FirstOrDefault().DoNumber.Trim();

                            BillRemark = holds.FirstOrDefault().BillRemarks;
                            CartSegment.DeliveryCharge = holds.FirstOrDefault().DeliveryCharges;
                            CartSegment.PackingCharge = holds.FirstOrDefault().PackingCharges;
                            CartSegment.MiscCharges = holds.FirstOrDefault().MiscCharges;
                            CartSegment.FreightCharges = holds.FirstOrDefault().FreightCharges;

                            // When the hold has no address, DeliveryAddressDetails keeps its
                            // earlier value, and that value still decides ShowDeliveryAddress
                            // below.
                            if (holds.FirstOrDefault().DeliveryAddress != null)
                            {
                                DeliveryTypeViewModel.SelectedDeliveryAddress = holds.FirstOrDefault().DeliveryAddress;
                                DeliveryAddressDetails = FormatDeliveryAddress(holds.FirstOrDefault().DeliveryAddress);
                            }

                            ShowDeliveryAddress = (!string.IsNullOrEmpty(DeliveryAddressDetails) && AppSettings.WebReporter.AppType.ShowDeliveryAddress) ? Visibility.Visible : Visibility.Collapsed;
                            // The edit button needs both the address panel and the add-address
                            // button to be visible.
                            ShowDeliveryAddressEditButtonVisibility = (DeliveryTypeViewModel.AddAddressButtonVisiblity == Visibility.Visible && ShowDeliveryAddress == Visibility.Visible) ? Visibility.Visible : Visibility.Collapsed;

                            UIDeliveryCharge = DoubleHelper.RoundedStringWithCurrency(holds.FirstOrDefault().DeliveryCharges);

                            // OtherChargesVisibility is recomputed only for app types that show
                            // other charges, outside the restaurant vertical, and when neither
                            // multi-invoice split is active. A null ConfigurationFactory counts as
                            // no split. Otherwise the earlier value is kept.
                            if (AppSettings.WebReporter.AppType.ShowOtherCharges
                                && !AppSettings.WebReporter.CurrentBaseProduct.IsRestaurantVerticalAvailable
                                && !(AppSettings.WebReporter.ConfigurationFactory?.ShouldSplitMultiInvoiceCategoryWise() ?? false)
                                && !(AppSettings.WebReporter.ConfigurationFactory?.ShouldSplitMultiInvoiceWithAllCategory() ?? false))
                            {
                                // Without charge validation the section is always visible.
                                // Otherwise it needs one of the three cart types and at least one
                                // of the four charge kinds enabled in configuration.
                                OtherChargesVisibility = !AppSettings.WebReporter.CurrentBaseProduct.ValidateOtherChargesVisibility
                                                            ? Visibility.Visible
                                                            : ((CartSegment?.CartType == CartType.Invoice
                                                                || CartSegment?.CartType == CartType.SalesOrder
                                                                || CartSegment?.CartType == CartType.CustomerOrder)
                                                            && (AppSettings.WebReporter.ConfigurationFactory.PackingCharge
                                                                || AppSettings.WebReporter.ConfigurationFactory.DeliveryCharge
                                                                || AppSettings.WebReporter.ConfigurationFactory.FreightCharge
                                                                || AppSettings.WebReporter.ConfigurationFactory.MiscelleneousCharge))
                                                           .ToVisibility();
                            }

                            // Example: delivery 0, packing 15, misc 0, freight 0 gives Visible;
                            // all four at 0 gives Collapsed.
                            ShowOtherCharges = !(holds.FirstOrDefault().DeliveryCharges == 0
                                                && holds.FirstOrDefault().PackingCharges == 0
                                                && holds.FirstOrDefault().MiscCharges == 0
                                                && holds.FirstOrDefault().FreightCharges == 0) ? Visibility.Visible : Visibility.Collapsed;

                            var model = new HoldViewModel(this) { HoldModels = holds };
                            model.SelectedHoldItem = model.HoldModels?.ToList().First();
                            var view = new HoldView(model);

                            // The keyboard is disabled and the sales view focused before the modal
                            // opens, so the dialog gets the input.
                            SalesCustomizationToClientBridge.DisableVirtualKeyBoard();
                            SalesViewFocus(true);
                            // Opens a modal, fixed-size dialog that closes other dialogs and that
                            // Escape cannot dismiss.
                            DialogResult dialogResult = ShowWindowHelper.ShowDialog(Resources.Held_Carts, view, 550, 490, 550, 490, SizeToContent.WidthAndHeight, ResizeMode.NoResize, closeAllOtherDialog: true, isDialog: true,
                                                isAddCommandContainerToBindingContext: false, hideFlyout: true,
                                                isInDebugMode: false, isEscapeKeyCloseDialog: false, isCheckForAnotherInstanceEnabled: false, hasVirtualKeypad: model.HasVirtualKeypad == Visibility.Visible);
                            if (dialogResult == DialogResult.OK)
                            {
                                // OK with nothing selected restores focus, refreshes the count and
                                // returns early, skipping the error, focus and count steps at the
                                // end.
                                if (model.SelectedHoldItem == null)
                                {
                                    SalesViewFocus(false);
                                    SetHoldItemCount();
                                    return;
                                }

                                // The ExecuteAsync call is not awaited here, so the closing steps
                                // below run while the recall is in progress. Failures go to
                                // ShowWindowHelper.ShowError and success goes to
                                // RecallAsyncSuccess.
                                IsBusy = false;
                                ExecuteAsync<OperationResult<bool>>(async (token) =>
                                {

                                    return await ReCallAsync(model, token);
                                }, null, ShowWindowHelper.ShowError, null, RecallAsyncSuccess);
                            }
                            // The dialog closes itself once its last held cart is removed.
                            else if (model.HoldModels?.Count() == 0)
                            {
                                // Reached when the dialog ended without OK and no held carts
                                // remain, so product selection in the touch view is reset.
                                SalesCustomizationToClientBridge.ToSetTouchViewProductSelection();
                            }
                        }
                        // Also checked after a successful fetch; a failed fetch is reported with
                        // an empty message.
                        if (result != null && result.HasError)
                        {
                            ClientException(result.InternalException, string.Empty);
                        }
                        if (FlyoutSettingClose)
                        {
                            SalesViewFocus(false);
                        }
                        // Refreshed after every authenticated attempt, including one that found no
                        // holds.
                        SetHoldItemCount();
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is wrapped as a business-logic general error before it is logged.
                InternalException internalException = ExceptionHandler.Exception(ex, ex.Message, "", "", "", InternalExceptionType.BusinessLogic, ErrorCode.General_Error, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
            }
        }

        /// <summary>
        /// Being async void, this method cannot be awaited. The checks run in order: section
        /// hidden, sales-order restriction, then empty cart.
        /// </summary>
        private async void OtherCharges()
        {
            // If PerformRecallBill or other code left the section collapsed, the command is
            // ignored silently.
            if (OtherChargesVisibility == Visibility.Collapsed)
                return;
            else if (AppSettings.WebReporter.ConfigurationFactory.AllowJantaSales && SalesCustomizationToClientBridge.CartSegment.SalesOrderNumber != 0)
            {
                // With Janta sales allowed, a cart linked to a nonzero sales order number cannot
                // get other charges.
                SalesCustomizationLibraryInstance.CommonClientBridge.ShowAlertToast(Resources.JantaSales_RestrictionMessage);
                return;
            }
            else if (!IsProductAvailable)
            {
                // The message is stored in ToastAlertMessage as well as shown as a toast.
                ToastAlertMessage = Resources.AddItemsWarningMsg;
                SalesCustomizationLibraryInstance.CommonClientBridge.ShowAlertToast(ToastAlertMessage);
                return;
            }
            SalesCustomizationToClientBridge.DisableVirtualKeyBoard();
            var otherChargesViewModel = new OtherChargesViewModel(this, SalesCustomizationToClientBridge.IsVirtualKeyBoardRequired);

            var otherCharges = new OtherChargesView(otherChargesViewModel);
            // The caption is set after the view is built but before the dialog is shown.
            otherChargesViewModel.OkCaption = Resources.Done;
            // Unlike the held-carts dialog, Escape may close this one; any result other than OK
            // leaves the cart unchanged.
            var result = ShowWindowHelper.ShowDialog(Resources.Other_Charges, otherCharges, 700, 700, 550, 490, SizeToContent.WidthAndHeight, ResizeMode.NoResize, isDialog: true, hideFlyout: true, isEscapeKeyCloseDialog: true, isCheckForAnotherInstanceEnabled: false, hasVirtualKeypad: true);
            if (result == DialogResult.OK)
            {
                CartSegment.DeliveryCharge = otherChargesViewModel.DeliveryCharge;
                CartSegment.PackingCharge = otherChargesViewModel.PackingCharge;
                CartSegment.MiscCharges = otherChargesViewModel.MiscCharge;
                CartSegment.FreightCharges = otherChargesViewModel.FreightCharge;
                // A charge row shows only when its amount is above zero; a null CartSegment makes
                // the comparison false, so the row is collapsed.
                DeliveryChargeVisibility = (CartSegment?.DeliveryCharge > 0) ? Visibility.Visible : Visibility.Collapsed;
                PackingChargeVisibility = (CartSegment?.PackingCharge > 0) ? Visibility.Visible : Visibility.Collapsed;
                MiscChargeVisibility = (CartSegment?.MiscCharges > 0) ? Visibility.Visible : Visibility.Collapsed;
                FreightChargeVisibility = (CartSegment?.FreightCharges > 0) ? Visibility.Visible : Visibility.Collapsed;
                UIDeliveryCharge = DoubleHelper.RoundedStringWithCurrency(otherChargesViewModel.DeliveryCharge);
                UIPackingCharges = DoubleHelper.RoundedStringWithCurrency(otherChargesViewModel.PackingCharge);
                UIMiscCharges = DoubleHelper.RoundedStringWithCurrency(otherChargesViewModel.MiscCharge);
                UIFreightCharges = DoubleHelper.RoundedStringWithCurrency(otherChargesViewModel.FreightCharge);

                // The section shows for any nonzero amount. Example: packing -5 leaves
                // PackingChargeVisibility collapsed but sets ShowOtherCharges to Visible.
                ShowOtherCharges = !(otherChargesViewModel.DeliveryCharge == 0
                                    && otherChargesViewModel.PackingCharge == 0
                                    && otherChargesViewModel.MiscCharge == 0
                                    && otherChargesViewModel.FreightCharge == 0) ? Visibility.Visible : Visibility.Collapsed;

                // The bill grid is rebuilt so the new charges appear in the cart totals.
                BillGridModelItems.RefreshCartItems(false);
            }
            // Raised whether or not the dialog returned OK, so bindings re-read the applied state.
            OnPropertyChanged("IsOtherChargesApplied");
            if (FlyoutSettingClose)
            {
                SalesViewFocus(false);
            }
        }
    }
}
