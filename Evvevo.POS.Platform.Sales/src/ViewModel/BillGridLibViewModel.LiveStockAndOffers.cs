/*
 * Checks stock for products entering the bill, recalculates offers over the bill items, applies
 * price-level discounts, and validates profit margin and expiry before a sale goes ahead; it also
 * adjusts the grid's header and margin on scroll. PerformLiveStockAction either sends the whole
 * product list to the stock service or checks each product locally against its SKU stock and the
 * lines already held in list. UpdateProductItem stores its flags in fields and clears old offer
 * totals through RefreshOffer. It then runs PerformOfferCalculation either on a background task,
 * handing the result to UpdateOfferCalculation and OnSelectCartItemCalculation, or by blocking
 * until it finishes. ProfitCalculation relies on CheckMargin to decide whether a low margin gives
 * a warning or blocks the item.
 */
using Evvevo.POS.BusinessAccess.DataAccess;
using Evvevo.POS.BusinessEngine;
using Evvevo.POS.BusinessEngine.DataAccess;
using Evvevo.POS.CoreHelper;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.DataAccess.BusinessAccess;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.Platform.Sales.Helpers;
using Evvevo.POS.WPF.Shared.Controls;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;
using Evvevo.POS.Platform.BillGridCustomization.View;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;


namespace Evvevo.POS.Platform.Sales.ViewModel
{
    public partial class BillGridLibViewModel : ViewModelBase<SalesLibViewModel>
    {
        /// <summary>
        /// Perform live stock action
        /// </summary>
        /// <returns>Whether allowed negative stock or not</returns>
        public async Task<OperationResult<bool>> PerformLiveStockAction(List<Product> products)
        {
            // Result starts false, so in local mode an empty product list returns false with no
            // exception.
            var liveStockActionResult = new OperationResult<bool> { Result = false };
            try
            {
                // With live stock on, the whole list goes to the stock service as one UPDATE
                // registration; otherwise each product is checked locally against its SKU stock.
                if (AppSettings.WebReporter.IsLiveStockEnabled)
                {
                    var liveStockResult = await new StockServiceAccess().BulkLiveStockRegisterAsync(products,
                        Model.CartSegment, Model.Model.SyncEngine, ReserveStockType.UPDATE, CancellationToken.None);

                    // Only an error that carries an exception counts as a failure; it is returned
                    // with the help link and caption of the connection warning. An error without
                    // an exception falls through, and the service's Result is copied.
                    if (liveStockResult.HasError && liveStockResult.InternalException != null)
                    {
                        liveStockActionResult.InternalException = liveStockResult.InternalException;
                        var helpInfo = AlertHelper.GetHelpInfo("UnableToConnectServerWarning");
                        liveStockActionResult.InternalException.HelpLink = helpInfo.HyperLink;
                        liveStockActionResult.InternalException.HelpLinkCaption = helpInfo.HelpLinkCaption;
                        return liveStockActionResult;
                    }

                    liveStockActionResult.Result = liveStockResult.Result;
                }
                else
                {
                    // The first product that fails returns at once, and each passing product sets
                    // Result true, so true comes back only when every product passes.
                    foreach (var item in products)
                    {
                        // This is true for every item as soon as any product in the batch is a
                        // child, so the SKU-based match below then applies to all of them.
                        var isChildAvailable = item.PreparationStatus == "Child" || products.Any(i => i.PreparationStatus == "Child");
                        var wantedQty = item.Quantity;
                        var actualStock = item.SkuDetail.StockQuantity;

                        // With grouping disabled, the product may already be on a line in list, so
                        // that line's quantity is taken off the stock first. A child line uses
                        // Quantity × ConversionFactor, for example stock 10 minus a child line of
                        // 2 × 3 leaves 4. Only the first matching line is subtracted.
                        if (AppSettings.WebReporter.ConfigurationFactory.DisableItemGrouping)
                        {
                            var listItem = list.FirstOrDefault(i => (i.Id == item.Id)
                                                        || (isChildAvailable && i.SkuDetail != null && i.SkuDetail.Id == item.SkuDetail.Id));
                            if (listItem != null)
                                actualStock -= listItem.PreparationStatus == "Child" ? listItem.Quantity * listItem.ConversionFactor : listItem.Quantity;
                        }
                        // Child items compare the rounded wanted quantity × ChildConversionFactor
                        // with stock, and other items compare the quantity directly. Items whose
                        // preparation status is ASSEMBLY, in any letter case, pass regardless of
                        // stock. Example: a child with quantity 2 and factor 0.5 needs 1, which
                        // passes when stock is 1.
                        if ((item.PreparationStatus == "Child"
                                   && DoubleHelper.RoundedDouble(wantedQty * item.ChildConversionFactor) <= actualStock)
                               || (item.PreparationStatus != "Child" && wantedQty <= actualStock)
                               || (item.PreparationStatus?.ConvertUpper() == "ASSEMBLY"))
                        {
                            liveStockActionResult.Result = true;
                            continue;
                        }

                        // The available stock shown to the user is converted back into child
                        // units, for example stock 3 with factor 0.5 becomes 6.
                        if (item.PreparationStatus == "Child")
                        {
                            actualStock = DoubleHelper.RoundedDouble(actualStock / item.ChildConversionFactor);
                        }

                        // The error carries the available quantity and the StockNegativeAllowed
                        // code, and it is returned immediately, so products after this one are not
                        // checked.
                        var exception = ExceptionHelper.StockQtyAvilableException(actualStock);

                        liveStockActionResult.InternalException = ExceptionHandler.Exception(exception, exception.Message,
                            "", "", "", InternalExceptionType.UIException, ErrorCode.StockNegativeAllowed,
                            ExceptionType.ERROR, false, false, false, false, false);

                        liveStockActionResult.Result = false;

                        return liveStockActionResult;
                    }
                }
            }
            catch (Exception exc)
            {
                // Any exception becomes an unhandled-error result. Result keeps whatever value it
                // had when the exception was thrown.
                var internalException = ExceptionHandler.Exception(exc, string.Empty, "", "", "", InternalExceptionType.UIException,
                    ErrorCode.CL_UnhandledException, ExceptionType.ERROR, true, false, false, false, false);
                liveStockActionResult.InternalException = internalException;
            }

            return liveStockActionResult;
        }

        /// <summary>
        /// Of its flags, this method itself reads only toResrtictPerformOfferProcess,
        /// showLoadingWindow and recallProcess (through isRecallProcess); the rest are only stored
        /// in fields here.
        /// </summary>
        public void UpdateProductItem(bool isRemove = false, bool isDealayStart = true,
            bool isCustomerAddAction = false, bool recallProcess = false, bool salesCustomProcss = false, bool toResrtictPerformOfferProcess = false, bool showLoadingWindow = true, string configDetails = "")
        {
            Log.Info($"start UpdateProductItem first", MethodBase.GetCurrentMethod(), "");
            isRemoveItem = isRemove;
            this.isCustomerAddAction = isCustomerAddAction;
            isRecallProcess = recallProcess;
            isSalesCustomProcss = salesCustomProcss;
            creditDetails = configDetails;
            // A null BillItem is treated as empty, and items go to the offer calculation sorted by
            // Key, highest first.
            var billItems = BillItem ?? new List<Product>();
            IEnumerable<Product> item = billItems.OrderByDescending(s => s.Key);

            // Offer totals are cleared before recalculation, except for on-hold carts, the print
            // screen, recall, or restricted offer processing, which keep their current offer
            // amounts.
            if (!(Model.CartSegment.CartType == CartType.OnHold) && !Model.CartSegment.IsPrintScreen && !isRecallProcess && !toResrtictPerformOfferProcess)
            {
                RefreshOffer();
            }

            // Offers are calculated only when billItem has lines and either a line carries flat
            // offers or active offers exist. The cart must also not be on hold or on the print
            // screen, sales orders need ApplyOfferForSalesOrder, and processing must not be
            // restricted; otherwise the items pass through unchanged.
            if (billItem != null && billItem.Count() > 0 && (billItem.Any(i => i.FlatOffers?.Count > 0) || Model.ActiveOffers?.Count > 0) &&
                Model.CartSegment.CartType != CartType.OnHold &&
                (Model.CartSegment.CartType != CartType.SalesOrder || AppSettings.WebReporter.ConfigurationFactory.ApplyOfferForSalesOrder) &&
                !Model.CartSegment.IsPrintScreen && !toResrtictPerformOfferProcess)
            {
                var offers = Model.ActiveOffers;

                // With ConfirmOffersOnlyBeforePayment, only the confirm-before-billing offers are
                // used, and only while a payment action exists; without a payment action no offers
                // are passed. Without that setting all active offers apply.
                if (AppSettings.WebReporter.ConfigurationFactory.ConfirmOffersOnlyBeforePayment &&
                    PaymentAction != null)
                {
                    offers = Model.ConfirmBeforeBillingOffers?.ToList();
                }
                else if (AppSettings.WebReporter.ConfigurationFactory.ConfirmOffersOnlyBeforePayment)
                {
                    offers = null;
                }

                IsBusy = false;

                // Unless the cart is in synchronous mode or has SONOContent, the calculation runs
                // on a worker task. UpdateOfferCalculation handles success, ShowError handles
                // failure, and OnSelectCartItemCalculation runs afterwards. The amount passed is
                // the total minus misc, packing, freight and delivery charges, for example 1000 −
                // 20 packing − 50 delivery = 930.
                if (!Model.CartSegment.IsSynchronousMode && string.IsNullOrEmpty(Model.CartSegment.SONOContent))
                {
                    ExecuteAsync(token => Task.Run(() => new OfferCalculationAccess()
                        .PerformOfferCalculation(offers, item, Value, Model.Model.SyncEngine,
                        PaymentAction != null, Model.TotalViewModel.TotalAmount - (
                        Model.CartSegment.MiscCharges +
                        Model.CartSegment.PackingCharge +
                        Model.CartSegment.FreightCharges +
                        Model.CartSegment.DeliveryCharge),
                        Model.CartSegment,
                        MultipleOfferList,
                        NextProductListResult,
                        IsConfirmationAccepted, token)), UpdateOfferCalculation, ShowWindowHelper.ShowError,
                        null, OnSelectCartItemCalculation, true,
                        waitIndicatorRequired: showLoadingWindow,
                        message: Resources.WPF_Shared_Task_InProgress,
                        disableParentWindow: false);
                    // Returning here means the end log line is not written on the asynchronous
                    // path.
                    return;
                }
                // The synchronous path blocks the calling thread on both the calculation and the
                // result update, then runs OnSelectCartItemCalculationCore directly. Unlike the
                // asynchronous path, it also sets the payment flag for bulk orders.
                var conversion = new OfferCalculationAccess()
                        .PerformOfferCalculation(offers, item, Value, Model.Model.SyncEngine,
                        Model.CartSegment.IsBulkOrder || PaymentAction != null, Model.TotalViewModel.TotalAmount - (
                        Model.CartSegment.MiscCharges +
                        Model.CartSegment.PackingCharge +
                        Model.CartSegment.FreightCharges +
                        Model.CartSegment.DeliveryCharge),
                        Model.CartSegment,
                        MultipleOfferList,
                        NextProductListResult,
                        IsConfirmationAccepted, CancellationToken.None);
                conversion.Wait();
                var updateOffer = UpdateOfferCalculationTask(conversion.Result);
                updateOffer.Wait();
                OnSelectCartItemCalculationCore();
            }
            else
            {
                // With no offer processing, the sorted items are wrapped unchanged in an
                // OfferResult and sent to the same update handlers, so the grid still refreshes.
                var result = new OperationResult<OfferResult>();
                result.Result = new OfferResult { ProductList = item };
                OnUpdateOfferResult(result);
                OnSelectCartItemCalculation(result);
            }
            Log.Info($"end UpdateProductItem last", MethodBase.GetCurrentMethod(), "");
        }

        
        /// <summary>
        /// Being async void, callers cannot await it, so the discount mode may be set after the
        /// caller has moved on. It runs only when InvokeSetPriceLevel is set. Slabs for the product
        /// take precedence over the price-level detail discount, and -1 means no discount.
        /// </summary>
        public async void SetPriceLevelDiscMode(Product product)
        {
            if (product.InvokeSetPriceLevel)
            {
                var priceLevel = await new PriceLevelRepositry().GetPriceLevelByIdAsync(product.PriceLevelId,
                                      Model.Model.SyncEngine, CancellationToken.None, false);

                if (priceLevel != null && priceLevel.Result != null)
                {
                    // -1 stands for no discount when the price level has no detail row for this
                    // product.
                    var priceLevelDisc = priceLevel.Result.PriceLevelDetail?.FirstOrDefault(i => Equals(i.Id, product.Id))?.Discount ?? -1;
                    var priceSlabs = priceLevel.Result.PriceSlabs?.Where(i => Equals(i.ItemId, product.Id)).ToList();

                    if (priceSlabs != null && priceSlabs.Count > 0)
                    {
                        var qty = product.Quantity;
                        // Slab bounds are inclusive at both ends, and the first match wins, so
                        // quantity 5 picks a 1–5 slab over a 5–10 slab. If slabs exist but none
                        // match, the detail discount is not used.
                        var priceSlab = priceSlabs.FirstOrDefault(i => i.StartValue <= qty && i.EndValue >= qty);
                        if (priceSlab != null && priceSlab.Discount != -1)
                        {
                            product.ItemPLDiscMode = ItemDiscMode.PriceListDiscount;
                            product.PriceListDiscount = priceSlab.Discount;
                        }
                    }
                    else if (priceLevelDisc != -1)
                    {
                        product.ItemPLDiscMode = ItemDiscMode.PriceListDiscount;
                        product.PriceListDiscount = priceLevelDisc;
                    }
                }

                // The flag is cleared even when no price level was found, so each request triggers
                // one lookup.
                product.InvokeSetPriceLevel = false;
            }
        }

        /// <summary>
        /// Returns false to stop the item and true to let it through. A failed or missing profit
        /// result is reported as a client error and stops the item.
        /// </summary>
        public async Task<bool> ProfitCalculation(Product product, SkuDetail sku, double qty, double fqty)
        {
            using (var profitCalculatorAccess = new ProfitCalculatorAccess())
            {
                var taxCalculator = new TaxCalculatorAccess();
                var Item = new List<Product> { product };
                var Result = taxCalculator.CalculateTaxForCartAsync(Item, Model.CartSegment, Model.Model.SyncEngine, CancellationToken.None, "");
                var value = await profitCalculatorAccess.ProfitCalculateForProductAsync(Item[0], sku, qty, fqty, Model.Model.SyncEngine, CancellationToken.None);

                if (value == null || (!value.Result && value.HasError))
                {
                    ResetUpdateProcessProperties();
                    Model.Model.ClientException(value.InternalException);
                    return false;
                }
                // The margin check runs only when a margin setting is on, profit succeeded,
                // CheckMargin fails, and the product was not validated before. The flag is set
                // before any alert, so a later call for the same product skips the check, even
                // after a block.
                if ((AppSettings.WebReporter.ConfigurationFactory.ControlOnMinimumMargin || AppSettings.WebReporter.ConfigurationFactory.WarningOnMinimumMarginControl)
                    && value.Result && !CheckMargin(product, sku) && !product.IsProfitValidated)
                {
                    product.IsProfitValidated = true;
                    // With both settings on, the user is warned and the item is allowed; with
                    // control alone, an error blocks the item; with warning alone, the user is
                    // warned and the item is allowed. The threshold shown is the product minimum
                    // when it exceeds the item margin, otherwise the configured minimum. For
                    // example, with product minimum 0, config 15 and margin 10, the message shows
                    // 15.
                    if (AppSettings.WebReporter.ConfigurationFactory.ControlOnMinimumMargin)
                    {
                        if (AppSettings.WebReporter.ConfigurationFactory.WarningOnMinimumMarginControl)
                        {
                            if (product.MinimumMargin > sku.ItemMarginPercentage)
                            {
                                AlertHelper.AlertProfitMarginForItems(sku.ItemMarginPercentage, product.MinimumMargin);
                                return true;
                            }
                            else
                            {
                                AlertHelper.AlertProfitMarginForItems(sku.ItemMarginPercentage, AppSettings.WebReporter.ConfigurationFactory.MinimumMarginFromProfitConfig);
                                return true;
                            }
                        }
                        else
                        {
                            if (product.MinimumMargin > sku.ItemMarginPercentage)
                            {
                                ShowWindowHelper.ShowError(ExceptionHelper.ProfitMarginException(sku.ItemMarginPercentage, product.MinimumMargin), Resources.NotAllowed, System.Windows.MessageBoxImage.Warning);
                                return false;
                            }
                            else
                            {
                                ShowWindowHelper.ShowError(ExceptionHelper.ProfitMarginException(sku.ItemMarginPercentage, AppSettings.WebReporter.ConfigurationFactory.MinimumMarginFromProfitConfig), Resources.NotAllowed, System.Windows.MessageBoxImage.Warning);
                                return false;
                            }
                        }
                    }
                    else
                    {
                        if (product.MinimumMargin > sku.ItemMarginPercentage)
                        {
                            AlertHelper.AlertProfitMarginForItems(sku.ItemMarginPercentage, product.MinimumMargin);
                            return true;
                        }
                        else
                        {
                            AlertHelper.AlertProfitMarginForItems(sku.ItemMarginPercentage, AppSettings.WebReporter.ConfigurationFactory.MinimumMarginFromProfitConfig);
                            return true;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// A positive product minimum takes precedence, and the configured minimum applies only
        /// when the product has none. Example: product 12 with margin 10 fails; product 0, config 8
        /// with margin 10 passes. With neither margin setting on, the margin always passes.
        /// </summary>
        public bool CheckMargin(Product product, SkuDetail skudetail)
        {
            if (AppSettings.WebReporter.ConfigurationFactory.ControlOnMinimumMargin || AppSettings.WebReporter.ConfigurationFactory.WarningOnMinimumMarginControl)
            {
                if (product.MinimumMargin > 0)
                {
                    if (product.MinimumMargin > skudetail.ItemMarginPercentage)
                    {
                        return false;
                    }
                    return true;
                }
                else if (AppSettings.WebReporter.ConfigurationFactory.MinimumMarginFromProfitConfig > 0 &&
                         AppSettings.WebReporter.ConfigurationFactory.MinimumMarginFromProfitConfig > skudetail.ItemMarginPercentage)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// No await occurs, so this runs synchronously. An expiry equal to this fixed date skips
        /// every check.
        /// </summary>
        public async Task<bool> ExpiryValidation(SkuDetail sku)
        {
            var defaultDate = new DateTime(1999, 7, 1, 0, 0, 0);
            // The expiry is converted to local time so it compares correctly with DateTime.Now.
            var expiryDate = sku.ExpiresAt.DateTime.ToLocalTime();
            if (!DateTime.Equals(defaultDate, expiryDate))
            {
                // The checks run in order: expired blocks, the warn window lets the user cancel
                // with No, the do-not-allow window blocks, and a 90-day window only informs. With
                // warn 30 and block 10, an item expiring in 5 days shows the warning and, if
                // accepted, is then blocked.
                if (expiryDate < DateTime.Now)
                {
                    AlertHelper.AlertExpiry(expiryDate.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture));
                    return false;
                }
                // Expired items have already returned, so a setting of 0 or less never triggers
                // this window.
                var expiryDays = (expiryDate < DateTime.Now.AddDays(AppSettings.WebReporter.ConfigurationFactory.WarnIfExpiryIsWithinNDays));
                if (expiryDays)
                {
                    if (AlertHelper.AlertExpiryWarning(expiryDate.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture)) == DialogResult.No)
                    {
                        return false;
                    }
                }
                expiryDays = (expiryDate < DateTime.Now.AddDays(AppSettings.WebReporter.ConfigurationFactory.DoNotAllowIfExpiryIsWithinNDays));
                if (expiryDays)
                {
                    AlertHelper.AlertExpiryControl(expiryDate.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture));
                    return false;
                }
                // This fixed 90-day notice ignores the settings and does not stop the item.
                if (expiryDate < DateTime.Now.AddDays(90))
                {
                    AlertHelper.AlertShortExpiryWarning(expiryDate.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture));
                }
            }
            return true;
        }
        /// <summary>
        /// Clears the offer amounts, codes and scheme mode on the cart and totals, so discounts
        /// from an earlier calculation do not survive a recalculation.
        /// </summary>
        public void RefreshOffer()
        {
            Model.CartSegment.TotalSpecialBillDiscountAmount = 0;
            Model.CartSegment.TotalSchemeBillDiscountAmount = 0;
            Model.CartSegment.IsOfferApplied = false;
            Model.CartSegment.OfferCode = 0;
            Model.CartSegment.SchemeOfferCode = 0;
            Model.TotalViewModel.TotalSchemeBillDiscount = 0;
            Model.TotalViewModel.TotalSpecialBillDiscount = 0;
            Model.TotalViewModel.SpecialOfferResult = 0;
            Model.TotalViewModel.SchemeOfferResult = 0;
            Model.CartSegment.SchemeBillDiscountMode = DiscountMode.Nil;
        }

        /// <summary>
        /// Sets list from BillItem only while it is still null, so a list already built is kept
        /// after a recall.
        /// </summary>
        public void SetLocalListAfterRecall()
        {
            if (list == null)
            {
                list = BillItem;
            }
        }

        /// <summary>
        /// Unlike UpdateProductItem, this clears offers unconditionally, then refreshes the sorted
        /// items and re-applies the offer result.
        /// </summary>
        public void RefreshCartItems(bool fullRefresh = false)
        {

            RefreshOffer();
            var billItems = BillItem ?? new List<Product>();
            IEnumerable<Product> item = billItems.OrderByDescending(s => s.Key);
            RefreshItems(item);
            OfferCalculationResult(item, "", fullRefresh);
        }
        /// <summary>
        /// Wraps the Task version so it fits ExecuteAsync's success callback; being async void, its
        /// exceptions cannot be observed by the caller.
        /// </summary>
        public async void UpdateOfferCalculation(OperationResult<OfferResult> result)
        {
           await UpdateOfferCalculationTask(result);   
        }
        /// <summary>
        /// The offer result goes through updateProductItemAfterAction, which asks for the offer
        /// confirmations and choices it needs and then applies the result.
        /// </summary>
        public async Task UpdateOfferCalculationTask(OperationResult<OfferResult> result)
        {
            await updateProductItemAfterAction(result, false, false, false);
        }
        /// <summary>
        /// In touch view with an always-on scroll bar, the empty header is visible exactly when the
        /// vertical bar is. In other views, the right margin is 8 unless the right-hand option is
        /// on. With the right-hand option on, the margin is set to 0 only while the bar is visible
        /// and is left unchanged when it is hidden.
        /// </summary>
        public void Scroll(object parameter)
        {
            if (parameter is ScrollChangedEventArgs args && args.OriginalSource is ScrollViewer sv)
            {
                if (ConfigFileResolver.ConfigInfo.View == Core.Settings.View.Touch)
                {
                    if (ConfigFileResolver.ConfigInfo.AlwaysOnScrollBar)
                    {
                        if (sv.ComputedVerticalScrollBarVisibility == Visibility.Visible)
                        {
                            EmptyHeaderVisibility = Visibility.Visible;
                        }
                        else
                        {
                            EmptyHeaderVisibility = Visibility.Collapsed;
                        }
                    }
                }
                else
                {
                    if (sv.ComputedVerticalScrollBarVisibility == Visibility.Visible)
                    {
                        if (!ConfigFileResolver.ConfigInfo.EnableRightHandOption)
                        {
                            ScrollViewerMargin = new System.Windows.Thickness(0, 0, 8, 0);
                        }
                        else
                        {
                            ScrollViewerMargin = new System.Windows.Thickness(0, 0, 0, 0);
                        }
                    }
                    else
                    {
                        if (!ConfigFileResolver.ConfigInfo.EnableRightHandOption)
                        {
                            ScrollViewerMargin = new System.Windows.Thickness(0, 0, 8, 0);
                        }
                    }
                }
            }
        }
    }
}
