/*
 * Lets the user pick a saved sales order and rebuild it as the current sale's bill, either to edit
 * the order or to bill the job orders that are ready for pickup. GetSalesOrderAccess loads the
 * orders and shows them in a selection dialog. On OK, edit mode builds the cart straight from the
 * order's details. Otherwise the order's job orders are fetched, a second dialog picks among them,
 * and the cart is built from the checked ones. Both cart builders fill Content's bill items and
 * cart segment, then LoadSaleCartSuccess asks the bill grid to refresh. SelectedSalesOrderItem is
 * the state every later step reads, so it must hold the chosen order before LoadSaleCart runs.
 */
namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    using Evvevo.POS.BusinessAccess;
    using Evvevo.POS.BusinessEngine.DataAccess;
    using Evvevo.POS.Core;
    using Evvevo.POS.Core.Common;
    using Evvevo.POS.Core.Domain.Models;
    using Evvevo.POS.Core.Exceptions;
    using Evvevo.POS.Core.Helpers;
    using Evvevo.POS.CoreHelper.DataBase.Models;
    using Evvevo.POS.CoreHelper.HelperModels;
    using Evvevo.POS.DataAccess.BusinessAccess;
    using Evvevo.POS.DataAccess.DBAccess.DataAccess;
    using Evvevo.POS.DomainHelper.BusinessEngine.DataAccess;
    using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
    using Evvevo.POS.Platform.CommonClient.Helpers;
    using Evvevo.POS.Platform.CommonClient.View;
    using Evvevo.POS.Platform.Sales.ViewModel;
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
    using System.Windows.Input;

    /// <summary>
    /// Dialog view model over the sales screen. Content, inherited from the base class, supplies
    /// the bill grid, cart segment, customer and salesman views and sync engine that the load steps
    /// write into.
    /// </summary>
    public class SalesOrderLoadViewModel : OkCancelViewModel<SalesViewModel>
    {
        /// <summary>
        /// Orders listed in the selection dialog; replaced wholesale by the load and search
        /// callbacks.
        /// </summary>
        private IEnumerable<SalesOrder> salesOrders;

        private ICommand salesOrderClickCommand;

        /// <summary>
        /// In edit mode this is swapped for the full order fetched by GetSaleFromID, so later steps
        /// read the reloaded details rather than the list entry.
        /// </summary>
        private SalesOrder selectedSalesOrderItem;

        private SalesOrderSearchViewModel salesOrderSearchViewModel;

        /// <summary>
        /// isEdit decides both which orders are listed and which cart builder LoadSaleCart runs.
        /// </summary>
        public SalesOrderLoadViewModel(SalesViewModel model, bool isEdit)
            : base(model)
        {
            this.IsEditMode = isEdit;
            this.SalesOrderRepoAccess = new SalesOrderRepoAccess();
            this.SalesOrderSearchViewModel = new SalesOrderSearchViewModel(this);
        }

        public SalesOrderSearchViewModel SalesOrderSearchViewModel
        {
            get
            {
                return this.salesOrderSearchViewModel;
            }
            set
            {
                this.salesOrderSearchViewModel = value;
                OnPropertyChanged("SalesOrderSearchViewModel");
            }
        }

        public SalesOrderRepoAccess SalesOrderRepoAccess { get; set; }

        /// <summary>
        /// True lists every order whose status is not Sales and rebuilds its cart from its details;
        /// false lists partially completed orders with a customer-pickup job order and bills
        /// through the job order dialog.
        /// </summary>
        public bool IsEditMode { get; set; } = false;


        /// <summary>
        /// Null until LoadJobOrderSuccess creates it; LoadSalesCartUsingJobOrderAsync reads the job
        /// orders checked in it.
        /// </summary>
        public JobOrderLoadViewModel JobOrderLoadViewModel { get; set; }

        /// <summary>
        /// Created on first access and cached, so every binding gets the same instance; it runs
        /// Validate with CanValidate as its guard, both taking the dialog Window.
        /// </summary>
        public ICommand SalesOrderClickCommand => salesOrderClickCommand ?? (salesOrderClickCommand = new RelayCommand<Window>(Validate, CanValidate));

        public IEnumerable<SalesOrder> SalesOrders
        {
            get { return this.salesOrders; }
            set { this.salesOrders = value; OnPropertyChanged("SalesOrders"); }
        }

        public SalesOrder SelectedSalesOrderItem
        {
            get { return this.selectedSalesOrderItem; }
            set { this.selectedSalesOrderItem = value; OnPropertyChanged("SelectedSalesOrderItem"); }
        }

        /// <summary>
        /// Search path that only refreshes the listed orders: the repository is queried with the
        /// attributes string, SalesOrderSuccess stores the matches or raises an alert, and
        /// SalesOrderSuccessFocus is handed to ExecuteAsync in a second callback slot to return
        /// focus to the search box.
        /// </summary>
        public void SalesOrderSyncAlone(string attributes)
        {
            IsBusy = false;
            try
            {
                // Task.Run moves the synchronous repository call off the UI thread; the token from
                // ExecuteAsync is passed through so the query can be cancelled.
                async Task<OperationResult<IEnumerable<SalesOrder>>> salesOrderResult(CancellationToken token) => await Task.Run(() => SalesOrderRepoAccess.GetSalesOrderAccess(attributes, Content.Model.SyncHelper.SyncEngine, false, token));
                Action<Exception> error = ShowWindowHelper.ShowError;
                ExecuteAsync(salesOrderResult, SalesOrderSuccess, error, null, SalesOrderSuccessFocus, true, true, "Sales Order...");
            }
            catch (Exception sysex)
            {
                Log.Error(sysex, MethodBase.GetCurrentMethod());
                ShowWindowHelper.ShowError(sysex);
            }
        }

        /// <summary>
        /// Entry point of the whole load flow. Nothing is awaited, so the method returns once
        /// ExecuteAsync has started; LoadSalesOrderSuccess is passed in the completion slot while
        /// the second slot stays null.
        /// </summary>
        public async void GetSalesOrderAccess()
        {
            IsBusy = false;
            try
            {
                ExecuteAsync(token => LoadSalesOrderAsync(token), null, ShowWindowHelper.ShowError, null, LoadSalesOrderSuccess, true, true, "Fetching sales order");

            }
            catch (Exception sysex)
            {
                Log.Error(sysex, MethodBase.GetCurrentMethod());
                ShowWindowHelper.ShowError(sysex);
            }
        }

        /// <summary>
        /// Called only from LoadSalesOrderSuccess outside edit mode; runs LoadJobOrderAsync for the
        /// chosen order and hands the result to LoadJobOrderSuccess, which opens the job order
        /// dialog.
        /// </summary>
        private async void GetJobOrderAccess()
        {
            IsBusy = false;
            try
            {
                ExecuteAsync(token => LoadJobOrderAsync(token), null, ShowWindowHelper.ShowError, null, LoadJobOrderSuccess, true, true, "Fetching sales order");

            }
            catch (Exception sysex)
            {
                Log.Error(sysex, MethodBase.GetCurrentMethod());
                ShowWindowHelper.ShowError(sysex);
            }
        }

        /// <summary>
        /// Reached after OK in the sales order dialog in edit mode, or in the job order dialog
        /// otherwise. The lambda reads IsEditMode when the work starts and picks the matching cart
        /// builder.
        /// </summary>
        private async void LoadSaleCart()
        {
            IsBusy = false;
            try
            {
                ExecuteAsync(token => IsEditMode ? LoadDirectSalesCartAsync(token) : LoadSalesCartUsingJobOrderAsync(token), null, ShowWindowHelper.ShowError, null, LoadSaleCartSuccess, true, true, "Fetching sale cart");

            }
            catch (Exception sysex)
            {
                Log.Error(sysex, MethodBase.GetCurrentMethod());
                ShowWindowHelper.ShowError(sysex);
            }
        }

        /// <summary>
        /// Outcome of a search: an error is shown, a non-empty list replaces SalesOrders, and a
        /// null or empty list only raises an alert, so the previous list stays on screen.
        /// </summary>
        private void SalesOrderSuccess(OperationResult<IEnumerable<SalesOrder>> operationResult)
        {
            if (operationResult.HasError)
            {
                ClientException.ShowError(operationResult.InternalException);
            }
            else
            {
                if (operationResult.Result != null && operationResult.Result.Count() > 0)
                {
                    SalesOrders = operationResult.Result;
                }
                else
                {
                    AlertHelper.NoSaleOrderFound();
                }
            }
        }

        /// <summary>
        /// Ignores the result and only moves focus back to the search view.
        /// </summary>
        private void SalesOrderSuccessFocus(OperationResult<IEnumerable<SalesOrder>> operationResult)
        {
            this.SalesOrderSearchViewModel.Focus();
        }

        /// <summary>
        /// Builds the bill from the job orders checked in the job order dialog. For each one it
        /// fetches the order item, finds the product locally, refreshes it live, selects the SKU
        /// matching the item's KitRowId, applies the order's prices, reserves stock, and attaches
        /// that job order's sales order details as sub-products. The first failure returns an
        /// InternalException and stops the loop. The bill and cart segment are only replaced after
        /// every job order succeeds.
        /// </summary>
        private async Task<OperationResult<bool>> LoadSalesCartUsingJobOrderAsync(CancellationToken token)
        {
            OperationResult<bool> result = new OperationResult<bool>();
            try
            {
                // Running line number used as both Key and RowSeQ; three checked job orders get 1,
                // 2 and 3.
                int count = 1;
                List<Product> products = new List<Product>();
                // A null JobOrderLoadViewModel or job order list throws here and is turned into an
                // error result by the catch below.
                foreach (JobOrder jobOrder in this.JobOrderLoadViewModel.JobOrders.Where(i => i.CheckStatus))
                {
                    OperationResult<SalesOrderItem> operationResult = await new SalesOrderRepoAccess().GetSalesOrderItemsFromIrderPK(jobOrder.JobOrderPk, token);

                    if (operationResult != null && operationResult.Result != null && !operationResult.HasError)
                    {

                        OperationResult<Product> productResult = await new ProductRepositryAccess().GetProuctByIdAsync(operationResult.Result.ItemId, Content.Model.SyncHelper.SyncEngine, token);
                        // Fails when the lookup returned nothing, returned a null product or
                        // reported an error.
                        if (!(productResult != null && productResult.Result != null) || productResult.HasError)
                        {
                            InternalException internalExceptionForEmpty = null;
                            Exception exception = ExceptionHelper.CustomException("Unable to find the salesOrderItems from local data!");
                            internalExceptionForEmpty = ExceptionHandler.Exception(exception, exception.Message, "", "", "", InternalExceptionType.DataAccessProcess, ErrorCode.SALESORDERITEMNOTFOUND, ExceptionType.ERROR);
                            result.InternalException = internalExceptionForEmpty;
                            return result;
                        }

                        // product.Result is used without a check; a null one throws into the catch
                        // below and fails the whole load.
                        OperationResult<Product> product = await Content.BillGridViewModel.GetLiveProduct(productResult.Result, false, token);
                        // The kit row id on the order item decides which SKU the line uses; no
                        // match aborts with an error.
                        product.Result.SkuDetail = product.Result.SkuDetails.FirstOrDefault(i => i.Id == operationResult.Result.KitRowId);
                        if (product.Result.SkuDetail == null)
                        {
                            result.Result = false;
                            InternalException internalExceptionForEmpty = null;
                            Exception exception = ExceptionHelper.CustomException("Unable to find the batches from local data!");
                            internalExceptionForEmpty = ExceptionHandler.Exception(exception, exception.Message, "", "", "", InternalExceptionType.DataAccessProcess, ErrorCode.SALESORDERITEMNOTFOUND, ExceptionType.ERROR);
                            result.InternalException = internalExceptionForEmpty;
                            return result;
                        }

                        // Both inputs are non-null at this point, so the same product object comes
                        // back carrying the order item's quantity, prices, discounts, tax and MRP.
                        var parentProdut = await ParentProductBuilder(product.Result, operationResult.Result, token);
                        parentProdut.Key = count;
                        parentProdut.RowSeQ = count;
                        // Stock is reserved against the bill and cart segment as they stand now,
                        // before the bill is replaced; a null response or a false result aborts
                        // the load.
                        OperationResult<bool> liveCheck = await new StockServiceAccess().LiveStockRegisterAsync(parentProdut, this.Content.BillGridViewModel.BillItem, this.Content.CartSegment, Content.Model.SyncHelper.SyncEngine, ReserveStockType.UPDATE, token);
                        if (liveCheck == null || !liveCheck.Result)
                        {
                            result.Result = false;
                            InternalException internalExceptionForEmpty = null;
                            Exception exception = ExceptionHelper.CustomException("Unable to reserve the stock!");
                            internalExceptionForEmpty = ExceptionHandler.Exception(exception, exception.Message, "", "", "", InternalExceptionType.DataAccessProcess, ErrorCode.SALESORDERITEMNOTFOUND, ExceptionType.ERROR);
                            result.InternalException = internalExceptionForEmpty;
                            return result;
                        }

                        // Only details tagged with this job order's key become sub-products of its
                        // line.
                        List<SalesOrderDetail> salesOrders = SelectedSalesOrderItem.SalesOrderDetails.Where(i => i.JobOrderPk == jobOrder.JobOrderPk)?.ToList();
                        List<Product> subproducts = new List<Product>();
                        if (!salesOrders.IsNullOrEmpty())
                        {
                            foreach (SalesOrderDetail salesOrderDetail in salesOrders)
                            {
                                Product subProduct = await ProductBuilder(salesOrderDetail, token);
                                if (subProduct != null)
                                {
                                    // The frame detail's RowId ties the parent line to the order
                                    // row; if several frame details match, the last one wins.
                                    if (subProduct.PreparationStatus == "Frames")
                                    {
                                        parentProdut.RowId = salesOrderDetail.RowId;
                                    }

                                    subProduct.IsSubProduct = true;
                                    subproducts.Add(subProduct);
                                }
                            }
                        }

                        // The line is shown as one merged row that carries a prescription.
                        parentProdut.OpticalDetail.MergeInOneRow = true;
                        parentProdut.OpticalDetail.IsPrescriptionAvilable = true;
                        // Sub-products take the parent's TaxId, which ParentProductBuilder copied
                        // from the order item.
                        subproducts?.ForEach(i => i.TaxId = parentProdut.TaxId);
                        parentProdut.SubProducts = subproducts;
                        products.Add(parentProdut);
                        count++;

                    }
                    else
                    {
                        // Reached when the order item lookup returned null, returned a null item
                        // or reported an error.
                        result.Result = false;
                        InternalException internalExceptionForEmpty = null;
                        Exception exception = ExceptionHelper.CustomException("Unable to get the salesOrderItems from server!");
                        internalExceptionForEmpty = ExceptionHandler.Exception(exception, exception.Message, "", "", "", InternalExceptionType.DataAccessProcess, ErrorCode.SALESORDERITEMNOTFOUND, ExceptionType.ERROR);
                        result.InternalException = internalExceptionForEmpty;
                        return result;
                    }


                }

                // The customer is bound only after every line has been built; CustomerBinding logs
                // its own failures and returns false rather than throwing.
                bool customerResult = await this.CustomerBinding(token);
                // Passing false marks the cart as not in edit mode and sets IsSOLoading, then
                // copies the order's charges and discount.
                this.Content.CartSegment = AssignCartSegment(this.Content.CartSegment, false);
                // The bill is replaced in one assignment, so a failed run leaves the previous bill
                // items untouched.
                Content.BillGridViewModel.BillItem = products;
                result.Result = true;
                return result;
            }
            catch (Exception sysex)
            {
                // Any exception, including the null dereferences noted above, is logged and
                // returned as an error result with Result false.
                var internalException = ExceptionHandler.Exception(sysex, string.Empty, "", "", "", InternalExceptionType.DataAccessProcess, ErrorCode.SALESORDERITEMNOTFOUND, ExceptionType.ERROR, true);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                result.Result = false;
                return result;
            }
        }

        /// <summary>
        /// Edit-mode builder. It checks the order may be customized, reloads the full order, binds
        /// customer, salesman and delivery mode, groups the details by row, and turns each row into
        /// either a frame-and-lens kit line with a prescription or separate product lines.
        /// </summary>
        private async Task<OperationResult<bool>> LoadDirectSalesCartAsync(CancellationToken token)
        {
            var result = new OperationResult<bool> { };
            try
            {
                OperationResult<bool> isLoadOfferItemNeedsEdit = await new SalesOrderProcessorAccess().GetSOCustomizationStatus(this.SelectedSalesOrderItem.VoucherNo, token);
                // An error or a false result stops the load, passing the service's exception on; a
                // null response is let through.
                if (isLoadOfferItemNeedsEdit != null && (isLoadOfferItemNeedsEdit.HasError || !isLoadOfferItemNeedsEdit.Result))
                {
                    result.Result = false;
                    result.InternalException = isLoadOfferItemNeedsEdit.InternalException;
                    return result;
                }

                // If the reload fails, the list entry stays selected and its details are used as
                // they are.
                OperationResult<SalesOrder> salesOrderResult = await new SalesOrderRepoAccess().GetSaleFromID(this.SelectedSalesOrderItem.OrderNo, this.Content.Model.SyncHelper.SyncEngine, token);
                if (salesOrderResult != null && !salesOrderResult.HasError && salesOrderResult.Result != null)
                {
                    SelectedSalesOrderItem = salesOrderResult.Result;
                }
                // Customer binding must come before the grouping below, because it fills
                // CartSegment.PrescriptionDetails, which the prescription rows filter. Each
                // binding logs and swallows its own errors.
                bool customerResult = await this.CustomerBinding(token);
                bool isDone = customerResult;
                bool salesManResulst = await this.SalesManBinding(token);
                bool isManDone = salesManResulst;
                bool deliveryModeResult = await this.DeliveryModeBinding(token);
                bool isDeliveryDone = deliveryModeResult;

                // One view per RowId; details with RowIds 1, 1 and 2 give two views, the first
                // holding two details. The first detail's status sets the completed flag and
                // visibility, and the prescription master with the same RowId is attached. With no
                // details the list is null and the bill is left unchanged.
                List<SalesOrderGridView> salesOrderViews = SelectedSalesOrderItem?.SalesOrderDetails?.GroupBy(item => item.RowId, (key, group) =>
                 new SalesOrderGridView()
                 {
                     RowId = key,
                     CurrentStatus = group.FirstOrDefault().SalesOrderStatusdtl,
                     IsCompleted = group.FirstOrDefault()?.SalesOrderStatusdtl == SalesOrderStaus.Completed,
                     IsCompletedVisibility = group.FirstOrDefault().SalesOrderStatusdtl == SalesOrderStaus.Completed ? Visibility.Collapsed : Visibility.Visible,
                     PrescriptionDtl = SelectedSalesOrderItem?.PrescriptionMasters?.FirstOrDefault(i => i.RowId == key),
                     SalesOrderDetails = group.ToList()
                 }).ToList();
                // Kit template for prescription rows. If it is missing, no bill items are built,
                // yet the cart segment is still assigned and the method reports success.
                OperationResult<Product> kitResult = await new ProductRepositryAccess().GetProuctByPrepartionStatusAsync("Frames", "Kit", Content.Model.SyncHelper.SyncEngine, token);
                if (kitResult != null && kitResult.Result != null && salesOrderViews != null)
                {
                    // Key numbering: a prescription row takes one key for the whole kit, while
                    // each detail in a plain row takes its own key. A prescription row followed by
                    // a plain row with two details gives keys 1, 2 and 3.
                    int count = 1;
                    List<Product> products = new List<Product>();
                    foreach (SalesOrderGridView gridView in salesOrderViews)
                    {
                        if (gridView.PrescriptionDtl != null)
                        {
                            // Fresh Original, RightLens and LeftLens slots for this kit, filled
                            // from the row's details below.
                            var parentProdut = this.ToGenerteDefaultFrameAndLensPairs();
                            Product temp = kitResult.Result.ToModel();
                            OptPrescription optPrescription = new OptPrescription()
                            {
                                PrescriptionName = gridView.PrescriptionDtl.PrescriptionName,
                                DoctorCode = gridView?.PrescriptionDtl.DoctorCode ?? 0,
                                PrescriptionDate = gridView.PrescriptionDtl.PrescriptionDate,
                                DueDate = gridView.PrescriptionDtl.DueDate,
                            };
                            // Only prescription lines whose ReferenceNo equals this master's
                            // PrescriptionId are attached; if the cart holds something other than
                            // a List<OptPrescriptionDtl>, the prescription has no lines.
                            if ((object)this.Content.CartSegment.PrescriptionDetails != null && this.Content.CartSegment.PrescriptionDetails is List<OptPrescriptionDtl> prescriptionDtls)
                            {
                                optPrescription.PrescriptionDtls = prescriptionDtls.Where(i => i.ReferenceNo == gridView.PrescriptionDtl.PrescriptionId).ToList();
                            }

                            // A doctor is looked up only for a positive code; a failed lookup
                            // leaves DoctorInfo null.
                            if (gridView.PrescriptionDtl.DoctorCode > 0)
                            {
                                OperationResult<Doctor> doctorResult = await new DoctorRepositryAccess().GetDoctorUsingId(gridView.PrescriptionDtl.DoctorCode, Content.Model.SyncHelper.SyncEngine, token);
                                optPrescription.DoctorInfo = doctorResult?.Result;
                            }

                            temp.OpticalDetail.Prescription = optPrescription;
                            // The kit line itself carries no price; amounts sit on its
                            // sub-products.
                            temp.Price = 0.00;
                            temp.EditedPrice = 0.00;
                            temp.Key = count;
                            List<SalesOrderDetail> salesOrderItems = gridView.SalesOrderDetails.ToList();
                            List<Product> subProducts = new List<Product>();
                            foreach (SalesOrderDetail salesOrderDetail in salesOrderItems)
                            {
                                Product subProduct = await ProductBuilder(salesOrderDetail, token);
                                // ItemType RL maps to the right lens slot, LL to the left lens
                                // slot, and any other value to the Original slot.
                                var frameAndLensType = salesOrderDetail.ItemType == "RL"
                                    ? FrameAndLensType.RightLens :
                                      salesOrderDetail.ItemType == "LL" ? FrameAndLensType.LeftLens : FrameAndLensType.Original;

                                // Called before the null check below; AssignFrameAndLensDetails
                                // does nothing for a null product. A second detail of the same
                                // type overwrites the slot filled by the first.
                                this.AssignFrameAndLensDetails(parentProdut.FirstOrDefault(i => i.Type == frameAndLensType), subProduct, frameAndLensType);
                                if (subProduct != null)
                                {
                                    if (subProduct.PreparationStatus == "Frames")
                                    {
                                        temp.RowId = salesOrderDetail.RowId;
                                    }
                                    subProduct.IsSubProduct = true;
                                    subProducts.Add(subProduct);
                                }
                            }

                            // The three slots become the kit's frame-and-lens rows, and the right
                            // lens is preselected.
                            temp.OpticalDetail.FrameAndLensDetails = new ObservableCollection<FrameAndLensDtl>(parentProdut);
                            temp.OpticalDetail.IsRightLensSelect = true;
                            temp.OpticalDetail.MergeInOneRow = true;
                            temp.OpticalDetail.IsPrescriptionAvilable = true;
                            subProducts?.ForEach(i => i.TaxId = temp.TaxId);
                            temp.SubProducts = subProducts;
                            products.Add(temp);
                            count++;
                        }
                        else
                        {
                            // Rows without a prescription add each detail as its own bill line
                            // under the row's RowId.
                            foreach (SalesOrderDetail salesOrderDetail in gridView.SalesOrderDetails.ToList())
                            {
                                Product temp = await ProductBuilder(salesOrderDetail, token);
                                temp.RowId = salesOrderDetail.RowId;
                                temp.Key = count;
                                products.Add(temp);
                                count++;
                            }
                        }
                    }
                    // Replaced only when the kit template and row views both exist.
                    this.Content.BillGridViewModel.BillItem = products;
                }

                // Passing true marks the cart as being in edit mode and clears IsSOLoading.
                this.Content.CartSegment = AssignCartSegment(this.Content.CartSegment, true);
                result.Result = true;
                return result;
            }
            catch (Exception sysex)
            {
                var internalException = ExceptionHandler.Exception(sysex, string.Empty, "", "", "", InternalExceptionType.DataAccessProcess, ErrorCode.SALESORDERITEMNOTFOUND, ExceptionType.ERROR, true);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                result.Result = false;
                return result;
            }

        }

        /// <summary>
        /// Copies the selected order's charges, advance, discount and keys into the given segment
        /// and mirrors the discount onto Content. IsSOLoading is written on Content.CartSegment,
        /// and both callers pass that same segment. A percentage above zero selects percentage
        /// mode: 5 percent gives Percentage mode with 5. Otherwise amount mode uses
        /// BillDiscountAmount, which may itself be zero.
        /// </summary>
        private CartSegment AssignCartSegment(CartSegment cartSegment, bool isEditMode)
        {
            cartSegment.IsEditMode = isEditMode;
            this.Content.CartSegment.IsSOLoading = !isEditMode;
            cartSegment.AdvanceAmount = this.SelectedSalesOrderItem.AdvanceAmount;
            cartSegment.DeliveryCharge = this.SelectedSalesOrderItem.DeliveryAmount;
            cartSegment.PackingCharge = this.SelectedSalesOrderItem.PackingAmount;
            cartSegment.FreightCharges = this.SelectedSalesOrderItem.FreightAmount;
            cartSegment.MiscCharges = this.SelectedSalesOrderItem.MiscellaneousAmount;
            cartSegment.SalesOrderDetail = this.SelectedSalesOrderItem;
            this.Content.BillDiscount = 0;
            if (this.SelectedSalesOrderItem.BillDiscountPercent > 0)
            {
                cartSegment.BillDiscountPercentage = this.SelectedSalesOrderItem.BillDiscountPercent;
                cartSegment.BillDiscountMode = DiscountMode.Percentage;
                this.Content.BillDiscount = this.SelectedSalesOrderItem.BillDiscountPercent;
                this.Content.BillDiscountMode = DiscountMode.Percentage;
            }
            else
            {
                cartSegment.BillDiscountAmount = this.SelectedSalesOrderItem.BillDiscountAmount;
                cartSegment.BillDiscountMode = DiscountMode.Amount;
                this.Content.BillDiscount = this.SelectedSalesOrderItem.BillDiscountAmount;
                this.Content.BillDiscountMode = DiscountMode.Amount;
            }

            cartSegment.SalesOrderPk = SelectedSalesOrderItem.OrderPk;
            cartSegment.SalesOrderNumber = SelectedSalesOrderItem.OrderNo;
            return cartSegment;
        }

        /// <summary>
        /// Links a slot with its product: the slot takes price, MRP, category and barcode, with
        /// quantity 1 and pair ".5", then those values go back into the product. LensType becomes
        /// R, L or N by slot type. Nothing happens if either argument is null.
        /// </summary>
        private void AssignFrameAndLensDetails(FrameAndLensDtl frameAndLensDtl, Evvevo.POS.CoreHelper.DataBase.Models.Product product, FrameAndLensType frameAndLensType)
        {

            if (frameAndLensDtl != null && product != null)
            {
                (frameAndLensDtl.Price, frameAndLensDtl.Mrp, frameAndLensDtl.Qty, frameAndLensDtl.Pair, frameAndLensDtl.Category, frameAndLensDtl.Barcode) = (product.Price, product.Mrp, 1, ".5", product.CategoryName, product.BarCode);
                product.Quantity = frameAndLensDtl.Qty;
                product.Price = frameAndLensDtl.Price;
                product.EditedPrice = frameAndLensDtl.Price;
                product.QuantityInUnit = frameAndLensDtl.Pair;
                product.OpticalDetail.LensType = frameAndLensType == FrameAndLensType.RightLens ? "R" : frameAndLensType == FrameAndLensType.LeftLens ? "L" : "N";
                frameAndLensDtl.SelectedProduct = product;
            }
        }

        /// <summary>
        /// A CustCode of 0 means no customer and counts as success. Otherwise the live customer is
        /// bound to the cart, and if the cart segment then holds a Customer, that customer's
        /// prescriptions are loaded into the cart segment. Any exception is logged and returns
        /// false.
        /// </summary>
        private async Task<bool> CustomerBinding(CancellationToken token)
        {
            try
            {
                if (this.SelectedSalesOrderItem.CustCode != 0)
                {
                    OperationResult<Customer> customerResult = await new CustomerBuildHelperAccess().GetLiveCustomerByIdAsync(this.SelectedSalesOrderItem.CustCode, Content.Model.SyncHelper.SyncEngine, token);
                    await this.Content.CustomerViewViewModel.BindViewCart(customerResult?.Result);
                    if ((object)this.Content.CartSegment.Customer != null && this.Content.CartSegment.Customer is Customer customer)
                    {
                        OperationResult<List<OptPrescriptionDtl>> prescriptionDtlsResult = await new PrescriptionProcessorAccess().GetPrescriptionListAsync(customer.Id.ToString(), token);
                        // A null response throws here and ends in the catch, which returns false.
                        if (prescriptionDtlsResult.Result != null && !prescriptionDtlsResult.HasError)
                        {
                            this.Content.CartSegment.PrescriptionDetails = prescriptionDtlsResult.Result;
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
        /// A RepCode of 0 skips binding and counts as success; exceptions are logged and return
        /// false.
        /// </summary>
        private async Task<bool> SalesManBinding(CancellationToken token)
        {
            try
            {
                if (this.SelectedSalesOrderItem.RepCode != 0)
                {
                    OperationResult<SalesMan> customerResult = await new SalesManRepositryAccess().GetSalesManByIdAsync(this.SelectedSalesOrderItem.RepCode, this.Content.Model.SyncHelper.SyncEngine, token);
                    await this.Content.SalesManViewModel.BindViewCart(customerResult?.Result);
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
        /// A DeliveryMode of 0 keeps the cart's current mode; otherwise the lookup result is
        /// stored, so a failed lookup clears it.
        /// </summary>
        private async Task<bool> DeliveryModeBinding(CancellationToken token)
        {
            try
            {
                if (this.SelectedSalesOrderItem.DeliveryMode != 0)
                {
                    OperationResult<DeliveryMode> delieryResult = await new DeliveryRepositryAccess().GetDeliveryModeById(this.SelectedSalesOrderItem.DeliveryMode, Content.Model.SyncHelper.SyncEngine, token);
                    this.Content.CartSegment.DeliveryMode = delieryResult?.Result;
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
        /// Slot order is Original, RightLens, LeftLens; only the Original slot is hidden.
        /// </summary>
        private List<FrameAndLensDtl> ToGenerteDefaultFrameAndLensPairs()
        {
            List<FrameAndLensDtl> dtlItems = new List<FrameAndLensDtl>();
            var dtlKit = new FrameAndLensDtl { Type = FrameAndLensType.Original, IsVisible = false };
            var dtlRight = new FrameAndLensDtl { Type = FrameAndLensType.RightLens, IsVisible = true };
            var dtlLeft = new FrameAndLensDtl { Type = FrameAndLensType.LeftLens, IsVisible = true };
            dtlItems.Add(dtlKit);
            dtlItems.Add(dtlRight);
            dtlItems.Add(dtlLeft);
            return dtlItems;

        }


        /// <summary>
        /// Maps a sales order detail onto the product looked up by its ItemCode. Free lines keep
        /// their rate in Price but get EditedPrice 0, the Free offer type and IsPriceEditApplied
        /// set; a free line at rate 150 yields Price 150 and EditedPrice 0. Returns null when the
        /// lookup fails or throws.
        /// </summary>
        private async Task<Evvevo.POS.CoreHelper.DataBase.Models.Product> ProductBuilder(SalesOrderDetail salesOrderDetail, CancellationToken token)
        {
            try
            {
                OperationResult<Product> subProductResult = await new ProductRepositryAccess().GetProuctByIdAsync(salesOrderDetail.ItemCode, Content.Model.SyncHelper.SyncEngine, token);

                if (subProductResult != null && !subProductResult.HasError && subProductResult.Result != null)
                {
                    Product temp = subProductResult.Result.ToModel();
                    temp.ItemDiscountPercentage = salesOrderDetail.DiscountPercentage;
                    temp.ItemDiscountAmount = salesOrderDetail.DiscountAmount;
                    temp.Quantity = salesOrderDetail.Quantity;
                    temp.OfferAppliedType = salesOrderDetail.Free ? OfferType.Free : OfferType.None;
                    temp.Price = salesOrderDetail.ItemRate;
                    temp.EditedPrice = salesOrderDetail.Free ? 0 : salesOrderDetail.ItemRate;
                    temp.IsPriceEditApplied = salesOrderDetail.Free ? true : false;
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
            catch (Exception ex)
            {
                Log.Error(ex);
                return null;
            }
        }

        /// <summary>
        /// Overwrites the given product in place, since temp refers to the same object, with the
        /// order item's quantity, price, discounts, tax and MRP; EditedPrice equals the order
        /// price. Returns null when either argument is null.
        /// </summary>
        private async Task<Evvevo.POS.CoreHelper.DataBase.Models.Product> ParentProductBuilder(Product parent, SalesOrderItem salesOrderDetail, CancellationToken token)
        {
            try
            {
                if (parent != null && salesOrderDetail != null)
                {
                    Product temp = parent;
                    temp.ItemDiscountPercentage = salesOrderDetail.ItemDiscountPercentage;
                    temp.ItemDiscountAmount = salesOrderDetail.ItemDiscountAmount;
                    temp.Quantity = salesOrderDetail.Quantity;
                    temp.Price = salesOrderDetail.Price;
                    temp.EditedPrice = temp.Price;
                    temp.OfferCode = salesOrderDetail.OfferCode;
                    temp.SpecialOfferItemDiscountAmount = salesOrderDetail.OfferItemDiscountAmount;
                    temp.SpecialOfferItemDiscountPercentage = salesOrderDetail.OfferItemDiscountPercent;
                    temp.FlatOfferItemDiscountAmount = salesOrderDetail.FlatOfferItemDiscountAmount;
                    temp.FlatOfferItemDiscountPercentage = salesOrderDetail.FlatOfferItemDiscountPercentage;
                    temp.TaxId = salesOrderDetail.TaxId;
                    temp.IsInclusiveTax = salesOrderDetail.IsInclusiveTax;
                    temp.Mrp = salesOrderDetail.Mrp;
                    return temp;
                }
                return null;
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                return null;
            }

        }

        private async Task<OperationResult<IEnumerable<JobOrder>>> LoadJobOrderAsync(CancellationToken token)
        {
            OperationResult<IEnumerable<JobOrder>> operationResult = new OperationResult<IEnumerable<JobOrder>>();
            try
            {
                // Job orders of the selected order with jobOrderStatus 50; OrderPk 42 gives
                // q=salesOrderPk==42,jobOrderStatus==50.
                string queryString = $"q=salesOrderPk=={SelectedSalesOrderItem.OrderPk},jobOrderStatus==50";
                OperationResult<IEnumerable<JobOrder>> jobOrderResult = await new JobOrderProcessorAccess().GetJobOrderAsync(queryString, token);
                if (!jobOrderResult.HasError)
                {
                    if (jobOrderResult.Result != null && jobOrderResult.Result?.Count() > 0)
                    {
                        // Keeps the first job order for each JobOrderPk, so duplicates appear once
                        // in the dialog. An empty response leaves Result null without an error,
                        // which LoadJobOrderSuccess reports with an alert.
                        operationResult.Result = jobOrderResult.Result.GroupBy(i => i.JobOrderPk).Select(j => j.FirstOrDefault());
                    }
                }
                else
                {
                    operationResult.InternalException = jobOrderResult?.InternalException;
                }
            }
            catch (Exception sysex)
            {
                var internalException = ExceptionHandler.Exception(sysex, string.Empty, "", "", "", InternalExceptionType.DataAccessProcess, ErrorCode.SALESORDERITEMNOTFOUND, ExceptionType.ERROR, true);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
            return operationResult;
        }

        /// <summary>
        /// Fetches all orders, passing !IsEditMode to the repository, then filters them. Failures
        /// come back as an InternalException rather than being thrown.
        /// </summary>
        private async Task<OperationResult<IEnumerable<SalesOrder>>> LoadSalesOrderAsync(CancellationToken token)
        {
            OperationResult<IEnumerable<SalesOrder>> operationResult = new OperationResult<IEnumerable<SalesOrder>>();
            try
            {
                OperationResult<IEnumerable<SalesOrder>> jobOrderResult = await SalesOrderRepoAccess.GetAllSalesOrderInitailizeAccess(Content.Model.SyncHelper.SyncEngine, !IsEditMode, token);
                if (!jobOrderResult.HasError)
                {
                    if (jobOrderResult.Result != null && jobOrderResult.Result?.Count() > 0)
                    {
                        // Edit mode keeps every order not in Sales status; otherwise only
                        // partially completed orders with at least one customer-pickup detail. The
                        // filter is lazy and is evaluated again each time the result is
                        // enumerated.
                        operationResult.Result = IsEditMode ? jobOrderResult.Result.Where(i => i.SalesOrderStatus != SalesOrderStaus.Sales)
                            : jobOrderResult.Result.Where(i => i.SaleToSOStatus == SalesOrderStaus.PartiallyCompleted &&
                            i.SalesOrderDetails != null && i.SalesOrderDetails.Any(j => j.JobOrderStatus == JobOrderStaus.CustomerPickup));
                    }
                }
                else
                {
                    operationResult.InternalException = jobOrderResult?.InternalException;
                }
            }
            catch (Exception sysex)
            {
                var internalException = ExceptionHandler.Exception(sysex, string.Empty, "", "", "", InternalExceptionType.DataAccessProcess, ErrorCode.SALESORDERITEMNOTFOUND, ExceptionType.ERROR, true);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
            return operationResult;
        }

        /// <summary>
        /// A true result refreshes the bill grid; an error is shown; a false result without an
        /// error shows nothing.
        /// </summary>
        private async void LoadSaleCartSuccess(OperationResult<bool> result)
        {
            if (result != null && result.Result)
            {

                Content.BillGridViewModel.UpdateProductItem(false, false, false, false, true, false, true);
            }
            else if (result != null && result.HasError)
            {
                ClientException.ShowError(result.InternalException);
            }
        }

        /// <summary>
        /// A non-empty list creates JobOrderLoadViewModel, which the cart builder later reads, and
        /// opens the job order dialog; only OK leads to LoadSaleCart. Errors with an exception are
        /// shown, and every other outcome raises the no-job-orders alert.
        /// </summary>
        private async void LoadJobOrderSuccess(OperationResult<IEnumerable<JobOrder>> operationResult)
        {
            if (operationResult?.Result != null && !operationResult.HasError && operationResult.Result.Count() > 0)
            {

                this.JobOrderLoadViewModel = new JobOrderLoadViewModel(this);
                this.JobOrderLoadViewModel.JobOrders = operationResult.Result;
                JobOrderLoadView jobOrderSearch = new JobOrderLoadView(this.JobOrderLoadViewModel);
                if (ShowWindowHelper.ShowDialog(Core.Properties.Resources.Select_Job_order, jobOrderSearch) == Evvevo.POS.WPF.Shared.Helpers.DialogResult.OK)
                {
                    LoadSaleCart();
                }
                else
                {
                    return;
                }
            }
            else if (operationResult != null && operationResult.HasError && operationResult.InternalException != null)
            {
                ClientException.ShowError(operationResult.InternalException);
            }
            else
            {
                AlertHelper.NoJobOrdersFounnd();
            }
        }

        /// <summary>
        /// SalesOrders is set before the view is built so the dialog opens on the fetched list. On
        /// OK, edit mode goes straight to LoadSaleCart and other modes fetch job orders first.
        /// Errors with an exception are shown, and every other outcome raises the
        /// orders-not-available alert.
        /// </summary>
        private void LoadSalesOrderSuccess(OperationResult<IEnumerable<SalesOrder>> operationResult)
        {
            if (operationResult?.Result != null && !operationResult.HasError && operationResult.Result.Count() > 0)
            {
                SalesOrders = operationResult.Result;
                SalesOrderLoadView salesOrderLoadView = new SalesOrderLoadView(this);
                if (ShowWindowHelper.ShowDialog(Core.Properties.Resources.Select_Sales_order, salesOrderLoadView) == Evvevo.POS.WPF.Shared.Helpers.DialogResult.OK)
                {
                    if (IsEditMode)
                    {
                        LoadSaleCart();
                    }
                    else
                    {
                        GetJobOrderAccess();
                    }
                }
                else
                {
                    return;
                }
            }
            else if (operationResult != null && operationResult.HasError && operationResult.InternalException != null)
            {
                ClientException.ShowError(operationResult.InternalException);
            }
            else
            {
                AlertHelper.SalesOrdersNotAvailable();
            }
        }
    }
}
