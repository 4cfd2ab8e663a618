/*
 * Backs the sales screen's cart-level commands: loading a sales order, clearing conflicts or the
 * whole cart, back-dating a bill, opening the delivery screen, saving the cart customer and
 * refreshing the hold count. Nearly all state comes through SalesCustomizationToClientBridge,
 * whose CartSegment and BillGridModelItems hold the current cart. Commands change that cart and
 * then raise property-change notifications so the bound views redraw. Several commands first check
 * a visibility or enable flag, then ask for a password ("LOADSO" or "CLEARSCREEN"). They go on
 * only when the result is AuthenticationSuccess or ConfigurationDisabled, and post the exception
 * when one is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.LibraryHelper;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.DataAccess.BusinessAccess;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.Platform.SalesCustomization.DataAccess;
using Evvevo.POS.Platform.SalesCustomization.Helpers;
using Evvevo.POS.Platform.SalesCustomization.View;
using global::Evvevo.POS.WPF.Shared.Helpers;
using global::Evvevo.POS.WPF.Shared.ViewModel;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using CartType = Evvevo.POS.Core.Domain.Models.CartType;
using Product = Evvevo.POS.CoreHelper.DataBase.Models.Product;

namespace Evvevo.POS.Platform.SalesCustomization.ViewModel
{
    public partial class SalesCustomizationViewModel : ViewModelBase
    {
        /// <summary>
        /// Worked out on every read and never notified. It compares only the day part of the bill
        /// date with today. With no cart, the lifted comparison null != today is true, so it
        /// reports a back-dated bill.
        /// </summary>
        public bool IsBackDatedBillSelected
        {
            get => CartSegment?.BillDate.Date != DateTime.Now.Date;
        }


        public string Conflicts
        {
            get { return conflicts; }
            set
            {
                conflicts = value;
                OnPropertyChanged(nameof(Conflicts));
            }
        }

        /// <summary>
        /// The displayed bill discount depends on the cart's discount mode. The setter only stores
        /// the value and notifies, because the next read rebuilds the text from the bridge.
        /// </summary>
        public string UiBillDiscount
        {
            get
            {
                // This getter has a side effect. In Amount mode the total-discount line is hidden
                // because the main text already shows the amount. In percent mode, or with no
                // cart, the line is shown. For example, in percent mode a discount of 10 gives
                // text ending in "%".
                TotalBillDiscountAmountVisibility = CartSegment?.BillDiscountMode == DiscountMode.Amount ? Visibility.Collapsed : Visibility.Visible;
                uiBillDiscount = CartSegment?.BillDiscountMode == DiscountMode.Amount ? $"{SalesCustomizationToClientBridge.BillDiscount.RoundedStringWithCurrency()}" : $"{SalesCustomizationToClientBridge.BillDiscount.RoundedDouble()}%";
                return uiBillDiscount;
            }
            set
            {
                uiBillDiscount = value;
                OnPropertyChanged(nameof(UiBillDiscount));
            }
        }

        /// <summary>
        /// Read-only. The backing field keeps the name from the previous read, so reading again
        /// with an unchanged name leaves MoreContentCount alone. For example, null then "Retail"
        /// adds one, and "Retail" again adds nothing.
        /// </summary>
        public string UiPriceLevelName
        {
            get
            {
                // This getter changes MoreContentCount only when the price level name goes from
                // unset to set (adds one) or from set to unset (takes one away).
                var priceLevelName = SalesCustomizationToClientBridge.PriceLevelName;
                if (string.IsNullOrEmpty(priceLevelName) != string.IsNullOrEmpty(uiPriceLevelName))
                    AppliedMoreItemCount(!string.IsNullOrEmpty(priceLevelName));
                uiPriceLevelName = priceLevelName;
                return uiPriceLevelName;
            }

        }

        public string DeliveryAddressDetails
        {
            get { return deliveryAddressDetails; }
            set
            {
                deliveryAddressDetails = value;
                OnPropertyChanged(nameof(DeliveryAddressDetails));
            }
        }

        /// <summary>
        /// This and the manual-bill properties below only store the value and raise a notification.
        /// No equality check is done, so every assignment notifies, even with the same value.
        /// </summary>
        public Visibility ManualBillRemoveButtonVisibility
        {
            get { return manualBillRemoveButtonVisibility; }
            set
            {
                manualBillRemoveButtonVisibility = value;
                OnPropertyChanged(nameof(ManualBillRemoveButtonVisibility));
            }
        }

        public Visibility ManualBillDateVisibility
        {
            get { return manualBillDateVisibility; }
            set
            {
                manualBillDateVisibility = value;
                OnPropertyChanged(nameof(ManualBillDateVisibility));
            }
        }

        public Visibility ManualBillNumberVisibility
        {
            get { return manualBillNumberVisibility; }
            set
            {
                manualBillNumberVisibility = value;
                OnPropertyChanged(nameof(ManualBillNumberVisibility));
            }
        }

        public Visibility ManualBillAmountVisibility
        {
            get { return manualBillAmountVisibility; }
            set
            {
                manualBillAmountVisibility = value;
                OnPropertyChanged(nameof(ManualBillAmountVisibility));
            }
        }

        public string UIManualBillNumber
        {
            get { return uiManualBillNumber; }
            set
            {
                uiManualBillNumber = value;
                OnPropertyChanged(nameof(UIManualBillNumber));
            }
        }

        public DateTime UIManualBillDate
        {
            get { return uiManualBillDate; }
            set
            {
                uiManualBillDate = value;
                OnPropertyChanged(nameof(UIManualBillDate));
            }
        }

        public double UIManualBillAmount
        {
            get { return uiManualBillAmount; }
            set
            {
                uiManualBillAmount = value;
                OnPropertyChanged(nameof(UIManualBillAmount));
            }
        }

        public Visibility RemoveBillDateVisibility
        {
            get { return removeBillDateVisibility; }
            set
            {
                removeBillDateVisibility = value;
                OnPropertyChanged(nameof(RemoveBillDateVisibility));
            }
        }
        public string BillDate
        {
            get { return billDate; }
            set
            {
                billDate = value;
                OnPropertyChanged(nameof(BillDate));
            }
        }

        public string LoadSoText
        {
            get { return loadSoText; }
            set
            {
                loadSoText = value;
                OnPropertyChanged(nameof(LoadSoText));
            }
        }

        public PrescriptionItemViewModel PrescriptionItemViewModel { get; set; }

        public string CurrentDate { get; private set; }
        public string ManualBillDateCheck { get; private set; }

        /// <summary>
        /// Null-conditional, so this is null when no library instance is set. Callers below use it
        /// without a null check.
        /// </summary>
        internal ISalesCustomizationToClientBridge SalesCustomizationToClientBridge
            => this.SalesCustomizationLibraryInstance?.SalesCustomizationToClientBridge;

        /// <summary>
        /// Unlike the bridge property, this one dereferences the library instance directly.
        /// </summary>
        internal IBillGridModelItems BillGridModelItems => this.SalesCustomizationLibraryInstance.BillGridModelItems;

        public IEnumerable<GstStateMaster> GstStateMaster { get; set; }

        /// <summary>
        /// The "as" cast gives null when the bridge's sync engine is not this concrete type, and
        /// that null is passed on to the repository calls.
        /// </summary>
        internal SyncEngine.Helpers.SyncEngine SyncEngine => SalesCustomizationToClientBridge?.GetSyncEngine() as SyncEngine.Helpers.SyncEngine;

        /// <summary>
        /// Reads through the bridge with no null-conditional, so it needs a bridge to be present.
        /// </summary>
        internal CartSegment CartSegment => SalesCustomizationToClientBridge.CartSegment;


        public long ConflictCount { get; set; }

        /// <summary>
        /// Counts the extra settings shown under the "more" button. Adding always increments.
        /// Removing decrements but never goes below zero. For example, with a count of 0 and false
        /// the count stays 0 and the badge is collapsed; with 1 and true it becomes 2 and visible.
        /// </summary>
        public void AppliedMoreItemCount(bool isApplied = false)
        {
            MoreContentCount = isApplied
                ? MoreContentCount + 1
                : MoreContentCount > 0
                    ? MoreContentCount - 1
                    : MoreContentCount;
            MoreContentCountVisibility = MoreContentCount > 0 ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Replaces both child view models with new instances. The virtual-keyboard flag is read
        /// once here, so later changes to it need another call.
        /// </summary>
        public void AssignSalesCustomizationElements()
        {
            BillDiscountViewModel = new BillDiscountViewModel(this, SalesCustomizationToClientBridge.IsVirtualKeyBoardRequired);
            DeliveryTypeViewModel = new DeliveryTypeViewModel(this, SalesCustomizationToClientBridge.IsVirtualKeyBoardRequired);
        }

        /// <summary>
        /// With a non-null isEdit, the call is ignored when both load-SO buttons are collapsed or
        /// SO-to-sales is disabled. A null isEdit skips those checks but still stops when a session
        /// is available.
        /// </summary>
        public async void LoadSalesOrder(object isEdit)
        {
            if (SalesCustomizationToClientBridge.IsSessionAvialble || (isEdit != null && ((SalesCustomizationToClientBridge.LoadSOVisibility == Visibility.Collapsed && ShowLoadSO == Visibility.Collapsed) || !IsSOToSalesEnable)))
                return;
            // A sales order is loaded only into an empty cart. Otherwise the user gets a toast
            // asking them to clear the cart first.
            if (IsProductAvailable)
            {
                ToastAlertMessage = Resources.ClearCartWarningMsg;
                this.SalesCustomizationLibraryInstance.CommonClientBridge.ShowAlertToast(ToastAlertMessage);
                return;
            }
            OperationResult<PasswordAuthenticationResult> passwordResult = await SalesCustomizationToClientBridge.PerformPasswordAuthentication("LOADSO", CancellationToken.None);
            // Any other result, such as failed authentication or an error without an exception,
            // ends the command silently.
            if (passwordResult.HasError && passwordResult.InternalException != null)
            {
                SalesCustomizationToClientBridge.PostClientException(passwordResult.InternalException, Resources.Clear_Cart);
            }
            else if (passwordResult.Result == PasswordAuthenticationResult.AuthenticationSuccess || passwordResult.Result == PasswordAuthenticationResult.ConfigurationDisabled)
            {
                await SalesCustomizationToClientBridge.LoadSalesOrder(isEdit);
            }
        }

        /// <summary>
        /// Runs only after the user confirms the dialog showing the current conflict count. Then
        /// the bill list is rebuilt and the grid is recalculated.
        /// </summary>
        public async void ClearConflict()
        {
            if (AlertHelper.ClearConflict(ConflictCount.ToString()) == DialogResult.Yes)
            {
                List<Product> products = new List<Product>();
                // Starts from a copy of the bill items, so removing and adding entries below does
                // not change the live collection being enumerated.
                products = BillGridModelItems.BillItem.ToList();
                // Variant products are dropped from the rebuilt list and are not added back here.
                foreach (Product product in BillGridModelItems.BillItem.Where(i => i.IsVariantProduct))
                {
                    products.Remove(product);
                }
                // Each non-variant item is moved to the end of the list. For example, [A with tax
                // T, V variant] becomes [A] after the variant pass, then [T, A] after A is
                // processed.
                foreach (Product product in BillGridModelItems.BillItem.Where(i => !i.IsVariantProduct))
                {
                    // Dispatcher.Invoke runs the block on the UI thread and waits for it to finish
                    // before the loop continues.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        products.Remove(product);
                        // A variant parent is removed and handed to VariantChildItems instead of
                        // being added back.
                        if (product.IsVariantParent)
                        {
                            BillGridModelItems.VariantChildItems(product);
                        }
                        else
                        {
                            // The tax and modifier entries are added before the product itself, in
                            // this order: taxes, additional taxes, modifiers, additional
                            // modifiers.
                            if (product?.TaxIds?.Count > 0)
                                products.AddRange(product?.TaxIds);
                            if (product?.AdditionalTaxIds?.Count > 0)
                                products.AddRange(product?.AdditionalTaxIds);
                            if (product?.ModifierIds?.Count > 0)
                                products.AddRange(product?.ModifierIds);
                            if (product?.AdditionalModifierIds?.Count > 0)
                                products.AddRange(product?.AdditionalModifierIds);                            
                            products.Add(product);
                        }
                    });
                    // The matching error code is cleared only when the loop processes at least one
                    // non-variant item.
                    if (AppSettings.WebReporter.SalePostErrorCode == "ZAK-P01") { AppSettings.WebReporter.SalePostErrorCode = null; };
                }
                // Hands the grid a new list instance rather than the working list.
                BillGridModelItems.BillItem = new List<Product>(products);
                // Assigning the rebuilt list and then calling UpdateProductItem as a sales
                // customization process recalculates the grid. The clear-conflict option is then hidden.
                BillGridModelItems.UpdateProductItem(salesCustomProcss: true);
                ShowClearConflictOption = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Opens the bill-date dialog only when the back-dated option is visible and bill dates can
        /// be edited.
        /// </summary>
        public async void BackDatedBill()
        {
            if (ShowBackDatedBill == Visibility.Collapsed || !IsEnableBillDate)
            {
                return;
            }

            var viewModel = new BillDateViewModel(this, SalesCustomizationToClientBridge.IsVirtualKeyBoardRequired);
            var billDateView = new BillDateView(viewModel);
            // The virtual keyboard is turned off while the modal dialog is open. It is turned back
            // on afterwards, whatever the dialog returned.
            SalesCustomizationToClientBridge.DisableVirtualKeyBoard();
            // The title reads "Return Date" for sales returns and "Bill Date" for all other cart
            // types.
            if (ShowWindowHelper.ShowDialog(CartSegment.CartType == CartType.SalesReturn ? Resources.Return_Date : Resources.Bill_Date, billDateView, 450, 250, 550, 490, SizeToContent.WidthAndHeight, ResizeMode.NoResize, true, true, false, true, false, false, false, false, false) == DialogResult.OK)
            {
                // Only the date part of the chosen value is applied, so any time of day is
                // dropped.
                SetBillDate(viewModel.SelectedDate.Date, true);
            }
            SalesCustomizationToClientBridge.EnableVirtualKeyBoard();
        }
        

        /// <summary>
        /// Raising the notification makes bound views read UiPriceLevelName again. That read is
        /// what updates the more-items count.
        /// </summary>
        public void SetPriceLevelName()
        {
            OnPropertyChanged(nameof(UiPriceLevelName));
        }

        /// <summary>
        /// Opens the delivery screen for the current cart. It returns early when the option is
        /// hidden, when the cart came from a sales order, or when the restricted sales setting is
        /// on and the cart has a sales order number.
        /// </summary>
        public async void DeliveryBill()
        {
            if (ShowDeliveryBill == Visibility.Collapsed)
            {
                return;
            }

            if (!string.IsNullOrEmpty(CartSegment?.SONOContent))
            {
                return;
            }

            if (AppSettings.WebReporter.ConfigurationFactory.AllowJantaSales && SalesCustomizationToClientBridge.CartSegment.SalesOrderNumber != 0)
            {
                this.SalesCustomizationLibraryInstance.CommonClientBridge.ShowAlertToast(Resources.JantaSales_RestrictionMessage);
                return;
            }

            // Delivery bills (carts the delivery screen has already made one) open the delivery
            // screen with the customer section shown. Sale and Order carts must already have a
            // customer.
            if (CartSegment.CartType == CartType.DeliveryBill)
            {
                CustomerRepositry customerRepositry = new CustomerRepositry();
                // The GST state list is loaded before the screen opens, so the screen can read it
                // from GstStateMaster.
                var result = await customerRepositry.GetAllGstStateMasterAsync(this.SyncEngine, CancellationToken.None);
                this.GstStateMaster = result.Result;
                ShowDeliveryScreen(false, false);
            }
            else if (CartSegment.CartType == CartType.Invoice || CartSegment.CartType == CartType.SalesOrder)
            {
                // Without a customer, the user is warned with the message that fits the cart type.
                // A Yes answer opens customer search. Either way the delivery screen is not
                // opened.
                if (CartSegment.Customer == null)
                {
                    var dialogResult = CartSegment.CartType == CartType.Invoice
                        ? AlertHelper.CustomerMandatoryWarning(true) : AlertHelper.CustomerMandatoryWarningForOrder(true);
                    if (dialogResult == DialogResult.Yes)
                    {
                        SalesCustomizationToClientBridge.SetCustomerSmartSearch();
                    }

                    if (FlyoutSettingClose)
                    {
                        SalesViewFocus();
                    }
                    return;
                }

                CustomerRepositry customerRepositry = new CustomerRepositry();
                var result = await customerRepositry.GetAllGstStateMasterAsync(this.SyncEngine, CancellationToken.None);
                this.GstStateMaster = result.Result;
                ShowDeliveryScreen(false, false);
            }
            // Other cart types fall through to here without opening anything. Focus goes back to
            // the sales view only when the settings flyout is closed.
            if (FlyoutSettingClose)
            {
                SalesViewFocus();
            }
        }

        /// <summary>
        /// Clears the cart. The sync flags are stored on the instance and are not read again in
        /// this method.
        /// </summary>
        public async Task NewSaleTask(bool triggerIncSyncAfterClear = false, bool clearCartWithAlert = false, bool isFullSync = false, bool isCallfromOrderScreen = false)
        {
            SetRemoveButtonMargin(false);
            this.triggerIncSyncAfterClear = triggerIncSyncAfterClear;
            this.isFullSync = isFullSync;
            if (AppSettings.WebReporter.SalePostErrorCode == "ZAK-P01") { AppSettings.WebReporter.SalePostErrorCode = null; };
            // A cart with items needs a Yes answer. The prompt is skipped, and Yes is assumed,
            // when the call comes from a sync-triggered clear or asks to clear without the alert.
            if (SalesCustomizationToClientBridge.IsProductAvailable)
            {
                var dialogResult = DialogResult.Yes;
                if (!triggerIncSyncAfterClear && !clearCartWithAlert)
                {
                    dialogResult = AlertHelper.CartClearWarning();
                }

                if (dialogResult == DialogResult.Yes)
                {
                    // PO request carts are cleared straight away, with no password check, stock
                    // update or audit.
                    if(CartSegment.CartType == CartType.PORequest)
                    {
                        this.ClearResult(new OperationResult<bool> { Result = true });
                        return;
                    }
                    var result = await SalesCustomizationToClientBridge.PerformPasswordAuthentication("CLEARSCREEN", CancellationToken.None);

                    if (result.HasError && result.InternalException != null)
                    {
                        SalesCustomizationToClientBridge.PostClientException(result.InternalException,
                            Resources.Clear_Cart);
                    }

                    else if (result.Result == PasswordAuthenticationResult.AuthenticationSuccess || result.Result == PasswordAuthenticationResult.ConfigurationDisabled)
                    {
                        // After authentication, the stock held by the bill items is released with
                        // isClear. The clear is audited as a hold, and unavailable serial numbers
                        // are marked as used, before the cart itself is cleared.
                        await productRepositryAccess.UpdateProductStockAsync(BillGridModelItems.ModelBillItem.ToList<Product>(), this.SyncEngine, CartSegment.CartType, CancellationToken.None, 0, 0, isClear: true);
                        SalesCustomizationToClientBridge.POSTAuditClient(AuditType.Hold, BillGridModelItems.ModelBillItem, CancellationToken.None);
                        this.SetNotAvailableSerialNumberAsUsed();
                        // Live stock is released only when it is enabled and at least one item
                        // tracks inventory without allowing negative stock. ClearResult then runs
                        // when that call completes.
                        if (BillGridModelItems.ModelBillItem.Any(i => i.IsInventoryTracking && !i.AllowNegativeStock) && AppSettings.WebReporter.IsLiveStockEnabled)
                        {
                            this.ExecuteAsync<OperationResult<bool>>(token => StockServiceAccess.LiveStockRegisterAsync(BillGridModelItems.ModelBillItem.FirstOrDefault(), BillGridModelItems.BillItem, CartSegment, this.SyncEngine, ReserveStockType.CLEAR, token), onError: ShowWindowHelper.ShowError, onCompleted: ClearResult);
                        }
                        else
                        {
                            this.ClearResult(new OperationResult<bool> { Result = true });
                        }
                    }
                    else
                    {
                        SalesViewFocus();
                    }
                }
                else
                {
                    SalesViewFocus();
                }
            }
            else if (IsClearCartEnable || isCallfromOrderScreen)
            {
                var result = await SalesCustomizationToClientBridge.PerformPasswordAuthentication("CLEARSCREEN", CancellationToken.None);
                if (result.HasError && result.InternalException != null)
                {
                    SalesCustomizationToClientBridge.PostClientException(result.InternalException,
                        Resources.Clear_Cart);
                }

                else if (result.Result == PasswordAuthenticationResult.AuthenticationSuccess || result.Result == PasswordAuthenticationResult.ConfigurationDisabled)
                {
                    this.ClearResult(new OperationResult<bool> { Result = true });
                }
                else
                {
                    SalesViewFocus();
                }
            }
            else
            {
                SalesViewFocus();
            }

        }

        /// <summary>
        /// Uses the default arguments, so a cart with items always asks for confirmation first.
        /// </summary>
        public async void NewSale()
        {
            await NewSaleTask();
        }

        /// <summary>
        /// Saves the cart's customer locally before later steps that depend on it. A null customer
        /// makes each lifted Id comparison false, so nothing is saved.
        /// </summary>
        public async Task SaveCustomer(System.Threading.CancellationToken token = default)
        {
            // Saved when the customer has no positive Id yet, or is marked as edited.
            if ((((Customer)CartSegment.Customer)?.Id <= 0) || ((Customer)CartSegment.Customer)?.IsCustomerEdit==true)
            {
                await new CustomerRepositryAccess().SaveCustomerLocalAsync(CartSegment.Customer as Customer, this.SyncEngine, token);
            }

            // The unicode record is saved for a new customer only when one exists. For an edited
            // customer the save is called even if UnicodeCustomer is null.
            if ((CartSegment.UnicodeCustomer != null && ((Customer)CartSegment.Customer)?.Id <= 0) || (((Customer)CartSegment.Customer)?.IsCustomerEdit)==true)
            {
                await new CustomerRepositryAccess().SaveUnicodeCustomerLocalAsync(CartSegment.Customer as Customer, CartSegment.UnicodeCustomer as UnicodeCustomer, this.SyncEngine, token);
            }

            // Runs when the Id is still zero or less at this point, after the save above, and a
            // delivery address is set.
            if (((Customer)CartSegment.Customer)?.Id <= 0 && CartSegment.DeliveryAddress != null)
            {
                this.DeliveryAddressRepositoryAccess.DeliveryAddressUpdateId(CartSegment.DeliveryAddress as DeliveryAddress, ((Customer)CartSegment.Customer).Id, this.SyncEngine, token);
            }
        }

        /// <summary>
        /// Refreshes the held-bill count. The recall button is shown only when recall is allowed
        /// and at least one bill is held.
        /// </summary>
        public async void SetHoldItemCount()
        {
            try
            {
                if (this.HoldRepositryAccess != null)
                {
                    var resultCount = await this.HoldRepositryAccess.GetHoldBillCountAsync(this.SyncEngine, CancellationToken.None);
                    if (!resultCount.HasError)
                    {
                        this.HoldItemCount = resultCount.Result;
                        if (this.IsShowRecallButton && this.HoldItemCount > 0)
                        {
                            this.ShowRecall = Visibility.Visible;
                        }
                        else
                        {
                            this.ShowRecall = Visibility.Collapsed;
                        }
                    }
                    else if (resultCount != null && resultCount.HasError)
                    {
                        // Errors go to ClientException with an empty message, and the count and
                        // recall visibility are left unchanged.
                        ClientException(resultCount.InternalException ,String.Empty);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Notifies every bill-level indicator. Reading UiBillDiscount again also resets the
        /// total-discount visibility.
        /// </summary>
        public void RefreshUI()
        {
            OnPropertyChanged(nameof(IsBillDiscountApplied));
            OnPropertyChanged(nameof(UiBillDiscount));
            OnPropertyChanged(nameof(IsDeliveryBill));
            OnPropertyChanged(nameof(IsPriceLevelApplied));
            OnPropertyChanged(nameof(IsPriceLevelAppliedVisibility));
            OnPropertyChanged(nameof(IsOtherChargesApplied));
            OnPropertyChanged(nameof(TotalBillDiscountAmount));
            OnPropertyChanged(nameof(IsSOToSalesEnable));
        }

        /// <summary>
        /// A narrower refresh used when only the price level changed.
        /// </summary>
        public void RefreshPriceLevelUI()
        {
            OnPropertyChanged(nameof(IsPriceLevelApplied));
            OnPropertyChanged(nameof(IsPriceLevelAppliedVisibility));
        }

        /// <summary>
        /// A narrower refresh used when only the bill discount changed. It also reruns the discount
        /// getter's visibility update.
        /// </summary>
        public void RefreshBillDiscountUI()
        {
            OnPropertyChanged(nameof(IsBillDiscountApplied));
            OnPropertyChanged(nameof(UiBillDiscount));
        }

        /// <summary>
        /// Removes delivery from the cart and hides every delivery field. The delivery type goes
        /// back to Id 1 for sales orders and Id 2 for all other carts, or to null when the type
        /// list is null or holds no such Id.
        /// </summary>
        public void ClearDeliveryBill()
        {
            IsDeliveryBill = false;
            IsDeliveryBillVisibility = IsDeliveryBill.ToVisibility();
            ShowDeliveryAddress = Visibility.Collapsed;
            this.DeliveryTypeViewModel.SelectedDeliveryType = CartSegment.CartType == CartType.SalesOrder ? this.DeliveryTypeViewModel.DeliveryTypes?.FirstOrDefault(i => i.Id == 1) : this.DeliveryTypeViewModel.DeliveryTypes?.FirstOrDefault(i => i.Id == 2);
            // Only a delivery bill goes back to a sale. Other cart types keep their type.
            CartSegment.CartType = CartSegment.CartType == CartType.DeliveryBill ? CartType.Invoice : CartSegment.CartType;
            CartSegment.HomeDeliveryAttribute = null;
            // Clears the delivery address through the bridge as well, so the cart does not keep
            // the old address.
            this.SalesCustomizationToClientBridge.SetDeliveryAddress(null);
            ShowDeliveryType = Visibility.Collapsed;
            ShowDeliveryRemoveButton = Visibility.Collapsed;
            DeliveryAddressDetails = string.Empty;
            this.ShowDeliveryAddressEditButtonVisibility = Visibility.Collapsed;
            SelectedDateTime = string.Empty;
            SelectedDateTimeVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// For a cart loaded from a sales order, the delivery remove button is hidden before the
        /// flyout opens.
        /// </summary>
        public void MoreButtonClick()
        {
            if (!string.IsNullOrEmpty(CartSegment.SONOContent))
            {
                ShowDeliveryRemoveButton = Visibility.Collapsed;
            }
            // Setting false before true makes the assignment a real change even when the flyout
            // was already marked open.
            FlyoutSettingOpen = false;
            FlyoutSettingOpen = true;
        }

        /// <summary>
        /// Hands the salesman selection to the bridge. It then marks the flyout closed and returns
        /// focus to the sales view.
        /// </summary>
        public void SalesManClick()
        {
            this.SalesCustomizationToClientBridge.SalesManClick();
            this.FlyoutSettingClose = true;
            SalesViewFocus();
        }

        /// <summary>
        /// Wrapper for the UI binding. It waits for PerformHoldBill, which does the hold itself.
        /// </summary>
        public async void HoldBill()
        {
            await PerformHoldBill();
        }
    }
}
