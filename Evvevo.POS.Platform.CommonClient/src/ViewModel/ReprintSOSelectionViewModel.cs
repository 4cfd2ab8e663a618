/*
 * Prepares a saved sales order for reprinting and runs its preview and reprint commands.
 * LoadSaleView starts a background load that reloads the order, fills the customer, salesman and
 * delivery names, and rebuilds the bill grid. In that grid, a prescription row becomes one
 * zero-priced parent with frame and lens sub products, and any other row gives one product per
 * detail. On success the parent's Content switches to ReprintSelectionSO and tax is recalculated.
 * Both commands first copy the current customer and salesman onto SaleOrder. Preview then builds
 * an "Invoice - Copy" flow document, while reprint exports through the configured default export
 * type.
 */
using Evvevo.POS.BusinessAccess;
using Evvevo.POS.BusinessAccess.DataAccess;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DataAccess.BusinessAccess;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.DomainHelper.BusinessEngine.DataAccess;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.Platform.CommonClient.Helpers;
using Evvevo.POS.Platform.CommonClient.View;
using Evvevo.POS.Platform.Payment;
using Evvevo.POS.Platform.Sales.ViewModel;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;

namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    /// <summary>
    /// Model is the owning ReprintViewModel. Model.Model reaches the sales view model that owns the
    /// bill grid, cart segment and discount, and Model.Model.Model reaches the sync engine and
    /// settings.
    /// </summary>
    public class ReprintSOSelectionViewModel : ViewModelBase<ReprintViewModel>
    {
        private ICommand reprintClickCommand;
        /// <summary>
        /// Set in the constructor to the parent's own grid view model, so products written here
        /// appear in the parent's grid and feed its tax calculation.
        /// </summary>
        public BillGridLibViewModel BillGridViewModel { get; set; }
        /// <summary>
        /// A new instance is created on every ReprintClick.
        /// </summary>
        public ReprintProcessorAccess ReprintProcessorAccess { get; set; }
        /// <summary>
        /// CustomerName and CustomerMobile are filled by CustomerBinding during the load and stay
        /// null when there is no customer or the lookup returns nothing.
        /// </summary>
        public string CustomerName { get; set; }
        public string SalesManName { get; set; }
        public string CustomerMobile { get; set; }
        /// <summary>
        /// Starts as the order passed to the constructor. LoadSalesCartAsync replaces it with the
        /// stored copy when that fetch succeeds, and the click handlers and bindings then write
        /// extra fields onto it.
        /// </summary>
        public SalesOrder SaleOrder { get; set; }
        public ReprintSOSelectionViewModel(ReprintViewModel model, SalesOrder sale) : base(model)
        {
            SaleOrder = sale;
            BillGridViewModel = Model.Model.BillGridViewModel;
        }

        public ICommand ReprintClickCommand
        {
            get
            {
                // Created on first access and reused afterwards, so the view always binds to the
                // same command instance.
                return this.reprintClickCommand ?? (this.reprintClickCommand = new RelayCommand(this.ReprintClick, null));
            }
        }

        private ICommand salesOrderPreviewClickCommand;
        public ICommand SalesOrderPreviewClickCommand => salesOrderPreviewClickCommand ?? (salesOrderPreviewClickCommand = new RelayCommand(PrintPreviewClick, null));

        /// <summary>
        /// Awaits LoadSaleCart, which hands the real work to ExecuteAsync. The grid and view are
        /// filled later, in LoadSaleCartSuccess.
        /// </summary>
        public async Task LoadSaleView()
        {
            await this.LoadSaleCart();
        }

        /// <summary>
        /// Refreshes the customer and salesman on SaleOrder, checks for a print profile, then shows
        /// a preview of the "Invoice - Copy" document. A lookup that returns an error shows it and
        /// stops, while a lookup that returns null is passed over and the preview continues.
        /// </summary>
        public async void PrintPreviewClick()
        {
            if (SaleOrder.CustCode > 0)
            {
                var customerResult = await new CustomerRepositry().GetCustomerIdORMobileBySearchAsync(SaleOrder.CustCode, string.Empty, Model.Model.Model.SyncHelper.SyncEngine, CancellationToken.None);
                // The property pattern matches only a non-null result without an error. A null
                // result fails this branch and the else-if below, so the customer is simply left
                // unchanged.
                if (customerResult is { HasError: false })
                {
                    SaleOrder.Customers = customerResult.Result.ToSalesOrderCustomer();
                }
                else if (customerResult != null)
                {
                    ClientException.ShowError(customerResult.InternalException);
                    return;
                }
            }
            if (SaleOrder.RepCode > 0)
            {
                var SalesManResult = await new SalesManRepositryAccess().GetSalesManByIdAsync(SaleOrder.RepCode, Model.Model.Model.SyncHelper.SyncEngine, CancellationToken.None);
                if (SalesManResult is { HasError: false })
                {
                    SaleOrder.SalesManName = SalesManResult.Result.Name;
                }
                else if (SalesManResult != null)
                {
                    ClientException.ShowError(SalesManResult.InternalException);
                    return;
                }
            }

            // When PrintingSelectionAtEveryTime is on, the profile is empty and the check below is
            // skipped. Otherwise the profile code for the SalesOrder cart is used, and an empty
            // value or "0" counts as no profile, which shows the export-config warning and aborts.
            var profile = AppSettings.WebReporter.ConfigurationFactory.PrintingSelectionAtEveryTime
                ? string.Empty
                : Model.Model.Model.SettingsBasicViewModel.MenuViewModel.ConfigurationViewModel.GetProfileCode(
                    CartType.SalesOrder);

            if (!AppSettings.WebReporter.ConfigurationFactory.PrintingSelectionAtEveryTime &&
                (string.IsNullOrEmpty(profile) || profile == "0"))
            {
                AlertHelper.ExportConfigEnableWarning(false);
                return; 
            }

            // Any failure while building the document is shown to the user, and no preview window
            // opens.
            var flowResult = await Model.Model.GetFlowDocument(SaleOrder, CancellationToken.None, "Invoice - Copy", CartType.SalesOrder);
            if (flowResult.HasError)
            {
                ClientException.ShowError(flowResult.InternalException);
                return;
            }

            Model.Model.ShowPrintPreview(flowResult.Result);
        }

        /// <summary>
        /// Runs the same customer and salesman refresh as PrintPreviewClick, then exports only when
        /// the target printer is local, at least one export type exists and a DefaultExport name is
        /// configured. If any of these fails, nothing happens after the lookups.
        /// </summary>
        public async void ReprintClick()
        {
            if (SaleOrder.CustCode > 0)
            {
                var customerResult = await new CustomerRepositry().GetCustomerIdORMobileBySearchAsync(SaleOrder.CustCode,string.Empty, Model.Model.Model.SyncHelper.SyncEngine,CancellationToken.None);
                if (customerResult is { HasError: false })
                {
                    SaleOrder.Customers = customerResult.Result.ToSalesOrderCustomer();
                }
                else if (customerResult != null)
                {
                    ClientException.ShowError(customerResult.InternalException);
                    return;
                }
            }
            if(SaleOrder.RepCode > 0)
            {
                var SalesManResult = await new SalesManRepositryAccess().GetSalesManByIdAsync(SaleOrder.RepCode,Model.Model.Model.SyncHelper.SyncEngine, CancellationToken.None);
                if (SalesManResult is { HasError: false })
                {
                    SaleOrder.SalesManName = SalesManResult.Result.Name;
                }
                else if (SalesManResult != null)
                {
                    ClientException.ShowError(SalesManResult.InternalException);
                    return;
                }
            }

            ReprintProcessorAccess = new ReprintProcessorAccess();
            var exportOptionViewModel = new ExportOptionViewModel(Model.Model);
            if (ConfigFileResolver.ConfigInfo.TargetPrinter.IsLocalPrint() && exportOptionViewModel?.AvailableTypes != null
                                                                           && exportOptionViewModel.AvailableTypes.Any()
                                                                           && !string.IsNullOrEmpty(
                                                                               ConfigFileResolver.ConfigInfo
                                                                                   ?.DefaultExport))
            {
                // Picks the export type whose UniqueName equals DefaultExport. If none matches,
                // FirstOrDefault yields null and null is what Export receives. The sale passed is
                // built from SaleOrder with the "Invoice - Copy" title.
                exportOptionViewModel.Export(
                exportOptionViewModel.AvailableTypes.FirstOrDefault(i => i.UniqueName == ConfigFileResolver.ConfigInfo.DefaultExport), false,CartType.SalesOrder, Model.Model.GetHelperSale(SaleOrder, "Invoice - Copy"));
            }
        }

        /// <summary>
        /// A false Result counts as a failure even when HasError is false, and InternalException is
        /// shown in both cases. Only a true result with no error shows the success message.
        /// </summary>
        private void ReprintSuccess(OperationResult<bool> operationResult)
        {
            if (!operationResult.Result || operationResult.HasError)
                ClientException.ShowError(operationResult.InternalException);
            else
                ShowWindowHelper.ShowMessage(Resources.Reprint, Resources.Transaction_Successful, MessageBoxImage.Asterisk, MessageBoxButton.OK);
        }

        /// <summary>
        /// IsBusy is reset before the work starts. LoadSalesCartAsync runs as the work item with
        /// the "Fetching sale cart" message, ShowWindowHelper.ShowError handles errors, and
        /// LoadSaleCartSuccess receives the boolean result.
        /// </summary>
        private async Task LoadSaleCart()
        {
            IsBusy = false;
            ExecuteAsync(token => LoadSalesCartAsync(token), null, ShowWindowHelper.ShowError, null, LoadSaleCartSuccess, true, true, "Fetching sale cart");
        }

        /// <summary>
        /// Reloads the order, runs the three bindings, and turns the order details into bill grid
        /// products, then updates the cart segment. Any exception is logged and returned as false,
        /// which LoadSaleCartSuccess reports as an error.
        /// </summary>
        private async Task<bool> LoadSalesCartAsync(CancellationToken token)
        {
            List<OptPrescriptionDtl> presDetails;
            try
            {
                // If the fetch errors or returns nothing, the constructor's SaleOrder is kept and
                // the rest of the load uses it.
                var result = await new SalesOrderRepoAccess().GetSaleFromID(SaleOrder.OrderNo, Model.Model.Model.SyncHelper.SyncEngine, token);
                if (result is { HasError: false } && result.Result != null)
                    SaleOrder = result.Result;

                // The boolean results are not checked; each binding logs its own failure.
                // CustomerBinding must run before the grouping below, because it writes lens JSON
                // onto the first prescription master, which the grouping then attaches as a row's
                // PrescriptionDtl.
                var customerResult = await CustomerBinding(token);
                var salesManResult = await SalesManBinding(token);
                var deliveryModel = await DeliveryModeBinding(token);

                // One grid row is made per RowId, and its status comes from the group's first
                // detail. For example, details with RowIds 1, 1 and 2 give two rows, the first
                // holding two details. PrescriptionDtl is the prescription master with the same
                // RowId, or null.
                var gridViews = SaleOrder.SalesOrderDetails
                    .GroupBy(item => item.RowId, (key, group) => new SalesOrderGridView
                    {
                        RowId = key,
                        CurrentStatus = group.FirstOrDefault()!.SalesOrderStatusdtl,
                        IsCompleted = group.FirstOrDefault()!.SalesOrderStatusdtl == SalesOrderStaus.Completed,
                        IsCompletedVisibility = (group.FirstOrDefault()!.SalesOrderStatusdtl == SalesOrderStaus.Completed)
                            .ToInverseVisibility(),
                        PrescriptionDtl = SaleOrder?.PrescriptionMasters?.FirstOrDefault(i => i.RowId == key),
                        SalesOrderDetails = group.ToList()
                    })
                    .ToList();

                // This "Frames"/"Kit" product is the template for every prescription parent. If
                // the result or its Result is null, BillItem is not replaced at all, and the
                // method still goes on and returns true.
                var productResult =
                    await new ProductRepositryAccess().GetProuctByPrepartionStatusAsync("Frames", "Kit",
                        Model.Model.Model.SyncHelper.SyncEngine, token);

                if (productResult != null && productResult.Result != null)
                {
                    // Key numbering starts at 1, is shared by both branches and goes up once per
                    // top-level product added. For example, a prescription row followed by a plain
                    // row with two items gives keys 1, 2 and 3.
                    var count = 1;
                    var products = new List<Product>();

                    // Only rows whose first detail is ReadyForDelivery reach the grid; all other
                    // rows are left out.
                    foreach (var gridView in gridViews.Where(i => i.CurrentStatus == SalesOrderStaus.ReadyForDelivery))
                    {
                        if (gridView.PrescriptionDtl != null)
                        {
                            // Each prescription row gets its own Original, Right and Left slot
                            // triplet, so rows never write into one another's slots.
                            var frameAndLensDtls = ToGenerteDefaultFrameAndLensPairs();

                            var parentProdut = productResult.Result.ToModel();

                            if (gridView.PrescriptionDtl != null)
                            {
                                // Copies only the prescription header fields. The lens lines are
                                // attached below from the cart segment's details.
                                var localPrescription = new OptPrescription
                                {
                                    PrescriptionName = gridView.PrescriptionDtl.PrescriptionName,
                                    DoctorCode = gridView?.PrescriptionDtl.DoctorCode ?? 0,
                                    PrescriptionDate = gridView.PrescriptionDtl.PrescriptionDate,
                                    DueDate = gridView.PrescriptionDtl.DueDate,
                                };

                                // Lines are attached only when PrescriptionDetails is a
                                // List<OptPrescriptionDtl>. They are filtered to those whose
                                // ReferenceNo equals this row's PrescriptionId; in any other case
                                // PrescriptionDtls stays unset.
                                if (Model.Model.CartSegment.PrescriptionDetails != null)
                                    if ((presDetails = Model.Model.CartSegment.PrescriptionDetails as List<OptPrescriptionDtl>) != null)
                                    {
                                        localPrescription.PrescriptionDtls = presDetails
                                            .Where(i => i.ReferenceNo == gridView.PrescriptionDtl.PrescriptionId)
                                            .ToList();
                                    }

                                // A doctor is looked up only for a positive code. A null result
                                // leaves DoctorInfo null.
                                if (gridView.PrescriptionDtl.DoctorCode > 0)
                                {
                                    var doctorResut =
                                        await new DoctorRepositryAccess().GetDoctorUsingId(
                                            gridView.PrescriptionDtl.DoctorCode,
                                            Model.Model.Model.SyncHelper.SyncEngine, token);
                                    localPrescription.DoctorInfo = doctorResut?.Result;
                                }

                                parentProdut.OpticalDetail.Prescription = localPrescription;
                                presDetails = null;
                            }

                            // The parent carries no price of its own; the priced items are its sub
                            // products.
                            parentProdut.Price = 0;
                            parentProdut.EditedPrice = 0;
                            parentProdut.Key = count;

                            var salesOrders = gridView.SalesOrderDetails.ToList();
                            var subproducts = new List<Product>();
                            foreach (var salesOrderDetail in salesOrders)
                            {
                                var subProduct = await ProductBuilder(salesOrderDetail, token);
                                // An ItemType of "RL" or "LL" maps to the right or left lens; any
                                // other value, null included, maps to the Original (frame) slot.
                                FrameAndLensType frameAndLensType = salesOrderDetail.ItemType switch
                                {
                                    "RL" => FrameAndLensType.RightLens,
                                    "LL" => FrameAndLensType.LeftLens,
                                    _ => FrameAndLensType.Original
                                };
                                // Runs before the null check below because
                                // AssignFrameAndLensDetails ignores a null product. If two details
                                // map to the same type, the later one overwrites the slot filled
                                // by the earlier one.
                                AssignFrameAndLensDetails(frameAndLensDtls.FirstOrDefault(i => i.Type == frameAndLensType),
                                    subProduct, frameAndLensType);
                                if (subProduct != null)
                                {
                                    // The parent takes its RowId from the detail whose product is
                                    // a "Frames" item. If there is none, the parent keeps the
                                    // RowId that ToModel gave it.
                                    if (subProduct.PreparationStatus == "Frames")
                                    {
                                        parentProdut.RowId = salesOrderDetail.RowId;
                                    }

                                    subProduct.IsSubProduct = true;
                                    subproducts.Add(subProduct);
                                }
                            }

                            parentProdut.OpticalDetail.FrameAndLensDetails = new ObservableCollection<FrameAndLensDtl>(frameAndLensDtls);
                            parentProdut.OpticalDetail.IsRightLensSelect = true;
                            parentProdut.OpticalDetail.MergeInOneRow = true;
                            parentProdut.OpticalDetail.IsPrescriptionAvilable = true;
                            // Every sub product takes the parent's tax id, so the whole optical
                            // line is taxed the same way.
                            subproducts?.ForEach(i => i.TaxId = parentProdut.TaxId);
                            parentProdut.SubProducts = subproducts;
                            products.Add(parentProdut);
                            count++;
                        }
                        else
                        {
                            // Without a prescription, each detail is its own top-level product.
                            // Details whose product cannot be built are skipped without using up a
                            // key.
                            var salesOrders = gridView.SalesOrderDetails.ToList();
                            foreach (var salesOrderDetail in salesOrders)
                            {
                                var parentProdut = await ProductBuilder(salesOrderDetail, token);
                                if (parentProdut == null)
                                    continue;
                                parentProdut.RowId = salesOrderDetail.RowId;
                                parentProdut.Key = count;
                                products.Add(parentProdut);
                                count++;
                            }
                        }
                    }

                    // Replaces the grid's item list as a whole rather than merging into it.
                    BillGridViewModel.BillItem = products;
                }

                // Passes true, so the cart segment is put into edit mode along with the order
                // totals.
                Model.Model.CartSegment = AssignCartSegment(Model.Model.CartSegment, true);

                return true;
            }
            catch (Exception exception)
            {
                Log.Error(exception);
                return false;
            }
        }

        /// <summary>
        /// Slots are returned in the order Original, Right, Left. The Original (frame) slot is
        /// hidden and the two lens slots are visible.
        /// </summary>
        private List<FrameAndLensDtl> ToGenerteDefaultFrameAndLensPairs()
        {
            var frameAndLensDtls = new List<FrameAndLensDtl>();
            var original = new FrameAndLensDtl
            {
                Type = FrameAndLensType.Original,
                IsVisible = false,
            };

            var right = new FrameAndLensDtl
            {
                Type = FrameAndLensType.RightLens,
                IsVisible = true
            };
            var left = new FrameAndLensDtl
            {
                Type = FrameAndLensType.LeftLens,
                IsVisible = true
            };
            frameAndLensDtls.Add(original);
            frameAndLensDtls.Add(right);
            frameAndLensDtls.Add(left);

            return frameAndLensDtls;
        }
        
        /// <summary>
        /// Loads the catalogue product by ItemCode and overlays the stored line's quantity, rate,
        /// discounts, offers and rep code. A failed lookup, a null result or any exception returns
        /// null, and both callers skip null products.
        /// </summary>
        private async Task<Product> ProductBuilder(SalesOrderDetail salesOrderDetail, CancellationToken token)
        {
            try
            {
                var subProductResult = await new ProductRepositryAccess().GetProuctByIdAsync(salesOrderDetail.ItemCode, Model.Model.Model.SyncHelper.SyncEngine, token);
                if (subProductResult is { HasError: false } && subProductResult.Result != null)
                {
                    var temp = subProductResult.Result.ToModel();
                    temp.ItemDiscountPercentage = salesOrderDetail.DiscountPercentage;
                    temp.ItemDiscountAmount = salesOrderDetail.DiscountAmount;
                    temp.Quantity = salesOrderDetail.Quantity;
                    // A free line keeps ItemRate as Price but gets EditedPrice 0, OfferType.Free
                    // and IsPriceEditApplied true. For example, a free line at rate 500 gives
                    // Price 500 and EditedPrice 0, while a paid line gets 500 for both.
                    temp.OfferAppliedType = salesOrderDetail.Free ? OfferType.Free : OfferType.None;
                    temp.Price = salesOrderDetail.ItemRate;
                    temp.EditedPrice = salesOrderDetail.Free
                        ? 0
                        : salesOrderDetail.ItemRate;
                    temp.IsPriceEditApplied = salesOrderDetail.Free;
                    temp.RepCode = salesOrderDetail.RepCode;
                    temp.OfferCode = salesOrderDetail.OfferCode;
                    temp.SpecialOfferItemDiscountAmount = salesOrderDetail.OfferItemDiscountAmount;
                    temp.SpecialOfferItemDiscountPercentage = salesOrderDetail.OfferItemDiscountPercent;
                    temp.FlatOfferItemDiscountAmount = salesOrderDetail.FlatOfferItemDiscountAmount;
                    temp.FlatOfferItemDiscountPercentage = salesOrderDetail.FlatOfferItemDiscountPercentage;

                    return temp;
                }

                return null;
            }
            catch (Exception e)
            {
                Log.Error(e);
                return null;
            }
        }

        /// <summary>
        /// On success, it shows ReprintSelectionSO bound to this view model inside the parent,
        /// refreshes the grid items, then recomputes the tax split from the parent's ModelBillItem
        /// and cart segment. On failure it shows a generic error.
        /// </summary>
        private async void LoadSaleCartSuccess(bool result)
        {
            if (result)
            {
                var reprintSOSelection = new ReprintSelectionSO(this);
                Model.Content = reprintSOSelection;

                BillGridViewModel.UpdateProductItem(false, false, false, false, true, false);
                await new TaxCalculator().PerformUpdateTaxSplitUp(Model.Model.BillGridViewModel.ModelBillItem, Model.Model.CartSegment, CancellationToken.None);
            }
            else
            {
                ShowWindowHelper.ShowError(new Exception("Unable to process the selected order!"));
            }
        }

        /// <summary>
        /// Copies the order's advance and its delivery, packing, freight and miscellaneous charges,
        /// links the order and its key, and sets the bill discount on both the segment and the
        /// parent view model.
        /// </summary>
        private CartSegment AssignCartSegment(CartSegment cartSegment, bool isEditMode)
        {
            cartSegment.IsEditMode = isEditMode;
            cartSegment.AdvanceAmount = SaleOrder.AdvanceAmount;
            cartSegment.DeliveryCharge = SaleOrder.DeliveryAmount;
            cartSegment.PackingCharge = SaleOrder.PackingAmount;
            cartSegment.FreightCharges = SaleOrder.FreightAmount;
            cartSegment.MiscCharges = SaleOrder.MiscellaneousAmount;
            cartSegment.SalesOrderDetail = SaleOrder;
            // A positive percentage wins; otherwise amount mode is used even when the amount is 0.
            // For example, percent 10 with amount 50 gives Percentage 10, and percent 0 with
            // amount 50 gives Amount 50. Only the chosen field is written on the segment, so the
            // other keeps its previous value.
            if (SaleOrder.BillDiscountPercent > 0)
            {
                cartSegment.BillDiscountPercentage = SaleOrder.BillDiscountPercent;
                cartSegment.BillDiscountMode = DiscountMode.Percentage;

                Model.Model.BillDiscount = SaleOrder.BillDiscountPercent;
                Model.Model.BillDiscountMode = DiscountMode.Percentage;
            }
            else
            {
                cartSegment.BillDiscountAmount = SaleOrder.BillDiscountAmount;
                cartSegment.BillDiscountMode = DiscountMode.Amount;

                Model.Model.BillDiscount = SaleOrder.BillDiscountAmount;
                Model.Model.BillDiscountMode = DiscountMode.Amount;
            }

            cartSegment.SalesOrderPk = SaleOrder.OrderPk;

            return cartSegment;
        }

        /// <summary>
        /// Does nothing if either the slot or the product is null. Otherwise the slot takes the
        /// product's price, MRP, category and barcode, with quantity 1 and pair ".5". The ToModel
        /// result gets the same quantity, price and ".5" unit, plus lens type R, L or N, and is
        /// stored as the slot's SelectedProduct.
        /// </summary>
        private void AssignFrameAndLensDetails(FrameAndLensDtl frameAndLensDtl, Product product, FrameAndLensType frameAndLensType)
        {
            if (frameAndLensDtl != null && product != null)
            {
                var temp = product.ToModel();
                frameAndLensDtl.Price = temp.Price;
                frameAndLensDtl.Mrp = temp.Mrp;
                frameAndLensDtl.Qty = 1;
                frameAndLensDtl.Pair = ".5";
                frameAndLensDtl.Category = temp.CategoryName;
                frameAndLensDtl.Barcode = temp.BarCode;
                temp.Quantity = frameAndLensDtl.Qty;
                temp.Price = frameAndLensDtl.Price;
                temp.EditedPrice = frameAndLensDtl.Price;
                temp.QuantityInUnit = frameAndLensDtl.Pair;
                temp.OpticalDetail.LensType = frameAndLensType switch
                {
                    FrameAndLensType.RightLens => "R",
                    FrameAndLensType.LeftLens => "L",
                    _ => "N"
                };
                frameAndLensDtl.SelectedProduct = temp;
            }
        }

        /// <summary>
        /// Runs for any non-zero CustCode, while the click handlers need a positive one. Both
        /// lookups here are passed CancellationToken.None, so cancelling the load does not stop
        /// them. Exceptions are logged and returned as false.
        /// </summary>
        private async Task<bool> CustomerBinding(CancellationToken token)
        {
            try
            {
                if (SaleOrder.CustCode != 0)
                {
                    var customerResult = await new CustomerRepositryAccess()
                        .GetCustomerIdORMobileBySearchAsync(SaleOrder.CustCode,string.Empty, Model.Model.Model.SyncHelper.SyncEngine, CancellationToken.None);
                    CustomerName = customerResult?.Result?.Name;
                    CustomerMobile = customerResult?.Result?.Mobile;
                    if (customerResult?.Result != null)
                    {
                        var prescriptionDtlsResult = await new PrescriptionProcessorAccess().GetPrescriptionListAsync(customerResult.Result.Id.ToString(), CancellationToken.None);
                        // Writes lens details only onto the first prescription master. "LE" and
                        // "RE" entries are matched ignoring case, and a side with no match is
                        // stored as an empty string.
                        if (prescriptionDtlsResult.Result != null && !prescriptionDtlsResult.HasError && SaleOrder?.PrescriptionMasters != null && SaleOrder.PrescriptionMasters.Any())
                        {
                            SaleOrder.PrescriptionMasters.FirstOrDefault().LeftLens = BuildLensDetails(prescriptionDtlsResult.Result
                                .FirstOrDefault(i => i.Lenses.Equals("LE", StringComparison.OrdinalIgnoreCase)));
                            SaleOrder.PrescriptionMasters.FirstOrDefault().RightLens = BuildLensDetails(prescriptionDtlsResult.Result
                                .FirstOrDefault(i => i.Lenses.Equals("RE", StringComparison.OrdinalIgnoreCase)));
                        }
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                return false;
            }
        }

        /// <summary>
        /// Fills SalesManName for any non-zero RepCode and leaves it null when nothing is found.
        /// Exceptions are logged and returned as false.
        /// </summary>
        private async Task<bool> SalesManBinding(CancellationToken token)
        {
            try
            {
                if (SaleOrder.RepCode != 0)
                {
                    var SalesManResult = await new SalesManRepositryAccess().GetSalesManByIdAsync(SaleOrder.RepCode, Model.Model.Model.SyncHelper.SyncEngine, token);
                    SalesManName = SalesManResult?.Result?.Name;
                }

                return true;
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                return false;
            }
        }

        /// <summary>
        /// Looks up the delivery mode for SaleOrder.DeliveryMode with no guard on its value and
        /// stores the name on SaleOrder. Any exception is logged and returned as false, which the
        /// caller does not check.
        /// </summary>
        private async Task<bool> DeliveryModeBinding(CancellationToken token)
        {
            try
            {
                var delieryResult = await new DeliveryRepositryAccess().GetDeliveryModeById(SaleOrder.DeliveryMode, Model.Model.Model.SyncHelper.SyncEngine, token);
                SaleOrder.DeliveryName = delieryResult?.Result.DeliveryModeName;

                return true;
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                return false;
            }
        }

        /// <summary>
        /// Stores a prescription line as Newtonsoft JSON text, or as an empty string when no line
        /// was found.
        /// </summary>
        private string BuildLensDetails(OptPrescriptionDtl prescriptionDtl)
        {
            return prescriptionDtl != null ? JsonConvert.SerializeObject(prescriptionDtl) : string.Empty;
        }
    }
}
