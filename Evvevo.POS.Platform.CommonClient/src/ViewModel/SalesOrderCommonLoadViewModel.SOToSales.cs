/*
 * Loads a chosen sales order into the active sale. It checks that the order can be loaded, fetches
 * the full order and copies it into the cart. It then checks the customer, the connection and
 * stock, and marks each product line with any discrepancy before publishing the result to the bill
 * grid and sales view models. A check that fails returns its own SOLoadState at once, so later
 * steps run only after earlier ones pass. The loading window field is closed and set to null on
 * the held-order path, after a successful fetch and on any exception. The returned state is also
 * stored on the stock response handed to the bill grid.
 */
using Evvevo.POS.BusinessAccess;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.DataAccess.BusinessAccess;
using Evvevo.POS.DomainHelper.BusinessEngine.DataAccess;
using Evvevo.POS.Platform.CommonClient.Helpers;
using Evvevo.POS.Platform.Sales.ViewModel;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    public partial class SalesOrderCommonLoadViewModel : OkCancelViewModel<SalesViewModel>
    {
        /// <summary>
        /// fromBulkOrder sets both bulk and synchronous mode on the cart, and fromGenerateInvoice
        /// is passed through to the sale fetch. Any exception is logged and mapped to Fail.
        /// </summary>
        public async Task<SOLoadState> InitializeSOToSales(CancellationToken token, bool fromBulkOrder = false, bool fromGenerateInvoice = false)
        {
            try
            {
                // Starts as Success and may become SoToSalesStockMisMatch or SoToSalesVoidProducts
                // further down; those two states still finish the load instead of returning early.
                SOLoadState sOLoadState = SOLoadState.Success;

                // Cache details
                bool caching = await ValidationHelper.ValidateSalesOrderLoad(SelectedSalesOrderItem.OrderNo, SelectedSalesOrderItem.OrderNoWithPrefix, Model.Model.SyncHelper.SyncEngine, token);
                // A false validation returns SoAlreadyLoadedInHold without fetching anything,
                // closing the loading window first.
                if (!caching)
                {
                    sOLoadState = SOLoadState.SoAlreadyLoadedInHold;
                    if (window != null)
                    {
                        window.Close();
                        window = null;
                    }
                    return sOLoadState;
                }

                // Get the Sale detail by sale ID ...
                long SaleID = (SelectedSalesOrderItem.Id > 0 || string.IsNullOrEmpty(SelectedSalesOrderItem.TransactionPrefix)) ? SelectedSalesOrderItem.Id : long.Parse(SelectedSalesOrderItem.TransactionPrefix);
                // SaleID is the item's Id when that is positive or TransactionPrefix is empty;
                // otherwise the prefix is parsed as a number, so Id 0 with prefix "42" gives 42.
                // Third-party login mode fetches by this ID, other modes by OrderNo. A non-numeric
                // prefix makes long.Parse throw, which ends in the catch as Fail.
                OperationResult<SalesOrderCommon> salesResult = await new SalesOrderCommonRepoAccess().GetSaleFromID(AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? SaleID : SelectedSalesOrderItem.OrderNo, Model.Model.SyncHelper.SyncEngine, token, true, fromGenerateInvoice);
                if (!salesResult.HasError)
                {
                    if (salesResult.Result != null)
                    {
                        LoadedSalesOrderItem = salesResult.Result;
                    }
                    else
                    {
                        // A successful call with no order is split on the configured post error
                        // code: that one code maps to Fail, any other value to SoFetchingFail.
                        if (AppSettings.WebReporter.SaleOrderPostErrorCode == "ZAK-3000-9255")
                        {
                            sOLoadState = SOLoadState.Fail;
                            return sOLoadState;
                        }
                        else
                        {
                            sOLoadState = SOLoadState.SoFetchingFail;
                            return sOLoadState;
                        }
                    }
                }
                else
                {
                    // Repository errors are reported as SoFetchingFail, the same state as an empty
                    // result with any other error code.
                    sOLoadState = SOLoadState.SoFetchingFail;
                    return sOLoadState;
                }
                if (window != null)
                {
                    window.Close();
                    window = null;
                }
                // The loading flag is set on the current cart before ToAssignCartValues runs; the
                // cart that call returns then replaces Model.CartSegment.
                Model.CartSegment.IsSoToSalesLoadingProcess = true;
                Model.CartSegment = await ToAssignCartValues(Model.CartSegment, LoadedSalesOrderItem);

                // Customer is read here, before the null check on the customer further down. A
                // cart without a customer skips the outstanding lookup.
                OperationResult<CustomerOutstanding> outstandingResult = Model.CartSegment.Customer is Customer ? await new CustomerBuildHelper().GetCustomerOutstandingDetails((Model.CartSegment.Customer as Customer).Id, token) : null;

                // A negative TotalBalance becomes an advance: -250 gives an AdvanceAmount of 250
                // on both the total view and the cart, and ShouldResetAdvanceAmount is raised.
                // Zero or positive balances, errors and missing results leave the advance
                // unchanged.
                if (outstandingResult != null && !outstandingResult.HasError && outstandingResult.Result != null)
                {
                    if (outstandingResult.Result.TotalBalance * -1 > 0)
                    {
                        Model.TotalViewModel.AdvanceAmount = outstandingResult.Result.TotalBalance * -1;
                        Model.CartSegment.AdvanceAmount = outstandingResult.Result.TotalBalance * -1;
                        Model.CartSegment.ShouldResetAdvanceAmount = true;
                    }
                }

                // When AllowJantaSales is off, a missing customer or one with status "I" stops the
                // load with InActiveCustomer. The cart has already been replaced by this point.
                if (!AppSettings.WebReporter.ConfigurationFactory.AllowJantaSales && (Model.CartSegment.Customer == null || (Model.CartSegment.Customer as Customer)?.Status == "I"))
                {
                    sOLoadState = SOLoadState.InActiveCustomer;
                    return sOLoadState;
                }
                // Both flags follow fromBulkOrder, so a bulk-order load always runs the cart in
                // synchronous mode.
                Model.CartSegment.IsBulkOrder = fromBulkOrder;
                Model.CartSegment.IsSynchronousMode = fromBulkOrder;

                // With live product fetching and live stock both on, a failed connection check
                // returns ServerConnectionFailed before any product is read.
                if (AppSettings.WebReporter.AppType.LiveProductFetching && AppSettings.WebReporter.IsLiveStockEnabled)
                {
                    if (!await CheckConnectionHelper.CheckConnection(AppSettings.WebReporter.WebReporterLink, 2))
                    {
                        sOLoadState = SOLoadState.ServerConnectionFailed;
                        return sOLoadState;
                    }
                }
                // The discrepancy flag is reset before the products are built, so the new load
                // starts with it open.
                Model.BillGridCustomizationViewModel.BillGridToSalesBridge.IsAutoLoadDiscrepencyClosed = false;
                var products = await GetSaleProducts(LoadedSalesOrderItem.Products.ToArray(), LoadedSalesOrderItem);
                // A null stock response means validation itself failed, which is reported before
                // any product is looked at.
                StockValidationResponse stockResponse = await ToCheckStockValidation(products, token);

                if (stockResponse == null)
                {
                    sOLoadState = SOLoadState.SoToSalesStockValidationFailed;
                    return sOLoadState;
                }
                // A single product that could not be fetched blocks the whole load as
                // YetToSyncProduct.
                if (products.Any(i => i.IsUnableToFetch))
                {
                    sOLoadState = SOLoadState.YetToSyncProduct;
                    return sOLoadState;
                }
                // Each product reported short of stock is flagged Insufficient Stock, has its SKU
                // detail cleared and is appended to the binding list the grid will show.
                if (stockResponse?.InsufficientStockProduct?.Count() > 0)
                {
                    foreach (var product in stockResponse.InsufficientStockProduct)
                    {
                        product.IsSODiscrepancy = true;
                        product.SODiscrepancyDetail = SODiscrepancyDetails.SODiscrepancyInsufficientStock;
                        product.SODiscrepancy = "Insufficient Stock";
                        product.SODiscrepancyVisibility = Visibility.Visible;
                        product.SkuDetail = null;
                        stockResponse.BindingProducts.Add(product);
                    }
                }
                // Any matched product makes the result SoToSalesStockMisMatch. Fetched matches are
                // classified in order: a standard item with at most one SKU is short of stock, a
                // serialized item with no serial number needs a serial, and a standard item with
                // several SKUs needs a batch outside the lubricant vertical. The serial and batch
                // cases apply only when the order does not track serial and batch in the package;
                // anything else is kept, and unfetched matches are not added.
                if (stockResponse?.MatchProductList?.Count > 0)
                {
                    sOLoadState = SOLoadState.SoToSalesStockMisMatch;
                    List<Product> matchproduct = stockResponse.MatchProductList.Select(i => i.Product).ToList();
                    foreach (var currentItem in matchproduct)
                    {
                        if (currentItem.IsUnableToFetch == false)
                        {
                            // ConvertUpper makes the product type comparison case-insensitive in
                            // this branch.
                            if (StringHelper.ConvertUpper(currentItem.ProductType) == "STANDARD" && !(currentItem.SkuDetails.Count() > 1))
                            {
                                currentItem.IsSODiscrepancy = true;
                                currentItem.SODiscrepancyDetail = SODiscrepancyDetails.SODiscrepancyInsufficientStock;
                                currentItem.SODiscrepancy = "Insufficient Stock";
                                currentItem.SODiscrepancyVisibility = Visibility.Visible;
                            }
                            else if (StringHelper.ConvertUpper(currentItem.ProductType) == "SERIALIZED" && currentItem.SerialNumber == null && LoadedSalesOrderItem.IsTrackSerialBatchInPackage == false)
                            {
                                currentItem.IsSODiscrepancy = true;
                                currentItem.SODiscrepancyDetail = SODiscrepancyDetails.SODiscrepancyDuetoSerialItem;
                                currentItem.SODiscrepancy = "Yet to map serial number";
                                currentItem.SODiscrepancyVisibility = Visibility.Visible;
                            }
                            else if (!AppSettings.WebReporter.CurrentBaseProduct.LubricantVertical && StringHelper.ConvertUpper(currentItem.ProductType) == "STANDARD" && currentItem.SkuDetails.Count() > 1 && LoadedSalesOrderItem.IsTrackSerialBatchInPackage == false)
                            {
                                currentItem.IsSODiscrepancy = true;
                                currentItem.SODiscrepancyDetail = SODiscrepancyDetails.SODiscrepancyDuetoBatchItem;
                                currentItem.SODiscrepancy = "Yet to map batch";
                                currentItem.SODiscrepancyVisibility = Visibility.Visible;
                                currentItem.SkuDetail = null;
                            }
                            else
                            {
                                // Outside the lubricant vertical a clean match loses its chosen
                                // SKU and goes through UpdateProduct; inside it the item is added
                                // unchanged.
                                if (!AppSettings.WebReporter.CurrentBaseProduct.LubricantVertical)
                                {
                                    currentItem.SkuDetail = null;
                                    UpdateProduct(currentItem);
                                }
                            }
                            stockResponse.BindingProducts.Add(currentItem);
                        }
                    }
                }
                else
                {
                    // With no matches and nothing bound, every loaded product is bound and flagged
                    // as a discrepancy, giving SoToSalesVoidProducts; only Standard items with no
                    // SKU get the Insufficient Stock text.
                    if (stockResponse != null && stockResponse?.BindingProducts?.Count() == 0)
                    {
                        sOLoadState = SOLoadState.SoToSalesVoidProducts;
                        stockResponse.BindingProducts = products;
                        foreach (var product in stockResponse.BindingProducts)
                        {
                            product.IsSODiscrepancy = true;
                            product.SODiscrepancyVisibility = Visibility.Visible;
                            if ((product.ProductType == "Standard") && !(product.SkuDetails.Count() > 0))
                            {
                                product.SODiscrepancyDetail = SODiscrepancyDetails.SODiscrepancyInsufficientStock;
                                product.SODiscrepancy = "Insufficient Stock";
                            }
                        }
                    }
                }
                // Inactive products, compared case-insensitively, are marked Inactive Item in
                // whichever list was bound above. Status must not be null for a bound product,
                // since ToUpperInvariant is called on it.
                if (stockResponse?.BindingProducts?.Count() > 0 && stockResponse.BindingProducts.Any(i => i.Status.ToUpperInvariant() == "Inactive".ToUpperInvariant()))
                {
                    foreach (var item in stockResponse.BindingProducts.Where(i => i.Status.ToUpperInvariant() == "Inactive".ToUpperInvariant()))
                    {
                        item.IsSODiscrepancy = true;
                        item.SODiscrepancyDetail = SODiscrepancyDetails.SODiscrepancyInsufficientStock;
                        item.SODiscrepancy = "Inactive Item";
                        item.SODiscrepancyVisibility = Visibility.Visible;
                    }
                }
                // The grid receives a new list holding the same product objects, so adding or
                // removing items in one list does not change the other.
                Model.BillGridViewModel.BillItem = new List<Product>(stockResponse?.BindingProducts);
                Model.BillGridViewModel.SONoVisiblity = Visibility.Visible;
                var loadedsale = Model.CartSegment.SalesOrderDetail as SalesOrderCommon;
                // Third-party login mode shows the prefixed order number, and other modes format
                // the cart's SalesOrderNumber with the SO_No resource. In third-party mode the
                // cart's SalesOrderDetail must be a SalesOrderCommon, or the null cast result
                // throws here.
                Model.BillGridViewModel.SONoContent = AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? loadedsale.OrderNoWithPrefix : string.Format(CultureInfo.InvariantCulture, Resources.SO_No, Model.CartSegment.SalesOrderNumber.ToString());
                Model.SalesCustmizationViewModel.SONoContent = AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? loadedsale.OrderNoWithPrefix : string.Format(CultureInfo.InvariantCulture, Resources.SO_No, Model.CartSegment.SalesOrderNumber.ToString());
                Model.SalesCustmizationViewModel.SONoVisiblity = Visibility.Visible;
                // When RestrictDeliveryTypeInLoadSo is on and an SO number is shown, the delivery
                // type, ship-to removal and delivery bill controls are collapsed. The delivery
                // type border follows the delivery type visibility.
                Model.SalesCustmizationViewModel.DeliveryTypeViewModel.ShowDeliveryTypeVisibility = AppSettings.WebReporter.AppType.RestrictDeliveryTypeInLoadSo && !string.IsNullOrEmpty(Model.SalesCustmizationViewModel.SONoContent) ? Visibility.Collapsed : Visibility.Visible;
                Model.DeliveryViewModel.RemoveShipToVisiblity = AppSettings.WebReporter.AppType.RestrictDeliveryTypeInLoadSo && !string.IsNullOrEmpty(Model.SalesCustmizationViewModel.SONoContent) ? Visibility.Collapsed : Visibility.Visible;
                Model.SalesCustmizationViewModel.IsDeliveryBillVisibility = AppSettings.WebReporter.AppType.RestrictDeliveryTypeInLoadSo && !string.IsNullOrEmpty(Model.SalesCustmizationViewModel.SONoContent) ? Visibility.Collapsed : Visibility.Visible;
                Model.SalesCustmizationViewModel.DeliveryTypeViewModel.DeliveryTypeBorderVisibility = Model.SalesCustmizationViewModel.DeliveryTypeViewModel.ShowDeliveryTypeVisibility;
                // Offers marked DontApply are removed in place, then bill-level offers are
                // filtered out into a new list; a null offer list stays null.
                Model.BillGridViewModel.MultipleOfferList?.RemoveAll(i => i.DontApply);
                Model.BillGridViewModel.MultipleOfferList = Model.BillGridViewModel.MultipleOfferList?.Where(i => i.MultipleOffertype != MultipleOffertype.Bill)?.ToList();
                // Price and bill discount confirmations are rechecked only when the customer view
                // has a customer.
                if (Model.CustomerViewViewModel.Customer != null)
                {
                    await Model.CustomerViewViewModel.ToCheckPriceAndBillDiscountConfirmations(true);
                }
                // The final state is attached to the stock response before the grid takes it, so
                // the grid holds the same state the caller receives.
                stockResponse.SOLoadState = sOLoadState;
                Model.BillGridViewModel.StockValidationResponse = stockResponse;
                return sOLoadState;
            }
            catch (Exception ex)
            {

                if (window != null)
                {
                    window.Close();
                    window = null;
                }

                // Every exception ends here: the window is closed first, then the error is logged
                // under FailedSalesOrderLookup and the load returns Fail.
                var excep = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.BusinessLogic,
                    ErrorCode.FailedSalesOrderLookup, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(excep, System.Reflection.MethodBase.GetCurrentMethod());
                return SOLoadState.Fail;
            }
        }
    }
}
