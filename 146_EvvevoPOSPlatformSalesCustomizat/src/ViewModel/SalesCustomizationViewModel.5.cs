using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Evvevo.POS.Platform.SalesCustomization.View;
using Evvevo.POS.Platform.SalesCustomization.Helpers;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.DataAccess.BusinessAccess;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.Core.Extensions;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.WPF.Shared.ViewModel;
using Evvevo.POS.DomainHelper.BusinessEngine.DataAccess;
using Evvevo.POS.SalesCustomization.Common.Configuration;
using Evvevo.POS.DataAccess.DBAccess.Helpers;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Platform.CustomReport;
using Evvevo.POS.Core.Settings.Helpers;
using Evvevo.POS.Core.Common.Enums;
using Evvevo.POS.Core.Utilities;
using Evvevo.POS.Core.Settings.AppSetting.POS;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.Core.LicenseSystem.Enums;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.Core.BusinessModule.Models;
using Evvevo.POS.Core.BusinessModule.Enums;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Evvevo.POS.Core.DataBase.Models;
using Evvevo.POS.Core.ESCPOS;
using Evvevo.POS.Core.Configuration;

namespace Evvevo.POS.Platform.SalesCustomization.ViewModel
{
    public partial class SalesCustomizationViewModel : ViewModelBase
    {
        #region Commands & Actions

        #region SalesCustomizationHandlingMethods

        #region IdentifyHandlingMethods

        private void SetManualBillVisibility()
        {
            // The amount row shows only for a non-zero manual amount.
            ManualBillAmountVisibility = (CartSegment.ManualBillAmount != 0) ? Visibility.Visible : Visibility.Collapsed;
            // The date row also shows whenever a manual number or amount exists, even if the date
            // is still today.
            ManualBillDateVisibility = (ManualBillDateCheck != CurrentDate || string.IsNullOrEmpty(CartSegment.ManualBillNumber) == false || CartSegment.ManualBillAmount != 0) ? Visibility.Visible : Visibility.Collapsed;
            ManualBillNumberVisibility = string.IsNullOrEmpty(CartSegment.ManualBillNumber) == false ? Visibility.Visible : Visibility.Collapsed;
            // The remove button appears when any of the three manual-bill rows is visible.
            ManualBillRemoveButtonVisibility = (ManualBillNumberVisibility == Visibility.Visible || ManualBillDateVisibility == Visibility.Visible || ManualBillAmountVisibility == Visibility.Visible) ? Visibility.Visible : Visibility.Collapsed;
        }

        public void SetRemoveButtonMargin(bool isScrollBarVisible = false)
        {
            // The always-on margins apply only when the scroll bar is both visible and configured
            // to stay on. Otherwise the normal margins are used.
            if (isScrollBarVisible && ConfigFileResolver.ConfigInfo.AlwaysOnScrollBar)
            {
                RemoveButtonMargin = (Thickness)Application.Current.Resources["SalesCustomizationRemoveButtonAlwaysScrollMargin"];
                EditButtonMargin = (Thickness)Application.Current.Resources["SalesCustomizationEditButtonAlwaysScrollMargin"];
            }
            else
            {
                RemoveButtonMargin = (Thickness)Application.Current.Resources["SalesCustomizationRemoveButtonMargin"];
                EditButtonMargin = (Thickness)Application.Current.Resources["SalesCustomizationEditButtonMargin"];
            }
        }
        #endregion


        public void OpenCashDrawer()
        {
            if (ConfigFileResolver.ConfigInfo.IsCashDrawerAvailable)
            {
                PeripheralsHelper.OpenCashDrawer(CancellationToken.None);
            }
        }

        public async void SelectCustomer()
        {
            SalesCustomizationToClientBridge.CustomerClick();
        }

        public void RemoveBillDiscount()
        {
            IsBillDiscountApplied = Visibility.Collapsed;
            BillDiscountViewModel.BillDiscount = 0;
            SalesCustomizationToClientBridge.BillDiscount = BillDiscountViewModel.BillDiscount;
            // The grid is refreshed so that totals drop the removed discount.
            BillGridModelItems.UpdateProductItem(false, false, false, false, true, false);
            FlyoutSettingClose = false;
        }

        public void RemovePriceLevel()
        {
            FlyoutSettingClose = false;
            SalesCustomizationToClientBridge.RemovePriceLevel();
        }

        public void RemoveDeliveryBill()
        {
            FlyoutSettingClose = false;
            // The delivery rows are hidden before the bridge removes the delivery from the cart.
            ShowDeliveryAddress = Visibility.Collapsed;
            ShowDeliveryType = Visibility.Collapsed;
            ShowDeliveryRemoveButton = Visibility.Collapsed;
            ShowDeliveryAddressEditButtonVisibility = Visibility.Collapsed;
            SalesCustomizationToClientBridge.RemoveDeliveryBill();
        }

        public void RemoveBillRemarks()
        {
            SalesCustomizationToClientBridge.RemoveBillRemarks();
        }

        public void RemoveBillDate()
        {
            SalesCustomizationToClientBridge.RemoveBillDate();
        }

        public void RemovePrescription()
        {
            SalesCustomizationToClientBridge.RemovePrescription();
        }

        public async void EditDeliveryBill()
        {
            CustomerRepositry customerRepositry = new CustomerRepositry();

            DeliveryTypeViewModel.OnEditAddress(DeliveryTypeViewModel.SelectedDeliveryAddress);
            ShowDeliveryScreen(isCustomerDisable: false, isReset: false, isOnEdit: true);
        }

        public void SalesManRemove()
        {
            SalesCustomizationToClientBridge.RemoveSalesMan();
        }

        public void RemoveOtherCharges()
        {
            ShowOtherCharges = Visibility.Collapsed;
            // A fresh view model is used only to supply zero values. All four cart charges are set
            // to zero and the grid is refreshed without recomputing tax.
            OtherChargesViewModel otherChargesViewModel = new OtherChargesViewModel(this, SalesCustomizationToClientBridge.IsVirtualKeyBoardRequired);
            otherChargesViewModel.DeliveryCharge = 0;
            otherChargesViewModel.PackingCharge = 0;
            otherChargesViewModel.MiscCharge = 0;
            otherChargesViewModel.FreightCharge = 0;
            CartSegment.DeliveryCharge = otherChargesViewModel.DeliveryCharge;
            CartSegment.PackingCharge = otherChargesViewModel.PackingCharge;
            CartSegment.MiscCharges = otherChargesViewModel.MiscCharge;
            CartSegment.FreightCharges = otherChargesViewModel.FreightCharge;
            FreightChargeVisibility = Visibility.Collapsed;
            BillGridModelItems.RefreshCartItems(false);
        }

        public async void OtherCharges()
        {
            // Counter customers cannot take other charges. The user is sent to customer selection
            // instead and the dialog is skipped.
            if ((CartSegment != null) && (CartSegment.Customer != null) && (CartSegment.Customer as Customer != null && Convert.ToInt16((CartSegment.Customer as Customer).CustomerType) == (Int16)CustomerTypeEnum.COUNTER))
            {
                SalesCustomizationToClientBridge.CustomerClick();
                return;
            }
            OtherChargesViewModel otherChargesViewModel = new OtherChargesViewModel(this, SalesCustomizationToClientBridge.IsVirtualKeyBoardRequired);
            OtherChargesView otherChargesView = new OtherChargesView(otherChargesViewModel);

            SalesCustomizationToClientBridge.DisableVirtualKeyBoard();

            // The charges and their taxes are captured before the dialog edits CartSegment. The
            // comparisons after OK depend on these values to detect what the user changed.
            double actualDeliveryCharge = CartSegment.DeliveryCharge;
            double actualMiscCharge = CartSegment.MiscCharges;
            double actualPackingCharge = CartSegment.PackingCharge;
            double actualFreightCharge = CartSegment.FreightCharges;
            double actualFreightChargesTax = CartSegment.FreightChargesTax;
            double actualMiscChargesTax = CartSegment.MiscChargesTax;
            double actualPackingChargesTax = CartSegment.PackingChargesTax;
            double actualDeliveryChargesTax = CartSegment.DeliveryChargesTax;
            if (ShowWindowHelper.ShowDialog(ApplicationObject.Resource.GetString(StringIdentifier.OTHER_CHARGES), otherChargesView, INITIAL_VALUE, SIDE_GAP, INITIAL_VALUE, SIDE_GAP, SizeToContent.WidthAndHeight, ResizeMode.NoResize, isIncludeTextBox: true, isChangeWindowSize: false, isCloseOtherWindows: false, isScrollDisable: false, isRaiseClosing: false) == DialogResult.OK)
            {
                // When the delivery charge was changed to INITIAL_VALUE, the delivery type is
                // reset too. Then no type is left without a charge.
                if (CartSegment.DeliveryCharge == INITIAL_VALUE
                    && (actualDeliveryCharge != CartSegment.DeliveryCharge))
                {
                    CartSegment.DeliveryType = INITIAL_VALUE;
                }
                else if (CartSegment.DeliveryCharge != INITIAL_VALUE
                         && (actualDeliveryCharge != CartSegment.DeliveryCharge))
                {
                    // The delivery-type prompt appears only for a newly set delivery charge that
                    // has no type yet, and only when charges are collected from normal sales.
                    if (CartSegment.DeliveryType == INITIAL_VALUE
                        && AppSettings.ChargesCollectFrom == (byte)CollectCharges.FormNormalSales)
                    {
                        KeyBoardHelper.EnableKeyBoardInput(false);
                        DeliveryTypeViewModel deliveryTypeViewModel = new DeliveryTypeViewModel();
                        DeliveryType deliveryType;
                        // Delivery types are rebuilt from the SYSTEM settings every time. Ids 1 to
                        // 3 match DELIVERY_TYPE1 to DELIVERY_TYPE3. If a key appeared twice,
                        // Dictionary.Add would throw on the repeated id.
                        ConfigFileResolver.ConfigInfo.DeliveryTypeClass = new Dictionary<long, DeliveryType>();
                        ConfigFileResolver.ConfigInfo.DeliveryTypes = new List<long>();
                        var relatedSettings = await (new SettingAccess()).GetSettingValueByCategory(SettingsCategory.SYSTEM);
                        if (relatedSettings?.Result != null)
                        {
                            foreach (var setting in relatedSettings.Result)
                            {
                                if (setting.Key == SettingsConstant.DELIVERY_TYPE1)
                                {
                                    deliveryType = new DeliveryType();
                                    deliveryType.Id = 1;
                                    ConfigFileResolver.ConfigInfo.DeliveryTypeClass.Add(deliveryType.Id, deliveryType);
                                    deliveryType.DeliveryTypeName = setting.Value;
                                    ConfigFileResolver.ConfigInfo.DeliveryTypes.Add(deliveryType.Id);
                                }
                                else if (setting.Key == SettingsConstant.DELIVERY_TYPE2)
                                {
                                    deliveryType = new DeliveryType();
                                    deliveryType.Id = 2;
                                    ConfigFileResolver.ConfigInfo.DeliveryTypeClass.Add(deliveryType.Id, deliveryType);
                                    deliveryType.DeliveryTypeName = setting.Value;
                                    ConfigFileResolver.ConfigInfo.DeliveryTypes.Add(deliveryType.Id);
                                }
                                else if (setting.Key == SettingsConstant.DELIVERY_TYPE3)
                                {
                                    deliveryType = new DeliveryType();
                                    deliveryType.Id = 3;
                                    ConfigFileResolver.ConfigInfo.DeliveryTypeClass.Add(deliveryType.Id, deliveryType);
                                    deliveryType.DeliveryTypeName = setting.Value;
                                    ConfigFileResolver.ConfigInfo.DeliveryTypes.Add(deliveryType.Id);
                                }
                            }
                        }

                        // With no delivery types configured, a free-form delivery form is shown.
                        // Otherwise the user picks from the list.
                        if (ConfigFileResolver.ConfigInfo.DeliveryTypes.Count == INITIAL_VALUE)
                        {
                            ConfigFileResolver.ConfigInfo.UseFormInsteadList = true;
                            ShowWindowHelper.ShowDialog(Core.Properties.Resources.DeliveryDetails, deliveryTypeViewModel.DeliveryFormView, INITIAL_VALUE, SIDE_GAP, INITIAL_VALUE, SIDE_GAP, height: 350, width: 450, sizeToContent: SizeToContent.WidthAndHeight);
                        }
                        else
                        {
                            ConfigFileResolver.ConfigInfo.UseFormInsteadList = false;
                            ShowWindowHelper.ShowDialog(Core.Properties.Resources.DeliveryDetails, deliveryTypeViewModel.DeliveryTypeView);
                        }
                        // Clearing the cart is enabled once a delivery type has been picked,
                        // meaning the selected index differs from INITIAL_VALUE.
                        IsClearCartEnable = INITIAL_VALUE != deliveryTypeViewModel.SelectedIndex;
                        OnPropertyChanged("IsClearCartEnable");
                    }
                }
                // The cart is refreshed only when at least one charge amount actually changed.
                if (actualPackingCharge != CartSegment.PackingCharge
                    || actualMiscCharge != CartSegment.MiscCharges
                    || actualFreightCharge != CartSegment.FreightCharges
                    || actualDeliveryCharge != CartSegment.DeliveryCharge)
                {
                    // The drawer opens only when it exists, when charge changes are set to open
                    // it, and when both printer settings equal INITIAL_VALUE.
                    if (ConfigFileResolver.ConfigInfo.IsCashDrawerAvailable
                     && AppSettings.Peripherals.OpenCashDrawerCommand.ChargeChange
                     && PrintReceiptSettings.UsePosPrinter == INITIAL_VALUE
                     && PrintReceiptSettings.KotPOSDevice == INITIAL_VALUE)
                    {
                        PeripheralsHelper.OpenCashDrawer(new CancellationToken());
                    }
                    // The refresh recomputes tax only if a charge tax moved. An amount change with
                    // identical taxes passes false.
                    bool IsChargeChanged = actualFreightChargesTax != CartSegment.FreightChargesTax || actualMiscChargesTax != CartSegment.MiscChargesTax || actualPackingChargesTax != CartSegment.PackingChargesTax || actualDeliveryChargesTax != CartSegment.DeliveryChargesTax;
                    BillGridModelItems.RefreshCartItems(IsChargeChanged);
                }
                // Each charge row is visible exactly when its amount differs from INITIAL_VALUE.
                FreightChargeVisibility = CartSegment.FreightCharges != INITIAL_VALUE ? Visibility.Visible : Visibility.Collapsed;
                MiscChargeVisibility = CartSegment.MiscCharges != INITIAL_VALUE ? Visibility.Visible : Visibility.Collapsed;
                PackingChargeVisibility = CartSegment.PackingCharge != INITIAL_VALUE ? Visibility.Visible : Visibility.Collapsed;
                DeliveryChargeVisibility = CartSegment.DeliveryCharge != INITIAL_VALUE ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public async void PrescriptionLoad(Prescription prescription)
        {
            List<Product> products = new List<Product>();
            if (prescription != null)
            {
                prescription.PrescriptionTypeNew = false;
                // The prescription is stored under the "Prescription" key before the dialog opens.
                // Dictionary.Add throws if that key is already present.
                CartSegment.VerticalObjects.Add("Prescription", prescription);
                var ids = prescription.PrescriptionDtl.AsQueryable().Select(i => i.PrescriptonItemCode)?.ToList();
                var product = await productRepositryAccess.GetItemByIdList(ids, SyncEngine);

                foreach (var item in product.Result)
                {
                    // Each returned product takes its prescribed quantity from the first detail
                    // line with the same item code. If a product has no matching line, First
                    // throws.
                    item.Quantity = prescription.PrescriptionDtl.Where(i => i.PrescriptonItemCode == item.Id).First().PrescribedQty;
                }
                products = product.Result;
                PrescriptionItemViewModel = new PrescriptionItemViewModel(this, PrescriptionViewModel.PrescriptionNo);
                PrescriptionItemViewModel.SetIngredients(products);
                PrescriptionItemViewModel.OkCaption = "Load";
                PrescriptionItemView dynamicAssemblyView = new PrescriptionItemView(PrescriptionItemViewModel);
                var result = ShowWindowHelper.ShowDialog("Select Prescription Item", dynamicAssemblyView, 500, 400, 500, 400, sizeToContent: SizeToContent.WidthAndHeight, isIncludeTextBox: true);
                if (result == DialogResult.OK)
                {
                    SalesCustomizationToClientBridge.Prescription = PrescriptionViewModel.PrescriptionNo;
                    ShowPrescription = !string.IsNullOrEmpty(PrescriptionViewModel.PrescriptionNo) ? Visibility.Visible : Visibility.Collapsed;
                    CustomerBuildHelper customerRepositry = new CustomerBuildHelper();
                    // The prescription customer field is converted to a long. A value that is not
                    // numeric makes Convert throw.
                    var customer = await customerRepositry.GetLiveCustomerByIdAsync(Convert.ToInt64(prescription.Prescriptionforcustomer), SyncEngine);
                    SalesCustomizationToClientBridge?.BindCustomerFromPrescription(customer.Result);
                    CartSegment.PrescriptionNo = PrescriptionViewModel.PrescriptionNo;
                    CartSegment.LoadPrescription = true;
                    // Only the ingredients the user left checked are passed on to the automatic
                    // product flow.
                    products = PrescriptionItemViewModel.Ingredients.Where(i => i.ProductProperty.IsChecked).ToList();
                    SalesCustomizationToClientBridge?.SetAndTriggerAutoProductFlow(products);
                }
                else
                {
                    // On cancel, the stored prescription is dropped, so the cart does not keep one
                    // that was never loaded.
                    if (CartSegment.VerticalObjects == null)
                    {
                        CartSegment.VerticalObjects = new Dictionary<string, object>();
                    }
                    if (CartSegment.VerticalObjects.ContainsKey("Prescription") && CartSegment.VerticalObjects["Prescription"] != null)
                    {
                        CartSegment.VerticalObjects.Remove("Prescription");
                    }
                }
            }
            else
            {
                ClearPrescription();
            }
        }

        private void InvokeSmartReport(OperationResult<string> operationResult)
        {
            // Errors are only logged. The report opens only for a successful, non-empty result.
            if (operationResult.HasError)
            {
                Log.Error(operationResult.InternalException);
            }
            else if (!string.IsNullOrEmpty(operationResult.Result))
            {
                // The DO number is escaped for the query string, and a null number is sent as an
                // empty value.
                var url = string.Format(CultureInfo.InvariantCulture, "{0}/openSmartReport.html?user=x-auth-token&pass={1}&DoNumber={2}", AppSettings.WebReporter.WebReporterLink, AppSettings.WebReporter.AthuenticationKey, Uri.EscapeDataString(CartSegment.DONumber ?? string.Empty));
                if (url != null)
                {
                    Process.Start(url);
                }
            }
        }

        private async void PrescriptionNotes()
        {
            OperationResult<Customer> customer = new OperationResult<Customer>();
            PrescriptionViewModel = new PrescriptionViewModel(this);
            PrescriptionEntry prescriptionNote = new PrescriptionEntry(PrescriptionViewModel);
            SalesCustomizationToClientBridge.DisableVirtualKeyBoard();
            var result = ShowWindowHelper.ShowDialog(Evvevo.POS.Core.Properties.Resources.Prescription_Details, prescriptionNote, 380, 280, 380, 280, sizeToContent: SizeToContent.WidthAndHeight, isTextBoxClosing: true, isCloseForKeyboard: true);
            if (result == DialogResult.OK)
            {
                if (CartSegment.VerticalObjects == null)
                {
                    CartSegment.VerticalObjects = new Dictionary<string, object>();
                }
                // Any previous prescription is removed first, so the Add calls that follow do not
                // hit a duplicate key.
                if (CartSegment.VerticalObjects.ContainsKey("Prescription") && CartSegment.VerticalObjects["Prescription"] != null)
                {
                    CartSegment.VerticalObjects.Remove("Prescription");
                }
                if (PrescriptionViewModel.NewEntryChecked)
                {
                    Prescription prescription = new Prescription();
                    prescription.UserPrescriptionid = PrescriptionViewModel.PrescriptionNo;
                    prescription.PrescriptionTypeNew = true;
                    CartSegment.VerticalObjects.Add("Prescription", prescription);
                    CartSegment.PrescriptionNo = PrescriptionViewModel.PrescriptionNo;
                }
                if (PrescriptionViewModel.LoadExistingChecked)
                {
                    PrescriptionAccess prescriptionAccess = new PrescriptionAccess();
                    OperationResult<IEnumerable<Prescription>> prescription = new OperationResult<IEnumerable<Prescription>>();
                    List<Product> products = new List<Product>();
                    prescription = await prescriptionAccess.GetPrescription(PrescriptionViewModel.PrescriptionNo);
                    // A failed, null or empty lookup clears the number and alerts the user.
                    // Choosing OK reopens this dialog, and either way this call ends.
                    if (!(prescription.Result != null && prescription.HasError == false) || prescription.Result.Count() == 0)
                    {
                        PrescriptionViewModel.PrescriptionNo = string.Empty;
                        var dialogResult = AlertHelper.PrescriptionNotFound();
                        if (dialogResult == DialogResult.OK)
                        {
                            PrescriptionNotes();
                        }
                        return;
                    }

                    if (prescription.Result != null && prescription.Result.Count() > 0)
                    {
                        var prescriptionsList = new List<Prescription>();
                        if (CartSegment.Customer != null && CartSegment.Customer is Customer prescriptioncustomer)

                        {
                            // Prescriptions are narrowed to those recorded for the current
                            // customer, matched by either id or mobile number.
                            prescription.Result = prescription.Result.Where(it => it.Prescriptionforcustomer == prescriptioncustomer.Id.ToString() || it.Prescriptionforcustomer == prescriptioncustomer.MobileNumber);
                        }
                        if ((prescription.Result != null && prescription.HasError == false) == false || prescription.Result.Count() == 0)
                        {
                            var dialogResult = AlertHelper.PrescriptionNotFound();
                            if (dialogResult == DialogResult.OK)
                            {
                                PrescriptionNotes();
                            }
                            else
                            {
                                return;
                            }
                        }
                        foreach (var item in prescription.Result)
                        {
                            CustomerRepositry customerRepositry = new CustomerRepositry();
                            // When the repository lookup fails or finds nothing, the customer is
                            // fetched live by id.
                            customer = await customerRepositry.GetAllCustomerIdORMobileBySearchAsync(Convert.ToInt64(item.Prescriptionforcustomer), string.Empty, SyncEngine);
                            if (customer.HasError || customer.Result == null)
                            {
                                CustomerBuildHelper customerBuildHelper = new CustomerBuildHelper();
                                customer = await customerBuildHelper.GetLiveCustomerByIdAsync(Convert.ToInt64(item.Prescriptionforcustomer), SyncEngine);
                            }
                            item.CustomerName = customer.Result.Name;
                            prescriptionsList.Add(item);
                        }
                        prescription.Result = prescriptionsList;
                        if (prescription.Result != null && prescription.Result.Count() > 0)
                        {
                            var prescriptionSelectionViewModel = new PrescriptionSelectionViewModel(this, prescription.Result);
                            prescriptionSelectionViewModel.OkCaption = Evvevo.POS.Core.Properties.Resources.Select;
                            var prescriptionSelectionView = new PrescriptionSelectionView(prescriptionSelectionViewModel);
                            // Picking a prescription is left to the selection dialog, so this path
                            // returns before PrescriptionLoad runs.
                            result = ShowWindowHelper.ShowDialog("Select Prescription", prescriptionSelectionView, 100, 400, 100, 400, sizeToContent: SizeToContent.WidthAndHeight, isIncludeTextBox: true);
                            return;
                        }
                    }
                    PrescriptionLoad(prescription.Result?.FirstOrDefault());
                }
                OnPropertyChanged("IsClearCartEnable");
                SalesCustomizationToClientBridge.Prescription = PrescriptionViewModel.PrescriptionNo;
                ShowPrescription = !string.IsNullOrEmpty(PrescriptionViewModel.PrescriptionNo) ? Visibility.Visible : Visibility.Collapsed;
            }
            // Focus goes back to the sales view only if the settings flyout is set to close.
            if (FlyoutSettingClose)
            {
                SalesViewFocus(false);
            }
        }
        public void ClearBillRemarks()
        {
            ShowRemarks = Visibility.Collapsed;
            CartSegment.BillRemarks = string.Empty;
            if (BillRemarksViewModel != null)
            {
                BillRemarksViewModel.BillRemarks = string.Empty;
            }
        }

        public void ClearDONumber()
        {
            ShowDoNoTag = Visibility.Collapsed;
            CartSegment.DONumber = string.Empty;
            if (DONumberViewModel != null)
            {
                DONumberViewModel.DONumber = string.Empty;
            }
        }

        public void ClearPrescription()
        {
            ShowPrescription = Visibility.Collapsed;
            // Removing the key is a no-op when no prescription is stored.
            CartSegment.VerticalObjects.Remove("Prescription");
            if (PrescriptionViewModel != null)
            {
                PrescriptionViewModel.PrescriptionNo = string.Empty;
                // The cart's prescription number and load flag are reset only when a prescription
                // view model exists.
                CartSegment.PrescriptionNo = string.Empty;
                CartSegment.LoadPrescription = false;
            }
            OnPropertyChanged("IsClearCartEnable");
        }
        public void ClearBillDate()
        {
            ClearBackdatedBill(true);
        }
        public void ClearBackdatedBill(bool shouldCancel = false)
        {
            SalesCustomizationToClientBridge.BillDateVisibility = Visibility.Collapsed;
            RemoveBillDateVisibility = Visibility.Collapsed;
            // Clearing the backdated bill resets the bill date to the current time. Cancel runs
            // only when the caller asks for it.
            CartSegment.BillDate = DateTime.Now;
            if (shouldCancel)
            {
                Cancel();
            }
        }
        #endregion

        #endregion

        #region Bridge Management
        /// <summary>
        /// Used to invoke Exception with custom title
        /// </summary>
        /// <param name="internalException">InternalException object</param>
        /// <param name="title">Title of the exception dialog box</param>
        internal void ClientException(InternalException internalException, string title)
        {
            SalesCustomizationToClientBridge.PostClientException(internalException, title);
        }
        #endregion

        public async Task<OperationResult<bool>> ReCallAsync(HoldViewModel model, CancellationToken token)
        {
            OperationResult<bool> result = new OperationResult<bool>();
            result.Result = true;
            // Only lines not marked removed take part in the price-level and stock counts below.
            // The recall loop further down still walks every line in model.Value.
            List<Product> items = model.Value.Where(it => (it.IsRemoved == false)).ToList();
            List<string> priceLevel = new List<string>();
            // This collects price levels of lines that have no visible price-level conflict and a
            // level id above INITIAL_VALUE. Distinct then counts each level once, so ids 2, 2 and
            // 5 give a count of 2.
            priceLevel = items.Where(i => i.SaleCartProductPriceLevelConflictVisiblity == Visibility.Collapsed && i.PriceLevelId > INITIAL_VALUE)
                    .Select(i => i.PriceLevelId.ToString())
                    .ToList();
            int priceLevelCount = priceLevel.Distinct().Count();

            // A line counts here when it has no stock but selling without stock is allowed for its
            // inventory kind, and neither its inventory nor its illegal-quantity conflict is
            // shown.
            var noStockCount = items.Where(c => (!c.IsProductHasStock() && BusinessConfig.IsAllowToSellNoStockProduct(c.IsInventoryItem()))
                            && c.SaleCartProductInventoryConflictVisiblity == Visibility.Collapsed
                            && c.SaleCartProductIllegalQtyConflictVisiblity == Visibility.Collapsed)
                            .Select(i => i.Name)
                            .ToList().Count();

            // The count is read from text shaped like "Conflicts(3)": the prefix and closing
            // bracket are stripped and "3" is parsed. Any other shape makes int.Parse throw a
            // FormatException before any recall work starts.
            long InactivePL = int.Parse(model.PriceLevelConflictText.Replace("Conflicts(", "").Replace(")", ""));
            // These are conflicted lines whose price level is still active and that carry a
            // variant. Each of them triggers a dynamic segment save in the loop below.
            List<Product> recallItems = model.Value.Where((i) => i.SaleCartProductPriceLevelConflictVisiblity == Visibility.Visible && !i.PriceLevelName.Equals(Core.Properties.Resources.InActive) && i.VariantId > 0).ToList();
            // Conflicted lines with an inactive price level and no variant are kept for the
            // failure alert in RecallAsyncSuccess. They are not re-added.
            FailedRecallProducts = model.Value.Where((i) => i.SaleCartProductPriceLevelConflictVisiblity == Visibility.Visible && i.PriceLevelName.Equals(Core.Properties.Resources.InActive) && i.VariantId == 0).ToList();
            // Earlier variant lines are cleared only when the cart already holds items and at
            // least one variant line is being recalled. This stops variant lines from being
            // duplicated.
            if (BillGridModelItems?.ModelBillItem != null && BillGridModelItems?.ModelBillItem.Count != INITIAL_VALUE) // To clear the previous added item
            {
                List<Product> variantItems = recallItems.Where((i) => i.VariantId > 0).ToList();
                if (recallItems != null && variantItems.Count > 0)
                {
                    // Round-off lines are excluded so that the recall never removes them from the
                    // grid. ToList takes a snapshot, so removing items inside the loop does not
                    // change the sequence being iterated.
                    IEnumerable<Product> previousVariantItems = BillGridModelItems.ModelBillItem.Where((i) => i.VariantId > 0 && !i.Name.Equals(Core.Properties.Resources.RoundOff)).ToList();
                    foreach (var previousVariantItem in previousVariantItems)
                    {
                        if (BillGridModelItems.ModelBillItem.Contains(previousVariantItem))
                        {
                            // The line is flagged as a cart clear before it is removed, so
                            // anything handling the removal can tell it apart from a user
                            // deletion.
                            previousVariantItem.IsClearCart = true;
                            BillGridModelItems.ModelBillItem.Remove(previousVariantItem);
                        }
                    }
                }
            }
            foreach (var product in model.Value)
            {
                if (product.SaleCartProductPriceLevelConflictVisiblity == Visibility.Visible
                    && !product.PriceLevelName.Equals(Core.Properties.Resources.InActive)
                    && product.VariantId > 0)
                {
                    // Each save overwrites result, so only the outcome of the last save reaches
                    // the caller.
                    result = await SyncEngine.SaveDynamicSegmentAsync(token);
                }
                else if (product.IsProductHasStock() == false && BusinessConfig.IsAllowToSellNoStockProduct(product.IsInventoryItem()) && product.SaleCartProductInventoryConflictVisiblity == Visibility.Visible && product.VariantId == 0)
                {
                    // A no-stock line is added only if the cart has no line with the same id and
                    // variant. A duplicate leaves result false and shows a status-bar message
                    // instead.
                    result.Result = !CartSegment.SalesCartProductItem.Any(i => i.Id == product.Id && i.VariantId == product.VariantId);
                    if (result.Result)
                    {
                        product.IsClearCart = false;
                        var saveResult = await SyncEngine.CreateProductCache(null, null);
                        // The first failed cache build copies its error into result and stops the
                        // loop. Later lines are not processed.
                        if (saveResult.InternalException.ErrorCode != OperationStatus.SUCCESS)
                        {
                            result.InternalException.ErrorCode = saveResult.InternalException.ErrorCode;
                            result.InternalException = saveResult.InternalException;
                            break;
                        }
                    }
                    else
                    {
                        SalesCustomizationToClientBridge.ShowStatusBarInfo(Evvevo.POS.Core.Properties.Resources.NoStockProductAlreadyExist, POSMessageType.DangerMessage);
                    }
                }
            }
            // Only DENY_OR_FAILED raises the recall error dialog. Other error codes are returned
            // to the caller without a dialog.
            if (result.InternalException.ErrorCode == OperationStatus.DENY_OR_FAILED)
            {
                ShowWindowHelper.ShowDialog(title: Evvevo.POS.Core.Properties.Resources.RecallError);
            }
            return result;
        }

        public async void RecallAsyncSuccess(OperationResult<bool> value)
        {
            if (value.HasError)
            {
                ClientException(value.InternalException, string.Empty);
            }
            else
            {
                if (FailedRecallProducts != null && FailedRecallProducts.Count > 0)
                {
                    string itemList = string.Empty;
                    // Each name is appended as " name,", and the trailing comma is cut off
                    // afterwards. For example, " A, B," becomes " A, B".
                    FailedRecallProducts.ForEach((i) => { itemList = itemList + " " + i.Name + ","; });
                    if (itemList.Length > 0)
                    {
                        itemList = itemList.Substring(0, itemList.Length - 1);
                    }
                    AlertHelper.ItemsFailedWhileRecallAction(itemList);
                }
                // A non-empty SO number marks the cart as loading from a sales order, and the grid
                // update that follows depends on this flag.
                CartSegment.IsSoToSalesLoadingProcess = string.IsNullOrEmpty(CartSegment.SONOContent) ? false : true;
                BillGridModelItems.UpdateProductItem(false, false, false, true, false, true);
                if (BillGridModelItems?.ModelBillItem != null)
                {
                    List<string> priceList = BillGridModelItems?.ModelBillItem?.Where(i => i.SaleCartProductPriceLevelConflictVisiblity == Visibility.Visible && i.PriceLevelId > 0)
                                                   .Select(i => i.PriceLevelId.ToString())
                                                   .ToList();
                    // Distinct conflicted price levels are added to the count of lines with an SO
                    // discrepancy. For example, 2 discrepant lines plus levels {3, 3, 7} give a
                    // total of 4.
                    long InactivePL = priceList.Distinct().Count();
                    ConflictCount = BillGridModelItems.BillItem.Where(i => i.SODiscrepancyDetail != SODiscrepancyType.NONE).ToList().Count + InactivePL;
                    Conflicts = Core.Properties.Resources.ClearConflict + " (" + ConflictCount + ")";
                    // The clear-conflict option is shown only while at least one conflict remains.
                    ShowClearConflictOption = ConflictCount > 0 ? Visibility.Visible : Visibility.Collapsed;
                }
            }
            SalesCustomizationToClientBridge.ClearTagItem();
            // These notifications run on the error path as well, so the charge displays always
            // re-read the recalled cart.
            OnPropertyChanged("IsOtherChargesApplied");
            OnPropertyChanged("DeliveryChargeVisibility");
            OnPropertyChanged("FreightChargeVisibility");
            OnPropertyChanged("PackingChargeVisibility");
            OnPropertyChanged("MiscChargeVisibility");
            OnPropertyChanged("UIDeliveryCharge");
            OnPropertyChanged("UIFreightCharges");
            OnPropertyChanged("UIMiscCharges");
            OnPropertyChanged("UIPackingCharges");
            SalesViewFocus(false);
        }

        public string FormatDeliveryAddress(DeliveryAddress item)
        {
            List<string> lines = new List<string>();
            if (!string.IsNullOrEmpty(item.ShippingName))
            {
                lines.Add(item.ShippingName);
            }
            if (!string.IsNullOrEmpty(item.Mobile))
            {
                lines.Add(item.Mobile);
            }
            if (!string.IsNullOrEmpty(item.DoorNo))
            {
                lines.Add(item.DoorNo);
            }
            if (!string.IsNullOrEmpty(item.LandMark))
            {
                lines.Add(item.LandMark);
            }
            if (!string.IsNullOrEmpty(item.Address))
            {
                lines.Add(item.Address);
            }
            if (!string.IsNullOrEmpty(item.Address1))
            {
                lines.Add(item.Address1);
            }
            if (!string.IsNullOrEmpty(item.Street))
            {
                lines.Add(item.Street);
            }
            if (!string.IsNullOrEmpty(item.Place))
            {
                lines.Add(item.Place);
            }
            // Non-empty parts are joined with ", ", and the pin code follows " - ". For example,
            // "A", "B" and pin "123" give "A, B - 123". With no other parts, the result is " -
            // 123".
            return (!string.IsNullOrEmpty(item.PinCode)) ? (string.Join(", ", lines) + " - " + item.PinCode) : (string.Join(", ", lines));
        }
    }

}
