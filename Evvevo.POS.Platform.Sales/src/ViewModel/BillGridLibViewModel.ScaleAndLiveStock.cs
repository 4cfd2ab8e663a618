/*
 * Handles the sales bill grid's item-binding steps: GST registration checks, weighing-scale reads
 * and stock validation before an item is accepted. A scale read runs in the background through
 * ExecuteAsync. Its result either sets the current item's (Value) quantity or sends the item to
 * EditCartItem, and then flows into BindSalesItemInternelLiveStockCall. That method picks a stock
 * path from settings, cart type and product type. Each path passes an OperationResult to
 * GetResult, either directly, through StockValidationException or, for live-stock reservation, via
 * GetResultAsync. Offer-calculation callbacks apply offer results, run a pending payment action
 * once and return focus to the search view.
 */
using Evvevo.POS.BusinessEngine.DataAccess;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper;
using Evvevo.POS.CoreHelper.DataBase;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DataAccess.BusinessAccess;
using Evvevo.POS.Platform.BillGridCustomization.ViewModel;
using Evvevo.POS.Platform.Sales.Helpers;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace Evvevo.POS.Platform.Sales.ViewModel
{
    public partial class BillGridLibViewModel : ViewModelBase<SalesLibViewModel>
    {
        /// <summary>
        /// Returns false when the line must not be added. That happens when the customer is a
        /// GST-registered business (regular or temporary, not exempted, not treated as a consumer),
        /// the location is GST-registered, and the product's exemption differs from the bill type
        /// from GetBillType. For example, an exempted product on a Taxable bill is refused. Every
        /// other case returns true.
        /// </summary>
        private bool RegisteredBillValidation(CoreHelper.DataBase.Models.Product product, List<CoreHelper.DataBase.Models.Product> products)
        {
            var billType = GetBillType(products);

            if (Model.CartSegment.Customer is Customer customer && !customer.IsTreatAsConsumer && !customer.IsGstExempted && (customer.GstType == CustomerRegType.Regular.ToString() || customer.GstType == CustomerRegType.RegisteredButTemporary.ToString()) && AppSettings.WebReporter.ConfigurationFactory.Location.GstRegType == RegType.GST)
            {
                if ((product.IsGstExempted && (billType == BillType.Taxable)) || (!product.IsGstExempted && (billType == BillType.Excempted)))
                {
                    // With GSTValidations off, the mismatch is only reported and the line is
                    // refused; with it on, the user may choose to continue.
                    if (!AppSettings.WebReporter.AppType.GSTValidations)
                    {
                        AlertHelper.GSTRegularBusinessValidationOkMessage();
                        return false;
                    }
                    else
                    {
                        // Answering Yes marks the customer as a consumer, so the outer condition
                        // fails on later calls and further mismatched items pass without asking
                        // again.
                        if (AlertHelper.GSTRegularBusinessValidation() == DialogResult.Yes)
                        {
                            (Model.CartSegment.Customer as Customer).IsTreatAsConsumer = true;
                            return true;
                        }
                        return false;
                    }
                }
                else
                {
                    return true;
                }
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Clears the busy flags on the parent sales view model and on this one, then reads the
        /// scale off the UI thread. The reading goes to WeigingScaleActionResult and failures go to
        /// ShowWindowHelper.ShowError.
        /// </summary>
        private async Task WeigingScaleTrigger()
        {
            var SalesLibViewModel = Model.Model.SalesToClientBridge.ParentModel as ViewModelBase;
            SalesLibViewModel.IsBusy = false;
            IsBusy = false;
            ExecuteAsync(
                token => Task.Run(() => WeigingScaleAction(token)),
                null,
                ShowWindowHelper.ShowError,
            null,
            WeigingScaleActionResult,
                    true,
                true,
                Resources.Fetching_Item_Qty,
                false,
                SalesLibViewModel);
        }
        /// <summary>
        /// Exceptions from the scale are caught, logged and stored as InternalException on an empty
        /// result, so the callback receives an error result rather than a thrown exception.
        /// </summary>
        private async Task<OperationResult<WeighingScaleResponse>> WeigingScaleAction(CancellationToken token)
        {
            OperationResult<WeighingScaleResponse> operationResult = new OperationResult<WeighingScaleResponse>();
            try
            {
                var result = await PeripheralsHelper.GetWeighingScaleResponse(token);
                operationResult = result;
                Log.Info($"Id in WeigingScaleAction : {result?.Result?.Status}", MethodBase.GetCurrentMethod());
            }
            catch (Exception e)
            {
                var exception = ExceptionHandler.Exception(e, e.Message, string.Empty, string.Empty, string.Empty, InternalExceptionType.BusinessLogic, ErrorCode.CL_WeighingScaleProcess, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(exception, MethodBase.GetCurrentMethod());
                operationResult.InternalException = exception;
            }
            return operationResult;
        }
        private async void WeigingScaleActionResult(OperationResult<WeighingScaleResponse> result)
        {
            Log.Info("Inside WeigingScaleActionResult", MethodBase.GetCurrentMethod());
            if (!result.HasError && result.Result != null)
            {
                // The reading is converted with the invariant culture and rounded to the item's
                // decimal digits; e.g. 1.2346 with 3 digits gives 1.235, and 0.0004 gives 0.
                var roundOffQuantity = Math.Round(Convert.ToDouble(result.Result.Value, CultureInfo.InvariantCulture), Value.DecimalDigitsValue);
                // A reading that rounds to zero is handled like a failed read: the item goes to
                // EditCartItem with IsWeighableFailure set only while that call runs.
                if (roundOffQuantity == 0)
                {
                    Value.IsWeighableFailure = true;
                    // If EditCartItem returns false, binding is completed with no stock check;
                    // otherwise the stock check follows.
                    if (!await EditCartItem(Value, true))
                    {
                        Value.IsWeighableFailure = false;
                        OnCompleteBindItemRunning();
                        return;
                    }
                    Value.IsWeighableFailure = false;
                    await BindSalesItemInternelLiveStockCall();
                }
                else
                {
                    Value.Quantity = roundOffQuantity;
                    await BindSalesItemInternelLiveStockCall();
                }
            }
            else
            {
                // An error or an empty result takes the same path as a zero reading.
                Value.IsWeighableFailure = true;
                if (!await EditCartItem(Value, true))
                {
                    Value.IsWeighableFailure = false;
                    OnCompleteBindItemRunning();
                    return;
                }
                Value.IsWeighableFailure = false;
                await BindSalesItemInternelLiveStockCall();
            }
        }

        /// <summary>
        /// Returns the stock available to the item (Value by default), taken from its SKU, or 0
        /// when it has none. The stock is reduced by lines already on the bill only when batches
        /// may be grouped and a bill is being edited; otherwise the SKU stock is returned
        /// unchanged.
        /// </summary>
        private double GetActualStock(Product product = null)
        {
            product = product == null ? Value : product;
            double actualstock = product.SkuDetail?.StockQuantity ?? 0;
            if (!AppSettings.WebReporter.ConfigurationFactory.DoNotGroupBatches && product.SkuDetail != null && Model.CartSegment.IsBillEdit)
            {
                // The reduction also needs the product itself on the bill and a non-zero stock;
                // otherwise the SKU stock stands.
                if (Model.BillGridViewModel.BillItem.Any(i => i.Id == product.Id) && actualstock != 0)
                {
                    double initialValue = actualstock;
                    // Matching lines share the SKU, bill number and return flag. For example,
                    // with a stock of 10 and matching lines of 3 and 2, the result is 5. Sum
                    // always yields a double, so the pattern always matches.
                    actualstock = Model.BillGridViewModel.BillItem.Where(j => j.SkuDetail != null && j.SkuDetail.Id == product.SkuDetail.Id && j.BillNo == product.BillNo && j.IsReturn == product.IsReturn).Sum(x => x.Quantity) is double v ? initialValue - v : 0;
                }
                else actualstock = product.SkuDetail?.StockQuantity ?? 0;
            }
            return actualstock;
        }

        /// <summary>
        /// Validates stock for Value and reserves it through UpdateProductStockAsync or the
        /// live-stock service, reporting the outcome to GetResult. oldQty is the quantity already
        /// held for the item; matching cart lines are added to it and to the wanted quantity.
        /// </summary>
        private async Task BindSalesItemInternelLiveStockCall(double oldQty = 0)
        {
            Log.Info("Inside BindSalesItemInternelLiveStockCall", MethodBase.GetCurrentMethod());

            // This branch covers non-standard or multi-SKU items on a home delivery whose
            // DeliveryId is not 2, with auto SO, package tracking and third-party access on.
            // Quantities are accumulated and the stock update is started with no availability
            // check.
            if ((Value.ProductType.ConvertUpper() != "STANDARD" || Value.SkuDetails.Count() > 1) && AppSettings.WebReporter.ConfigurationFactory.AutoSOEnabled && Model.CartSegment.HomeDeliveryAttribute != null && (Model.CartSegment.HomeDeliveryAttribute as HomeDeliveryAttribute).DeliveryId != 2 && AppSettings.WebReporter.ConfigurationFactory.PackageBasedTracking && AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
            {
                var products = new List<Product> { Value };
                var wantedQty = GetItemQuantity(Value);
                var actualstock = GetActualStock();
                // When Value or any cart line is a child item, lines match on SKU alone instead of
                // on product Id as well.
                var isChildItemAvailable = Value.PreparationStatus == "Child" || list.Any(i => i.PreparationStatus == "Child");
                // The last clause reduces as follows. With DoNotGroupBatches on, every matching
                // line counts; with it off, lines whose Key equals Value.Key are skipped. No line
                // matches when Value has no SKU.
                var filtered_item = list.Where(i => (i.Id == Value.Id || isChildItemAvailable) && Value.SkuDetail != null && i.SkuDetail?.Id == Value.SkuDetail.Id && i.IsReturn == false && (!(AppSettings.WebReporter.ConfigurationFactory.DoNotGroupBatches || i.Key == Value.Key) || AppSettings.WebReporter.ConfigurationFactory.DoNotGroupBatches));
                foreach (var item in filtered_item)
                {
                    var itemQty = GetItemQuantity(item);
                    // With local reservation, the line quantity is also added to the available
                    // stock and the SKU's stock, so it offsets itself in any
                    // wanted-versus-available comparison.
                    if (AppSettings.WebReporter.AppType.PerformLocalReserveStock)
                    {
                        actualstock += itemQty;
                        wantedQty += itemQty;
                        Value.SkuDetail.StockQuantity += itemQty;
                        oldQty += itemQty;
                    }
                    else
                    {
                        wantedQty += itemQty;
                        oldQty += itemQty;
                    }
                }
                // The update is not awaited, and success is reported straight away.
                Model.ProductAccess.UpdateProductStockAsync(products, Model.Model.SyncEngine, Model.CartSegment.CartType, CancellationToken.None, wantedQty, oldQty);
                GetResult(new OperationResult<bool>() { Result = true }, string.Empty);
            }
            else if (!Value.IsOpenItem && (Value.IsInventoryTracking || Value.ProductType.ToUpper(CultureInfo.InvariantCulture) == "SERVICE" || (Value.ProductType.ToUpper(CultureInfo.InvariantCulture) == "STANDARD" && Value.SkuDetail == null)) && (Model.CartSegment.CartType != CartType.ConsumerIndent && Model.CartSegment.CartType != CartType.RepairBill && Model.CartSegment.CartType != CartType.AdvanceInvoice) && Value.ProductType != "Service")
            {
                // This branch takes items that are not open items, sit in an ordinary cart type
                // and are inventory-tracked, service-type by an upper-case compare, or standard
                // without a SKU. A ProductType of exactly "Service" falls to the final else.
                // Without live stock, availability is checked locally against GetActualStock.
                if (!AppSettings.WebReporter.IsLiveStockEnabled)
                {
                    var wantedQty = GetItemQuantity(Value);
                    var actualstock = GetActualStock();
                    var products = new List<Product> { Value };
                    var isChildItemAvailable = Value.PreparationStatus == "Child" || list.Any(i => i.PreparationStatus == "Child");
                    // Cart lines are added only when all of these hold. Value has a SKU. Batches
                    // are grouped with a line of the same SKU, or grouping is disabled, or the
                    // item is weighable or a child. Some non-return line has the same SKU, edited
                    // price, discounts and rep code.
                    if ((!AppSettings.WebReporter.ConfigurationFactory.DoNotGroupBatches && list.Any(i => (i.Id == Value.Id || isChildItemAvailable) && Value.SkuDetail != null && (i.SkuDetail?.Id == Value.SkuDetail.Id)) ||
                        (AppSettings.WebReporter.ConfigurationFactory.DisableItemGrouping || Value.IsWeighableValue || Value.PreparationStatus == "Child")) && Value.SkuDetail != null &&
                        list.Any(i => (i.Id == Value.Id || isChildItemAvailable) && Value.SkuDetail != null && i.SkuDetail?.Id == Value.SkuDetail.Id && !i.IsReturn && i.EditedPrice == Value.EditedPrice && i.ItemDiscountAmount == Value.ItemDiscountAmount && i.ItemDiscountPercentage == Value.ItemDiscountPercentage && i.ItemDiscountAmountPerLitre == Value.ItemDiscountAmountPerLitre && i.RepCode == Value.RepCode))
                    {
                        var filtered_item = list.Where(i => (i.Id == Value.Id || isChildItemAvailable) && Value.SkuDetail != null && i.SkuDetail?.Id == Value.SkuDetail.Id && i.IsReturn == false && (!(AppSettings.WebReporter.ConfigurationFactory.DoNotGroupBatches || i.Key == Value.Key) || AppSettings.WebReporter.ConfigurationFactory.DoNotGroupBatches));
                        foreach (var item in filtered_item)
                        {
                            var itemQty = GetItemQuantity(item);
                            // Adding the line quantity to both wantedQty and actualstock leaves
                            // their difference unchanged; e.g. wanted 3 of stock 5 with a cart
                            // line of 2 becomes 5 of 7, and the SKU stock is raised to match.
                            if (AppSettings.WebReporter.AppType.PerformLocalReserveStock)
                            {
                                actualstock += itemQty;
                                wantedQty += itemQty;
                                Value.SkuDetail.StockQuantity += itemQty;
                                oldQty += itemQty;
                            }
                            else
                            {
                                wantedQty += itemQty;
                                oldQty += itemQty;
                            }
                        }
                    }
                    // The item is accepted when negative stock is allowed, the wanted total fits
                    // the stock, or the item is an assembly; e.g. wanted 6 against stock 5 is
                    // rejected unless one of the other two holds.
                    if (Value.AllowNegativeStock || wantedQty <= actualstock ||
                        Value.PreparationStatus?.ConvertUpper() == "ASSEMBLY")
                    {
                        GetItemQuantitySplitup(Value, out double wantedQuantity, out double wantedFreeQuantity);
                        // The switch is the body of this if, so free-quantity rules apply only
                        // when the wanted free quantity exceeds the SKU's free stock. With no SKU
                        // the lifted comparison is false and the rules are skipped.
                        if(wantedFreeQuantity > Value.SkuDetail?.StockFreeQuantity)
                        switch (AppSettings.WebReporter.ConfigurationFactory.FreeSelectionMode)
                        {
                            // FreeOnly rejects any free quantity above the free stock.
                            case FreeSelectionMode.FreeOnly:
                                    StockValidationException(ExceptionHelper.StockFreeQtyAvailableException(Value.SkuDetail.StockFreeQuantity));
                                return;
                            // AnyWithOffer allows the excess only when a flat offer's Quantity is
                            // no greater than the paid quantity; e.g. an offer at 5 with 6 paid
                            // passes.
                            case FreeSelectionMode.AnyWithOffer:
                                    if (!Value.FlatOffers.Any(offer => offer.Quantity <= wantedQuantity))
                                    {
                                        StockValidationException(ExceptionHelper.StockFreeQtyWithoutOfferAvailableException(wantedQuantity,Value.SkuDetail.StockFreeQuantity));
                                        return;
                                    }
                                break;
                                case FreeSelectionMode.Any:
                                break;
                        }
                        // The stock update is started without awaiting, and then success is
                        // reported.
                        Model.ProductAccess.UpdateProductStockAsync(products, Model.Model.SyncEngine, Model.CartSegment.CartType, CancellationToken.None, wantedQty, oldQty);
                        GetResult(new OperationResult<bool>() { Result = true }, string.Empty);
                        return;
                    }
                    else
                    {
                        // The stock shown in the error excludes the quantity already held; e.g.
                        // actualstock 7 with oldQty 2 shows 5, rounded when a child item is
                        // present. With oldQty 0, the raw stock is shown.
                        var showcaseStock = oldQty > 0 ? (isChildItemAvailable ? Evvevo.POS.Core.Helpers.DoubleHelper.RoundedDouble(actualstock - oldQty) : actualstock - oldQty) : actualstock;
                        if (Value.PreparationStatus == "Child")
                        {
                            // Child items show stock in child units; e.g. 5 divided by a
                            // ChildConversionFactor of 0.5 shows 10.
                            showcaseStock = Evvevo.POS.Core.Helpers.DoubleHelper.RoundedDouble(showcaseStock / Value.ChildConversionFactor);
                        }
                        if (Value.SelectedConversion != null)
                        {
                            // The factor falls back from ConversionFactor to Dividend / Divisor
                            // when ConversionFactor is 0, and to 1 when both are 0; e.g. factor 0,
                            // Dividend 5, Divisor 1 turns a shown stock of 10 into 2.
                            var conversionFactor = Value.SelectedConversion.ConversionFactor == 0 ? (Value.SelectedConversion.Dividend == 0 && Value.SelectedConversion.Divisor == 0) ? 1 : Value.SelectedConversion.Dividend / Value.SelectedConversion.Divisor : Value.SelectedConversion.ConversionFactor;
                            showcaseStock = showcaseStock / conversionFactor;
                        }
                        StockValidationException(ExceptionHelper.StockQtyAvilableException(showcaseStock));
                        return;
                    }
                }
                else if (Value.AllowNegativeStock)
                {
                    // With live stock on, negative stock skips the service call.
                    GetResult(new OperationResult<bool> { Result = true }, string.Empty);
                }
                else
                {

                    // The live-stock service is called only when SONOContent is empty; otherwise
                    // the item is accepted directly.
                    if (string.IsNullOrEmpty(Model.CartSegment.SONOContent))
                    {
                        // The reservation runs off the UI thread, and its result goes to
                        // GetResultAsync instead of GetResult.
                        IsBusy = false;
                        ExecuteAsync(token => Task.Run(() => new StockServiceAccess().LiveStockRegisterAsync(Value, BillItem, Model.CartSegment, Model.Model.SyncEngine, ReserveStockType.UPDATE, token)), null,
                       ShowWindowHelper.ShowError, null, GetResultAsync, true, true, Resources.WPF_Shared_Task_InProgress, true);
                    }
                    else
                    {
                        {
                            GetResult(new OperationResult<bool> { Result = true }, string.Empty);
                        }
                    }
                }
            }
            else
            {
                // Open items, excluded cart types and other product types are accepted with no
                // stock check.
                GetResult(new OperationResult<bool> { Result = true }, string.Empty);
            }
        }

        /// <summary>
        /// Turns a stock message into a failed result tagged InsufficientStock and hands it to
        /// GetResult with the insufficient-stock text.
        /// </summary>
        private void StockValidationException(Exception ex)
        {
            var result = new OperationResult<bool>();
            result.InternalException = ExceptionHandler.Exception(ex, ex.Message, string.Empty, string.Empty, string.Empty, InternalExceptionType.BusinessLogic, ErrorCode.InsufficientStock, ExceptionType.ERROR, false, false, false, false, false);
            result.Result = false;
            GetResult(result, Resources.Insufficient_Stock);
        }

        /// <summary>
        /// Offer results are stored in the view models and segments before the bill is recalculated
        /// from them.
        /// </summary>
        private void OnUpdateOfferResult(OperationResult<OfferResult> result)
        {
            ToOfferResultInViewModelsAndSegments(result);
            OnUpdateOfferCalculation(result);
        }


        private void OnUpdateOfferCalculation(OperationResult<OfferResult> result)
        {
            // Applies the returned product list with the credit details. A null result passes
            // nulls through and clears the near-by offers.
            OfferCalculationResult(result?.Result?.ProductList, creditDetails);
            Model.NearByOffersViewModel.Offers = result?.Result?.NotificationOffers?.Where(i => i.NotificationOfferType == NotificationOfferType.NearByOffer)?.Select(j => j.Offer);
            if (PaymentAction != null)
            {
                // The pending action is cleared before it runs, so it does not run again if it
                // triggers another offer calculation.
                var paymentAction = PaymentAction;
                PaymentAction = null;
                paymentAction();
            }
            Model.Model.SalesToClientBridge.SearchViewFocus();
            Log.Info($" End of item selection step last {DateTime.Now}", MethodBase.GetCurrentMethod());
        }


        /// <summary>
        /// The offer result is not used; only the selection and focus steps run.
        /// </summary>
        private void OnSelectCartItemCalculation(OperationResult<OfferResult> result)
        {
            OnSelectCartItemCalculationCore();
        }

        private void OnSelectCartItemCalculationCore()
        {
            Log.Info("Inside OnSelectCartItemCalculationCore - 1", MethodBase.GetCurrentMethod());
            // DontSetNextItemFocus is a one-shot flag: it is cleared here, and focus returns to
            // the search view without selecting a cart item.
            if (Model.BillGridCustomizationViewModel.DontSetNextItemFocus)
            {
                Log.Info("Inside OnSelectCartItemCalculationCore - 2", MethodBase.GetCurrentMethod());
                Model.BillGridCustomizationViewModel.DontSetNextItemFocus = false;
                Model?.Model?.SalesToClientBridge?.SearchViewFocus();
                Log.Info("Inside OnSelectCartItemCalculationCore - 3", MethodBase.GetCurrentMethod());

            }
            else
            {
                Log.Info("Inside OnSelectCartItemCalculationCore - 4", MethodBase.GetCurrentMethod());
                OnSelectCartItem();
                Log.Info("Inside OnSelectCartItemCalculationCore - 5", MethodBase.GetCurrentMethod());
                // An empty bill has no line to select, so focus returns to the search view; a null
                // BillItem does not match this test.
                if (BillItem?.Count == 0)
                {
                    Model?.Model?.SalesToClientBridge?.SearchViewFocus();
                }
                Log.Info("Inside OnSelectCartItemCalculationCore - 6", MethodBase.GetCurrentMethod());
            }
            // Binding is marked complete on both branches.
            OnCompleteBindItemRunning();

        }
    }
}
