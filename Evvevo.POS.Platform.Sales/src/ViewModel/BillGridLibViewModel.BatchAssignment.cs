/*
 * Splits the current bill line across stock batches and merges the result into the bill, and
 * builds the list of batches offered for a product. PerformAutoBatchAssignment filters and groups
 * the batches of Value. Unless live stock is enabled, it takes off quantity already held by other
 * lines of the same item and batch. It then checks the total and fills free quantity before paid
 * quantity, batch by batch. The resulting lines are merged into a matching groupable line or
 * numbered from Value's RowSeQ and Key, passed to PerformLiveStockAction, and written into list
 * and BillItem only when that succeeds. GetGroupedSkuDetails picks raw or layout-grouped batches
 * and decides whether zero-stock batches stay.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.DataAccess.Helpers;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;

namespace Evvevo.POS.Platform.Sales.ViewModel
{
    public partial class BillGridLibViewModel:ViewModelBase<SalesLibViewModel>
    {
        /// <summary>
        /// Works on Value, list, ModelBillItem and the settings. Each stop for insufficient stock
        /// shows an error and calls OnCompleteBindItemRunning without changing list.
        /// </summary>
        public async Task PerformAutoBatchAssignment()
        {
            Log.Info("Auto Batch Contract - 1", MethodBase.GetCurrentMethod(), "");
            // Three running totals are kept. requiredQuantity (paid plus free) ends the allocation
            // loop, while the free and paid remainders are tracked apart so free quantity is
            // filled first. For example, Quantity 5 and FreeQuantity 2 give 7, 2 and 5.
            double requiredQuantity = Value.Quantity + Value.FreeQuantity;
            double requiredFreeQuantiy = Value.FreeQuantity;
            double requiredQuantityWithoutFree = Value.Quantity;
            SkuDetail selectedSkuDetail = Value.SkuDetail;
            List<SkuDetail> skuDetails = Value.SkuDetails;

            DateTime defaultdate = new DateTime(1999, 07, 01, 00, 00, 00);
            DateTimeOffset offset = new DateTimeOffset(defaultdate, TimeZoneInfo.Local.GetUtcOffset(defaultdate));

            if (AppSettings.WebReporter.ConfigurationFactory.DoNotAllowIfExpiryIsWithinNDays > 0)
            {
                // A valid_to equal to the local-offset 1999-07-01 default is treated as "no
                // expiry" and always kept; any other batch must expire more than N days from now.
                skuDetails = skuDetails.Where(x => x.ExpiresAt == offset || x.ExpiresAt > DateTimeOffset.Now.AddDays(AppSettings.WebReporter.ConfigurationFactory.DoNotAllowIfExpiryIsWithinNDays)).ToList();
            }

            // With rates in batches ignored, batches with any non-zero stock, negative included,
            // are kept in their given order and grouped. The grouping call below then runs on this
            // list as well.
            if (AppSettings.WebReporter.ConfigurationFactory.DoNotConsiderRatesInBatches)
            {
                skuDetails = skuDetails.Where(x => x.StockQuantity != 0).ToList();
                skuDetails = GroupingHelper.GetSkuBasedOnConfiguration(skuDetails).ToList();
            }
            else
            {
                // Batches with stock that the expiry filter above kept are ordered by valid_to so
                // the earliest-expiring stock is used first.
                skuDetails = skuDetails.Where(x => x.StockQuantity > 0)?.OrderBy(x => x.ExpiresAt).ToList();
            }

            // Grouping applies to whichever list the branch above produced.
            skuDetails = GroupingHelper.GetSkuBasedOnConfiguration(skuDetails).ToList();

            if (skuDetails != null)
            {
                // The total is in batch stock units. For a Child line the required quantity is
                // converted into these units with ChildConversionFactor before the two are
                // compared.
                double totalStock = skuDetails.Sum(l => l.StockQuantity);

                if (!AppSettings.WebReporter.IsLiveStockEnabled)
                {
                    bool isChildAvailable = Value.PreparationStatus == "Child" || list.Any(x => x.PreparationStatus == "Child");

                    // Other lines of the same item and selected batch already claim stock. These
                    // are lines with a different Key that are not unique and not from a weighable
                    // barcode. Their quantity with free, converted for Child lines, is taken off
                    // the total, but only while some batch expires on or after the bill date and
                    // the total still covers it. For example, a total of 10 and a Child line of 3
                    // at factor 2 leaves 4.
                    foreach (var item in list.Where(x => x.Key != Value.Key && x.Id == Value.Id && x.IsUnique == false && x.WeighableBarcodeResult == null && x.SkuDetail.Id == selectedSkuDetail.Id))
                    {
                        double itemQty = item.PreparationStatus == "Child" ? (item.QuantityWithFree * item.ChildConversionFactor).RoundedDouble() : item.QuantityWithFree;
                        if (skuDetails.Any(x => x.ExpiresAt >= Model.CartSegment.BillDate) && totalStock >= itemQty)
                            totalStock -= item.PreparationStatus == "Child" ? (item.QuantityWithFree * item.ChildConversionFactor).RoundedDouble() : item.QuantityWithFree;
                    }
                }

                Log.Info("Auto Batch Contract - 2", MethodBase.GetCurrentMethod(), "");

                // For example, a Child line needing 3 at factor 4 asks for 12 units. With 10 units
                // in stock the check fails, and the error reports 10 / 4, rounded, as the quantity
                // available in line units.
                if ((Value.PreparationStatus == "Child" && (requiredQuantity * Value.ChildConversionFactor).RoundedDouble() > totalStock) || (Value.PreparationStatus != "Child" &&  requiredQuantity > totalStock))
                {
                    ShowWindowHelper.ShowError(ExceptionHelper.BatchStockCheckingException((Value.PreparationStatus == "Child" ? (totalStock / Value.ChildConversionFactor).RoundedDouble().ToString(CultureInfo.InvariantCulture) : totalStock.ToString(CultureInfo.InvariantCulture))));
                    OnCompleteBindItemRunning();
                }
                else
                {
                    List<SkuDetail> finalSkuDetailList = new List<SkuDetail>();
                    foreach (var skuDetail in skuDetails)
                    {
                        var batchCopy = skuDetail.ToModel();
                        // Per-batch copies are reduced by quantity already taken on other matching
                        // lines of that batch, so the allocation below sees what is left in each
                        // batch.
                        if (list.Any(y => y.SkuDetail.Id == skuDetail.Id && y.Id == skuDetail.ItemId && y.IsUnique == false && y.WeighableBarcodeResult == null && y.Key != Value.Key) && !AppSettings.WebReporter.IsLiveStockEnabled)
                        {
                            foreach (var item in list.Where(x => x.Key != Value.Key && x.Id == Value.Id && x.IsUnique == false && x.WeighableBarcodeResult == null && x.SkuDetail.Id == skuDetail.Id))
                            {
                                // Another line that this batch can no longer cover is skipped, so
                                // the batch's StockQuantity is not driven below zero.
                                if ((item.PreparationStatus != "Child" && batchCopy.StockQuantity >= item.QuantityWithFree) || (item.PreparationStatus == "Child" && batchCopy.StockQuantity >= (item.QuantityWithFree * item.ChildConversionFactor).RoundedDouble()))
                                {
                                    batchCopy.StockQuantity -= item.PreparationStatus == "Child" ? (item.QuantityWithFree * item.ChildConversionFactor).RoundedDouble() : item.QuantityWithFree;
                                }
                            }
                            finalSkuDetailList.Add(batchCopy);
                        }
                        else
                        {
                            finalSkuDetailList.Add(batchCopy);
                        }
                    }
                    Log.Info("Auto Batch Contract - 3", MethodBase.GetCurrentMethod(), "");

                    List<Product> listOfProducts = new List<Product>();

                    // Batches are visited in the order left by the filtering and grouping above.
                    // Batches with no stock left after the reduction are skipped, and the loop
                    // ends once requiredQuantity reaches zero.
                    foreach (var sku in finalSkuDetailList.Where(x => x.StockQuantity > 0))
                    {
                        if (requiredQuantity == 0)
                            break;

                        // Each batch gets its own line built from Value. It keeps Value's Key and
                        // RowSeQ until it is merged or renumbered below.
                        var batchLine = Value.ToModel();
                        // A batch's line holds only the free quantity taken from that batch below.
                        batchLine.FreeQuantity = 0;

                        if (batchLine.PreparationStatus == "Child")
                        {
                            // Child lines compare in stock units (quantity ×
                            // ChildConversionFactor) and convert results back to line units by
                            // dividing stock by the factor and rounding. The free quantity comes
                            // first: all of the remaining free quantity if the batch covers it,
                            // otherwise as much as the batch holds.
                            if (requiredFreeQuantiy > 0)
                            {
                                batchLine.FreeQuantity = sku.StockQuantity >= (requiredFreeQuantiy * batchLine.ChildConversionFactor).RoundedDouble() ? requiredFreeQuantiy : (sku.StockQuantity / batchLine.ChildConversionFactor).RoundedDouble();
                                requiredFreeQuantiy -= batchLine.FreeQuantity;
                                requiredQuantity -= batchLine.FreeQuantity;
                            }
                            if (requiredQuantityWithoutFree > 0)
                            {
                                // If the batch covers the remaining paid quantity plus the free
                                // quantity just taken from it, all of the remaining paid quantity
                                // goes here. Otherwise the line gets what is left of the batch
                                // after its free part. For example, at factor 2 with 3 paid, no
                                // free and stock 4: 4 < 6, so the line gets 4 / 2 − 0 = 2 and 1
                                // remains for the next batch.
                                batchLine.Quantity = sku.StockQuantity >= ((requiredQuantity * batchLine.ChildConversionFactor) - (requiredFreeQuantiy * batchLine.ChildConversionFactor) + (batchLine.FreeQuantity * batchLine.ChildConversionFactor)).RoundedDouble() ? requiredQuantity - requiredFreeQuantiy : (sku.StockQuantity / batchLine.ChildConversionFactor).RoundedDouble() - batchLine.FreeQuantity;
                                requiredQuantity -= batchLine.Quantity;
                                requiredQuantityWithoutFree -= batchLine.Quantity;
                            }
                            else
                            {
                                batchLine.Quantity = 0;
                            }
                            // Setting requiredQuantity to zero once both remainders are zero ends
                            // the loop. It also lets the shortfall check below pass based on the
                            // separate remainders rather than the running total.
                            if (requiredQuantityWithoutFree == 0 && requiredFreeQuantiy == 0)
                            {
                                requiredQuantity = 0;
                            }
                        }
                        else
                        {
                            if (requiredFreeQuantiy > 0)
                            {
                                // For non-Child lines the free quantity is the smaller of the
                                // batch stock and the remaining free quantity.
                                batchLine.FreeQuantity = sku.StockQuantity >= requiredFreeQuantiy ? requiredFreeQuantiy : sku.StockQuantity;
                                requiredFreeQuantiy -= batchLine.FreeQuantity;
                                requiredQuantity -= batchLine.FreeQuantity;
                            }
                            if (requiredQuantityWithoutFree > 0)
                            {
                                // For example, Quantity 5 and FreeQuantity 2 with batches of 3 and
                                // 10. In the first batch the free quantity is 2, then 3 < 5 − 0 +
                                // 2 = 7, so the paid quantity is 3 − 2 = 1. In the second batch
                                // the free quantity stays 0 and 10 ≥ 4, so the paid quantity is 4
                                // and nothing remains.
                                batchLine.Quantity = sku.StockQuantity >= requiredQuantity - requiredFreeQuantiy + batchLine.FreeQuantity ? requiredQuantity - requiredFreeQuantiy : sku.StockQuantity - batchLine.FreeQuantity;
                                requiredQuantity -= batchLine.Quantity;
                                requiredQuantityWithoutFree -= batchLine.Quantity;
                            }
                            else
                            {
                                batchLine.Quantity = 0;
                            }
                            if (requiredQuantityWithoutFree == 0 && requiredFreeQuantiy == 0)
                            {
                                requiredQuantity = 0;
                            }
                        }
                        // The line's SkuDetail comes from the list before the per-batch reduction,
                        // so it carries the batch's stock as grouped, not the reduced amount.
                        batchLine.SkuDetail = skuDetails.FirstOrDefault(x => x.Id == sku.Id).ToModel();

                        if (AppSettings.WebReporter.ConfigurationFactory.DoNotConsiderRatesInBatches)
                        {
                            AssignSkuValues(batchLine.SkuDetail, batchLine);
                        }

                        listOfProducts.Add(batchLine.ToModel());
                    }

                    // A shortfall left after all batches stops the add. A return line instead goes
                    // on with only the quantity the batches covered.
                    if (requiredQuantity != 0 && !Value.IsReturn)
                    {
                        ShowWindowHelper.ShowError(ExceptionHelper.BatchStockCheckingException());
                        OnCompleteBindItemRunning();
                        return;
                    }

                    List<Product> finalList = new List<Product>();

                    // Unmerged lines take consecutive RowSeQ and Key values starting at Value's
                    // own, so the first of them keeps Value's numbers.
                    int rowSeq = Value.RowSeQ;
                    int keySeq = Value.Key;

                    foreach (var item in listOfProducts)
                    {
                        // Every batch line still carries Value's Key, so this finds the bill line
                        // with that key, if there is one. It is merged only if it is not
                        // unit-based, serialized, converted or weighable, grouping is enabled and
                        // Value is not a Child. The merged line sums the existing and batch
                        // quantities.
                        var productGroup = list.FirstOrDefault(x => x.Key == item.Key);

                        if (productGroup != null &&
                                    productGroup.AllowUnit != "Y" &&
                                    productGroup.ProductType.ConvertUpper() != "SERIALIZED" &&
                                    productGroup.SelectedConversion == null &&
                                    !productGroup.IsWeighableValue &&
                                    !AppSettings.WebReporter.ConfigurationFactory.DisableItemGrouping && Value.PreparationStatus != "Child")
                        {
                            // The matching ModelBillItem entry is marked as not tax-calculated and
                            // without UI properties assigned, because its quantities are about to
                            // change.
                            if (ModelBillItem != null)
                            {
                                ModelBillItem.FirstOrDefault(comp => comp.Key == productGroup.Key).IsTaxCalculated = false;
                                ModelBillItem.FirstOrDefault(comp => comp.Key == productGroup.Key).IsUiPropertiesAssigned = false;
                            }
                            var mergedLine = productGroup.ToModel();
                            mergedLine.WeighableBarcodeResult = item.WeighableBarcodeResult;
                            mergedLine.Quantity = productGroup.Quantity + item.Quantity;
                            mergedLine.FreeQuantity = productGroup.FreeQuantity + item.FreeQuantity;
                            finalList.Add(mergedLine);
                        }
                        else
                        {
                            item.RowSeQ = rowSeq;
                            item.Key = keySeq;
                            finalList.Add(item);
                            rowSeq++;
                            keySeq++;
                        }
                    }
                    // Stock is checked against finalList before list is touched, so an error or a
                    // false result leaves the bill unchanged.
                    OperationResult<bool> operationResult = await PerformLiveStockAction(finalList);
                    if (operationResult.HasError || !operationResult.Result)
                    {
                        ShowWindowHelper.ShowError(operationResult.InternalException.InnerException, Resources.Insufficient_Stock, MessageBoxImage.Hand);
                        OnCompleteBindItemRunning();
                        return;
                    }
                    // Applying repeats the merge test, this time checking item's
                    // PreparationStatus. A merged line sets the existing line's quantities to the
                    // summed values, and any other line is appended to list.
                    foreach (var item in finalList)
                    {
                        var productGroup = list.FirstOrDefault(x => x.Key == item.Key);

                        if (productGroup != null &&
                                    productGroup.AllowUnit != "Y" &&
                                    productGroup.ProductType.ConvertUpper() != "SERIALIZED" &&
                                    productGroup.SelectedConversion == null &&
                                    !productGroup.IsWeighableValue &&
                                    !AppSettings.WebReporter.ConfigurationFactory.DisableItemGrouping && item.PreparationStatus != "Child")
                        {
                            if (ModelBillItem != null)
                            {
                                ModelBillItem.FirstOrDefault(comp => comp.Key == productGroup.Key).IsTaxCalculated = false;
                                ModelBillItem.FirstOrDefault(comp => comp.Key == productGroup.Key).IsUiPropertiesAssigned = false;
                            }
                            productGroup.Quantity = item.Quantity;
                            productGroup.FreeQuantity = item.FreeQuantity;
                        }
                        else
                        {
                            list.Add(item);
                        }
                    }
                    // Assigning list back to BillItem and then calling UpdateProductItem makes the
                    // new and updated lines take effect.
                    BillItem = list;
                    UpdateProductItem();
                }
            }
        }

        /// <summary>
        /// Returns the batches to offer for product, narrowed by rowId when it is positive. Stock
        /// is ignored for wholesale carts, open items, items allowing negative stock, assembly or
        /// service items, and when the app groups skus by sku number.
        /// </summary>
        public async Task<List<SkuDetail>> GetGroupedSkuDetails(Product product, long rowId = 0)
        {
            List<SkuDetail> skuDetailList = new List<SkuDetail>();

            bool ignoreStock = Model.CartSegment.CartType == POS.Core.Domain.Models.CartType.WholeSale ||  product.IsOpenItem || product.AllowNegativeStock ||
                product.PreparationStatus?.ConvertUpper() == "ASSEMBLY" || AppSettings.WebReporter.AppType.IsGroupSkuBySkuNo || product.ProductType == "Service";

            // Without grouping, and always for Child and Parent products, the product's own
            // SkuDetails are used. Batches with no positive stock are dropped only when stock is
            // not ignored and DontShowZeroStockBatches is set.
            if (AppSettings.WebReporter.ConfigurationFactory.DoNotGroupBatches || product.PreparationStatus == "Child" || product.PreparationStatus == "Parent")
                skuDetailList = ignoreStock ?
                    product.SkuDetails : AppSettings.WebReporter.ConfigurationFactory.DontShowZeroStockBatches ?
                    product.SkuDetails.Where(i => i.StockQuantity > 0).ToList() : product.SkuDetails;
            else
            {
                LayoutRepositry layoutRepo = new LayoutRepositry();
                // The sorted fields of the "batchSelection" layout decide what batches are grouped
                // by. If the layout or its fields are not found, the empty list created at the
                // start is returned.
                OperationResult<UiLayout> uiLayoutResult = await layoutRepo.FindUILayountNameAsync(Model.Model.SyncEngine, "batchSelection", System.Threading.CancellationToken.None);
                if (uiLayoutResult.Result != null)
                {
                    OperationResult<List<LayoutField>> layoutfieldResult = await layoutRepo.SortedLayoutFieldsAsync(uiLayoutResult.Result, System.Threading.CancellationToken.None);

                    if (layoutfieldResult.Result != null)
                    {
                        List<string> fieldsToGroup = GroupingHelper.GetGroupByFields(layoutfieldResult.Result);
                        skuDetailList = rowId > 0 ? GroupingHelper.GetGroupedSkuDetailsListByRowId(product, fieldsToGroup, rowId, true, ignoreStock) : GroupingHelper.GetGroupedSkuDetailsList(product, fieldsToGroup, true, ignoreStock);

                        // The grouped list is cut down to batches with positive stock unless stock
                        // is ignored.
                        skuDetailList = !ignoreStock ? skuDetailList?.Where(k => k.StockQuantity > 0).ToList() : skuDetailList?.ToList();
                    }
                }
            }
            
            return skuDetailList;
        }
    }
}
