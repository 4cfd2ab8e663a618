/*
 * Handles what happens to bill-grid lines when they are removed, edited or revalidated, and
 * supports the product-adding flows around them. The Delete path and the line customization both
 * go through the shared BillGridCustomizationViewModel. OnSelectCartUpdate validates an edited
 * line. It first snapshots the line into LiveClone; a rejected edit is passed back to Update and
 * the restored line is read from Result, while an accepted edit goes to LiveStockAction. Rejected
 * edits also set IsRetainSelectedRowFocus, which the end of that method uses to either refocus the
 * row or clear SelectedBillItem and LastModifiedItem. The other methods feed queued products into
 * Liveproduct one at a time, run the prescription dialog for prescription carts, reset offer
 * fields, rebind the sorted item list and classify the bill's tax type.
 */
using Evvevo.POS.BusinessEngine.DataAccess;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.LibraryHelper;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.Platform.Sales.Helpers;
using Evvevo.POS.Platform.Sales.View;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Reflection;

namespace Evvevo.POS.Platform.Sales.ViewModel
{
    public partial class BillGridLibViewModel : ViewModelBase<SalesLibViewModel>
    {
        #region Methods

        /// <summary>
        /// Removes the clicked line through the bill-grid "Delete" customization, the same path as
        /// the Delete action, which asks for the delete permission and writes the audit.
        /// </summary>
        public async void RemoveItemFromcart(Product product)
        {
            // Both selections are set because the type filter and the Delete customization act on
            // the customization view model's SelectedBillItem, not on this one.
            SelectedBillItem = product;
            Model.BillGridCustomizationViewModel.SelectedBillItem = product;
            await Model.BillGridCustomizationViewModel.ToFilterAvailableTypesAsync(product);
            // If the filtered types contain no entry whose UniqueName is "Delete", the method ends
            // without removing anything.
            var delete = Model.BillGridCustomizationViewModel.AvailableTypes?.FirstOrDefault(i => i.Model.UniqueName == "Delete");
            if (delete != null)
            {
                Model.BillGridCustomizationViewModel.Customization(delete);
            }
        }

        /// <summary>
        /// The focus flag is raised only outside direct quantity edit, so clicking a row while its
        /// quantity cell is being edited does not move focus.
        /// </summary>
        public void SetFocusOnSelectedItem(Product product)
        {
            if (!IsDirectQuantityEdit)
            {
                IsSetFocusOnClickedItem = true;
            }
        }

        /// <summary>
        /// With direct quantity edit active, ends that mode and commits the edit through
        /// OnSelectCartUpdate. If LiveClone no longer equals the clicked product, focus has moved
        /// to another row, so the previously selected line is validated; otherwise the
        /// selectedBillItem field is validated. Without direct edit, opens line customization for
        /// the clicked product, or for the current selection when the argument is null. Afterwards
        /// it restores grid focus at SelectedItemIndex and clears the selection.
        /// </summary>
        public void ItemEditMoreButton(Product product)
        {
            var localSelectedProduct = product;

            if (IsDirectQuantityEdit)
            {
                Model.BillGridCustomizationViewModel.IsSetScrollOnLastEditedItem = true;
                IsDirectQuantityEdit = false;
                if (!Model.BillGridCustomizationViewModel.LiveClone.Equals(product))
                {
                    OnSelectCartUpdate(Model.BillGridCustomizationViewModel.PreviousSelectedBillItem);
                    if (Model.CartSegment.CartType == CartType.Invoice &&
                        Model.BillGridCustomizationViewModel.PreviousSelectedBillItem?.ProductType
                            ?.ConvertUpper() == "SERIALIZED")
                    {
                        return;
                    }
                }
                else
                {
                    OnSelectCartUpdate(selectedBillItem);
                }
            }
            else
            {
                if (product != null)
                {
                    SelectedBillItem = product;
                }

                // The selection is captured before customization runs. The focus restore below
                // therefore depends on whether a row was selected at the start, even if
                // customization changes SelectedBillItem.
                localSelectedProduct = SelectedBillItem;
                Model.BillGridCustomizationViewModel.IsSetScrollOnLastEditedItem = true;
                // The flag is set only around the synchronous LineItemCustomization call and is
                // cleared straight after it returns.
                IsLineItemCustomizationRunning = true;
                LineItemCustomization();
                IsLineItemCustomizationRunning = false;

                if (Model?.BillGridCustomizationViewModel != null)
                {
                    Model.BillGridCustomizationViewModel.IsRetainSelectedRowFocus = false;
                    if (localSelectedProduct != null)
                    {
                        Model.BillGridCustomizationViewModel.SalesToClientBridge.CurrentViewBillGridFocus(false,
                            Model?.BillGridCustomizationViewModel?.SelectedItemIndex ?? 0);
                        SelectedBillItem = null;
                    }
                }
            }
           
        }

        /// <summary>
        /// This method call after the selection of datagrid selected row index datagrid collection
        /// </summary>
        /// <param name="product"></param>
        public void OnSelectCartUpdate(object product)
        {
            // While Escape handling runs, only the focus flags are cleared; no validation, alert
            // or selection reset takes place.
            if (isEscRunning)
            {
                Model.BillGridCustomizationViewModel.SetFocusOnDataGrid = false;
                Model.BillGridCustomizationViewModel.IsRetainSelectedRowFocus = false;
            }
            else
            {
                Model.BillGridCustomizationViewModel.SetFocusOnDataGrid = false;
                Model.BillGridCustomizationViewModel.IsRetainSelectedRowFocus = false;
                Log.Info("start OnSelectCartUpdate first", MethodInfo.GetCurrentMethod(), "");

                // While the customization view model reports a line customization in progress,
                // only search focus is requested. Validation and the selection reset at the end
                // are both skipped.
                if (Model.BillGridCustomizationViewModel.isLineItemCustomizationRunning)
                {
                    Model.BillGridCustomizationViewModel.IsSetFocusOnsearch = true;
                    return;
                }
                // Validation needs a non-empty cart, a current selection and a Product argument.
                // Otherwise control drops to the tail, where IsRetainSelectedRowFocus is already
                // false, so the selection and LastModifiedItem are cleared.
                if ((BillItem?.Count > 0) && (SelectedBillItem != null) && (product != null && product is Product))
                {
                    Log.Info("inside first if", MethodInfo.GetCurrentMethod(), "");
                    var item = product as Product;
                    IsDirectBillGridUpdate = true;
                    if (AppSettings.WebReporter.AppType.IsPriceListItemWiseDiscApplicable && item.PriceLevelId > 0)
                    {
                        item.InvokeSetPriceLevel = true;
                        SetPriceLevelDiscMode(item);
                    }

                    Log.Info("Contract - 1", MethodInfo.GetCurrentMethod(), "");
                    // The snapshot is taken before any check. Every rejecting branch below hands
                    // it to Update to put the line back, then reads the restored line from Result
                    // into SelectedBillItem.
                    Model.BillGridCustomizationViewModel.LiveClone = CloneBillItem.ToModel();
                    // Because && binds tighter than ||, this reads: sale-cart-or-reprint view, or
                    // (a serialized item in a non-prescription cart), or an item generated by an
                    // offer.
                    if ((Model.Model.SalesToClientBridge.SaleCartOrReprintView() || Model.CartSegment.CartType != CartType.Prescription && item.ProductType.ConvertUpper() == "SERIALIZED") || item.IsAutoGeneratedItemFromOffer == true)
                    {
                        Log.Info("Contract - 2", MethodInfo.GetCurrentMethod(), "");
                        // The alert follows the cause: offer-generated items first, then
                        // serialized items, and any other case falls back to the generic edit
                        // restriction.
                        if (item.IsAutoGeneratedItemFromOffer)
                        {
                            AlertHelper.NextItemSelectionWarning();
                        }
                        else
                        {
                            if (item.ProductType.ConvertUpper() == "SERIALIZED")
                            {
                                AlertHelper.SerilizedItemQuantityAddWarning();
                            }
                            else
                            {
                                AlertHelper.EditQtyRestriction();
                            }
                        }
                        Model.BillGridCustomizationViewModel.IsRetainSelectedRowFocus = true;
                        Update(Model.BillGridCustomizationViewModel.LiveClone);

                        SelectedBillItem = Model.BillGridCustomizationViewModel.Result;
                    }
                    else if (item.IsNextAddedItem && item.IsOfferApplied)
                    {
                        Log.Info("Contract - 3", MethodInfo.GetCurrentMethod(), "");

                        AlertHelper.NextItemSelectionWarning();
                        Model.BillGridCustomizationViewModel.IsRetainSelectedRowFocus = true;
                        Update(Model.BillGridCustomizationViewModel.LiveClone);
                        SelectedBillItem = Model.BillGridCustomizationViewModel.Result;
                    }
                    else if (SelectedBillItem.IsFree && item.FreeQuantity > 0)
                    {
                        Log.Info("Contract - 4", MethodInfo.GetCurrentMethod(), "");
                        AlertHelper.FqtyValidationIsFree();
                        Model.BillGridCustomizationViewModel.IsRetainSelectedRowFocus = true;
                        Update(Model.BillGridCustomizationViewModel.LiveClone);
                        SelectedBillItem = Model.BillGridCustomizationViewModel.Result;
                    }
                    else if (!SelectedBillItem.IsReturn && item.Quantity <= 0 && item.FreeQuantity <= 0)
                    {
                        Log.Info("Contract - 5", MethodInfo.GetCurrentMethod(), "");
                        AlertHelper.QtyVaidation();
                        Model.BillGridCustomizationViewModel.IsRetainSelectedRowFocus = true;
                        Update(Model.BillGridCustomizationViewModel.LiveClone);
                        SelectedBillItem = Model.BillGridCustomizationViewModel.Result;
                    }
                    else if (SelectedBillItem.IsReturn && item.Quantity == 0)
                    {
                        Log.Info("Contract - 6", MethodInfo.GetCurrentMethod(), "");
                        AlertHelper.QtyVaidation();
                        Model.BillGridCustomizationViewModel.IsRetainSelectedRowFocus = true;
                        Update(Model.BillGridCustomizationViewModel.LiveClone);
                        SelectedBillItem = Model.BillGridCustomizationViewModel.Result;
                    }
                    else if (!string.IsNullOrEmpty(Model.CartSegment.SONOContent)
                        && (item.Quantity <= 0 || item.Quantity > item.SaleReturnQty) && !Model.CartSegment.IsOrderEdit)
                    {
                        Log.Info("Contract - 7", MethodInfo.GetCurrentMethod(), "");
                        AlertHelper.QtyMismatchVaidation();
                        Model.BillGridCustomizationViewModel.IsRetainSelectedRowFocus = true;
                        Update(Model.BillGridCustomizationViewModel.LiveClone);
                        SelectedBillItem = Model.BillGridCustomizationViewModel.Result;
                    }
                    else if (Model.Model.SalesToClientBridge.CartSegment.CartType == CartType.Replacement
                        && item.Quantity > item.SaleReturnQty)
                    {
                        Log.Info("Contract - 8", MethodInfo.GetCurrentMethod(), "");
                        AlertHelper.QtyVaidation();
                        Model.BillGridCustomizationViewModel.IsRetainSelectedRowFocus = true;
                        Update(Model.BillGridCustomizationViewModel.LiveClone);
                        SelectedBillItem = Model.BillGridCustomizationViewModel.Result;
                    }
                    else if (Model.Model.SalesToClientBridge.CartSegment.CartType == CartType.Replacement
                       && item.FreeQuantity > item.SaleReturnFreeQty)
                    {
                        Log.Info("Contract - 9", MethodInfo.GetCurrentMethod(), "");
                        AlertHelper.FreeQuantityShouldNotBeGreaterThan(item.SaleReturnFreeQty);
                        Model.BillGridCustomizationViewModel.IsRetainSelectedRowFocus = true;
                        Update(Model.BillGridCustomizationViewModel.LiveClone);
                        SelectedBillItem = Model.BillGridCustomizationViewModel.Result;
                    }
                    else
                    {
                        Log.Info("Contract - 10", MethodInfo.GetCurrentMethod(), "");
                        var decimalDigitCount = DoubleHelper.GetDecimalCount(item.Quantity);
                        // When AllowUnit is "Y" the allowed decimal count is 0, so any quantity
                        // reported with decimals is rejected. Otherwise the item's
                        // DecimalDigitsValue is the limit.
                        var decimalDigitAllowed = item.AllowUnit == "Y" ? 0 : item.DecimalDigitsValue;

                        if (decimalDigitCount <= decimalDigitAllowed)
                        {
                            Log.Info("Contract - 11", MethodInfo.GetCurrentMethod(), "");
                            Model.BillGridCustomizationViewModel.StockServiceAccess = new StockServiceAccess();
                            // A return line entered as a positive number is stored negated, so 3
                            // becomes -3 before the stock action runs.
                            if (item.IsReturn && item.Quantity > 0)
                            {
                                item.Quantity = item.Quantity * -1;
                            }
                            
                            // Result must hold the accepted item before LiveStockAction is called
                            // on the customization view model.
                            Model.BillGridCustomizationViewModel.Result = item;
                            Model.BillGridCustomizationViewModel.LiveStockAction();
                        }
                        else
                        {
                            Log.Info("Contract - 12", MethodInfo.GetCurrentMethod(), "");
                            // The alert text depends on ThirdPartyLoginAccess, and both variants
                            // are given the allowed digit count.
                            AlertHelper.InvalidInputQtyAllow(!AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? Resources.Invalid_Input_Qty_Allow : Resources.Input_Qty_Allowed, decimalDigitAllowed);
                            Model.BillGridCustomizationViewModel.IsRetainSelectedRowFocus = true;
                            Update(Model.BillGridCustomizationViewModel.LiveClone);
                            SelectedBillItem = Model.BillGridCustomizationViewModel.Result;
                        }
                    }
                    Log.Info("if ends", MethodInfo.GetCurrentMethod(), "");
                }

                // Search focus is always requested. A rejected edit keeps its row focused and
                // remembers the restored line as LastModifiedItem; otherwise the selection is
                // dropped, unless something called above set the retain flag.
                Model.BillGridCustomizationViewModel.IsSetFocusOnsearch = true;
                if (Model.BillGridCustomizationViewModel.IsRetainSelectedRowFocus)
                {
                    Model.BillGridCustomizationViewModel.SalesToClientBridge.CurrentViewBillGridFocus(false,
                        Model?.BillGridCustomizationViewModel?.SelectedItemIndex ?? 0);
                    LastModifiedItem = SelectedBillItem;
                }
                else
                {
                    SelectedBillItem = null;
                    LastModifiedItem = null;
                }
                Log.Info("ends OnSelectCartUpdate last", MethodInfo.GetCurrentMethod(), "");
            }
        }

        /// <summary>
        /// Each call consumes a single queued product. The product is removed from the queue,
        /// loaded into Qty, Value and OriginalValue, and added through Liveproduct(false). Once the
        /// queue is null or empty, continuous addition is switched off instead.
        /// </summary>
        public async Task CheckAutoProductAdditionFlow()
        {
            if (AutoLoadProductList != null && AutoLoadProductList.Count > 0)
            {
                var newProduct = AutoLoadProductList?.FirstOrDefault();
                // Removing the product before adding it ensures the next call picks up the
                // following product.
                AutoLoadProductList.Remove(newProduct);

                Qty = newProduct.Quantity;
                Value = newProduct;
                OriginalValue = newProduct;
                await Liveproduct(false);

                if (newProduct.IsAutoLoadForSo)
                {
                    // IsAutoLoadForSo is copied after the add, onto both the line that Liveproduct
                    // leaves selected and Value.
                    SelectedBillItem.IsAutoLoadForSo = newProduct.IsAutoLoadForSo;
                    Value.IsAutoLoadForSo = newProduct.IsAutoLoadForSo;
                }
            }
            else
            {
                IsContinousItemAddition = false;
            }
        }

        public void SetAndTriggerAutoProductFlow(object productList)
        {
            // An argument that is not a List<Product> becomes null. The flow check then finds no
            // queue and turns IsContinousItemAddition off straight away.
            var prdlist = productList as List<Product>;
            AutoLoadProductList = prdlist;
            IsContinousItemAddition = true;
            CheckAutoProductAdditionFlow();
        }

        /// <summary>
        /// Drops the references this view model holds, including Model. GC.SuppressFinalize tells
        /// the runtime not to run a finalizer for this instance.
        /// </summary>
        public void DisposeInstance()
        {
            ProductSalesCartAccess = null;
            MultipleOfferList = null;
            NextProductListResult = null;
            PaymentAction = null;
            Content = null;
            BillViewContent = null;
            BillItem = null;
            ModelBillItem = null;
            BindModelBillItem = null;
            RemoveSelectedBillItem = null;
            Model = null;
            GC.SuppressFinalize(this);
        }

        #region Private Methods

        /// <summary>
        /// Skipped on the print screen. Update runs only when the check succeeds and produced a
        /// prescriptionResult, which only the frame-and-lens path sets.
        /// </summary>
        async void RxTrigger(object product)
        {
            if (product != null && product is Product &&
                !Model.CartSegment.IsPrintScreen)
            {
                // This awaits the async prescription check, so the prescription dialog completes
                // before any result is applied.
                if (await ToCheckPrescription((Product)product) &&
                                prescriptionResult != null)
                {
                    Update(prescriptionResult);
                }
            }
        }

        /// <summary>
        /// Returns true for non-prescription carts and when the vertical's prescription mode
        /// reports false. It returns false only when the dialog is not confirmed with OK.
        /// prescriptionResult is cleared first so an earlier result is never applied again.
        /// </summary>
        private async Task<bool> ToCheckPrescription(Product item)
        {
            prescriptionResult = null;
            if (Model.CartSegment.CartType == CartType.Prescription)
            {
                var verticalResult = await AppSettings.WebReporter.CurrentVertical.ToOpenPrescriptionMode(item, System.Threading.CancellationToken.None);
                if (verticalResult.Result)//This if condition is only for OPTICAL MODE
                {
                    // Doctor and eye-power lists are loaded for the dialog; a null operation
                    // result passes null to the view model.
                    var DoctorsResult = await new DoctorRepositryAccess().GetDoctorList(Model.Model.SyncEngine, System.Threading.CancellationToken.None);
                    var EyePowerRepositryAccess = await new EyePowerRepositryAccess().GetEyePowerList(Model.Model.SyncEngine, System.Threading.CancellationToken.None);
                    PrescriptionViewModel Prescriptionmodel = new PrescriptionViewModel(Model, item, DoctorsResult?.Result, EyePowerRepositryAccess?.Result);
                    var control = new PrescriptionView(Prescriptionmodel);
                    if (ShowWindowHelper.ShowDialog(Resources.Prescription_Details, control, 550d, 490d, 550d, 490d, SizeToContent.WidthAndHeight, ResizeMode.NoResize, true, true, false, true, false, false, false, false, false) == DialogResult.OK)
                    {
                        item.OpticalDetail.FrameAndLensDetails = Prescriptionmodel.FrameAndLensDtls;
                        item.OpticalDetail.PrescriptionNotRequired = Prescriptionmodel.PrescriptionNotRequired;
                        item.OpticalDetail.IsRightLensSelect = Prescriptionmodel.IsRightLensSelect;
                        item.OpticalDetail.FrameLensProducts = Prescriptionmodel.Products;
                        // DueDate is combined with SelectedTime here, so the time part survives
                        // the "HH:mm:ss" formatting below.
                        Prescriptionmodel.DueDate = Prescriptionmodel.DueDate + Prescriptionmodel.SelectedTime;
                        // This path covers a required prescription, or a lens scan marked not
                        // required. It sets Value and returns true while leaving
                        // prescriptionResult null, so RxTrigger applies nothing. Only contact-lens
                        // items get a prescription object attached here.
                        if (!Prescriptionmodel.PrescriptionNotRequired || Prescriptionmodel.LensScanNotRequired == true)
                        {
                            if (item.PreparationStatus == "Contact Lens")
                            {
                                var contacLensPrescription = new OptPrescription
                                {
                                    PrescriptionName = Prescriptionmodel.PrescriptionName,
                                    PrescriptionDate = Prescriptionmodel.PrescriptionDate.ToString("yyyy-MM-dd 00:00:00", CultureInfo.InvariantCulture),
                                    DoctorCode = Prescriptionmodel?.SelectedDoctor?.Id ?? 0,
                                    DoctorInfo = Prescriptionmodel?.SelectedDoctor,
                                    DueDate = Prescriptionmodel.DueDate.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture),
                                    PrescriptionDtls = Prescriptionmodel.PrescriptionDtls?.ToList()
                                };
                                item.OpticalDetail.Prescription = contacLensPrescription;
                            }
                            Value = item;
                            return true;
                        }

                        // Only frame and lens rows with a chosen product become SubProducts of the
                        // item.
                        var tempFrameAndLensDtls = Prescriptionmodel.FrameAndLensDtls.Where(i => i.SelectedProduct != null).ToList();
                        var products = tempFrameAndLensDtls.Select(g => g.SelectedProduct).ToList();
                        item.SubProducts = products;
                        var localPrescription = new OptPrescription()
                        {
                            PrescriptionName = Prescriptionmodel.PrescriptionName,
                            DoctorCode = Prescriptionmodel?.SelectedDoctor?.Id ?? 0,
                            PrescriptionDate = Prescriptionmodel.PrescriptionDate.ToString("yyyy-MM-dd 00:00:00", CultureInfo.InvariantCulture),
                            DoctorInfo = Prescriptionmodel?.SelectedDoctor,
                            DueDate = Prescriptionmodel.DueDate.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture),
                            PrescriptionDtls = Prescriptionmodel.PrescriptionDtls?.ToList(),
                        };
                        item.OpticalDetail.Prescription = localPrescription;
                        var result =
                                    await AppSettings.WebReporter.CurrentVertical
                                        .ProductCustomizationBasedOnSubProducts(item, Model.Model.SyncEngine, System.Threading.CancellationToken.None);

                        // If the vertical returns null or something other than a Product, the
                        // original item is kept.
                        item = (result?.Result as Product) ?? item;

                        // The parent item's price and edited price are set to 0 before it becomes
                        // the prescription result.
                        item.Price = 0;
                        item.EditedPrice = 0;

                        prescriptionResult = item;
                        return true; //This is only for OPTICAL MODE
                    }
                    else
                    {
                        return false;
                    }

                }
            }

            return true;
           
        }

        private void LineItemCustomization()
        {
            Log.Info("LineItemCustomization first line", MethodInfo.GetCurrentMethod(), "");
            // Customization runs only for an existing selection when IsRestrictSelectionAvailable
            // is false; null is passed as the argument.
            if ((SelectedBillItem != null) && !IsRestrictSelectionAvailable)
            {
                Model.BillGridCustomizationViewModel.LineItemCustomization(null);
            }
            Log.Info("LineItemCustomization last line ends", MethodInfo.GetCurrentMethod(), "");
        }

        private double GetActualVolumeQuantity(Product product)
        {
            // The conversion factor is Dividend divided by Divisor, rounded by RoundedMaxDouble.
            // It is 1 when there is no conversion or when both values are 0.
            var quantity = product.SelectedConversion != null ? product.SelectedConversion.Dividend == 0 && product.SelectedConversion.Divisor == 0 ? 1
                : DoubleHelper.RoundedMaxDouble(product.SelectedConversion.Dividend / product.SelectedConversion.Divisor) : 1;

            var actQty = product.SelectedConversion != null ? product.Quantity * quantity : product.Quantity;

            // For example, with Dividend 12, Divisor 1, Quantity 2 and Volume 0.5, the result is 2
            // × 12 = 24, then 24 × 0.5 = 12. A Volume of 0 or less leaves the quantity unscaled.
            if (product.Volume > 0)
            {
                actQty = actQty * product.Volume;
            }

            return actQty;
        }

        private void ToOfferResultInViewModelsAndSegments(OperationResult<OfferResult> result)
        {
            // An offer bill discount marks the cart as offer-applied and stores its code, mode and
            // amount. Unless OfferStreamDiscountOption is on, the manual bill discount amount and
            // percentage are zeroed in the bridge, cart segment and totals, so only the offer
            // discount remains.
            if (result.Result.BillDiscountAmount != 0)
            {
                Model.CartSegment.IsOfferApplied = true;
                Model.CartSegment.OfferCode = result.Result.OfferCode;
                Model.CartSegment.SpecialBillDiscountMode = result.Result.DiscountMode;
                Model.TotalViewModel.SpecialOfferResult = result.Result.BillDiscountAmount;
                if (!AppSettings.WebReporter.ConfigurationFactory.OfferStreamDiscountOption)
                {
                    Model.Model.SalesToClientBridge.BillDiscount = 0;
                    Model.CartSegment.BillDiscountAmount = 0;
                    Model.CartSegment.BillDiscountPercentage = 0;
                    Model.TotalViewModel.BillDiscountAmount = 0;
                    Model.TotalViewModel.BillDiscountPercentage = 0;
                }
            }

            // The scheme bill discount is handled independently, so the offer discount and the
            // scheme discount can both be recorded on one bill.
            if (result.Result.SchemeBillDiscountAmount != 0)
            {
                Model.CartSegment.IsOfferApplied = true;
                Model.CartSegment.SchemeOfferCode = result.Result.SchemeOfferCode;
                Model.CartSegment.SchemeBillDiscountMode = result.Result.SchemeDiscountMode;
                Model.TotalViewModel.SchemeOfferResult = result.Result.SchemeBillDiscountAmount;
            }
        }

        /// <summary>
        /// Clears offer and scheme results from every item that shows any trace of an offer,
        /// changing the products in place. Manual work is kept: free lines and manually priced
        /// lines keep EditedPrice, and manual special offers keep their amounts and
        /// OfferAppliedPrice.
        /// </summary>
        private void RefreshItems(IEnumerable<Product>
            products)
        {
            products.ToList()
                .Where(i =>
                    i.IsOfferApplied || i.SpecialOfferItemDiscountAmount != 0 ||
                    i.FlatOfferItemDiscountAmount != 0 || i.FlatOfferItemDiscountPercentage != 0 ||
                    i.SpecialOfferItemDiscountPercentage != 0 || i.OfferAppliedQty != 0 ||
                    i.SchemeOfferItemDiscountAmount != 0 || i.SchemeOfferItemDiscountPercentage != 0)
                .ToList()
                .ForEach(product =>
                {
                    // EditedPrice reads OfferAppliedPrice before it is cleared further down, so
                    // these two assignments must stay in this order.
                    product.EditedPrice = product.IsFree || product.IsManualPriceEditApplied ? product.EditedPrice : product.OfferAppliedPrice;
                    product.OfferAppliedType = OfferType.None;
                    product.SpecialOfferItemDiscountAmount = (product.IsManualSpecialOfferApplied && !product.IsFree) ? product.SpecialOfferItemDiscountAmount : 0;
                    product.SpecialOfferItemDiscountAmountPerVolume = (product.IsManualSpecialOfferApplied && !product.IsFree) ? product.SpecialOfferItemDiscountAmountPerVolume : 0;
                    product.FlatOfferItemDiscountPercentage = 0;
                    product.FlatOfferItemDiscountAmount = 0;
                    product.SpecialOfferItemDiscountPercentage = 0;
                    product.SchemeOfferItemDiscountAmount = 0; //resetting item discount amount
                    product.SchemeOfferItemDiscountPercentage = 0;//resetting item discount percentage
                    product.ItemSchemeBillDiscountAmount = 0;//resetting Bill discount amount
                    product.ItemSchemeBillDiscountPercentage = 0;//resetting Bill discount percentage
                    product.ItemSpecialBillDiscountAmount = 0;
                    product.ItemSpecialBillDiscountPercentage = 0;
                    product.OfferAppliedQty = 0;
                    product.OfferAppliedPrice = product.IsManualSpecialOfferApplied ? product.OfferAppliedPrice : 0;
                    product.IsOfferApplied = false;
                });
        }

        private void BindBillItemWithUpdatedProducts(IEnumerable<Product> products)
        {

            // Value is re-pointed to the instance with the same Key in the new list, so it refers
            // to the same object held in BillItem.
            if (Value != null && products != null && products.Any(i => i.Key == Value.Key))
            {
                Value = products.FirstOrDefault(i => i.Key == Value.Key);
            }

            // BillItem is replaced with a fresh list sorted by Key rather than modified in place.
            BillItem = new List<Product>(products?.OrderBy(j => j.Key));


        }

        private BillType GetBillType(List<Product> products)
        {
            // Returns None for an empty list, Excempted when every item is GST-exempted and
            // Taxable when none is. A mix, such as one exempted and one taxable item, gives Both.
            return products.Count == 0 ? BillType.None : (products.All(i => i.IsGstExempted) ? BillType.Excempted : (products.All(i => !i.IsGstExempted) ? BillType.Taxable : BillType.Both));
        }
        #endregion Private Methods

        #endregion Methods
    }
}
