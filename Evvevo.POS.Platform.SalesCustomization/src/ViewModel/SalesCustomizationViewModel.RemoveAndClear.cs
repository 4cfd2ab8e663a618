/*
 * Handles the sales-customization actions that remove or clear parts of the current bill: manual
 * bill details, bill discount, price level, delivery, other charges, remarks, DO number, bill date
 * and prescription. It also loads prescriptions into the cart and finishes a bill recall. The
 * state shared between these methods is CartSegment, the visibility properties bound by the view,
 * and PrescriptionViewModel. Many removals only reset local display state and then hand the rest
 * of the work to SalesCustomizationToClientBridge. The prescription flow runs in this order:
 * PrescriptionNotes shows the entry dialog, then it either records a new prescription or looks up
 * an existing one, which leads to a selection dialog or to PrescriptionLoad. RecallAsyncSuccess
 * reports items that failed to recall, refreshes the grid, counts conflicts and raises change
 * notifications for the charge fields.
 */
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
using Evvevo.POS.Core.Settings;
using Evvevo.POS.WPF.Shared.ViewModel;
using Evvevo.POS.DomainHelper.BusinessEngine.DataAccess;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.Platform.SyncEngine.Helpers;

namespace Evvevo.POS.Platform.SalesCustomization.ViewModel
{
    public partial class SalesCustomizationViewModel : ViewModelBase
    {
        #region Commands & Actions

        #region SalesCustomizationHandlingMethods

        #region IdentifyHandlingMethods

        /// <summary>
        /// Derives each manual-bill row's visibility from CartSegment. The date row shows when
        /// ManualBillDateCheck differs from CurrentDate, or when a number or a nonzero amount is
        /// set. For example, amount 0, an empty number and a changed date shows only the date row.
        /// The remove-button line reads the three values set just before it, so it has to stay
        /// last.
        /// </summary>
        private void SetManualBillVisibility()
        {
            ManualBillAmountVisibility = (CartSegment.ManualBillAmount != 0) ? Visibility.Visible : Visibility.Collapsed;
            ManualBillDateVisibility = (ManualBillDateCheck != CurrentDate || string.IsNullOrEmpty(CartSegment.ManualBillNumber) == false || CartSegment.ManualBillAmount != 0) ? Visibility.Visible : Visibility.Collapsed;
            ManualBillNumberVisibility = string.IsNullOrEmpty(CartSegment.ManualBillNumber) == false ? Visibility.Visible : Visibility.Collapsed;
            ManualBillRemoveButtonVisibility = (ManualBillNumberVisibility == Visibility.Visible || ManualBillDateVisibility == Visibility.Visible || ManualBillAmountVisibility == Visibility.Visible) ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Uses the always-scroll margins only when the caller reports a visible scroll bar and the
        /// AlwaysOnScrollBar config flag is on; otherwise it uses the default margins. The unboxing
        /// casts need each resource key to exist and to hold a Thickness.
        /// </summary>
        public void SetRemoveButtonMargin(bool isScrollBarVisible = false)
        {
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
            // The drawer is opened only when the config marks a cash drawer as available, and
            // CancellationToken.None means the request cannot be cancelled from here.
            if (ConfigFileResolver.ConfigInfo.IsCashDrawerAvailable)
            {
                PeripheralsHelper.OpenCashDrawer(CancellationToken.None);
            }
        }

        public async void SelectCustomer()
        {
            SalesCustomizationToClientBridge.CustomerClick();
        }

        /// <summary>
        /// Resets the discount to 0, copies that 0 to the bridge so both sides agree, and then asks
        /// the grid to recompute with only the fifth flag set. FlyoutSettingClose is also cleared;
        /// PrescriptionNotes reads it to decide whether to refocus the sales view.
        /// </summary>
        public void RemoveBillDiscount()
        {
            IsBillDiscountApplied = Visibility.Collapsed;
            BillDiscountViewModel.BillDiscount = 0;
            SalesCustomizationToClientBridge.BillDiscount = BillDiscountViewModel.BillDiscount;
            BillGridModelItems.UpdateProductItem(false, false, false, false, true, false);
            FlyoutSettingClose = false;
        }

        public void RemovePriceLevel()
        {
            FlyoutSettingClose = false;
            SalesCustomizationToClientBridge.RemovePriceLevel();
        }

        /// <summary>
        /// Hides all four delivery elements before the bridge removes the delivery bill, so no
        /// stale address or type stays on screen.
        /// </summary>
        public void RemoveDeliveryBill()
        {
            FlyoutSettingClose = false;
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

        /// <summary>
        /// Opens the currently selected delivery address for editing, then shows the delivery
        /// screen with only its third flag set.
        /// </summary>
        public async void EditDeliveryBill()
        {
            CustomerRepositry customerRepositry = new CustomerRepositry();

            DeliveryTypeViewModel.OnEditAddress(DeliveryTypeViewModel.SelectedDeliveryAddress);
            ShowDeliveryScreen(false, false, true);
        }

        public void SalesManRemove()
        {
            SalesCustomizationToClientBridge.RemoveSalesMan();
        }

        /// <summary>
        /// Builds a fresh OtherChargesViewModel, sets its four charges to zero and copies them into
        /// CartSegment, so delivery, packing, misc and freight charges on the cart all end at 0.
        /// The cart refresh at the end makes the totals reflect the removed charges.
        /// </summary>
        public void RemoveOtherCharges()
        {
            ShowOtherCharges = Visibility.Collapsed;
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

        /// <summary>
        /// A null prescription clears any prescription from the cart. Otherwise the prescription is
        /// marked as existing and stored in VerticalObjects, its products are fetched by item code,
        /// and an item dialog is shown. On OK the matching customer is bound and the checked items
        /// are sent to the bridge; on any other result the stored entry is removed again.
        /// </summary>
        public async void PrescriptionLoad(Prescription prescription)
        {
            List<Product> products = new List<Product>();
            if (prescription != null)
            {
                prescription.PrescriptionTypeNew = false;
                CartSegment.VerticalObjects.Add("Prescription", prescription);
                // Collects the item codes of every prescription detail row, which are the ids used
                // to fetch the matching products.
                var ids = prescription.PrescriptionDtl.AsQueryable().Select(i => i.PrescriptonItemCode)?.ToList();
                var product = await productRepositryAccess.GetItemByIdList(ids, SyncEngine, CancellationToken.None);

                foreach (var item in product.Result)
                {
                    // Each fetched product takes the prescribed quantity of the first detail row
                    // with the same code; for example, product 42 with a detail row of
                    // PrescribedQty 2 gets Quantity 2. First throws if no row matches.
                    item.Quantity = prescription.PrescriptionDtl.Where(i => i.PrescriptonItemCode == item.Id).First().PrescribedQty;
                }
                products = product.Result;
                PrescriptionItemViewModel = new PrescriptionItemViewModel(this, PrescriptionViewModel.PrescriptionNo);
                PrescriptionItemViewModel.SetIngredients(products);
                PrescriptionItemViewModel.OkCaption = "Load";
                PrescriptionItemView dynamicAssemblyView = new PrescriptionItemView(PrescriptionItemViewModel);
                var result = ShowWindowHelper.ShowDialog("Select Prescription Item", dynamicAssemblyView, 500, 400, 500, 400, sizeToContent: SizeToContent.WidthAndHeight);
                if (result == DialogResult.OK)
                {
                    SalesCustomizationToClientBridge.Prescription = PrescriptionViewModel.PrescriptionNo;
                    ShowPrescription = !string.IsNullOrEmpty(PrescriptionViewModel.PrescriptionNo) ? Visibility.Visible : Visibility.Collapsed;
                    CustomerBuildHelper customerRepositry = new CustomerBuildHelper();
                    // Prescriptionforcustomer is converted to a long for the live customer lookup,
                    // and Convert.ToInt64 throws on a non-numeric value.
                    var customer = await customerRepositry.GetLiveCustomerByIdAsync(Convert.ToInt64(prescription.Prescriptionforcustomer), SyncEngine, CancellationToken.None);
                    SalesCustomizationToClientBridge?.BindCustomerFromPrescription(customer.Result);
                    CartSegment.PrescriptionNo = PrescriptionViewModel.PrescriptionNo;
                    CartSegment.LoadPrescription = true;
                    // Only the ingredients the user left checked in the dialog are passed on to
                    // the auto product flow.
                    products = PrescriptionItemViewModel.Ingredients.Where(i => i.ProductProperty.IsChecked).ToList();
                    SalesCustomizationToClientBridge?.SetAndTriggerAutoProductFlow(products);
                }
                else
                {
                    // Cancel path: makes sure the dictionary exists and then drops the
                    // prescription added above, so the cart keeps no unconfirmed prescription.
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

        /// <summary>
        /// Logs the internal exception when the operation failed. A non-empty result opens the
        /// smart report in the default handler, and an empty result does nothing.
        /// </summary>
        private void InvokeSmartReport(OperationResult<string> operationResult)
        {
            if (operationResult.HasError)
            {
                Log.Error(operationResult.InternalException);
            }
            else if (!string.IsNullOrEmpty(operationResult.Result))
            {
                // The link is built from the configured web reporter link and authentication key
                // plus the cart's DO number. The DO number is escaped so spaces or '&' cannot
                // break the query, and a null DO number becomes empty.
                var url = string.Format(CultureInfo.InvariantCulture, "{0}/openSmartReport.html?user=x-auth-token&pass={1}&DoNumber={2}", AppSettings.WebReporter.WebReporterLink, AppSettings.WebReporter.AthuenticationKey, Uri.EscapeDataString(CartSegment.DONumber ?? string.Empty));
                if (url != null)
                {
                    Process.Start(url);
                }
            }
        }

        /// <summary>
        /// Shows the prescription entry dialog. A new entry stores a fresh prescription in the
        /// cart. Loading an existing one looks up the number, narrows the matches to the cart's
        /// customer, attaches customer names and opens a selection dialog. The focus step at the
        /// end runs on every path that does not return early.
        /// </summary>
        private async void PrescriptionNotes()
        {
            OperationResult<Customer> customer = new OperationResult<Customer>();
            PrescriptionViewModel = new PrescriptionViewModel(this);
            PrescriptionEntry prescriptionNote = new PrescriptionEntry(PrescriptionViewModel);
            // The virtual keyboard is turned off before the modal dialog opens.
            SalesCustomizationToClientBridge.DisableVirtualKeyBoard();
            var result = ShowWindowHelper.ShowDialog(Evvevo.POS.Core.Properties.Resources.Prescription_Details, prescriptionNote, 380, 280, 380, 280, sizeToContent: SizeToContent.WidthAndHeight);
            if (result == DialogResult.OK)
            {
                // Ensures the dictionary exists and removes any earlier prescription, so the Add
                // below never meets a duplicate "Prescription" key.
                if (CartSegment.VerticalObjects == null)
                {
                    CartSegment.VerticalObjects = new Dictionary<string, object>();
                }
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
                    prescription = await prescriptionAccess.GetPrescription(PrescriptionViewModel.PrescriptionNo, CancellationToken.None);
                    // If the lookup failed or found nothing, the number is cleared and the user is
                    // asked; Yes reopens the whole dialog with a new PrescriptionViewModel. The
                    // return skips the bridge update and the refocus step on both answers.
                    if (!(prescription.Result != null && prescription.HasError == false) || prescription.Result.Count() == 0)
                    {
                        PrescriptionViewModel.PrescriptionNo = string.Empty;
                        var dialogResult = AlertHelper.PrescriptionNotFound();
                        if (dialogResult == DialogResult.Yes)
                        {
                            PrescriptionNotes();
                        }
                        return;
                    }

                    if (prescription.Result != null && prescription.Result.Count() > 0)
                    {
                        var prescriptionsList = new List<Prescription>();
                        // When the cart has a customer, only prescriptions whose customer field
                        // matches that customer's Id or Mobile as text are kept. For example, Id
                        // 15 matches a field value of 15.
                        if (CartSegment.Customer is Customer prescriptioncustomer)

                        {
                            prescription.Result = prescription.Result.Where(it => it.Prescriptionforcustomer.ToString() == prescriptioncustomer.Id.ToString() || it.Prescriptionforcustomer.ToString() == prescriptioncustomer.Mobile);
                        }
                        // When the customer filter removes every match, the same prompt is shown,
                        // but the prescription number is not cleared on this path.
                        if ((prescription.Result != null && prescription.HasError == false) == false || prescription.Result.Count() == 0)
                        {
                            var dialogResult = AlertHelper.PrescriptionNotFound();
                            if (dialogResult == DialogResult.Yes)
                            {
                                PrescriptionNotes();
                            }
                            return;
                        }
                        // Each remaining prescription gets its customer's name for the selection
                        // list. The local search is tried first, and the live lookup is used when
                        // it errors or returns null. The name line needs one of the two lookups to
                        // return a customer.
                        foreach (var item in prescription.Result)
                        {
                            CustomerRepositry customerRepositry = new CustomerRepositry();
                            customer = await customerRepositry.GetAllCustomerIdORMobileBySearchAsync(Convert.ToInt64(item.Prescriptionforcustomer), string.Empty, SyncEngine, CancellationToken.None);
                            if (customer.HasError || customer.Result == null)
                            {
                                CustomerBuildHelper customerBuildHelper = new CustomerBuildHelper();
                                customer = await customerBuildHelper.GetLiveCustomerByIdAsync(Convert.ToInt64(item.Prescriptionforcustomer), SyncEngine, CancellationToken.None);
                            }
                            item.CustomerName = customer.Result.Name;
                            prescriptionsList.Add(item);
                        }
                        prescription.Result = prescriptionsList;
                        // The list holds exactly the filtered matches, so the selection dialog
                        // opens here and the method returns, skipping the bridge update and
                        // refocus below.
                        if (prescription.Result != null && prescription.Result.Count() > 0)
                        {
                            var prescriptionSelectionViewModel = new PrescriptionSelectionViewModel(this, prescription.Result);
                            prescriptionSelectionViewModel.OkCaption = Evvevo.POS.Core.Properties.Resources.Select;
                            var prescriptionSelectionView = new PrescriptionSelectionView(prescriptionSelectionViewModel);
                            result = ShowWindowHelper.ShowDialog("Select Prescription", prescriptionSelectionView, 100, 400, 100, 400, sizeToContent: SizeToContent.WidthAndHeight);
                            return;
                        }
                    }
                    PrescriptionLoad(prescription.Result?.FirstOrDefault());
                }
                // Refreshes the clear-cart enablement and passes the prescription number to the
                // bridge; the prescription tag is shown only when that number is non-empty.
                OnPropertyChanged("IsClearCartEnable");
                SalesCustomizationToClientBridge.Prescription = PrescriptionViewModel.PrescriptionNo;
                ShowPrescription = !string.IsNullOrEmpty(PrescriptionViewModel.PrescriptionNo) ? Visibility.Visible : Visibility.Collapsed;
            }
            // Runs whether or not the dialog returned OK, on every path that did not return
            // earlier.
            if (FlyoutSettingClose)
            {
                SalesViewFocus(false);
            }
        }
        /// <summary>
        /// Hides the remarks tag and empties the cart remarks. The view model is cleared only if it
        /// exists, which prevents a null reference when the remarks dialog was never created.
        /// </summary>
        public void ClearBillRemarks()
        {
            ShowRemarks = Visibility.Collapsed;
            CartSegment.BillRemarks = string.Empty;
            if (BillRemarksViewModel != null)
            {
                BillRemarksViewModel.BillRemarks = string.Empty;
            }
        }

        /// <summary>
        /// Same pattern as the remarks clear: the tag is hidden, the cart value is emptied, and the
        /// DONumberViewModel is cleared only when present.
        /// </summary>
        public void ClearDONumber()
        {
            ShowDoNoTag = Visibility.Collapsed;
            CartSegment.DONumber = string.Empty;
            if (DONumberViewModel != null)
            {
                DONumberViewModel.DONumber = string.Empty;
            }
        }

        /// <summary>
        /// Removes the "Prescription" key from VerticalObjects, which needs that dictionary to be
        /// non-null. The cart's prescription number and load flag are reset only when
        /// PrescriptionViewModel exists.
        /// </summary>
        public void ClearPrescription()
        {
            ShowPrescription = Visibility.Collapsed;
            CartSegment.VerticalObjects.Remove("Prescription");
            if (PrescriptionViewModel != null)
            {
                PrescriptionViewModel.PrescriptionNo = string.Empty;
                CartSegment.PrescriptionNo = string.Empty;
                CartSegment.LoadPrescription = false;
            }
            OnPropertyChanged("IsClearCartEnable");
        }
        /// <summary>
        /// Passes true so clearing the bill date also calls Cancel.
        /// </summary>
        public void ClearBillDate()
        {
            ClearBackdatedBill(true);
        }
        /// <summary>
        /// Hides both bill-date indicators and resets the cart date to the current time. Cancel
        /// runs only when shouldCancel is true, so callers that pass nothing keep the flyout state.
        /// </summary>
        public void ClearBackdatedBill(bool shouldCancel = false)
        {
            SalesCustomizationToClientBridge.BillDateVisibility = Visibility.Collapsed;
            RemoveBillDateVisibility = Visibility.Collapsed;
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
        internal void ClientException(InternalException internalException, string title = "")
        {
            SalesCustomizationToClientBridge.PostClientException(internalException, title);
        }
        #endregion

        /// <summary>
        /// On error, the exception is shown through the bridge. On success, failed items are
        /// listed, the grid is refreshed and conflicts are counted. On both paths, the tag items
        /// are cleared, the charge bindings are re-notified and the sales view is refocused.
        /// </summary>
        public async void RecallAsyncSuccess(OperationResult<bool> value)
        {
            if (value.HasError)
            {
                ClientException(value.InternalException, string.Empty);
            }
            else
            {
                // Builds a comma list of failed item names. For example, A and B give " A, B," and
                // trimming the last character leaves " A, B".
                if (FailedRecallProducts != null && FailedRecallProducts.Count > 0)
                {
                    string itemList = string.Empty;
                    FailedRecallProducts.ForEach((i) => { itemList = itemList + " " + i.Name + ","; });
                    if (itemList.Length > 0)
                    {
                        itemList = itemList.Substring(0, itemList.Length - 1);
                    }
                    AlertHelper.ItemsFailedWhileRecallAction(itemList);
                }
                // Marks the cart as loading from a sales order only when SONOContent is non-empty.
                CartSegment.IsSoToSalesLoadingProcess = string.IsNullOrEmpty(CartSegment.SONOContent) ? false : true;
                BillGridModelItems.UpdateProductItem(false, false, false, true, false, true);
                if (BillGridModelItems?.ModelBillItem != null)
                {
                    // Collects price-level ids from rows that show a price-level conflict and have
                    // a positive level id. The distinct count is used, so rows with levels 4, 4
                    // and 7 count as 2.
                    List<string> priceList = BillGridModelItems?.ModelBillItem?.Where(i => i.SaleCartProductPriceLevelConflictVisiblity == Visibility.Visible && i.PriceLevelId > 0)
                                                   .Select(i => i.PriceLevelId.ToString())
                                                   .ToList();
                    long InactivePL = priceList.Distinct().Count();
                    // Adds the rows with any SO discrepancy, read from BillItem, to the distinct
                    // price-level count. For example, 1 discrepancy plus 2 levels gives 3, so the
                    // caption reads ClearConflict (3) and the clear option is shown.
                    ConflictCount = BillGridModelItems.BillItem.Where(i => i.SODiscrepancyDetail != SODiscrepancyDetails.None).ToList().Count + InactivePL;
                    Conflicts = Core.Properties.Resources.ClearConflict + " (" + ConflictCount + ")";
                    ShowClearConflictOption = ConflictCount > 0 ? Visibility.Visible : Visibility.Collapsed;
                }
            }
            // These steps run after both the error and success branches, so the charge fields and
            // tags are refreshed even when the recall failed.
            SalesCustomizationToClientBridge.ClearTagItem();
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

        /// <summary>
        /// Joins the non-empty address parts with ", " in a fixed order from name to place, then
        /// appends " - " and the pin code when one is set. For example, name X, place Y and pin 123
        /// give "X, Y - 123". If only the pin code is set, the result is " - 123". The item must
        /// not be null.
        /// </summary>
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
            return (!string.IsNullOrEmpty(item.PinCode)) ? (string.Join(", ", lines) + " - " + item.PinCode) : (string.Join(", ", lines));
        }
    }

}
