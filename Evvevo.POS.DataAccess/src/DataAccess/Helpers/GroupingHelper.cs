/*
 * Decides which stock batches of a product to show by grouping them on the active fields of a
 * layout and merging each group into one representative row. GetGroupByFields picks the grouping
 * keys, and GetGroupByResult orders the batches by the configured stock flow before grouping them.
 * The list methods then choose one batch per group, attach the whole group to it and set its stock
 * to the group total. These representatives are the product's own SkuDetail objects, so their
 * StockQuantity values are overwritten. GetGroupedSkuDetails loads the batchSelection layout and
 * blocks until it arrives, or skips grouping when settings or preparation status say so.
 */
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Core.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using System.Threading;

namespace Evvevo.POS.DataAccess.Helpers
{
    public static class GroupingHelper
    {
        /// <summary>
        /// Keys are the active layout fields, matched case-insensitively. stockQuantity is excluded
        /// because it is summed, and skuNo is excluded unless the app groups by SKU number. A null
        /// Field or Status throws.
        /// </summary>
        public static List<string> GetGroupByFields(List<LayoutField> layoutFields)
        {
            List<string> fieldsToGroup = new List<string>();

            if (AppSettings.WebReporter.AppType.IsGroupSkuBySkuNo)
            {
                foreach (var item in layoutFields.Where(i => !i.Field.Equals("stockQuantity", StringComparison.OrdinalIgnoreCase)
                && i.Status.Equals("active", StringComparison.OrdinalIgnoreCase)))
                {
                    fieldsToGroup.Add(item.Field);
                }
            }
            else
            {
                foreach (var item in layoutFields.Where(i => !i.Field.Equals("stockQuantity", StringComparison.OrdinalIgnoreCase)
                && !i.Field.Equals("skuNo", StringComparison.OrdinalIgnoreCase)
                && i.Status.Equals("active", StringComparison.OrdinalIgnoreCase)))
                {
                    fieldsToGroup.Add(item.Field);
                }
            }

            return fieldsToGroup;
        }

        public static List<SkuDetail> GetGroupedSkuDetailsList(Product product, List<string> fieldsToGroup, bool isHoldCall = false, bool keepZeroStock = false)
        {
            // && binds tighter than ||, so isHoldCall only counts together with IsGroupSkuBySkuNo.
            // Assembly status is matched after upper-casing.
            var ignoreStock = product.IsOpenItem || product.AllowNegativeStock || isHoldCall && AppSettings.WebReporter.AppType.IsGroupSkuBySkuNo
                || (product.PreparationStatus != null ? StringHelper.ConvertUpper(product.PreparationStatus) : null) == "ASSEMBLY";
            var skuDetails = new List<SkuDetail>();
            var skuGroupByResults = GetGroupByResult(product.SkuDetails, fieldsToGroup);
            IEnumerable<SkuDetail> groupedSkuDetails = new List<SkuDetail>();
            // A null result means the product has no batches, and then the ungrouped list is used.
            if (skuGroupByResults != null)
            {
                // The grouping is built again here and evaluated lazily, so the Select body runs
                // when ToList is called below.
                groupedSkuDetails = GetGroupByResult(product.SkuDetails, fieldsToGroup)
              .Select(j =>
              {
                  // The representative is the first batch in stock-flow order that has positive
                  // stock. It is the group's first batch when stock is ignored or no batch is
                  // positive. Example: with [A stock 0, B stock 3], B is chosen.
                  var result = (ignoreStock || j.FirstOrDefault(k => k.StockQuantity > 0) == null) ? j.FirstOrDefault() : j.FirstOrDefault(k => k.StockQuantity > 0);
                  result.GroupedSkuList = j;
                  // Overwrites the chosen batch's own quantity with the group total. Example:
                  // batches of 2 and 3 give 5.
                  result.StockQuantity = j?.Sum(l => l?.StockQuantity) ?? 0;
                  return result;
              });
            }
            else
            {
                groupedSkuDetails = product.SkuDetails;
            }
            // With stock not ignored here or by the caller, groups whose total stock is zero or
            // less are dropped. Example: batches with -2 and 2 sum to 0 and are hidden.
            skuDetails = (!ignoreStock && !keepZeroStock
    ? groupedSkuDetails?.Where(k => k.StockQuantity > 0)?.ToList() : groupedSkuDetails != null ? groupedSkuDetails?.ToList() : null);
            return skuDetails;
        }

        public static List<SkuDetail> GetGroupedSkuDetails(Product product, SyncEngine syncEngine, CartType cartType)
        {
            var skuDetails = new List<SkuDetail>();
            // Unlike the list method, this also ignores stock for challan sales, service products,
            // and whenever the app groups by SKU number.
            var ignoreStock = cartType == CartType.ChallanSales || product.IsOpenItem || product.AllowNegativeStock || (product.PreparationStatus != null ? StringHelper.ConvertUpper(product.PreparationStatus) : null) == "ASSEMBLY" || AppSettings.WebReporter.AppType.IsGroupSkuBySkuNo || product.ProductType == "Service";

            // Child and Parent are compared case-sensitively here. Zero-stock batches are dropped
            // only if the configuration asks for it.
            if (AppSettings.WebReporter.ConfigurationFactory.DoNotGroupBatches || product.PreparationStatus == "Child" || product.PreparationStatus == "Parent")
            {
                skuDetails = ignoreStock ? product.SkuDetails : AppSettings.WebReporter.ConfigurationFactory.DontShowZeroStockBatches ? product.SkuDetails.Where(i => i.StockQuantity > 0)?.ToList() : product.SkuDetails;
            }
            else
            {
                var layourRepo = new LayoutRepositry();
                // .Result blocks the calling thread until the lookup completes. If no layout or no
                // fields are found, the empty list created above is returned.
                var uiLayoutResult = layourRepo.FindUILayountNameAsync(syncEngine, "batchSelection", CancellationToken.None).Result;

                if (uiLayoutResult.Result != null)
                {
                    var layoutFieldsResult = layourRepo.SortedLayoutFieldsAsync(uiLayoutResult.Result, CancellationToken.None).Result;

                    if (layoutFieldsResult.Result != null)
                    {
                        var fieldsToGroup = GetGroupByFields(layoutFieldsResult.Result);
                        // The call passes isHoldCall as true and keeps zero-stock groups when
                        // this method ignores stock; the result is then filtered again using this
                        // method's ignoreStock.
                        skuDetails = GetGroupedSkuDetailsList(product, fieldsToGroup, true, ignoreStock);
                        skuDetails = (!ignoreStock ? skuDetails?.Where(k => k.StockQuantity > 0)?.ToList() : skuDetails != null ? skuDetails?.ToList() : null);
                    }
                }
            }

            return skuDetails;
        }

        /// <summary>
        /// Works like GetGroupedSkuDetailsList, but prefers the batch whose Id equals rowId as each
        /// group's representative. A product without batches yields null rather than the raw list.
        /// </summary>
        public static List<SkuDetail> GetGroupedSkuDetailsListByRowId(Product product, List<string> fieldsToGroup, long rowId, bool isHoldCall = false, bool keepZeroStock = false)
        {
            var ignoreStock = product.IsOpenItem || product.AllowNegativeStock || isHoldCall && AppSettings.WebReporter.AppType.IsGroupSkuBySkuNo || (product.PreparationStatus != null ? StringHelper.ConvertUpper(product.PreparationStatus) : null) == "ASSEMBLY";
            var skuDetails = new List<SkuDetail>();
            var groupedSkuDetails = GetGroupByResult(product.SkuDetails, fieldsToGroup)
                ?.Select(j =>
                {
                    var result = (ignoreStock || j.FirstOrDefault(k => k.Id == rowId) == null) ? j.FirstOrDefault() : j.FirstOrDefault(k => k.Id == rowId);
                    result.GroupedSkuList = j;
                    result.StockQuantity = j?.Sum(l => l?.StockQuantity) ?? 0;
                    return result;
                });
            skuDetails = !ignoreStock && !keepZeroStock
                ? groupedSkuDetails?.Where(k => k.StockQuantity > 0)?.ToList() : groupedSkuDetails != null ? groupedSkuDetails?.ToList() : null;
            return skuDetails;
        }

        /// <summary>
        /// Returns null for a null or empty list. GroupBy yields groups in the order their keys
        /// first appear and keeps element order, so the stock-flow ordering decides which batch
        /// comes first in each group.
        /// </summary>
        public static IEnumerable<IGrouping<string, SkuDetail>> GetGroupByResult(List<SkuDetail> skuDetails, List<string> fieldsToGroup)
        {
            IEnumerable<IGrouping<string, SkuDetail>> formattedSkuDetailsList = null;

            if (skuDetails != null && skuDetails.Count > 0)
            {
                formattedSkuDetailsList = GetSkuBasedOnConfiguration(skuDetails).GroupBy(SelectorHelper.GetGroupBySelector<SkuDetail>(fieldsToGroup).Compile());
            }

            return formattedSkuDetailsList;
        }

        /// <summary>
        /// Returns the list itself, unsorted, for a null list or an unknown StockFlow value. Every
        /// other value gives a lazy sorted view.
        /// </summary>
        public static IEnumerable<SkuDetail> GetSkuBasedOnConfiguration(this List<SkuDetail> skuDetails)
        {
            IEnumerable<SkuDetail> Details = skuDetails;

            if (skuDetails != null)
            {
                // 1 sorts oldest purchase first, and 0 newest first, then by higher Id. 2 and 3
                // sort by earliest expiry, then by highest Mrp or highest Price. 4 sorts by
                // highest Price. 5 sorts by oldest purchase, then lower Id. 6 sorts by expiry,
                // then purchase date, then Id.
                switch (AppSettings.WebReporter.ConfigurationFactory.StockFlow)
                {
                    case 1:
                        Details = skuDetails?.OrderBy(i => i.PurchaseDate);
                        break;
                    case 0:
                        Details = skuDetails?.OrderByDescending(i => i.PurchaseDate).ThenByDescending(j => j.Id);
                        break;
                    case 3:
                        Details = skuDetails?.OrderBy(i => i.ExpiresAt).ThenByDescending(j => j.Price);
                        break;
                    case 2:
                        Details = skuDetails?.OrderBy(i => i.ExpiresAt).ThenByDescending(j => j.Mrp);
                        break;
                    case 4:
                        Details = skuDetails?.OrderByDescending(j => j.Price);
                        break;
                    case 5:
                        Details = skuDetails?.OrderBy(i => i.PurchaseDate).ThenBy(j => j.Id);
                        break;
                    case 6:
                        Details = skuDetails?.OrderBy(i => i.ExpiresAt).ThenBy(j => j.PurchaseDate).ThenBy(k => k.Id);
                        break;
                    default:
                        break;
                }
            }
            return Details;
        }
    }
}
