/*
 * Supplies the bindable state of the sales customization panel: flags, visibilities, display
 * strings and counts that a WPF view reads through change notifications. Most properties store a
 * backing field and raise OnPropertyChanged on every assignment, even when the value is unchanged.
 * Others are computed on each read from CartSegment, SalesCustomizationToClientBridge and
 * AppSettings. Several of those getters also write other properties, so just reading them can
 * raise notifications and refresh tag borders. The IsProductAvailable, IsCustomerAvailable,
 * SONoContent and IsClearCartEnable setters cascade into hold, recall, ShowLoadSO, conflict and
 * delivery-option state, so the order in which they are assigned decides the final values.
 */
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Linq;
using System.Windows;

namespace Evvevo.POS.Platform.SalesCustomization.ViewModel
{
    public partial class SalesCustomizationViewModel : ViewModelBase
    {
        /// <summary>
        /// This is the setter pattern of the plain properties below: assign the field, then notify,
        /// with no equality check, so a binding refreshes even when the same value is set again.
        /// </summary>
        public Thickness MoreButtonMargin
        {
            get { return moreButtonMargin; }
            set
            {
                moreButtonMargin = value;
                OnPropertyChanged(nameof(MoreButtonMargin));
            }
        }

        #region SalesCustomizationControl Visibility

        /// <summary>
        /// The IsProductAvailable setter writes this together with ShowHold. It becomes true only
        /// while every hold-bill condition checked there is met, and false otherwise.
        /// </summary>
        public bool IsShowRecallButton
        {
            get { return isShowRecallButton; }
            set
            {
                isShowRecallButton = value;
                OnPropertyChanged(nameof(IsShowRecallButton));
            }
        }

        /// <summary>
        /// IsProductAvailable reads this flag for both the hold decision and the ShowLoadSO
        /// decision, and this setter does not recompute them. It therefore has to be set before
        /// IsProductAvailable is assigned for those results to reflect the current page.
        /// </summary>
        public bool IsSalesPage
        {
            get { return isSalesPage; }
            set
            {
                isSalesPage = value;
                OnPropertyChanged(nameof(IsSalesPage));
            }
        }

        public string ToastAlertMessage
        {
            get { return toastAlertMessage; }
            set
            {
                toastAlertMessage = value;
                OnPropertyChanged(nameof(ToastAlertMessage));
            }
        }

        /// <summary>
        /// The HoldItemCount setter writes this as the count in parentheses. Assigning it directly
        /// leaves HoldItemCount and IsRecallEnable unchanged.
        /// </summary>
        public string HoldItemContent
        {
            get { return holdItemContent; }
            set
            {
                holdItemContent = value;
                OnPropertyChanged(nameof(HoldItemContent));
            }
        }

        /// <summary>
        /// The ShowOtherCharges setter also raises a change notification for this property.
        /// Bindings therefore re-read the count whenever the other-charges visibility changes, even
        /// if the count itself was not reassigned.
        /// </summary>
        public long MoreContentCount
        {
            get { return moreContentCount; }
            set
            {
                moreContentCount = value;
                OnPropertyChanged(nameof(MoreContentCount));
            }
        }

        public Visibility MoreContentCountVisibility
        {
            get { return moreContentCountVisibility; }
            set
            {
                moreContentCountVisibility = value;
                OnPropertyChanged(nameof(MoreContentCountVisibility));
            }
        }

        public Visibility ShowAlertToastMsg
        {
            get { return showAlertToastMsg; }
            set
            {
                showAlertToastMsg = value;
                OnPropertyChanged(nameof(ShowAlertToastMsg));
            }
        }

        public Visibility ShowSalesManViewVisibility
        {
            get
            {
                return showSalesManViewVisibility;
            }
            set
            {
                showSalesManViewVisibility = value;
                OnPropertyChanged(nameof(ShowSalesManViewVisibility));
            }
        }

        public string SalesManName
        {
            get { return salesManName; }
            set
            {
                salesManName = value;
                OnPropertyChanged(nameof(SalesManName));
            }
        }

        public long SalesManId
        {
            get { return salesManId; }
            set
            {
                salesManId = value;
                OnPropertyChanged(nameof(SalesManId));
            }
        }

        public bool EnableBasedOnCustomer
        {
            get { return enableBasedOnCustomer; }
            set
            {
                enableBasedOnCustomer = value;
                OnPropertyChanged(nameof(EnableBasedOnCustomer));
            }
        }

        public Visibility HideSalesManViewVisibility
        {
            get
            {
                return hideSalesManViewVisibility;
            }
            set
            {
                hideSalesManViewVisibility = value;
                OnPropertyChanged(nameof(HideSalesManViewVisibility));
            }
        }

        public Visibility HideSalesManContentVisibility
        {
            get { return hideSalesManContentVisibility; }

            set
            {
                hideSalesManContentVisibility = value;
                OnPropertyChanged(nameof(HideSalesManContentVisibility));
            }
        }

        public Visibility BillDiscountContentVisibility
        {
            get { return billDiscountContentVisibility; }
            set
            {
                billDiscountContentVisibility = value;
                OnPropertyChanged(nameof(BillDiscountContentVisibility));
            }
        }

        /// <summary>
        /// This is display text only. IsOtherChargesApplied tests the numeric charges on
        /// CartSegment, so changing this or the other three charge strings does not affect that
        /// result.
        /// </summary>
        public string UIDeliveryCharge
        {
            get { return uiDeliveryCharge; }
            set
            {
                uiDeliveryCharge = value;
                OnPropertyChanged(nameof(UIDeliveryCharge));
            }
        }

        public string UIMiscCharges
        {
            get { return uiMiscCharges; }
            set
            {
                uiMiscCharges = value;
                OnPropertyChanged(nameof(UIMiscCharges));
            }
        }

        public string UIPackingCharges
        {
            get { return uiPackingCharges; }
            set
            {
                uiPackingCharges = value;
                OnPropertyChanged(nameof(UIPackingCharges));
            }
        }

        public string UIFreightCharges
        {
            get { return uiFreightCharges; }
            set
            {
                uiFreightCharges = value;
                OnPropertyChanged(nameof(UIFreightCharges));
            }
        }

        public string BillRemark
        {
            get
            { return billRemark; }
            set
            {
                billRemark = value;
                OnPropertyChanged(nameof(BillRemark));
            }
        }

        public string DONumber
        {
            get { return doNumber; }
            set
            {
                doNumber = value;
                OnPropertyChanged(nameof(DONumber));
            }
        }

        public Visibility ShowDeliveryAddress
        {
            get { return showDeliveryAddress; }
            set
            {
                showDeliveryAddress = value;
                OnPropertyChanged(nameof(ShowDeliveryAddress));
            }
        }

        public Visibility ShowDeliveryAddressEditButtonVisibility
        {
            get { return showDeliveryAddressEditButtonVisibility; }
            set
            {
                showDeliveryAddressEditButtonVisibility = value;
                OnPropertyChanged(nameof(ShowDeliveryAddressEditButtonVisibility));
            }
        }

        public Visibility ShowDeliveryRemoveButton
        {
            get { return showDeliveryRemoveButton; }
            set
            {
                showDeliveryRemoveButton = value;
                OnPropertyChanged(nameof(ShowDeliveryRemoveButton));
            }
        }

        public Visibility ShowDeliveryType
        {
            get { return showDeliveryType; }
            set
            {
                showDeliveryType = value;
                OnPropertyChanged(nameof(ShowDeliveryType));
            }
        }

        public Visibility InverseShowCustomerView
        {
            get { return inverseShowCustomerView; }
            set
            {
                inverseShowCustomerView = value;
                OnPropertyChanged(nameof(InverseShowCustomerView));
            }
        }

        public bool FlyoutSettingClose
        {
            get { return flyoutSettingClose; }
            set
            {
                flyoutSettingClose = value;
                OnPropertyChanged(nameof(FlyoutSettingClose));
            }
        }

        public Visibility ShowBackDatedBill
        {
            get { return showBackDatedBill; }
            set
            {
                showBackDatedBill = value;
                OnPropertyChanged(nameof(ShowBackDatedBill));
            }
        }

        public Visibility ShowLoadSO
        {
            get { return showLoadSO; }
            set
            {
                showLoadSO = value;
                OnPropertyChanged(nameof(ShowLoadSO));
            }
        }

        /// <summary>
        /// This is computed on each read from SONoVisiblity and has no setter: Visible maps to
        /// Visible, and both Hidden and Collapsed map to Collapsed. The SONoVisiblity setter
        /// notifies only its own name, so a view bound here sees a change only when a notification
        /// for ShowLoadSOContent itself is raised.
        /// </summary>
        public Visibility ShowLoadSOContent
        {
            get
            {
                showLoadSOContent = SONoVisiblity == Visibility.Visible ? Visibility.Visible : Visibility.Collapsed;
                return showLoadSOContent;
            }
        }

        public Visibility ShowBackOption
        {
            get { return showBackOption; }
            set
            {
                showBackOption = value;
                OnPropertyChanged(nameof(ShowBackOption));
            }
        }

        public Visibility ShowAddPrescriptionOption
        {
            get
            {
                return showAddPrescriptionOption;
            }
            set
            {
                showAddPrescriptionOption = value;
                OnPropertyChanged(nameof(ShowAddPrescriptionOption));
            }
        }

        public Visibility ShowClearOption
        {
            get
            {
                return showClearOption;
            }
            set
            {
                showClearOption = value;
                OnPropertyChanged(nameof(ShowClearOption));
            }
        }

        public Visibility ShowClearConflictOption
        {
            get
            {
                return showClearConflictOption;
            }
            set
            {
                showClearConflictOption = value;
                OnPropertyChanged(nameof(ShowClearConflictOption));
            }
        }

        public Visibility ShowEditSO
        {
            get { return showEditSO; }
            set
            {
                showEditSO = value;
                OnPropertyChanged(nameof(ShowEditSO));
            }
        }

        public Visibility ShowPriceLevel
        {
            get
            { return showPriceLevel; }
            set
            {
                showPriceLevel = value;
                OnPropertyChanged(nameof(ShowPriceLevel));
            }
        }

        /// <summary>
        /// This is the inverse of IsPriceLevelAppliedVisibility, recomputed on each read. With
        /// CartSegment.PriceLevelId 3 that getter gives Visible, so this gives Collapsed; with no
        /// cart or PriceLevelId 0 this gives Visible. Reading it also runs the
        /// IsPriceLevelAppliedVisibility getter, which reassigns
        /// IsPriceLevelAppliedForTagBorderVisibility and so refreshes the tag borders.
        /// </summary>
        public Visibility ShowPriceLevelContent
        {
            get
            {
                showPriceLevelContent = IsPriceLevelAppliedVisibility == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
                return showPriceLevelContent;
            }
        }

        public Visibility ShowDeliveryBill
        {
            get { return showDeliveryBill; }
            set
            {
                showDeliveryBill = value;
                OnPropertyChanged(nameof(ShowDeliveryBill));
            }
        }

        public Visibility ShowDeliveryBillContent
        {
            get { return showDeliveryBillContent; }
        }

        public Visibility ShowBillDiscount
        {
            get { return showBillDiscount; }
            set
            {
                showBillDiscount = value;
                OnPropertyChanged(nameof(ShowBillDiscount));
            }
        }

        public Visibility OtherChargesVisibility
        {
            get { return otherChargesVisibility; }
            set
            {
                otherChargesVisibility = value;
                OnPropertyChanged(nameof(OtherChargesVisibility));
            }
        }

        public string SelectedDateTime
        {
            get { return selectedDateTime; }
            set
            {
                selectedDateTime = value;
                OnPropertyChanged(nameof(SelectedDateTime));
            }
        }

        public Visibility SelectedDateTimeVisibility
        {
            get { return selectedDateTimeVisibility; }
            set
            {
                selectedDateTimeVisibility = value;
                OnPropertyChanged(nameof(SelectedDateTimeVisibility));
            }
        }

        public string DeliveryTypeName
        {
            get { return deliveryTypeName; }
            set
            {
                deliveryTypeName = value;
                OnPropertyChanged(nameof(DeliveryTypeName));
            }
        }

        /// <summary>
        /// Assigning this also sets IsDeliveryBillVisibility through BoolHelper.ToVisibility,
        /// before this property's own notification. That visibility passes through the
        /// delivery-type override in its setter, so it may end up Collapsed even when this flag is
        /// true.
        /// </summary>
        public bool IsDeliveryBill
        {
            get { return isDeliveryBill; }
            set
            {
                isDeliveryBill = value;
                IsDeliveryBillVisibility = BoolHelper.ToVisibility(isDeliveryBill);
                OnPropertyChanged(nameof(IsDeliveryBill));
            }
        }

        /// <summary>
        /// This is getter-only and recomputed from the bridge on every read, with the amount
        /// formatted by DoubleHelper.RoundedStringWithCurrency. A read may also change the
        /// more-item count, so reading it has side effects.
        /// </summary>
        public string TotalBillDiscountAmount
        {
            get
            {
                // Reading this getter updates the "more" item count only when the bill discount
                // goes from 0 to above 0 (adds one) or back to 0 (takes one away).
                bool isApplied = SalesCustomizationToClientBridge.TotalModelTotalBillDiscountAmount > 0;
                // isBillDiscountCounted keeps the state seen at the previous read, so the count
                // moves only on a change. Starting from false, amounts 0, 50, 50, 0 over four
                // reads call AppliedMoreItemCount(true) on the second read, nothing on the third,
                // and AppliedMoreItemCount(false) on the fourth.
                if (isApplied != isBillDiscountCounted)
                    AppliedMoreItemCount(isApplied);
                // This is stored after the call, so a repeated read with the same amount finds no
                // difference and leaves the count alone.
                isBillDiscountCounted = isApplied;
                totalBillDiscountAmount = DoubleHelper.RoundedStringWithCurrency(SalesCustomizationToClientBridge.TotalModelTotalBillDiscountAmount);
                return totalBillDiscountAmount;
            }
        }

        public Visibility IsDeliveryBillVisibility
        {
            get { return isDeliveryBillVisibility; }
            set
            {
                // When DeliveryTypeViewModel is set and its selected delivery type has Id 2, the
                // incoming value is discarded and Collapsed is stored. With no view model or no
                // selected type, the comparison sees null, which is not 2, so the value is kept as
                // given.
                isDeliveryBillVisibility = DeliveryTypeViewModel != null && DeliveryTypeViewModel.SelectedDeliveryType?.Id == 2 ? Visibility.Collapsed : value;
                // The tag borders are refreshed after the field is stored and before the
                // notification. The null-conditional call skips the refresh when no bridge is
                // attached.
                SalesCustomizationToClientBridge?.SetTagBorderVisibility();
                OnPropertyChanged(nameof(IsDeliveryBillVisibility));
            }
        }

        public Visibility TotalBillDiscountAmountVisibility
        {
            get { return totalBillDiscountAmountVisibility; }
            set
            {
                totalBillDiscountAmountVisibility = value;
                OnPropertyChanged(nameof(TotalBillDiscountAmountVisibility));
            }
        }

        public Visibility ShowHold
        {
            get { return showHold; }
            set
            {
                showHold = value;
                OnPropertyChanged(nameof(ShowHold));
            }
        }

        public Visibility ShowDoNumberInSalesCustomization
        {
            get { return showDoNumberInSalesCustomization; }
            set
            {
                showDoNumberInSalesCustomization = value;
                OnPropertyChanged(nameof(ShowDoNumberInSalesCustomization));
            }
        }

        public Visibility ShowRecall
        {
            get { return showRecall; }
            set
            {
                showRecall = value;
                OnPropertyChanged(nameof(ShowRecall));
            }
        }

        public Visibility ShowDeliveryMode
        {
            get { return showDeliveryMode; }
            set
            {
                showDeliveryMode = value;
                OnPropertyChanged(nameof(ShowDeliveryMode));
            }
        }

        public Visibility ShowDeliveryModeContent
        {
            get { return showDeliveryModeContent; }
        }

        public Visibility ShowRemarks
        {
            get { return showRemarks; }

            set
            {
                showRemarks = value;

                // Only the Standard view refreshes the tag borders when the remarks visibility
                // changes. In any other view the field and the notification still change, but
                // SetTagBorderVisibility is not called here.
                if (ConfigFileResolver.ConfigInfo.View == Core.Settings.View.Standard)
                {
                    SalesCustomizationToClientBridge.SetTagBorderVisibility();
                }

                OnPropertyChanged(nameof(ShowRemarks));
            }
        }

        public Visibility ShowDoNoTag
        {
            get { return showDoNoTag; }
            set
            {
                showDoNoTag = value;
                // Unlike IsDeliveryBillVisibility, this call is not null-conditional, so
                // SalesCustomizationToClientBridge must be assigned before this setter runs. The
                // same holds for the IsDOValidated and ShowPrescription setters.
                SalesCustomizationToClientBridge.SetTagBorderVisibility();
                OnPropertyChanged(nameof(ShowDoNoTag));
            }
        }

        public bool IsDOValidated
        {
            get => isDOValidated;
            set
            {
                isDOValidated = value;
                SalesCustomizationToClientBridge.SetTagBorderVisibility();
                OnPropertyChanged(nameof(IsDOValidated));
            }
        }
        public Visibility ShowPrescription
        {
            get { return showPrescription; }
            set
            {
                showPrescription = value;
                SalesCustomizationToClientBridge.SetTagBorderVisibility();
                OnPropertyChanged(nameof(ShowPrescription));
            }
        }

        public Visibility IsAvailableBillRemarkOption
        {
            get { return isAvailableBillRemarkOption; }
            set
            {
                isAvailableBillRemarkOption = value;
                OnPropertyChanged(nameof(IsAvailableBillRemarkOption));
            }
        }

        /// <summary>
        /// This holds a Visibility, not a flag, and is bound as stored, with no derived logic.
        /// </summary>
        public Visibility IsManualBillNumber
        {
            get { return isManualBillNumber; }
            set
            {
                isManualBillNumber = value;
                OnPropertyChanged(nameof(IsManualBillNumber));
            }
        }

        public bool ShowVirtualKeypadForDeliveryBill
        {
            get { return showVirtualKeypadForDeliveryBill; }
            set
            {
                showVirtualKeypadForDeliveryBill = value;
                OnPropertyChanged(nameof(ShowVirtualKeypadForDeliveryBill));
            }
        }

        public Visibility ShowVirtualKeypadForDeliveryBillVisibility
        {
            get { return showVirtualKeypadForDeliveryBillVisibility; }
            set
            {
                showVirtualKeypadForDeliveryBillVisibility = value;
                OnPropertyChanged(nameof(ShowVirtualKeypadForDeliveryBillVisibility));
            }
        }

        public string PriceLevelContent
        {
            get { return priceLevelContent; }
            set
            {
                priceLevelContent = value;
                OnPropertyChanged(nameof(PriceLevelContent));
            }
        }

        public string DOValidationErrorMsg
        {
            get { return dOValidationErrorMsg; }
            set
            {
                dOValidationErrorMsg = value;
                OnPropertyChanged(nameof(DOValidationErrorMsg));
            }
        }

        public Visibility ShowLoadingScreen
        {
            get { return showLoadingScreen; }
            set
            {
                showLoadingScreen = value;
                OnPropertyChanged(nameof(ShowLoadingScreen));
            }
        }

        public Visibility ShowDoValidationMsg
        {
            get { return showDoValidationMsg; }
            set
            {
                showDoValidationMsg = value;
                OnPropertyChanged(nameof(ShowDoValidationMsg));
            }
        }

        public string BillDiscountContent
        {
            get { return billDiscountContent; }
            set
            {
                billDiscountContent = value;
                OnPropertyChanged(nameof(BillDiscountContent));
            }
        }

        #endregion SalesCustomizationControl Visibility

        #region Get,Set
        /// <summary>
        /// HoldItemContent is formatted first, so 3 becomes "(3)". Then the count is stored and
        /// IsRecallEnable is notified too, because recall availability depends on the count being
        /// above zero.
        /// </summary>
        public int HoldItemCount
        {
            get { return holdItemCount; }
            set
            {
                HoldItemContent = $"({value})";
                holdItemCount = value;
                OnPropertyChanged(nameof(HoldItemCount));
                OnPropertyChanged(nameof(IsRecallEnable));
            }
        }

        public bool IsRecallEnable
        {
            get
            {
                // Recall is allowed only when there are held bills, the cart has no products, the
                // customer and salesman views are hidden, and either no price level is applied or
                // the cart's level equals the default. Example: HoldItemCount 2, no products, both
                // views hidden and PriceLevelId 0 gives true; PriceLevelId 4 against a default of
                // 1 gives false. CartSegment.PriceLevelId is reached only when IsPriceLevelApplied
                // is true, which already implies a non-null cart.
                isRecallEnable = HoldItemCount > 0 && !IsProductAvailable && SalesCustomizationToClientBridge.ShowCustomerView != Visibility.Visible && !SalesCustomizationToClientBridge.ShowSalesManView &&
                    (!IsPriceLevelApplied || AppSettings.WebReporter.ConfigurationFactory.DefaultPriceLevelId == CartSegment.PriceLevelId);
                // Each read overwrites isRecallEnable, so a value assigned through the setter
                // lasts only until the next read. The setter's lasting effect is its notification.
                return isRecallEnable;
            }
            set
            {
                isRecallEnable = value;
                OnPropertyChanged(nameof(IsRecallEnable));
            }
        }

        public bool IsClearCartEnable
        {
            get
            {
                // Clearing is allowed in three cases. The first is that the cart has products; the
                // second is that the cart carries a prescription number. The third is that the
                // customer view is visible, the salesman view is hidden, and at least one of these
                // holds: no price level, a price level different from the default, or a back-dated
                // bill selected. Example: with the customer shown, a price level equal to the
                // default and no back date, the third case is false, so only products or a
                // prescription enable clearing.
                isClearCartEnable = (IsProductAvailable ||
                (CartSegment != null && !string.IsNullOrEmpty(CartSegment.PrescriptionNo))
                || (SalesCustomizationToClientBridge.ShowCustomerView == Visibility.Visible && !SalesCustomizationToClientBridge.ShowSalesManView &&
                (!IsPriceLevelApplied || AppSettings.WebReporter.ConfigurationFactory.DefaultPriceLevelId != CartSegment.PriceLevelId ||
                IsBackDatedBillSelected)));

                // The last-sale indicators are driven only for Invoice and OrderToBill carts that
                // have no active session and no third-party login access, with
                // ToCheckLastSaleValue set and a recorded last payment mode. They are set to the
                // inverse of clearing, so isClearCartEnable true makes both Collapsed.
                if (SalesCustomizationToClientBridge != null && !SalesCustomizationToClientBridge.IsSessionAvialble &&
                    !AppSettings.WebReporter.AppType.ThirdPartyLoginAccess && ((CartSegment?.CartType == CartType.Invoice)
                    || (CartSegment?.CartType == CartType.OrderToBill)) && SalesCustomizationToClientBridge.ToCheckLastSaleValue
                    && !string.IsNullOrEmpty(SalesCustomizationToClientBridge.LastbillPaymentMode))
                {
                    SalesCustomizationToClientBridge.LastSaleVisibility = isClearCartEnable.ToInverseVisibility();
                    SalesCustomizationToClientBridge.LastSaleBorderVisibility = isClearCartEnable.ToInverseVisibility();
                }

                // Precedence makes this (Standard view || (clear enabled && edit condition)) ?
                // Visible : Collapsed, so the Standard view always shows the option. The edit
                // condition is false only when the cart is both an order edit and a bill edit; a
                // non-Standard cart with products and only IsOrderEdit set still shows it.
                // Assigning ShowClearOption here raises its notification during a read.
                ShowClearOption = ConfigFileResolver.ConfigInfo.View == Core.Settings.View.Standard || isClearCartEnable &&
                    (!(CartSegment?.IsOrderEdit ?? false) || !(CartSegment?.IsBillEdit ?? false)) ? Visibility.Visible : Visibility.Collapsed;
                return isClearCartEnable;
            }
            set
            {
                // The stored value lasts only until the next read, which recomputes it. The
                // notifications tell bindings to re-read this flag and the three dependent enable
                // flags, and then TriggerUIForHeaderSelection is called on the bridge when one is
                // attached.
                isClearCartEnable = value;
                OnPropertyChanged(nameof(IsClearCartEnable));
                OnPropertyChanged(nameof(IsSOToSalesEnable));
                OnPropertyChanged(nameof(IsDOEnable));
                OnPropertyChanged(nameof(IsRecallEnable));
                SalesCustomizationToClientBridge?.TriggerUIForHeaderSelection();
            }
        }

        public bool IsSOToSalesEnable
        {
            // This is enabled only when all of these hold: no products, no active session, and no
            // SONOContent on the cart. The price level must also be unapplied, equal to the
            // default, or have PriceLevelType "Customer". The bridge is dereferenced without a
            // null check, so it must be attached before this is read. The setter ignores its value
            // and only raises the notification.
            get { return !IsProductAvailable && !SalesCustomizationToClientBridge.IsSessionAvialble && (!IsPriceLevelApplied
            || AppSettings.WebReporter.ConfigurationFactory.DefaultPriceLevelId == CartSegment.PriceLevelId || CartSegment.PriceLevelId <= 0 ||
            CartSegment.PriceLevelType == "Customer") && string.IsNullOrEmpty(CartSegment?.SONOContent); }
            set
            {
                OnPropertyChanged(nameof(IsSOToSalesEnable));
            }
        }

        public bool IsDOEnable
        {
            // This is true only when no session is active and the bridge's LoadSOVisibility is
            // Collapsed; Hidden counts as not collapsed and gives false. The getter computes from
            // the bridge and does not read isDOEnable, so assigning this only raises the
            // notification.
            get { return !(SalesCustomizationToClientBridge.IsSessionAvialble || SalesCustomizationToClientBridge.LoadSOVisibility != Visibility.Collapsed); }
            set
            {
                isDOEnable = value;
                OnPropertyChanged(nameof(IsDOEnable));
            }
        }

        public Visibility SONoVisiblity
        {
            get
            {
                return soNoVisiblity;
            }
            set
            {
                soNoVisiblity = value;
                OnPropertyChanged(nameof(SONoVisiblity));
            }
        }

        public Visibility ShippingAddressVisibility
        {
            get
            {
                return shippingAddressVisibility;
            }
            set
            {
                shippingAddressVisibility = value;
                OnPropertyChanged(nameof(ShippingAddressVisibility));
            }
        }

        public string SONoContent
        {
            get
            {
                return soNoContent;
            }
            set
            {
                // An empty or null value enables the delivery options and marks the bill as a
                // delivery bill; any non-empty value turns both off. Assigning IsDeliveryBill here
                // in turn sets IsDeliveryBillVisibility, so a non-empty value also collapses that
                // visibility.
                soNoContent = value; IsDeliveryOptionEnable = string.IsNullOrEmpty(value) ? true : false;
                IsDeliveryBill = string.IsNullOrEmpty(value) ? true : false;
                OnPropertyChanged(nameof(SONoContent));
            }
        }

        public bool EnablePrescription
        {
            get
            {
                // This is recomputed on every read as the inverse of the bridge's
                // IsSessionAvialble. An assigned value survives only until the next read.
                enablePrescription = (SalesCustomizationToClientBridge.IsSessionAvialble ? false : true);
                return enablePrescription;
            }
            set
            {
                enablePrescription = value;
                OnPropertyChanged(nameof(EnablePrescription));
            }
        }

        public bool IsEnableBillDate
        {
            get
            {
                return isEnableBillDate;
            }
            set
            {
                isEnableBillDate = value;
                OnPropertyChanged(nameof(IsEnableBillDate));
            }
        }

        public Visibility ShowOtherCharges
        {
            get { return showOtherCharges; }
            set
            {
                showOtherCharges = value;
                OnPropertyChanged(nameof(ShowOtherCharges));
                OnPropertyChanged(nameof(MoreContentCount));
            }
        }

        public Visibility DeliveryChargeVisibility
        {
            get { return deliveryChargeVisibility; }
            set
            {
                deliveryChargeVisibility = value;
                OnPropertyChanged(nameof(DeliveryChargeVisibility));
            }
        }

        public Visibility PackingChargeVisibility
        {
            get { return packingChargeVisibility; }
            set
            {
                packingChargeVisibility = value;
                OnPropertyChanged(nameof(PackingChargeVisibility));
            }
        }

        public Visibility MiscChargeVisibility
        {
            get { return miscChargeVisibility; }
            set
            {
                miscChargeVisibility = value;
                OnPropertyChanged(nameof(MiscChargeVisibility));
            }
        }

        public Visibility FreightChargeVisibility
        {
            get { return freightChargeVisibility; }
            set
            {
                freightChargeVisibility = value;
                OnPropertyChanged(nameof(FreightChargeVisibility));
            }
        }

        public bool IsProductAvailable
        {
            get { return isProductAvailable; }
            set
            {
                isProductAvailable = value;

                // Hold and recall are offered only when the vertical allows hold bills, the cart
                // is neither a bill edit nor an order edit, the page is the sales page, and the
                // cart type is neither SalesOrder nor OrderToBill. A null cart passes the edit and
                // type checks.
                if (AppSettings.WebReporter.CurrentVertical.IsAvailableHoldBill && !(CartSegment?.IsBillEdit ?? false) && !(CartSegment?.IsOrderEdit ?? false)
                    && IsSalesPage && CartSegment?.CartType != CartType.SalesOrder && CartSegment?.CartType != CartType.OrderToBill)
                {
                    IsShowRecallButton = true;

                    // In the Touch view, Hold appears only while the cart has products. Other
                    // views show it whenever the conditions above allow.
                    if (ConfigFileResolver.ConfigInfo.View == Core.Settings.View.Touch)
                    {
                        ShowHold = value ? Visibility.Visible : Visibility.Collapsed;
                    }
                    else
                    {
                        ShowHold = Visibility.Visible;
                    }
                }
                else
                {
                    IsShowRecallButton = false;
                    ShowHold = Visibility.Collapsed;
                }

                if (ConfigFileResolver.ConfigInfo.View == Core.Settings.View.Touch)
                {
                    // In the Touch view, ShowLoadSO is Visible only when all of these hold: an
                    // empty cart, sales-order creation not set to Disable, no bill or order edit,
                    // a cart type other than OrderToBill, the sales page, and an app type with the
                    // sales order option. Other views leave ShowLoadSO unchanged here.
                    ShowLoadSO = !value && AppSettings.WebReporter.ConfigurationFactory?.AllowSalesOrderCreate != (int)AllowSalesOrderInSales.Disable && !(CartSegment?.IsBillEdit ?? false)
                    && !(CartSegment?.IsOrderEdit ?? false) && CartSegment?.CartType != CartType.OrderToBill && IsSalesPage &&
                    AppSettings.WebReporter.AppType.HasSalesOrderOption ? Visibility.Visible : Visibility.Collapsed;
                }

                // For Invoice and OrderToBill carts, the last-sale border is hidden while products
                // are present. It reads the IsProductAvailable property, which already holds the
                // new value because the field was stored at the start of this setter.
                if (CartSegment != null && (CartSegment.CartType == CartType.Invoice || CartSegment.CartType == CartType.OrderToBill))
                {
                    SalesCustomizationToClientBridge.LastSaleBorderVisibility = IsProductAvailable ? Visibility.Collapsed : Visibility.Visible;
                }
                // This is recounted on each assignment when both item lists exist. ConflictCount
                // is the number of items with SODiscrepancyDetail above zero, plus the number of
                // distinct price level ids among rows flagged with a price-level conflict.
                // Example: two discrepant items and conflict rows with levels 5, 5 and 7 give 2 +
                // 2 = 4, shown as the ClearConflict resource text followed by "(4)".
                if (BillGridModelItems?.BillItem != null && BillGridModelItems?.ModelBillItem != null)
                {
                    // The ids are turned into strings before Distinct. Rows with PriceLevelId zero
                    // or below are left out of the count.
                    var priceLevel = BillGridModelItems?.ModelBillItem.Where(i => i.SaleCartProductPriceLevelConflictVisiblity == Visibility.Visible && i.PriceLevelId > 0)
                        .Select(i => i.PriceLevelId.ToString()).ToList();
                    var priceLevelConflictCount = priceLevel.Distinct().LongCount();
                    ConflictCount = BillGridModelItems.BillItem.Where(i => i.SODiscrepancyDetail > 0).Count()
                        + priceLevelConflictCount;
                    Conflicts = $"{Resources.ClearConflict} ({ConflictCount.ToString()})";
                    ShowClearConflictOption = ConflictCount > 0 ? Visibility.Visible : Visibility.Collapsed;
                }

                // Precedence reads as (!value && !isCustomerAvailable) ? false : (SONoContent
                // empty ? true : false). Delivery options are off while the cart has neither
                // products nor a customer; otherwise they are on only when SONoContent is empty.
                // IsCustomerAvailable applies the same rule, so whichever setter runs last
                // decides, using both flags as they stand.
                IsDeliveryOptionEnable = !value && !isCustomerAvailable ? false : string.IsNullOrEmpty(SONoContent) ? true : false;
                // The notification comes last, after the hold, load, last-sale, conflict and
                // delivery state are updated. A handler reacting to it therefore reads the updated
                // dependent state.
                OnPropertyChanged(nameof(IsProductAvailable));
            }
        }

        public bool IsCustomerAvailable
        {
            get { return isCustomerAvailable; }
            set
            {
                isCustomerAvailable = value;
                // This mirrors the rule in IsProductAvailable, using the new customer flag and the
                // current IsProductAvailable. For example, no customer and no products gives false
                // even when SONoContent is empty.
                IsDeliveryOptionEnable = !value && !IsProductAvailable ? false : string.IsNullOrEmpty(SONoContent) ? true : false;
                OnPropertyChanged(nameof(IsCustomerAvailable));
            }
        }

        public bool IsDeliveryOptionEnable
        {
            get { return isDeliveryOptionEnable; }
            set
            {
                isDeliveryOptionEnable = value;
                OnPropertyChanged(nameof(IsDeliveryOptionEnable));
            }
        }

        public bool DisableBasedOnSession
        {
            get { return disableBasedOnSession; }
            set
            {
                disableBasedOnSession = value;
                OnPropertyChanged(nameof(DisableBasedOnSession));
            }
        }

        public Visibility IsBillDiscountApplied
        {
            get
            {
                // This is recomputed on every read by converting whether the bridge's BillDiscount
                // is above zero through ToVisibility. A value assigned through the setter is
                // replaced on the next read.
                isBillDiscountApplied = (SalesCustomizationToClientBridge.BillDiscount > 0).ToVisibility();
                return isBillDiscountApplied;
            }
            set
            {
                isBillDiscountApplied = value;
                OnPropertyChanged(nameof(IsBillDiscountApplied));
            }
        }

        public bool IsPriceLevelApplied
        {
            // A null cart makes the lifted comparison null > 0, which is false, so no cart counts
            // as no price level. The enable flags above rely on this before they touch
            // CartSegment.PriceLevelId.
            get { return CartSegment?.PriceLevelId > 0; }
        }

        /// <summary>
        /// Returns true: If any one or more OtherCharges is applied
        /// False:If no OtherCharges is applied
        /// </summary>
        public bool IsOtherChargesApplied
        {
            get
            {
                // With a null cart each lifted comparison is false, so the result is false. Any
                // single charge above zero is enough for true.
                return CartSegment?.DeliveryCharge > 0 ||
                CartSegment?.PackingCharge > 0 ||
                CartSegment?.MiscCharges > 0 ||
                CartSegment?.FreightCharges > 0 ? true : false;
            }
        }

        public Visibility IsPriceLevelAppliedVisibility
        {
            get
            {
                // Each read reassigns IsPriceLevelAppliedForTagBorderVisibility before storing
                // this property's own field. That refreshes the tag borders and raises its
                // notification, and both values come from the same PriceLevelId test.
                IsPriceLevelAppliedForTagBorderVisibility = (CartSegment?.PriceLevelId > 0).ToVisibility();
                isPriceLevelAppliedVisibility = (CartSegment?.PriceLevelId > 0).ToVisibility();
                return isPriceLevelAppliedVisibility;
            }
        }

        public Visibility IsPriceLevelAppliedForTagBorderVisibility
        {
            get { return isPriceLevelAppliedForTagBorderVisibility; }
            set
            {
                isPriceLevelAppliedForTagBorderVisibility = value;
                // The tag borders are refreshed after the field is stored, and the refresh is
                // skipped when no bridge is attached, the same as in IsDeliveryBillVisibility.
                SalesCustomizationToClientBridge?.SetTagBorderVisibility();
                OnPropertyChanged(nameof(IsPriceLevelAppliedForTagBorderVisibility));
            }
        }

        #endregion Get,Set
    }
}
