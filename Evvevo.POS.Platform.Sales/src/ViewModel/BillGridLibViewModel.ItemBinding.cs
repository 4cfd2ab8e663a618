/*
 * Turns a product lookup result into a bill line by running it through a chain of enrichments and
 * checks. The result becomes the Value model, and scan-time details are copied onto it from
 * OriginalValue. Conversion mappings and a unicode name are then loaded, and status,
 * registered-bill, stock, serial, tax and category-volume rules are applied. A failing rule shows
 * an alert, calls OnCompleteBindItemRunning and returns. An item that passes gets a quantity, a
 * row sequence and a key, and then goes one of three ways: to the weighing scale, to automatic
 * batch assignment, or through an optional merge with a matching cart line into
 * BindSalesItemInternelLiveStockCall. Value, OriginalValue, list and BillItem are shared with the
 * rest of the partial class, and Value is replaced as the item moves along.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows;
using Evvevo.POS.WPF.Shared.ViewModel;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.WPF.Shared.Helpers;
using Resources = Evvevo.POS.Core.Properties.Resources;
using Evvevo.POS.Platform.Sales.Helpers;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Common;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DataAccess.Helpers;
using static Evvevo.POS.Core.Settings.AppSettings.WebReporter;
namespace Evvevo.POS.Platform.Sales.ViewModel
{
    public partial class BillGridLibViewModel : ViewModelBase<SalesLibViewModel>
    {
        /// <summary>
        /// Rejects or accepts the item picked for the bill, then hands it to stock handling. Every
        /// early exit calls OnCompleteBindItemRunning, so any new exit path must call it too. The
        /// quantity comes from the Qty property.
        /// </summary>
        private async void BindSalesItemInternel(OperationResult<Product> liveProduct)
        {
            Log.Info("Inside BindSalesItemInternel", System.Reflection.MethodBase.GetCurrentMethod());
            if (ShowWindowHelper.DialogWindow != null && ShowWindowHelper.DialogWindow != null)
            {
                // Any open dialog is closed and cleared before processing starts, so the window
                // the product may have been picked from does not stay open over the cart.
                ShowWindowHelper.DialogWindow.Close();
                ShowWindowHelper.DialogWindow = null;
            }
            try
            {
                if (liveProduct != null && !liveProduct.HasError && liveProduct.Result != null)
                {
                    Log.Info(" liveProduct Product Id in BindSalesItemInternel : " + liveProduct?.Result?.Id, System.Reflection.MethodBase.GetCurrentMethod());
                    // The successful lookup result is converted into the working Value model, and
                    // every later step reads and changes Value rather than liveProduct.
                    Value = liveProduct.Result.ToModel();
                }
                else
                {
                    Log.Info("Exception in liveProduct in BindSalesItemInternel", System.Reflection.MethodBase.GetCurrentMethod());
                    // A failed lookup that carries an exception is reported through the client
                    // exception handler. A null result, or one with no exception, is treated as an
                    // invalid selection instead.
                    if (liveProduct?.InternalException != null)
                        Model.Model.ClientException(liveProduct?.InternalException);
                    else
                        AlertHelper.InvalidItemSelction();
                    OnCompleteBindItemRunning();

                    return;
                }

                if (AppSettings.WebReporter.ConfigurationFactory.ShowProductImageInCart)
                {
                    Value.ImageSource = ImageSourcHelper.GetBitmapImage(this.Value, Model.Model.SyncEngine);
                }


                // The pattern match fails when Customer is null or is not a Customer, so non-MRP
                // items are refused only for a customer whose CustomerTypeCode is 0.
                if (Model.CartSegment.Customer is Customer { CustomerTypeCode: 0 } && Value.IsNonMRP)
                {
                    AlertHelper.NonMRPValidation();
                    OnCompleteBindItemRunning();
                    return;
                }
                Log.Info("Product Id in BindSalesItemInternel : " + Value?.Id, System.Reflection.MethodBase.GetCurrentMethod());

                // The sku position passed on below is always 0.
                int qty = 0;
                Log.Info("originalValue Product Id in BindSalesItemInternel : " + OriginalValue?.Id, System.Reflection.MethodBase.GetCurrentMethod());

                if (Value != null)
                {
                    // Value was rebuilt from the lookup result, so the details captured at scan
                    // time are carried over from OriginalValue: matrix EAN, SKU, serial number,
                    // weighable barcode result and easy barcode. When OriginalValue is null these
                    // become null, and IsNextAddedItem becomes false.
                    Value.MatrixEanCode = OriginalValue?.MatrixEanCode;
                    Value.IsNextAddedItem = OriginalValue?.IsNextAddedItem ?? false;
                    Value.SkuDetail = OriginalValue?.SkuDetail;
                    Value.SerialNumber = OriginalValue?.SerialNumber;
                    Value.WeighableBarcodeResult = OriginalValue?.WeighableBarcodeResult;
                    Value.EasyBarcode = OriginalValue?.EasyBarcode;

                }

                if (Value.ConversionApplicable)
                {
                    Log.Info("Inside ConversionApplicable", System.Reflection.MethodBase.GetCurrentMethod());
                    // Conversion mappings are fetched only for products flagged
                    // ConversionApplicable; for other products ConversionMappings is left as it
                    // is.
                    var conversionResult = await new ConversionRepositryAccess().GetConversionMappingAsync(Value.Id, Model.Model.SyncEngine, System.Threading.CancellationToken.None);

                    if (conversionResult != null && !conversionResult.HasError && conversionResult.Result != null && conversionResult.Result.Any())
                    {   // assigning ConversionMapping for the batch based on the product

                        Log.Info("assign conversionResult", System.Reflection.MethodBase.GetCurrentMethod());
                        // A "None" entry with Id 0 and Rate 0 is always placed first, so the list
                        // holds the fetched mappings plus one. For example, two fetched mappings
                        // give a Count of 3, which means Count > 1 below implies at least one real
                        // mapping.
                        Value.ConversionMappings = new List<ConversionMapping>
                        {
                            new ConversionMapping{Id = 0,Name="None" ,Rate = 0 }
                        };
                        Value.ConversionMappings.AddRange(conversionResult.Result.Select(i => i.ToModel()));

                        // A default conversion is preselected only when the configured
                        // DefaultConversion and the product's DefaultConversionId are both
                        // non-zero and the conversion is not EAN-code based. If no mapping has
                        // that Id, SelectedConversion stays unchanged.
                        if (Value.ConversionMappings.Count > 1 && AppSettings.WebReporter.ConfigurationFactory.DefaultConversion != 0 && Value.DefaultConversionId != 0 && !Value.IsEanCodeBasedConversion)
                        {
                            var conversion = Value.ConversionMappings.FirstOrDefault(i => i.Id == Value.DefaultConversionId);
                            if (conversion != null)
                            {
                                Log.Info($"assign SelectedConversion : {conversion.Name}", System.Reflection.MethodBase.GetCurrentMethod());
                                Value.SelectedConversion = conversion;
                            }
                        }
                    }
                }
                Log.Info("Before unicode name assignment", System.Reflection.MethodBase.GetCurrentMethod());

                // for getting unicode name
                var batchUnicodeNameResult = await new ProductRepositryAccess().GetProductUniCodeName(Value.Id, Model.Model.SyncEngine, System.Threading.CancellationToken.None);
                // When the unicode lookup fails or returns an empty name, only IsUnicodeMapped is
                // cleared and any existing UnicodeName is kept.
                if (batchUnicodeNameResult != null && !batchUnicodeNameResult.HasError && !string.IsNullOrEmpty(batchUnicodeNameResult.Result))
                {
                    Value.UnicodeName = batchUnicodeNameResult.Result;
                    Value.IsUnicodeMapped = true;
                }
                else
                {
                    Value.IsUnicodeMapped = false;
                }
                Log.Info("After unicode name assignment", System.Reflection.MethodBase.GetCurrentMethod());
                // list is the cart snapshot used below for the key, the category volume and the
                // merge lookup. A new empty list is used when BillItem is null.
                list = BillItem ?? new List<Product>();

                // A null Status yields null here, which is not "ACTIVE", so products without a
                // status are rejected as not live.
                if (Value.Status?.ConvertUpper() != "ACTIVE")
                {
                    AlertHelper.NotLiveProduct();
                    OnCompleteBindItemRunning();
                    return;
                }

                // Registered-bill validation runs only when the tax type is not VAT.
                if (!AppSettings.WebReporter.ConfigurationFactory.IsVATTaxType)
                {
                    if (!RegisteredBillValidation(Value, list))
                    {
                        OnCompleteBindItemRunning();
                        return;
                    }
                }


                // Blocks items with no batches, and stock-tracked goods out of stock that do not
                // allow negative stock. Open items, DC carts, child and assembly items and services
                // are exempt.
                if (!Value.IsOpenItem && Model.CartSegment.CartType != CartType.DC && (
                    Value?.SkuDetails?.Count() == 0 ||
                    Value.PreparationStatus != "Child" &&
                    Value.PreparationStatus?.ConvertUpper() != "ASSEMBLY" &&
                    Value.IsInventoryTracking && Value.Stock <= 0 && !Value.AllowNegativeStock &&
                    Value.ProductType != "Service"))
                {
                    AlertHelper.InventoryNotAvaiable();
                    OnCompleteBindItemRunning();
                    return;
                }

                // Under third-party login access, stock at or below zero without negative-stock
                // permission is blocked. This applies even to open, service, child and assembly
                // items that the previous check let through; DC carts stay exempt.
                if (Value?.Stock <= 0 && !Value.AllowNegativeStock && AppSettings.WebReporter.AppType.ThirdPartyLoginAccess && Model.CartSegment.CartType != CartType.DC)
                {
                    AlertHelper.InventoryNotAvaiable();
                    OnCompleteBindItemRunning();
                    return;
                }
                // This only warns and never stops the addition, and it stays silent during
                // continuous item addition. For example, Stock 3 with MinimumStock 5 raises the
                // alert, and the item still goes on.
                if (Model.CartSegment.CartType != CartType.DC && AppSettings.WebReporter.ConfigurationFactory.AlertMinimumStock && Value.Stock <= Value.MinimumStock && !this.IsContinousItemAddition)
                {
                    AlertHelper.AlertMinimumStock(Value.Name, Value.Stock, Value.MinimumStock);
                }

                if (Value != null)
                {
                    Log.Info("Inside AddAdditionalProductModels", System.Reflection.MethodBase.GetCurrentMethod());
                    // The qty of 0 is passed as the position argument. A false result ends the
                    // binding, completes it and sets IsAutoLoadDiscrepencyClosed on the bridge.
                    var isOk = await AddProductToCart(Value, qty, this.isEanCode);

                    Log.Info("Contract - 1", System.Reflection.MethodBase.GetCurrentMethod());

                    if (isOk)
                    {
                        // A non-zero Qty is used as it is; otherwise serialized products get 1 and
                        // all others get the configured DefaultQty. Meters is DefaultMeterQty only
                        // when AllowUnit is "Y" and DefaultMeterQty exceeds 1, and 1 otherwise.
                        Value.Quantity = Qty == 0 ? Value.ProductType.ConvertUpper() == "SERIALIZED" ? 1 : AppSettings.WebReporter.ConfigurationFactory.DefaultQty : Qty;
                        Value.Meters =  Value.AllowUnit=="Y" && Value.DefaultMeterQty > 1 ? Value.DefaultMeterQty : 1;
                        if (Value.WeighableBarcodeResult != null)
                        {
                            Log.Info("Inside WeighableBarcodeResult Qty changes", System.Reflection.MethodBase.GetCurrentMethod());

                            if (Value.WeighableBarcodeResult.Amount != 0 && Value.ProductType.ConvertUpper() != "SERIALIZED")
                            {
                                // For an amount-embedded barcode, quantity is amount divided by
                                // price and then rounded to the product's decimal digits. For
                                // example, Amount 50 and Price 200 give 0.25. A result that rounds
                                // to zero shows a warning and stops the binding.
                                Value.Quantity = (Value.WeighableBarcodeResult.Amount / Value.Price).RoundedDouble(Value.DecimalDigitsValue);
                                if (Value.Quantity == 0)
                                {
                                    ShowWindowHelper.ShowMessage(Resources.Warning, Resources.Weighable_Quantity, MessageBoxImage.Asterisk, MessageBoxButton.OK, "");
                                    OnCompleteBindItemRunning();
                                    return;
                                }
                            }
                            else
                            {
                                // Without an amount, or for serialized items, the barcode weight
                                // becomes the quantity, with DefaultQty used when the weight is 0.
                                Value.Quantity = Value.WeighableBarcodeResult.Weight == 0 ? AppSettings.WebReporter.ConfigurationFactory.DefaultQty : Value.WeighableBarcodeResult.Weight;
                            }
                        }
                        // The serial check runs only when a serial number was scanned and BillItem
                        // exists. A serial reported by CheckSerialNumberAvialble is refused unless
                        // third-party login access is on.
                        if (Value.ProductType.ConvertUpper() == "SERIALIZED" && Value.SerialNumber != null && BillItem != null)
                        {
                            if (CheckSerialNumberAvialble(Value) && !AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
                            {
                                AlertHelper.InvalidSerailItem();
                                OnCompleteBindItemRunning();
                                return;
                            }

                        }

                        // RowSeQ is one more than the highest RowSeQ in BillItem, and Key is
                        // separately one more than the highest Key in list. A null BillItem fails
                        // the Count == 0 test but still yields 0 + 1 = 1. Existing keys 1, 2 and 5
                        // give a Key of 6.
                        int maxSeq = 1;
                        if (BillItem?.Count == 0)
                        {
                            Value.RowSeQ = 1;
                        }
                        else
                        {
                            Value.RowSeQ = (BillItem?.Max(i => i.RowSeQ) ?? 0) + 1;
                        }

                        if (list?.Count > 0)
                        {
                            maxSeq = list.Select(i => i.Key).Max() + 1;
                        }

                        Value.Key = maxSeq;
                        // A line needs a positive TaxId, so zero or negative ids stop the binding
                        // before any cart edit.
                        if (Value.TaxId <= 0)
                        {
                            AlertHelper.InvalidTaxIdField();
                            OnCompleteBindItemRunning();
                            return;
                        }
                        Log.Info("Contract - 2", System.Reflection.MethodBase.GetCurrentMethod());

                        // Weighable, non-serialized items with no barcode result are handed to
                        // WeigingScaleTrigger when the terminal has a weighing scale. The method
                        // then returns, with no further checks and no completion call here.
                        if (Value.ProductType.ConvertUpper() != "SERIALIZED" && Value.IsWeighableValue && ConfigFileResolver.ConfigInfo.WeighingScale && Value.WeighableBarcodeResult == null )
                        {
                            Log.Info("Inside WeigingScaleTrigger", System.Reflection.MethodBase.GetCurrentMethod());
                            await WeigingScaleTrigger();
                            return;
                        }
                        // EditCartItem can veto the item; a false result completes the binding and
                        // stops.
                        bool ok = await EditCartItem(Value);

                        if (!ok)
                        {
                            Log.Info("Not in ToPreLoadLineItemCustomization", System.Reflection.MethodBase.GetCurrentMethod());
                            OnCompleteBindItemRunning();
                            return;
                        }

                        // For Invoice and Pick carts, GetActualVolumeQuantity is summed over cart
                        // lines of the same category and the new item is added. For example, 8
                        // already in the cart plus 3 new gives 11, which exceeds a maximum of 10
                        // and is refused. A maximum of 0 means no limit.
                        if (AppSettings.WebReporter.ConfigurationFactory.RestrictItemAdditionBasedOnCategoryLimit() && (Model.CartSegment.CartType == CartType.Invoice || Model.CartSegment.CartType == CartType.Pick))
                        {
                            var catId = Value.CategoryId;
                            var catQty = 0.0;
                            if (list != null && list.Any(i => i.CategoryId == catId))
                            {
                                catQty = list.Where(i => i.CategoryId == catId).Sum(i => this.GetActualVolumeQuantity(i));
                            }
                            catQty += this.GetActualVolumeQuantity(Value);

                            var catResult = await new CategoryRepositryAccess().GetCategoryByIdAsync(catId, Model.Model.SyncEngine, System.Threading.CancellationToken.None);
                            if (catResult.Result != null && catResult.Result.MaximumQuantityInVolume != 0 && catQty > catResult.Result.MaximumQuantityInVolume)
                            {
                                AlertHelper.AllowedQuantityExceededAlert(catResult.Result.Name, catResult.Result.MaximumQuantityInVolume.ToString(CultureInfo.InvariantCulture));
                                OnCompleteBindItemRunning();
                                return;
                            }
                        }
                        Log.Info("Contract - 3", System.Reflection.MethodBase.GetCurrentMethod());

                        // Tracked items without negative stock go to automatic batch assignment
                        // when it is configured and the item has a SKU or rates are ignored in
                        // batches. Sales orders and returns are excluded. The method returns right
                        // after, so the merge below is not reached.
                        if (AppSettings.WebReporter.ConfigurationFactory.AutoBatchSelection && (Value.SkuDetail != null || AppSettings.WebReporter.ConfigurationFactory.DoNotConsiderRatesInBatches) && Value.IsInventoryTracking && !Value.AllowNegativeStock && Model.CartSegment.CartType != CartType.SalesOrder && !Value.IsReturn)
                        {
                            Log.Info("Contract - 4", System.Reflection.MethodBase.GetCurrentMethod());
                            await PerformAutoBatchAssignment();

                            return;
                        }
                        double oldQty = 0, prevFreeQty = 0, freeQty = 0, currentQty = 0;
                        // Finds an existing line the new item may merge into. It needs the same Id
                        // and a SKU rule: any line on DC carts, the same SKU Id, an untracked
                        // standard item without SKU, a service, a multi-SKU standard item, or the
                        // auto-SO home-delivery case. It also needs the same flags, the same
                        // edited price (with the same exceptions), the same discounts and the same
                        // RepCode.
                        var product = list.FirstOrDefault(i => i.Id == Value.Id &&
                                        (
                                          (Model.CartSegment.CartType == CartType.DC ||
                                          (
                                          (Value.SkuDetail != null && i.SkuDetail != null && i.SkuDetail.Id == Value.SkuDetail.Id)
                                          || (Value.ProductType.ToUpper(CultureInfo.InvariantCulture) == "STANDARD" && Value.SkuDetail == null && !i.IsInventoryTracking)
                                          || Value.ProductType.ToUpper(CultureInfo.InvariantCulture) == "SERVICE"
                                          || (Value.ProductType.ConvertUpper() == "STANDARD" && Value.SkuDetails.Count() > 1)
                                          || (
                                          AppSettings.WebReporter.ConfigurationFactory.AutoSOEnabled &&
                                          Model.CartSegment.HomeDeliveryAttribute != null &&
                                          (Model.CartSegment.HomeDeliveryAttribute as HomeDeliveryAttribute).DeliveryId != 2 &&
                                          AppSettings.WebReporter.ConfigurationFactory.PackageBasedTracking &&
                                          AppSettings.WebReporter.AppType.ThirdPartyLoginAccess &&
                                          Value.SkuDetail == i.SkuDetail)
                                          )) &&
                                          i.IsEanCodeBasedConversion == Value.IsEanCodeBasedConversion &&
                                          i.IsFree == Value.IsFree &&
                                          i.IsReturn == Value.IsReturn &&
                                          i.IsAutoLoadItemForEdit == Value.IsAutoLoadItemForEdit &&
                                          i.IsAutoLoadForSo == Value.IsAutoLoadForSo &&
                                          (
                                          i.EditedPrice == Value.EditedPrice
                                          || (Value.ProductType.ConvertUpper() == "STANDARD" && Value.SkuDetails.Count() > 1)
                                          || (
                                          AppSettings.WebReporter.ConfigurationFactory.AutoSOEnabled &&
                                          Model.CartSegment.HomeDeliveryAttribute != null &&
                                          (Model.CartSegment.HomeDeliveryAttribute as HomeDeliveryAttribute).DeliveryId != 2 &&
                                          AppSettings.WebReporter.ConfigurationFactory.PackageBasedTracking &&
                                          AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
                                          )
                                          &&
                                          i.ItemDiscountAmount == Value.ItemDiscountAmount &&
                                          i.ItemDiscountPercentage == Value.ItemDiscountPercentage &&
                                          i.ItemDiscountAmountPerLitre == Value.ItemDiscountAmountPerLitre &&
                                          i.RepCode == Value.RepCode
                                         ));
                        // The grid selection is given the Value built so far. If the merge below
                        // runs, Value is reassigned to a new model and the selection keeps the
                        // earlier object.
                        ParentModel.BillGridViewModel.SelectedBillItem = Value;

                        Log.Info("Contract - 5", System.Reflection.MethodBase.GetCurrentMethod());
                        // Merging also requires that the matched line is not unit-based,
                        // serialized, multi-SKU standard, converted, weighable, a return,
                        // auto-loaded or a child item. It is also skipped for DC carts, for
                        // auto-SO deliveries other than DeliveryId 2, and under package-based
                        // third-party tracking, as well as when item grouping is disabled.
                        if (product != null && product.AllowUnit != "Y" && product.ProductType.ConvertUpper() != "SERIALIZED" &&
                            !(product.ProductType.ConvertUpper() == "STANDARD" && product.SkuDetails.Count() > 1) &&
                               !(AppSettings.WebReporter.ConfigurationFactory.AutoSOEnabled && Model.CartSegment.HomeDeliveryAttribute is HomeDeliveryAttribute hDelivery && hDelivery.DeliveryId != 2 || Model.CartSegment.CartType == CartType.DC) && !(AppSettings.WebReporter.ConfigurationFactory.PackageBasedTracking &&
                                          AppSettings.WebReporter.AppType.ThirdPartyLoginAccess) &&
                                product.SelectedConversion == null && !product.IsWeighableValue &&
                                !AppSettings.WebReporter.ConfigurationFactory.DisableItemGrouping
                                && !product.IsReturn && !product.IsAutoLoadItemForEdit && !product.IsAutoLoadForSo && product.PreparationStatus != "Child")
                        {

                            if (ModelBillItem != null)
                            {
                                // The first non-return line with this Id has its tax and UI flags
                                // cleared, so they are recalculated for the merged quantity.
                                ModelBillItem.FirstOrDefault(i => i.Id == product.Id && !i.IsReturn).IsTaxCalculated = false;
                                ModelBillItem.FirstOrDefault(i => i.Id == product.Id && !i.IsReturn).IsUiPropertiesAssigned = false;
                            }

                            currentQty = Value.Quantity;
                            freeQty = Value.FreeQuantity;


                            oldQty = product.Quantity;
                            prevFreeQty = product.FreeQuantity;
                            var weightableBarcodeReslt = Value.WeighableBarcodeResult;
                            // Value is rebuilt from the existing line, keeps the new scan's
                            // barcode result and gets the summed quantities. For example, a line
                            // with 2 and 1 free plus a new 3 and 0 free gives 5 and 1, and the
                            // earlier 2 + 1 = 3 is passed on below.
                            Value = product.ToModel();
                            Value.WeighableBarcodeResult = weightableBarcodeReslt;
                            Value.Quantity = product.Quantity + currentQty;
                            Value.FreeQuantity = product.FreeQuantity + freeQty;

                        }

                        Log.Info("Inside BindSalesItemInternelLiveStockCall", System.Reflection.MethodBase.GetCurrentMethod());

                        // Receives the earlier line's quantity plus its free quantity, or 0 when
                        // no merge took place.
                        await BindSalesItemInternelLiveStockCall(oldQty + prevFreeQty);


                    }
                    else
                    {
                        OnCompleteBindItemRunning();
                        Model.BillGridCustomizationViewModel.BillGridToSalesBridge.IsAutoLoadDiscrepencyClosed = true;
                    }
                }
                else
                {
                    OnCompleteBindItemRunning();
                }

                Log.Info("Exit BindSalesItemInternel step Last", System.Reflection.MethodBase.GetCurrentMethod());
            }
            catch (Exception ex)
            {
                Log.Info("Exception in BindSalesItemInternel", System.Reflection.MethodBase.GetCurrentMethod());
                // Any failure in the chain is wrapped as a business-logic ProductSelectionExp
                // error, then logged and reported. Because the method is async void, it is
                // completed here rather than reaching a caller.
                var exception = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.BusinessLogic, ErrorCode.ProductSelectionExp, ExceptionType.ERROR);
                Log.Error(exception, System.Reflection.MethodBase.GetCurrentMethod());
                Model.Model.ClientException(exception);
                OnCompleteBindItemRunning();
            }
        }

    }
}
