/*
 * Refreshes a bill line's product from either a live server lookup or the local product store,
 * then restores line-level state from the caller's product onto the result; it also handles Esc
 * during a direct quantity edit. GetLiveProduct uses the live path only when two settings flags
 * are on, and falls back to the local lookup by Id when the server gives no result.
 * GetLiveProductLocal always uses the local lookup and carries over more line fields. Both seed
 * their result with the input product, so a failed or empty lookup hands back what was passed in.
 * ResetCartOnEsc raises isEscRunning around the bill-grid customization calls and clears it, with
 * IsDirectQuantityEdit, before it finishes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.Platform.BillGridCustomization.ViewModel;
using Evvevo.POS.WPF.Shared.ViewModel;
using Keys = System.Windows.Input.Key;
using ModifierKeys = System.Windows.Input.ModifierKeys;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.DataAccess.BusinessAccess;
using Evvevo.POS.BusinessEngine.DataAccess;
using Evvevo.POS.Platform.SyncEngine;
using System.Reflection;

namespace Evvevo.POS.Platform.Sales.ViewModel
{
    public partial class BillGridLibViewModel : ViewModelBase<SalesLibViewModel>
    {
        /// <summary>
        /// Returns the refreshed product in Result. On an exception, InternalException is set and
        /// Result stays as the input product.
        /// </summary>
        public async Task<OperationResult<Product>> GetLiveProduct(Product product, bool isPerformingEancodeOptimization, CancellationToken token = default)
        {
            // Seeding with the input product means that a lookup with an error, or with no result,
            // returns the caller's product unchanged rather than null.
            var operationResult = new OperationResult<Product> { Result = product };
            Log.Info("Inside GetLiveProduct", MethodBase.GetCurrentMethod(), "");
            Log.Info("liveProduct Product Id in GetLiveProduct :  " + product?.Id, MethodBase.GetCurrentMethod(), "");
            try
            {
                OperationResult<Product> liveProduct;
                // The server path needs both LiveProductFetching and IsLiveStockEnabled. If either
                // is off, the local store is used.
                if (AppSettings.WebReporter.AppType.LiveProductFetching && AppSettings.WebReporter.IsLiveStockEnabled)
                {
                    Log.Info("Inside server Live Product", MethodBase.GetCurrentMethod(), "");
                    liveProduct = await new ProductLiveAccess().GetLiveProductAsync(product, Model.Model.SyncEngine, isPerformingEancodeOptimization,token);
                    // The fallback covers only a null Result from the server. A server result that
                    // has HasError set with a non-null Result goes on to the check below and is
                    // discarded there.
                    if (liveProduct.Result == null)
                    {
                        Log.Info("Inside local Product", MethodBase.GetCurrentMethod(), "");
                        // Uses product.Id without a null check, so a null product throws here and
                        // is handled by the catch block.
                        liveProduct = await Model.ProductAccess.GetProuctByIdAsync(product.Id, Model.Model.SyncEngine, token);
                    }
                }
                else
                {
                    Log.Info("Inside local Product", MethodBase.GetCurrentMethod(), "");
                    liveProduct = await Model.ProductAccess.GetProuctByIdAsync(product.Id, Model.Model.SyncEngine, token);
                }
                // All three conditions must hold before the lookup replaces the seeded result.
                // Otherwise the input product is returned.
                if (liveProduct != null && !liveProduct.HasError && liveProduct.Result != null)
                {
                    var updatedProduct = liveProduct?.Result?.ToModel();
                    Log.Info("liveProduct Product Id  after update:  " + updatedProduct?.Id, MethodBase.GetCurrentMethod(), "");
                    if (updatedProduct != null)
                    {
                        // These selections come from the caller's product, not the lookup, so the
                        // conversion, EAN detail and barcode chosen on the line survive the
                        // refresh. A null product gives false for IsEanCodeBasedConversion.
                        updatedProduct.IsEanCodeBasedConversion = product?.IsEanCodeBasedConversion ?? false;
                        updatedProduct.SelectedConversion =  product?.SelectedConversion?.ToModel();
                        updatedProduct.SelectedEanCodeDetail = product?.SelectedEanCodeDetail?.ToModel();
                        updatedProduct.EasyBarcode = product?.EasyBarcode;
                        // The DO number and its pricing fields (edited price, net loan, down
                        // payment, price-edit flag) are copied only when the caller's DoNumber is
                        // non-empty. With an empty one, the values from the lookup stand.
                        if (!string.IsNullOrEmpty(product.DoNumber))
                        {
                            updatedProduct.DoNumber = product?.DoNumber;
                            updatedProduct.EditedPrice = product.EditedPrice;
                            updatedProduct.NetLoanAmount = product.NetLoanAmount;
                            updatedProduct.DownPayment = product.DownPayment;
                            updatedProduct.IsPriceEditApplied = product.IsPriceEditApplied;
                        }
                        // The merged product goes through ToModel once more before it is returned.
                        operationResult.Result = updatedProduct?.ToModel();
                    }
                    else {
                        // Taken only when ToModel on the lookup result yields null. The raw lookup
                        // result is then returned as-is.
                        operationResult.Result = liveProduct?.Result;
                   }
                }
            }
            catch (Exception ex)
            {
                Exception exception = ex;
                // Any failure is classed as a Data/SQLite error and logged. It is not rethrown, so
                // callers must check InternalException.
                var internalException = ExceptionHandler.Exception(exception, string.Empty, "", "", "",
                InternalExceptionType.Data, ErrorCode.SQLite, ExceptionType.ERROR, true);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
            }

            return operationResult;
        }

        /// <summary>
        /// A local-only variant of GetLiveProduct. It skips the settings check and the server call,
        /// and it restores extra line state that the live variant does not.
        /// </summary>
        private async Task<OperationResult<Product>> GetLiveProductLocal(Product product, bool isPerformingEancodeOptimization, CancellationToken token = default)
       {
            var operationResult = new OperationResult<Product> {Result = product };
            Log.Info("Inside GetLiveProductLocal", MethodBase.GetCurrentMethod(), "");
            Log.Info("liveProduct Product Id in GetLiveProduct :  " + product?.Id, MethodBase.GetCurrentMethod(), "");
            try
            {
                OperationResult<Product> liveProduct;
                Log.Info("Inside local Product", MethodBase.GetCurrentMethod(), "");
                // Reads by product.Id, so a null product throws here and ends in the catch block
                // with the input kept as Result.
                liveProduct = await Model.ProductAccess.GetProuctByIdAsync(product.Id, Model.Model.SyncEngine, token);
                Log.Info("Inside local Product after db operation", MethodBase.GetCurrentMethod(), "");
                if (liveProduct != null && !liveProduct.HasError && liveProduct.Result != null)
                {
                    var updatedProduct = liveProduct?.Result?.ToModel();
                    Log.Info("liveProduct Product Id  after update:  " + updatedProduct?.Id, MethodBase.GetCurrentMethod(), "");
                    if (updatedProduct != null)
                    {
                        updatedProduct.IsEanCodeBasedConversion = product?.IsEanCodeBasedConversion ?? false;
                        updatedProduct.SelectedConversion =  product?.SelectedConversion?.ToModel();
                        updatedProduct.SelectedEanCodeDetail = product?.SelectedEanCodeDetail?.ToModel();
                        updatedProduct.EasyBarcode = product?.EasyBarcode;
                        if (!string.IsNullOrEmpty(product.DoNumber))
                        {
                            updatedProduct.DoNumber = product?.DoNumber;
                            updatedProduct.EditedPrice = product.EditedPrice;
                            updatedProduct.NetLoanAmount = product.NetLoanAmount;
                            updatedProduct.DownPayment = product.DownPayment;
                            updatedProduct.IsPriceEditApplied = product.IsPriceEditApplied;
                        }
                        // Sale-order discrepancy state is taken from the caller. If product is
                        // null, the defaults are false, SODiscrepancyDetails.None and a collapsed
                        // visibility.
                        updatedProduct.IsSODiscrepancy = product?.IsSODiscrepancy ?? false;
                        updatedProduct.SODiscrepancyDetail = product?.SODiscrepancyDetail ?? SODiscrepancyDetails.None;
                        updatedProduct.SODiscrepancyVisibility = product?.SODiscrepancyVisibility ?? Visibility.Collapsed;
                        updatedProduct.SODiscrepancy = product?.SODiscrepancy;
                        // Serial quantity, order item, price level, return quantity and order
                        // reference row are carried over. Without them, a local refresh would
                        // replace the line's pricing and order links with the stored product's
                        // values.
                        updatedProduct.TotalSerialQuantity = product.TotalSerialQuantity;
                        updatedProduct.OrderItemId = product.OrderItemId;
                        updatedProduct.PriceLevelId = product.PriceLevelId;
                        updatedProduct.PriceLevelName = product.PriceLevelName;
                        updatedProduct.SaleReturnQty = product.SaleReturnQty;
                        updatedProduct.IsItemWisePriceLevelApplied = product.IsItemWisePriceLevelApplied;
                        updatedProduct.OrderRefRowNo = product.OrderRefRowNo;
                        operationResult.Result = updatedProduct?.ToModel();

                    }
                    else
                    {
                        operationResult.Result = liveProduct?.Result; 
                    }
                }
            }
            catch (Exception ex)
            {
                Exception exception = ex;
                var internalException = ExceptionHandler.Exception(exception, string.Empty, "", "", "",
                InternalExceptionType.Data, ErrorCode.SQLite, ExceptionType.ERROR, true);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
            }

            return operationResult;
        }

        /// <summary>
        /// Declared async void, so callers cannot await it or see its exceptions. Work after the
        /// first await finishes later than the call that started it.
        /// </summary>
        private async void ResetCartOnEsc(Product product)
        {
            // Does nothing unless a direct quantity edit is in progress.
            if(IsDirectQuantityEdit)
            {
                // Set while the customization calls below run. It is cleared again on every path
                // before the method ends.
                isEscRunning = true;
                // The available customization types are refreshed for the current selection before
                // the "Remove" entry is searched for.
                await Model?.BillGridCustomizationViewModel?.ToFilterAvailableTypesAsync(Model.BillGridCustomizationViewModel.SelectedBillItem);
                var remove = Model?.BillGridCustomizationViewModel?.AvailableTypes?.FirstOrDefault(i => i.Model.UniqueName == "Remove");
                // Proceeds only when a "Remove" type exists, its model derives from
                // BillGridCustomizationExtensionBase, and the bridge reports the product as
                // available.
                if (remove != null && remove.Model is BillGridCustomizationExtensionBase && Model.BillGridCustomizationViewModel.SalesToClientBridge.IsProductAvailable)
                {
                    if (Model.BillGridCustomizationViewModel.SetFocusOnDataGrid)
                    {
                        // Restores the selected bill item from LiveClone before any removal is
                        // applied to it.
                        Model.BillGridCustomizationViewModel.SelectedBillItem = Model.BillGridCustomizationViewModel.LiveClone.ToModel();
                        // When Value.Quantity is 1, the line is deleted through CustomChanges with
                        // an empty list. For any other quantity, the Remove customization is
                        // applied instead.
                        if (Value.Quantity == 1)
                        {
                            Model.BillGridCustomizationViewModel.IsDeleteOperationFromLineItemCustomization = true;
                            Model.BillGridCustomizationViewModel.CustomChanges(new List<ViewModelBase<BillGridCustomizationBase>>());
                        }
                        else
                        {
                            Model.BillGridCustomizationViewModel.Customization(remove);
                        }
                    }
                    else
                    {
                        // Cleared before OnSelectCartUpdate so that the cart update runs with
                        // isEscRunning false.
                        isEscRunning = false;
                        OnSelectCartUpdate(Model.BillGridCustomizationViewModel.LiveClone);
                    }

                    // Whichever branch ran, the selection is cleared, focus is handed back through
                    // the bridge, and SetFocusOnDataGrid is reset.
                    SelectedBillItem = null;
                    Model.BillGridCustomizationViewModel.SalesToClientBridge.CurrentViewOnFocus();
                    Model.BillGridCustomizationViewModel.SetFocusOnDataGrid = false;
                }
                // Reached even when no usable Remove type was found, so both flags are always
                // reset once the edit ends.
                isEscRunning = false;
                IsDirectQuantityEdit = false;
            }
        }
    }
}
