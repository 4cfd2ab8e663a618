/*
 * Handles retail-specific product steps for a sales screen. Before an item is added, it rejects
 * assembly products that have no ingredients. It sends dynamic assemblies to an ingredient picker
 * and resolves matrix products to SKU details, either directly from an EAN code or through a
 * variant-selection dialog. After a SKU is chosen, serialized products get a serial-number dialog,
 * and the chosen serials are marked used and committed through the serial repository. Every member
 * reads the sales view model held in Model, so SalesViewModelIntialization must run first. Picked
 * ingredients reach the bill grid through AutoLoadProductList and IsContinousItemAddition, and
 * ToCheckAndTriggerIngredients later feeds the OnBindingIngredients queue one item per call.
 */
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.LibraryHelper.VerticalSales;
using static Evvevo.POS.Core.Settings.AppSettings.WebReporter;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DomainHelper.BusinessEngine.DataAccess;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.Platform.Sales.ViewModel;
using Evvevo.POS.Platform.SalesRetail.Helper.Alert;
using Evvevo.POS.Platform.SalesRetail.View;
using Evvevo.POS.Platform.SalesRetail.ViewModel;
using Evvevo.POS.WPF.Shared.Helpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace Evvevo.POS.Platform.SalesRetail.Helper
{
    /// <summary>
    /// One instance keeps the sales view model and three vertical dialog view models. Each dialog
    /// path replaces its view model with a fresh instance, so these properties hold the state of
    /// the most recent prompt.
    /// </summary>
    public class RetailSalesMediater : ISalesVerticalMediater
    {
        /// <summary>
        /// Pending ingredients, consumed one per call by ToCheckAndTriggerIngredients. Null or
        /// empty means nothing is left to add and ends continuous addition.
        /// </summary>
        public List<Ingredient> OnBindingIngredients { get; set; }

        /// <summary>
        /// Null until SalesViewModelIntialization receives a SalesLibViewModel. Nearly every method
        /// dereferences it, directly or through Model.Model.
        /// </summary>
        public SalesLibViewModel Model { get; set; }

        public SerialViewModel SerialViewModel { get; set; }

        public MatrixViewModel MatrixViewModel { get; set; }

        public DynamicAssemblyViewModel DynamicAssemblyViewModel { get; set; }

        public void SalesViewModelIntialization(object viewModel)
        {
            // The 'as' cast gives null for any other type instead of throwing, so later calls
            // depend on the caller passing the right view model here.
            Model = viewModel as SalesLibViewModel;
        }

        public void VerticalViewModelsIntialization()
        {
            // All three are built against the current Model, so this must follow
            // SalesViewModelIntialization. SerialNumber, MatrixCalculation and
            // PerformDynamicAssemblyTask later swap in new instances.
            SerialViewModel = new SerialViewModel(Model);
            MatrixViewModel = new MatrixViewModel(Model);
            DynamicAssemblyViewModel = new DynamicAssemblyViewModel(Model);
        }

        public void BindSaleItemInternalInitailCall()
        {
            // Resetting the queue means the next ToCheckAndTriggerIngredients call finds nothing
            // pending and switches continuous item addition off for the new bind.
            OnBindingIngredients = null;
        }

        /// <summary>
        /// Returns false to stop the normal add in four cases: an assembly with no ingredients, a
        /// dynamic assembly handled by the picker, a matrix product without SKUs, or a matrix
        /// lookup that yields no SKU. On success for matrix products,
        /// BillGridViewModel.TempskuDetails holds the resolved SKUs.
        /// </summary>
        public async Task<bool> AddAdditionalProductModels(object productItem, int skuPosition, bool isEanCode, object filterTempskuDetails)
        {
            var product = productItem as Product;
            var validationStatus = true;
            // Only an empty list matches here. With Ingredients null, null == 0 is false, so such
            // a product is not rejected by this check.
            if (product?.PreparationStatus?.ConvertUpper() == "ASSEMBLY" && product?.Ingredients?.Count == 0)
            {
                validationStatus = false;
                AlertHelper.IngredientsNotMappedMessage();
                return validationStatus;
            }

            // The method returns false even when the picker is confirmed. The checked ingredients
            // are queued on the bill grid in place of the assembly product, so the assembly itself
            // must not be added.
            if (Core.Settings.AppSettings.WebReporter.ConfigurationFactory.IsDynamicAssembly && product?.PreparationStatus?.ConvertUpper() == "ASSEMBLY" && product.Ingredients.Any())
            {
                await PerformDynamicAssemblyTask(product);
                validationStatus = false;
                return validationStatus;
            }

            if ("matrix".Equals(product.ProductType, StringComparison.OrdinalIgnoreCase))
            {
                if (product?.SkuDetails?.Count > 0)
                {
                    var billListitem = Model.BillGridViewModel;
                    // With an EAN code the first matching combination is taken without a dialog.
                    // Otherwise MatrixCalculation asks the user to pick a row.
                    if (isEanCode && !string.IsNullOrEmpty(product?.MatrixEanCode))
                    {
                        billListitem.TempskuDetails = await MatrixCalculationBasedOnEanCode(product);
                    }
                    else
                    {
                        billListitem.TempskuDetails = await MatrixCalculation(product);
                    }

                    // Null comes from a cancelled dialog or from a failure that already showed an
                    // alert. An empty list means no SKU was found, for example on the silent EAN
                    // path. Both stop the add.
                    if (Model.BillGridViewModel.TempskuDetails is null || Model.BillGridViewModel.TempskuDetails?.Count == 0)
                        return false;
                }
                else
                {
                    // A matrix product with no SKU details is reported as unavailable inventory.
                    AlertHelper.InventoryNotAvaiable();
                    validationStatus = false;
                    return validationStatus;
                }


            }

            return validationStatus;
        }

        public void OnCompleteBindItemRunning()
        {
            // The returned task is not awaited, so this returns while the ingredient lookup is
            // still running. Each call handles at most one queued ingredient.
            ToCheckAndTriggerIngredients();
        }

        /// <summary>
        /// Serial handling after a SKU is chosen. A serialized item with no assigned serial opens
        /// the selection dialog. A serialized item that already has a serial is marked and
        /// committed directly. The result is false only when the serial dialog fails or is
        /// cancelled.
        /// </summary>
        public async Task<bool> PostSkuProcess(object productItem, int skuPosition)
        {
            var item = productItem as Product;

            // True when no SKU detail exists, or when a serialized item has no serial yet.
            // Example: a non-serialized item with SkuDetail null makes this true, fails the inner
            // check and still returns true.
            var SKUDetailCondition = item.SkuDetail is null || ((item.SerialNumber == null) && (item.ProductType?.ConvertUpper() == "SERIALIZED"));
            var validationStatus = true;
            if (SKUDetailCondition)
            {
                // Rental pick-up carts skip serial selection and commitment in both branches.
                if (item.ProductType?.ConvertUpper() == "SERIALIZED" && Model.CartSegment.CartType != CartType.RentalPickUp)
                {
                    validationStatus = SerialNumber(item, skuPosition);
                }
            }
            else
            {
                if (item.ProductType?.ConvertUpper() == "SERIALIZED" && item.SerialNumber != null && Model.CartSegment.CartType != CartType.RentalPickUp)
                {
                    // The commit is not awaited. Used flags are set before this method returns,
                    // but the repository write finishes later.
                    SetUsedSerialNumber(item);
                }
            }

            return validationStatus;
        }

        public void OnCompleteAddAdditionalProductCall(object productItem)
        {
            var item = productItem as Product;
            // Keeps only serials not yet used, so a later unit of the same product cannot be
            // offered a serial consumed by this one.
            item.SerialNumberDetailsInternal = UnusedSerialNumbers(item);
        }

        /// <summary>
        /// Re-applies serial selection to a product carried into a sale from an order.
        /// IsMisMatchSerialFetching is set when no unused serial matches the SKU's location and
        /// price, or when the dialog fails or is cancelled.
        /// </summary>
        public void SalesOrderCommonProductAssigning(object newProduct, object oldProduct)
        {
            var item = newProduct as Product;
            var product = oldProduct as Product;
            if (item.SkuDetail != null)
            {
                var serialDetails = GetSerialNumberDetails(item);
                if (serialDetails != null && serialDetails.Count > 0)
                {
                    // Position 0 only seeds the default detail. The user's choice in the dialog
                    // replaces it on success.
                    var isSuccess = SerialNumber(item, 0);
                    if (isSuccess)
                    {
                        item.SerialNumberDetailsInternal = UnusedSerialNumbers(item);
                    }
                    else
                    {
                        item.IsMisMatchSerialFetching = true;
                    }
                }
                else
                {
                    item.IsMisMatchSerialFetching = true;
                }
            }
        }

        /// <summary>
        /// Returns true immediately, changing nothing, for non-serialized products or products with
        /// no internal serials. Otherwise serialPosition indexes SerialNumberDetailsInternal for a
        /// default, so it must be below that list's count. The chosen serial is assigned and
        /// committed only after the dialog returns OK with a valid selection.
        /// </summary>
        public bool SerialNumber(object items, int serialPosition)
        {
            var product = items as Product;
            SerialNumberDetail serialNumberDetail;
            if (product is not null && product.ProductType?.ConvertUpper() == "SERIALIZED" && product?.SerialNumberDetailsInternal?.Count() > 0)
            {
                serialNumberDetail = product.SerialNumberDetailsInternal[serialPosition];
                if (product?.SerialNumberDetailsInternal?.Count() >= 1)
                {
                    var serialDetails = GetSerialNumberDetails(product);

                    // Worked case: with IsSODiscrepancy false and SODiscrepancyDetail equal to
                    // SODiscrepancyDuetoSerialItem, the inner test is true and negates to false.
                    // The selection list is then collapsed and the serial name shown. Every other
                    // combination shows the list and hides the name.
                    SerialViewModel = new SerialViewModel(Model)
                    {
                        SerialNumberDetails = new ObservableCollection<SerialNumberDetail>(serialDetails),
                        Product = product,
                        SerialSelectionVisibility = !(!product.IsSODiscrepancy && product.SODiscrepancyDetail == SODiscrepancyDetails.SODiscrepancyDuetoSerialItem) ? Visibility.Visible : Visibility.Collapsed,
                        SerialNameVisibility = !(!product.IsSODiscrepancy && product.SODiscrepancyDetail == SODiscrepancyDetails.SODiscrepancyDuetoSerialItem) ? Visibility.Collapsed : Visibility.Visible,
                        SelectedQty = 0.0,
                        TotalQty = product.TotalSerialQuantity
                    };

                    SerialViewModel.AssignSerialItemImage();

                    // The filtered list can be empty even when the product has serials, for
                    // example when every serial is at another location or price. That case is
                    // reported as unavailable.
                    if (serialDetails.Count == 0)
                    {
                        AlertHelper.InventoryNotAvaiable();
                        return false;
                    }

                    SerialViewModel.SelectedSerialNumber = SerialViewModel.SerialNumberDetails.FirstOrDefault();
                    var view = new SerialView(SerialViewModel, this);
                    // The on-screen keyboard is turned off while the dialog is open and turned
                    // back on in both the OK and the cancel branch.
                    Model.Model.SalesLibraryInstance.SalesToClientBridge.DisableVirtualKeyBoard();
                    var response = ShowWindowHelper.ShowDialog(Evvevo.POS.Core.Properties.Resources.Serial_Number_Header, view, minWidth: 380, width: 380, minHeight: 250,
                        height: 250, sizeToContent: SizeToContent.WidthAndHeight, resizeMode: ResizeMode.NoResize,
                        hasVirtualKeypad: (SerialViewModel.HasVirtualKeypad).Equals(Visibility.Visible));
                    if (response == DialogResult.OK)
                    {
                        Model.Model.SalesLibraryInstance.SalesToClientBridge.EnableVirtualKeyBoard();
                        if ((SerialViewModel.SerialNumberDetails != null) && (SerialViewModel.SelectedSerialNumber != null))
                        {
                            // A selection that is not one of this product's own internal serials
                            // is rejected as invalid input.
                            if (product.SerialNumberDetailsInternal.Contains(SerialViewModel.SelectedSerialNumber))
                            {
                                serialNumberDetail = SerialViewModel.SelectedSerialNumber;
                                // Copies the dialog's ticks onto the entries in
                                // product.SerialNumberDetails with the same AId. Every checked
                                // entry needs such a match, because First throws otherwise.
                                foreach (var seialitems in SerialViewModel.SerialNumberDetails.Where(i => i.IsChecked))
                                {
                                    product.SerialNumberDetails.Where(i => i.AId == seialitems.AId).First().IsChecked = true;
                                }
                            }
                            else
                            {
                                AlertHelper.InvalidUserInput();
                                return false;
                            }
                        }
                        else
                        {
                            AlertHelper.InvalidUserInput();
                            return false;
                        }
                    }
                    else
                    {
                        // Cancelling records that the discrepancy auto-load prompt was closed and
                        // returns false, leaving the product without a serial.
                        Model.BillGridViewModel.IsAutoLoadDiscrepencyClosed = true;
                        Model.Model.SalesLibraryInstance.SalesToClientBridge.EnableVirtualKeyBoard();
                        return false;
                    }
                }
                // serialNumberDetail is either the default at serialPosition or the user's
                // confirmed choice. The commit inside SetUsedSerialNumber is not awaited.
                product.SerialNumber = serialNumberDetail;
                SetUsedSerialNumber(product);
            }

            return true;
        }

        #region Private voids for Overall File

        /// <summary>
        /// Builds a new list in the original order. The entries are the same objects, but
        /// membership is fixed at call time.
        /// </summary>
        private List<SerialNumberDetail> UnusedSerialNumbers(Product item)
        {
            var serialNumberDetails = new List<SerialNumberDetail>();

            foreach (var serialNumberDetail in item?.SerialNumberDetailsInternal)
            {
                if (!serialNumberDetail.Used)
                {
                    serialNumberDetails.Add(serialNumberDetail);
                }
            }

            return serialNumberDetails;
        }

        /// <summary>
        /// A candidate must match the SKU's location and price and must not be used. For ordinary
        /// carts IsAvailable must be unset or true; for rental returns it must be unset or false.
        /// Example: a matching serial with IsAvailable false is offered only on a rental return,
        /// while IsAvailable null is offered in both cases. Returns an empty list when SkuDetail is
        /// null.
        /// </summary>
        private List<SerialNumberDetail> GetSerialNumberDetails(Product product)
        {
            var serialNumberDetails = new List<SerialNumberDetail>();
            var skuDetail = product.SkuDetail;
            if (skuDetail != null)
            {
                foreach (var serialNumberDetail in product.SerialNumberDetailsInternal)
                {
                    if ((serialNumberDetail.LocationId == skuDetail?.LocationId) && (serialNumberDetail.Price == skuDetail?.Price) && !serialNumberDetail.Used &&
                        (Model.Model.SalesViewModel.CartSegment.CartType != CartType.RentalReturn) && (!serialNumberDetail.IsAvailable.HasValue || serialNumberDetail.IsAvailable.Value))
                    {
                        serialNumberDetails.Add(serialNumberDetail);
                    }
                    else if ((serialNumberDetail.LocationId == skuDetail?.LocationId) && (serialNumberDetail.Price == skuDetail?.Price) && !serialNumberDetail.Used &&
                        (Model.Model.SalesViewModel.CartSegment.CartType == CartType.RentalReturn) && (!serialNumberDetail.IsAvailable.HasValue || !serialNumberDetail.IsAvailable.Value))
                    {
                        // For rentalreturn
                        serialNumberDetails.Add(serialNumberDetail);
                    }
                }
            }

            return serialNumberDetails;
        }

        /// <summary>
        /// Control goes back to the caller at the first await. The Used flags in both branches are
        /// therefore set before the caller continues, while the repository commit completes
        /// afterwards.
        /// </summary>
        private async void SetUsedSerialNumber(Product product)
        {
            // For a serial discrepancy only the single assigned serial, matched by SerialNo1, is marked
            // used and committed. In every other case all checked serials are marked and committed
            // as a list.
            if (product.SODiscrepancyDetail != SODiscrepancyDetails.SODiscrepancyDuetoSerialItem)
            {
                foreach (var seialitems in product?.SerialNumberDetailsInternal.Where(i => i.IsChecked))
                {
                    seialitems.Used = true;
                }

                // Only the checked entries are sent. CancellationToken.None means the commit
                // cannot be cancelled from here.
                var response = await new SerialItemRepositryAccess().CommitSerialNumberDataListAsync(product?.SerialNumberDetailsInternal.Where(i => i.IsChecked).ToList(), Model.Model.SyncEngine, System.Threading.CancellationToken.None);
            }
            else
            {
                var serialnumber = product.SerialNumber;
                foreach (var seial in product?.SerialNumberDetailsInternal)
                {
                    // Only the first entry with the same SerialNo1 is marked. The assigned object
                    // is marked separately below, which covers the case where it is not the same
                    // instance as that entry.
                    if (seial.SerialNo1 == serialnumber.SerialNo1)
                    {
                        seial.Used = true;
                        break;
                    }
                }

                serialnumber.Used = true;
                var response = await new SerialItemRepositryAccess().CommitSerialNumberDataAsync(serialnumber, Model.Model.SyncEngine, System.Threading.CancellationToken.None);
            }
        }

        #region Dynamic Assembly

        /// <summary>
        /// Shows the ingredient picker for the product's ingredients. On OK it builds the product
        /// list for the checked ingredients and enables continuous addition. Cancelling leaves the
        /// bill grid untouched.
        /// </summary>
        private async Task PerformDynamicAssemblyTask(Product product)
        {
            DynamicAssemblyViewModel = new DynamicAssemblyViewModel(Model);
            DynamicAssemblyViewModel.SetIngredients(product.Ingredients);
            DynamicAssemblyViewModel.OkCaption = Evvevo.POS.Core.Properties.Resources.Done;
            var dynamicAssemblyView = new DynamicAssemblyView(DynamicAssemblyViewModel, this);
            if (ShowWindowHelper.ShowDialog("Select ingredients", dynamicAssemblyView, minWidth: 550, width: 550, minHeight: 490,
                            height: 490, sizeToContent: SizeToContent.WidthAndHeight, resizeMode: ResizeMode.NoResize, hasVirtualKeypad: false).Equals(DialogResult.OK))
            {
                List<Product> products = new List<Product>();
                var billList = Model.BillGridViewModel;

                // This batch result, looked up by ProductCode, is replaced at the assignment
                // below, so the list that stays is the per-ingredient one carrying the picked
                // quantities.
                billList.AutoLoadProductList = await GetProductListFromIngredients(DynamicAssemblyViewModel.Ingredients.Where(i => i.IsChecked).ToList());
                foreach (var item in DynamicAssemblyViewModel.Ingredients.Where(i => i.IsChecked).ToList())
                {
                    // Each checked ingredient is fetched by IngredientProductCode. Errors and null
                    // results are skipped without an alert, so three checked ingredients with one
                    // failed lookup yield two products.
                    var operationResult = await Model.ProductAccess.GetProuctByIdAsync(item.IngredientProductCode, Model.Model.SyncEngine, System.Threading.CancellationToken.None);
                    if (!operationResult.HasError && operationResult.Result != null)
                    {
                        var ingredient = operationResult.Result.ToModel();
                        ingredient.Quantity = item.Quantity;
                        products.Add(ingredient);
                    }
                }

                Model.BillGridViewModel.AutoLoadProductList = products;
                // ToCheckAndTriggerIngredients clears this flag once OnBindingIngredients is
                // empty.
                Model.BillGridViewModel.IsContinousItemAddition = true;
            }
        }

        /// <summary>
        /// Looks up several products at once by ProductCode. It returns an empty list for a null or
        /// empty input, or when the lookup returns nothing.
        /// </summary>
        private async Task<List<Product>> GetProductListFromIngredients(List<Ingredient> ingredients)
        {
            var products = new List<Product>();
            if (!ListHelper.IsNullOrEmpty(ingredients))
            {
                var ids = ingredients.Select(i => i.ProductCode).ToList();
                var productResult = await new ProductRepositryAccess().GetItemByIdList(ids, Model.Model.SyncEngine, System.Threading.CancellationToken.None);
                if (productResult.Result != null && productResult.Result.Count > 0)
                {
                    products = productResult.Result;
                }
            }

            return products;
        }

        #endregion

        #region Matrix

        /// <summary>
        /// Resolves a scanned matrix EAN without any dialog. It uses the single matrix detail for
        /// that code and takes the first combination row. Every failure returns an empty list
        /// without an alert, unlike MatrixCalculation, which alerts and returns null.
        /// </summary>
        private async Task<List<SkuDetail>> MatrixCalculationBasedOnEanCode(Product item)
        {
            List<SkuDetail> skuDetails = new List<SkuDetail>();

            if (item?.SkuDetails.Count > 0 && !string.IsNullOrEmpty(item.MatrixEanCode))
            {
                MatrixRepositryAccess matrixRepositryAccess = new MatrixRepositryAccess();
                var operationResult = await matrixRepositryAccess.GetMatrixCategoryAsync(item.Id, Model.Model.SyncEngine);
                string[] ids = null;
                if (operationResult != null && !operationResult.HasError && operationResult.Result is not null)
                {
                    var matrixCategory = operationResult.Result;

                    if (matrixCategory?.MatrixCategoryIds?.Count() > 0)
                        ids = matrixCategory.MatrixCategoryIds.Select(r => r.MainCategoryId).Distinct().ToArray();

                    var matrixDetailsResult = await matrixRepositryAccess.GetMatrixDeatilByIdAsync(item.MatrixEanCode, Model.Model.SyncEngine);
                    if (matrixDetailsResult != null && !matrixDetailsResult.HasError && matrixDetailsResult.Result is not null)
                    {
                        List<MatrixDetail> matrixDetails = new List<MatrixDetail>();

                        matrixDetails.Add(matrixDetailsResult.Result);
                        var matrixCombinationResult = await matrixRepositryAccess.GetMatrixViewAsync(item, ids, matrixDetails, Model.Model.SyncEngine);

                        if (matrixCombinationResult != null && !matrixCombinationResult.HasError && matrixCombinationResult.Result != null && matrixCombinationResult.Result.Rows.Count > 0)
                        {
                            var dr = matrixCombinationResult.Result.Rows[0];
                            // The DataRowView is fetched from DefaultView at the row's position in
                            // Rows, which gives GetSkuFromMatrix the view it expects.
                            var selectedMatrixItem = matrixCombinationResult.Result.DefaultView[matrixCombinationResult.Result.Rows.IndexOf(dr)];
                            skuDetails = await GetSkuFromMatrix(item, selectedMatrixItem.Row, selectedMatrixItem, matrixRepositryAccess);
                        }
                    }
                }
            }

            return skuDetails;
        }

        /// <summary>
        /// Returns null after a cancelled dialog, an empty selection, missing matrix details or
        /// missing combinations, with an alert in each case except cancel. It returns an empty list
        /// with no alert when SkuDetails is empty or the category lookup fails.
        /// </summary>
        private async Task<List<SkuDetail>> MatrixCalculation(Product item)
        {
            var skuDetails = new List<SkuDetail>();
            if (item?.SkuDetails?.Count > 0)
            {
                var matrixRepositryAccess = new MatrixRepositryAccess();
                var operationResult = await matrixRepositryAccess.GetMatrixCategoryAsync(item.Id, Model.Model.SyncEngine);
                string[] ids = null;
                if (operationResult != null && !operationResult.HasError && operationResult.Result is not null)
                {
                    var matrixCategory = operationResult.Result;
                    if (matrixCategory?.MatrixCategoryIds?.Count() > 0)
                    {
                        // Sorting before Distinct gives the ids in ascending MainCategoryId order.
                        var matrixCategoryIds = matrixCategory.MatrixCategoryIds?.OrderBy(i => i.MainCategoryId)?.ToList();
                        ids = matrixCategoryIds?.Select(i => i.MainCategoryId)?.Distinct()?.ToArray();
                    }


                    var matrixDetailsResult = await matrixRepositryAccess.GetMatrixDeatilAsync(item.Id, Model.Model.SyncEngine);

                    if (matrixDetailsResult != null && !matrixDetailsResult.HasError && matrixDetailsResult.Result is not null && matrixDetailsResult.Result.Count() > 0)
                    {
                        var matrixDetails = matrixDetailsResult.Result;
                        var matrixCombinationResult = await matrixRepositryAccess.GetMatrixViewAsync(item, ids, matrixDetails, Model.Model.SyncEngine);

                        if (matrixCombinationResult != null && !matrixCombinationResult.HasError && matrixCombinationResult.Result is not null && matrixCombinationResult.Result.Rows.Count > 0)
                        {
                            MatrixViewModel = new MatrixViewModel(Model);
                            MatrixViewModel.MatrixDetails = matrixCombinationResult.Result;
                            var dr = MatrixViewModel.MatrixDetails.Rows[0];
                            // The first combination is preselected, so pressing OK without
                            // choosing takes row 0.
                            MatrixViewModel.SelectedMatrixItem = MatrixViewModel.MatrixDetails.DefaultView[MatrixViewModel.MatrixDetails.Rows.IndexOf(dr)];
                            var view = new MatrixView(MatrixViewModel, this);
                            Model.Model.SalesLibraryInstance.SalesToClientBridge.DisableVirtualKeyBoard();
                            if (ShowWindowHelper.ShowDialog(item.Name, view, minWidth: 550, width: 550, minHeight: 490,
                                    height: 490, sizeToContent: SizeToContent.WidthAndHeight, resizeMode: ResizeMode.NoResize, hasVirtualKeypad: false) == DialogResult.OK)
                            {
                                Model.Model.SalesLibraryInstance.SalesToClientBridge.EnableVirtualKeyBoard();
                                if (MatrixViewModel.SelectedMatrixItem != null)
                                {
                                    skuDetails = await GetSkuFromMatrix(item, MatrixViewModel.SelectedMatrixItem.Row, MatrixViewModel.SelectedMatrixItem, matrixRepositryAccess);
                                }
                                else
                                {
                                    AlertHelper.ItemNotFound();
                                    return null;
                                }
                            }
                            else
                            {
                                Model.Model.SalesLibraryInstance.SalesToClientBridge.EnableVirtualKeyBoard();
                                return null;
                            }
                        }
                        else
                        {
                            AlertHelper.MatrixCombinationsNotGeneratedProperly();
                            return null;
                        }
                    }
                    else
                    {
                        AlertHelper.MatrixCategoriesNotFound();
                        return null;
                    }
                }
            }

            return skuDetails;
        }

        /// <summary>
        /// Sets MatrixDetailValue to "Name: value" pairs built from every column except Stock, Rate
        /// and Id, compared case-insensitively. Example: columns Color, Size, Stock and Id with
        /// values Red and M give "Color: Red, Size: M". At least one such column must exist so the
        /// trailing ", " can be removed. Returns null when no row is selected.
        /// </summary>
        private async Task<List<SkuDetail>> GetSkuFromMatrix(Product item, DataRow dr, DataRowView selectedMatrixItem, MatrixRepositryAccess matrixRepositryAccess)
        {
            var skuDetails = new List<SkuDetail>();
            if (selectedMatrixItem is not null)
            {
                var builder = new System.Text.StringBuilder();
                foreach (DataColumn dc in selectedMatrixItem.Row.Table.Columns)
                {
                    if (!dc.ColumnName.Equals("Stock", StringComparison.OrdinalIgnoreCase) &&
                        !dc.ColumnName.Equals("Rate", StringComparison.OrdinalIgnoreCase) && !dc.ColumnName.Equals("Id", StringComparison.OrdinalIgnoreCase))
                    {
                        builder.Append(dc.ColumnName + ": " + dr[dc].ToString() + ", ");
                    }
                }

                item.MatrixDetailValue = builder.ToString();
                item.MatrixDetailValue = item.MatrixDetailValue.Remove(item.MatrixDetailValue.Length - 2);
                // The Id cell is read with 'as string', so a non-string Id gives null.
                // MatrixDetail is only overwritten when this lookup succeeds; otherwise the item
                // keeps its earlier value.
                var matrixOperationResult = await matrixRepositryAccess.GetMatrixDeatilByIdAsync(selectedMatrixItem.Row["Id"] as string, Model.Model.SyncEngine);
                if (matrixOperationResult != null && !matrixOperationResult.HasError && matrixOperationResult.Result is not null)
                {
                    item.MatrixDetail = matrixOperationResult.Result;
                }

                // The SKU list for the chosen combination. It stays empty when the lookup errors
                // or finds nothing.
                var skuOperationResult = await matrixRepositryAccess.GetMatrixSkuDeatilAsync(item, selectedMatrixItem.Row["Id"] as string, Model.Model.SyncEngine);
                if (skuOperationResult is not null && !skuOperationResult.HasError && skuOperationResult.Result is not null && skuOperationResult.Result.Any())
                {
                    skuDetails = skuOperationResult.Result.ToList();
                }
            }
            else
            {
                return null;
            }

            return skuDetails;
        }

        #endregion

        /// <summary>
        /// Removes the first pending ingredient before checking the lookup, so even a failed lookup
        /// shrinks the queue by one each call. A found product is set as the grid's value with the
        /// ingredient's quantity and added through Liveproduct. Example: with two queued
        /// ingredients, call one adds A, call two adds B, and call three finds the queue empty and
        /// clears IsContinousItemAddition.
        /// </summary>
        private async Task ToCheckAndTriggerIngredients()
        {
            if (OnBindingIngredients != null && OnBindingIngredients.Count > 0)
            {
                var item = OnBindingIngredients.FirstOrDefault();
                var operationResult = await Model.ProductAccess.GetProuctByIdAsync(item.IngredientProductCode, Model.Model.SyncEngine, System.Threading.CancellationToken.None);
                OnBindingIngredients.Remove(item);

                if (operationResult.Result != null)
                {
                    Model.BillGridViewModel.Qty = item.Quantity;
                    Model.BillGridViewModel.Value = operationResult.Result;
                    Model.BillGridViewModel.OriginalValue = operationResult.Result;
                    await Model.BillGridViewModel.Liveproduct(false);
                }
            }
            else
            {
                Model.BillGridViewModel.IsContinousItemAddition = false;
            }
        }
        #endregion
    }
}
