/*
 * Turns the lines of a saved sales order into cart Product entries so the order can be loaded
 * again for billing. GetSaleProducts walks the order lines in sequence. Each line's product is
 * looked up in the local store and optionally refreshed from the live server. It is then given the
 * line's prices, discounts, offers, remaining quantity and a chosen SKU before it is appended to
 * the result. Lines with nothing left to bill are dropped, and lines whose product can't be found
 * become placeholders flagged as unable to fetch. The growing result list is also shared state:
 * the batch-splitting path subtracts quantities already placed on each SKU by earlier lines, so
 * line order matters.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using Evvevo.POS.BusinessEngine.DataAccess;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.DataAccess.BusinessAccess;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.DataAccess.Helpers;
using Evvevo.POS.DomainHelper.BusinessEngine.DataAccess;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.Platform.Sales.ViewModel;
using Evvevo.POS.WPF.Shared.ViewModel;

namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    public partial class SalesOrderCommonLoadViewModel : OkCancelViewModel<SalesViewModel>
    {
        /// <summary>
        /// Returns one Product per order line that still has quantity to bill, several when a line
        /// is split across stock batches, and a bare placeholder for each line whose product lookup
        /// fails. Order lines with no Type are updated in place. Every lookup goes through Model's
        /// sync engine with no cancellation.
        /// </summary>
        public async Task<List<Product>> GetSaleProducts(SalesOrderCommonProduct[] saleProducts, SalesOrderCommon sale)
        {
            // Results are kept in input order, and later lines read this list to work out how much
            // stock each batch still has.
            List<Product> products = new List<Product>();
            List<SalesOrderCommonProduct> saleProduct = saleProducts.ToList();
            // sno becomes each product's Key. It advances only for lines that are not skipped for
            // having zero quantity left.
            var sno = 1;
            foreach (var saleProduct1 in saleProduct)
            {
                // The order line's numeric Id is formatted with the invariant culture and looked
                // up as an EAN code.
                OperationResult<Product> result = await new ProductRepositryAccess().GetProuctByEanCodeAsync(saleProduct1.Id.ToString(CultureInfo.InvariantCulture), Model.Model.SyncHelper.SyncEngine, System.Threading.CancellationToken.None);

                //Live product
                if (!result.HasError && AppSettings.WebReporter.AppType.LiveProductFetching && AppSettings.WebReporter.IsLiveStockEnabled)
                {
                    // The server copy is requested only when the local lookup succeeded and both
                    // live-product settings are on. If the live call returns no product, the local
                    // product is kept but marked IsUnableToFetch, so the line still loads.
                    if (result?.Result != null)
                    {
                        Log.Info("Inside server Live Product", MethodBase.GetCurrentMethod());
                        OperationResult<Product> liveResult = await new ProductLiveAccess().GetLiveProductAsync(result.Result, Model.Model.SyncHelper.SyncEngine, false, System.Threading.CancellationToken.None);
                        if (liveResult?.Result != null)
                        {
                            result = liveResult;
                        }
                        else
                        {
                            result.Result.IsUnableToFetch = true;
                        }
                    }
                }


                // Everything in this branch needs a fetched product; the else branch at the end
                // handles failed or empty lookups.
                if (!result.HasError && result?.Result != null)
                {
                    var product = result?.Result;
                    var temp = product.ToModel();
                    // A missing Type on the order line is filled from the product's type, so the
                    // caller's array is changed.
                    if (string.IsNullOrEmpty(saleProduct1.Type))
                    {
                        saleProduct1.Type = temp.ProductType;
                    }
                    temp.OrderItemId = saleProduct1.OrderItemId;
                    // Key is the position of the line among those that reached this point,
                    // counting from 1.
                    temp.Key = sno;
                    temp.BillNo = saleProduct1.BillNo;
                    temp.RowNo = saleProduct1.RowNo;
                    // RowSeQ and OrderRefRowNo both start as the order's RowNo. Batch-split lines
                    // get new RowSeQ values later.
                    temp.RowSeQ = saleProduct1.RowNo;
                    temp.OrderRefRowNo = saleProduct1.RowNo;
                    // "Nil" from the order maps to Percentage mode, and any other value is copied
                    // as is. When third-party login access is off, the bill discount branch below
                    // always overwrites this mode.
                    temp.DiscountMode = string.Equals(saleProduct1.ItemDiscountMode, "Nil") ? DiscountMode.Percentage.ToString() : saleProduct1.ItemDiscountMode;
                    temp.ItemDiscountPercentage = saleProduct1.ItemDiscountPercentage;
                    temp.ItemDiscountAmount = saleProduct1.ItemDiscountAmount;
                    // Lines carrying their own item discount or the order line's bill discount
                    // percentage (set on the line below) are marked as item-level. All others
                    // follow the bill discount.
                    temp.ItemPLDiscMode = (temp.ItemDiscountAmount > 0 || saleProduct1.BillDiscountPercentage > 0) ? ItemDiscMode.ManualDiscount : ItemDiscMode.Default;
                    // With third-party login access, the order's BillDiscountMode picks percentage
                    // or amount, and DiscountMode is left alone. Otherwise the line's own
                    // BillDiscountAmount decides, and DiscountMode is overwritten to match. In
                    // both cases the amount path copies the order's TotalBillDiscountAmount, not a
                    // per-line share.
                    if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
                    {
                        if (sale.BillDiscountMode == DiscountMode.Percentage.ToString())
                        {
                            temp.ItemBillDiscountPercentage = saleProduct1.BillDiscountPercentage;
                        }
                        else
                        {
                            temp.ItemBillDiscountAmount = sale.TotalBillDiscountAmount;
                        }
                    }
                    else
                    {
                        // Example: a line with BillDiscountAmount 15 on an order whose total bill
                        // discount is 40 gets ItemBillDiscountAmount 40 and Amount mode. A line
                        // with 0 takes its BillDiscountPercentage and Percentage mode.
                        if (saleProduct1.BillDiscountAmount != 0)
                        {
                            temp.ItemBillDiscountAmount = sale.TotalBillDiscountAmount;
                            temp.DiscountMode = DiscountMode.Amount.ToString();
                        }
                        else
                        {
                            temp.ItemBillDiscountPercentage = saleProduct1.BillDiscountPercentage;
                            temp.DiscountMode = DiscountMode.Percentage.ToString();
                        }
                    }

                    temp.TaxId = saleProduct1.TaxId;
                    // Meters of zero or below fall back to 1.
                    temp.Meters = saleProduct1.Meters > 0 ? saleProduct1.Meters : 1;
                    // Quantity is what remains to bill. For a line with no conversion, Quantity
                    // 10, BilledQuantity 3 and CancelledQuantity 2 give 5. With a ConversionId,
                    // ConversionQuantity is used in place of Quantity. A result of 0 causes the
                    // line to be skipped below.
                    temp.Quantity = saleProduct1.ConversionId > 0 ? (saleProduct1.ConversionQuantity - (saleProduct1.BilledQuantity + saleProduct1.CancelledQuantity)) : (saleProduct1.Quantity - (saleProduct1.BilledQuantity + saleProduct1.CancelledQuantity));
                    // SaleReturnQty starts equal to the remaining quantity.
                    temp.SaleReturnQty = temp.Quantity;
                    temp.SkuNo = saleProduct1.SkuNo;
                    // For tax-inclusive lines, when the setting treats gross amount as price, the
                    // catalogue product's Price becomes the edited price; otherwise the order
                    // line's Price is used. Several later branches overwrite EditedPrice again.
                    temp.EditedPrice = saleProduct1.IsInclusiveTax == "Y" && AppSettings.WebReporter.CurrentBaseProduct.ConsiderGrossAmountAsPriceForInclusiveItems ? product.Price : saleProduct1.Price;
                    // Marks a manual price change: either a free line, or a line whose Price
                    // differs from OriginalPrice with no price level. Example: OriginalPrice 100,
                    // Price 90 and PriceLevelId 0 give true, while the same prices with
                    // PriceLevelId 3 give false.
                    temp.IsPriceEditApplied = (saleProduct1.IsFree || (saleProduct1.OriginalPrice != saleProduct1.Price && saleProduct1.PriceLevelId == 0));
                    temp.Price = saleProduct1.OriginalPrice;
                    temp.PriceLevelId = saleProduct1.PriceLevelId;
                    temp.RepCode = saleProduct1.RepCode;
                    temp.RepCommision = saleProduct1.RepCommision;
                    temp.IsFree = saleProduct1.IsFree;
                    temp.OfferAppliedType = saleProduct1.IsFree ? OfferType.Free : OfferType.None;
                    // Captures EditedPrice as it stands now, before any SKU, conversion or
                    // free-item adjustment below.
                    temp.OfferAppliedPrice = temp.EditedPrice;
                    temp.GetOriginalPrice = saleProduct1.OriginalPrice;
                    temp.Volume = saleProduct1.VolumePerUnit;
                    temp.IsInclusiveTax = saleProduct1.IsInclusiveTax;
                    // A negative ordered quantity marks the line as a return.
                    temp.IsReturn = saleProduct1.Quantity < 0;
                    temp.IsAutoLoadForSo = true;
                    temp.DoNumber = saleProduct1.DoNumber;
                    // One repository serves both the special offer and the scheme offer name
                    // lookups.
                    var offerDetailsaccess = new OfferRepositry();
                    // Lines with nothing left to bill fall to the continue in the else branch,
                    // which also skips the sno increment.
                    if (temp.Quantity != 0)
                    {
                        // Only a remark with visible text shows the remark row in the cart.
                        // Otherwise the row is collapsed and the detail text cleared.
                        if ((!string.IsNullOrEmpty(saleProduct1.Remark) && !string.IsNullOrWhiteSpace(saleProduct1.Remark)))
                        {
                            temp.ItemRemarks = saleProduct1.Remark;
                            temp.ItemRemarksDetails = "Note: " + saleProduct1.Remark;
                            temp.SaleCartItemRemarksVisiblity = Visibility.Visible;
                        }
                        else
                        {
                            temp.ItemRemarksDetails = string.Empty;
                            temp.SaleCartItemRemarksVisiblity = Visibility.Collapsed;
                        }
                        temp.OfferCode = saleProduct1.OfferCode;

                        // to get offer name
                        if (saleProduct1.OfferCode > 0)
                        {
                            // The special offer name is set only when the lookup succeeds with a
                            // non-empty string.
                            var offerNameResult = await offerDetailsaccess.GetOfferNameByOfferId(saleProduct1.OfferCode, Model.Model.SyncHelper.SyncEngine, System.Threading.CancellationToken.None);

                            if (offerNameResult != null && !offerNameResult.HasError && !string.IsNullOrEmpty(offerNameResult.Result))
                            {
                                temp.SaleCartSpecialOfferName = offerNameResult.Result;
                            }
                        }

                        temp.SchemeitemOfferCode = saleProduct1.SchemeofferCode;
                        temp.SpecialOfferItemDiscountAmount = saleProduct1.OfferItemDiscountAmount;
                        temp.SpecialOfferItemDiscountPercentage = saleProduct1.OfferItemDiscountPercent;
                        // A scheme offer code yields the scheme offer name. Without one, any item
                        // scheme amount or percentage labels the line "Flat Offer" through
                        // SaleCartSpecialOfferName, replacing a special offer name set above.
                        if (saleProduct1.SchemeofferCode > 0)
                        {
                            var offerNameResult = await offerDetailsaccess.GetOfferNameByOfferId(saleProduct1.SchemeofferCode, Model.Model.SyncHelper.SyncEngine, System.Threading.CancellationToken.None);

                            if (offerNameResult != null && !offerNameResult.HasError && !string.IsNullOrEmpty(offerNameResult.Result))
                            {
                                temp.SaleCartSchemeOfferName = offerNameResult.Result;
                            }
                        }
                        else if (saleProduct1.ItemSchemeOfferAmount > 0 || saleProduct1.ItemSchemeOfferPercent > 0)
                        {
                            temp.SaleCartSpecialOfferName = "Flat Offer";
                        }

                        // Offer and scheme discount values are copied from the order line
                        // unchanged. For batch-split lines, the amounts among them are reset to
                        // zero later while the percentages are kept.
                        temp.ItemSchemeBillDiscountAmount = saleProduct1.BillSchemeOfferAmount;
                        temp.ItemSchemeBillDiscountPercentage = saleProduct1.BillSchemeOfferPercent;
                        temp.FlatOfferItemDiscountAmount = saleProduct1.FlatOfferItemDiscountAmount;
                        temp.FlatOfferItemDiscountPercentage = saleProduct1.FlatOfferItemDiscountPercentage;
                        temp.SchemeOfferItemDiscountAmount = saleProduct1.ItemSchemeOfferAmount;
                        temp.SchemeOfferItemDiscountPercentage = saleProduct1.ItemSchemeOfferPercent;
                        temp.SchemeOfferItemDiscountAmountPerVolume = saleProduct1.ItemSchemeOfferAmountPerVolume;
                        temp.SpecialOfferItemDiscountAmountPerVolume = saleProduct1.ItemSpecialOfferAmountPerVolume;
                        temp.ItemSpecialBillDiscountAmount = saleProduct1.OfferBillDiscountAmount;
                        temp.ItemSpecialBillDiscountPercentage = saleProduct1.OfferBillDiscountPercent;
                        // A non-empty Unicode name marks the product as mapped; a failed or empty
                        // lookup clears the flag.
                        var uniCodeMapping = await Model.SearchViewModel.ProductAccess.GetProductUniCodeName(temp.Id, Model.Model.SyncHelper.SyncEngine, System.Threading.CancellationToken.None);

                        if (uniCodeMapping != null && !uniCodeMapping.HasError && !string.IsNullOrEmpty(uniCodeMapping.Result))
                        {
                            temp.UnicodeName = uniCodeMapping.Result;
                            temp.IsUnicodeMapped = true;
                        }
                        else
                        {
                            temp.IsUnicodeMapped = false;
                        }

                        // A price level on the line flags item-wise price level pricing. Its name
                        // is added only when the lookup returns a level.
                        if (temp.PriceLevelId > 0)
                        {
                            temp.IsItemWisePriceLevelApplied = true;
                            var getPriceLevel = await new PriceLevelAccess().GetPriceLevelByIdAsync(temp.PriceLevelId, Model?.Model?.SyncHelper?.SyncEngine, System.Threading.CancellationToken.None);

                            if (getPriceLevel != null && !getPriceLevel.HasError && getPriceLevel.Result != null)
                            {
                                temp.PriceLevelName = getPriceLevel.Result.Name;
                            }
                        }

                        var product1 = new OperationResult<Product>();
                        // A child item takes the SKU list of its parent, looked up by
                        // ParentItemCode. If the parent isn't found, the child's own list stays.
                        if (temp.PreparationStatus == "Child")
                        {
                            product1 = await Model.SearchViewModel.ProductAccess.GetProuctByIdAsync(temp.ParentItemCode, Model?.Model?.SyncHelper?.SyncEngine, System.Threading.CancellationToken.None);
                            if (product1?.Result != null)
                            {
                                temp.SkuDetails = product1.Result.SkuDetails.ToList();
                            }
                        }
                        temp.PricePickedFrom = saleProduct1.PricePickedFrom;
                        List<SkuDetail> skudetails;
                        // When back-dated stock is considered and the bill date is not in the
                        // future, only SKUs purchased on or before the bill date remain. A batch
                        // purchased after the bill date is dropped.
                        if (AppSettings.WebReporter.ConfigurationFactory.ConsiderStockUptoBackDatedEntry && Model.CartSegment.BillDate.ToLocalTime() <= DateTime.Now.ToLocalTime())
                        {
                            skudetails = temp?.SkuDetails?.Where(i => i.PurchaseDate.ToLocalTime() <= Model.CartSegment.BillDate.ToLocalTime())?.ToList();
                        }
                        else
                        {
                            skudetails = temp?.SkuDetails?.ToList();
                        }

                        // The list is never null after this point, so the code below can enumerate
                        // it.
                        temp.SkuDetails = skudetails ?? new List<SkuDetail>();
                        // A line reaches products only inside this block, so a null SkuNo leaves
                        // no entry for the line.
                        if (temp?.SkuNo != null)
                        {
                            var skuDetailsList = temp.SkuDetails;
                            // Matrix products replace the SKU list with the SKUs of the sale's
                            // matrix detail that matches the order line's SkuNo. If any of those
                            // lookups returns nothing, the current list stays.
                            if ("matrix".Equals(product.ProductType, StringComparison.OrdinalIgnoreCase))
                            {
                                var matrixRepositry = new MatrixRepositry();
                                var saleMatrixDetail = sale.MatrixDetails.FirstOrDefault(i => i.ItemCode == saleProduct1.SkuNo);
                                if (saleMatrixDetail != null)
                                {
                                    var operationResult = await matrixRepositry.GetMatrixDeatilBySaleIdAsync(saleMatrixDetail, Model.Model.SyncHelper.SyncEngine);
                                    if (operationResult?.Result != null)
                                    {
                                        var skuResult = await matrixRepositry.GetMatrixSkuDeatilAsync(product, operationResult.Result, Model.Model.SyncHelper.SyncEngine);
                                        skuDetailsList = skuResult?.Result?.ToList() ?? temp.SkuDetails;
                                    }
                                }
                            }
                            temp.SkuDetails = skuDetailsList;
                            // The list is then regrouped through the bill grid before a SKU is
                            // chosen.
                            temp.SkuDetails = await Model.BillGridViewModel.GetGroupedSkuDetails(temp);
                            List<SkuDetail> skuDetails = temp.SkuDetails;
                            SkuDetail skudetail = null;
                            // Batch splitting applies only in the lubricant vertical with Janta
                            // sales off, and only for non-serialized items without a unit
                            // conversion. Every other line takes the single-SKU path in the else
                            // branch.
                            if (AppSettings.WebReporter.CurrentBaseProduct.LubricantVertical && !AppSettings.WebReporter.ConfigurationFactory.AllowJantaSales && temp.ProductType.ToUpper(CultureInfo.InvariantCulture) != "SERIALIZED" && saleProduct1.ConversionId == 0)
                            {
                                // Three running counters track what still has to be placed: paid
                                // plus free, free only, and paid only. Each falls as batches are
                                // filled.
                                var remainingTotalQuantity = temp.Quantity + temp.FreeQuantity;
                                var remainingFreeQuantity = temp.FreeQuantity;
                                var remainingQuantity = temp.Quantity;
                                var groupedSkuDetails = temp.SkuDetails;
                                // skuDetails holds the configuration-selected SKUs, and split
                                // lines look up their SKU details there by SkuNo.
                                skuDetails = GroupingHelper.GetSkuBasedOnConfiguration(groupedSkuDetails).ToList();
                                var availableSkuDetails = new List<SkuDetail>();
                                // Each batch's stock is reduced by the Quantity of every line
                                // already in products on the same SKU, so two order lines can't
                                // both claim the same stock. Example: a batch with 10 in stock
                                // that an earlier line already used for 4 is offered here with 6.
                                // Free quantities of earlier lines are not subtracted.
                                foreach (var groupedSku in groupedSkuDetails)
                                {
                                    var stockSku = groupedSku.ToModel();
                                    if (products.Count > 0 && products.Any(x => x.SkuDetail != null && x.SkuDetail.Id == stockSku.Id))
                                    {
                                        foreach (var addedProduct in products)
                                        {
                                            if (addedProduct.SkuDetail != null && addedProduct.SkuDetail.Id == stockSku.Id)
                                            {
                                                stockSku.StockQuantity -= addedProduct.Quantity;
                                            }
                                        }
                                    }
                                    availableSkuDetails.Add(stockSku);
                                }

                                var splitProducts = new List<Product>();
                                // Batches are taken in list order, and only those with stock left
                                // are used. The loop stops once nothing remains to place.
                                foreach (var availableSku in availableSkuDetails.Where(i => i.StockQuantity > 0))
                                {
                                    if (remainingTotalQuantity == 0)
                                    {
                                        break;
                                    }
                                    // Each batch gets its own line built from the prepared entry.
                                    var splitProduct = temp.ToModel();
                                    // A batch's line holds only the free quantity placed on that
                                    // batch below.
                                    splitProduct.FreeQuantity = 0;
                                    // Child items count stock in parent units. Their quantities
                                    // are multiplied by ChildConversionFactor before being
                                    // compared with batch stock, and stock is divided by the
                                    // factor when a batch can't cover the rest. Example: factor 2,
                                    // 3 units left, no free items and batch stock 4. Since 4 is
                                    // less than 6, the line gets 4/2 = 2, and 1 unit carries over
                                    // to the next batch.
                                    if (splitProduct.PreparationStatus == "Child")
                                    {
                                        if (remainingFreeQuantity > 0)
                                        {
                                            // Free quantity is placed first, capped by what the
                                            // batch can hold.
                                            splitProduct.FreeQuantity = availableSku.StockQuantity >= DoubleHelper.RoundedDouble(remainingFreeQuantity * splitProduct.ChildConversionFactor) ? remainingFreeQuantity : DoubleHelper.RoundedDouble(availableSku.StockQuantity / splitProduct.ChildConversionFactor);
                                            remainingFreeQuantity -= splitProduct.FreeQuantity;
                                            remainingTotalQuantity -= splitProduct.FreeQuantity;
                                        }
                                        if (remainingQuantity > 0)
                                        {
                                            // The paid quantity is whatever is left after free
                                            // items. If the batch can't also hold that after its
                                            // free share, the line takes the batch's converted
                                            // stock minus the free share instead.
                                            splitProduct.Quantity = availableSku.StockQuantity >= DoubleHelper.RoundedDouble(remainingTotalQuantity * splitProduct.ChildConversionFactor - remainingFreeQuantity * splitProduct.ChildConversionFactor + splitProduct.FreeQuantity * splitProduct.ChildConversionFactor)
                                                ? remainingTotalQuantity - remainingFreeQuantity
                                                : DoubleHelper.RoundedDouble(availableSku.StockQuantity / splitProduct.ChildConversionFactor) - splitProduct.FreeQuantity;
                                            remainingTotalQuantity -= splitProduct.Quantity;
                                            remainingQuantity -= splitProduct.Quantity;
                                        }
                                        else
                                        {
                                            splitProduct.Quantity = 0;
                                        }
                                        // Once both paid and free quantities are placed, the total
                                        // is zeroed so the loop breaks at the next batch.
                                        if (remainingQuantity == 0 && remainingFreeQuantity == 0)
                                        {
                                            remainingTotalQuantity = 0;
                                        }
                                    }
                                    else
                                    {
                                        // Same allocation in plain units. Example: Quantity 5,
                                        // FreeQuantity 1, and batches with 4 and 10 in stock. The
                                        // first batch takes 1 free, then since 4 is less than 5 +
                                        // 1, it takes 4 - 1 = 3 paid, leaving 2. The second batch
                                        // takes the 2 paid, and both counters reach 0.
                                        if (remainingFreeQuantity > 0)
                                        {
                                            splitProduct.FreeQuantity = availableSku.StockQuantity >= remainingFreeQuantity ? remainingFreeQuantity : availableSku.StockQuantity;
                                            remainingFreeQuantity -= splitProduct.FreeQuantity;
                                            remainingTotalQuantity -= splitProduct.FreeQuantity;
                                        }
                                        if (remainingQuantity > 0)
                                        {
                                            splitProduct.Quantity = availableSku.StockQuantity >= remainingTotalQuantity - remainingFreeQuantity + splitProduct.FreeQuantity ? remainingTotalQuantity - remainingFreeQuantity : availableSku.StockQuantity - splitProduct.FreeQuantity;
                                            remainingTotalQuantity -= splitProduct.Quantity;
                                            remainingQuantity -= splitProduct.Quantity;
                                        }
                                        else
                                        {
                                            splitProduct.Quantity = 0;
                                        }
                                        if (remainingQuantity == 0 && remainingFreeQuantity == 0)
                                        {
                                            remainingTotalQuantity = 0;
                                        }
                                    }
                                    // The batch line takes its SKU's number, supplier, price, MRP,
                                    // cost, stock, minimum selling price and barcode.
                                    splitProduct.SkuDetail = skuDetails.FirstOrDefault(i => i.SkuNo == availableSku.SkuNo).ToModel();
                                    splitProduct.SkuNo = splitProduct.SkuDetail.SkuNo;
                                    splitProduct.SupplierName = splitProduct.SkuDetail.SupplierName;
                                    splitProduct.Price = splitProduct.SkuDetail.Price;
                                    splitProduct.Mrp = splitProduct.SkuDetail.Mrp;
                                    splitProduct.Cost = splitProduct.SkuDetail.Cost;
                                    // Stock is stored as a whole number, so the cast drops any
                                    // fraction of the SKU's stock.
                                    splitProduct.Stock = (long)splitProduct.SkuDetail.StockQuantity;
                                    splitProduct.MinSellingPrice = splitProduct.SkuDetail.MinSellingPrice;
                                    splitProduct.BarCode = splitProduct.SkuDetail.BarCode;
                                    // The price edit flag is recomputed per batch against that
                                    // batch's own price.
                                    splitProduct.IsPriceEditApplied = splitProduct.Price != splitProduct.EditedPrice;
                                    splitProducts.Add(splitProduct.ToModel());
                                }

                                // If stock could not cover the whole amount and the line is not a
                                // return, the split lines are dropped. The unsplit line is added
                                // once with the first entry of the adjusted batch list, which is
                                // null when the list is empty.
                                if (remainingTotalQuantity != 0 && !temp.IsReturn)
                                {
                                    temp.SkuDetail = availableSkuDetails.FirstOrDefault();
                                    products.Add(temp);
                                }
                                else
                                {
                                    var orderedProducts = new List<Product>();
                                    var productsRowSeq = products.Count > 0 ? (products?.Max(i => i.RowSeQ) ?? 0) + 1 : 1;
                                    var orderedRowSeq = orderedProducts.Count > 0 ? (orderedProducts?.Max(i => i.RowSeQ) ?? 0) + 1 : 1;
                                    var productsKey = products.Count > 0 ? (products?.Max(i => i.Key) ?? 0) + 1 : 1;
                                    var orderedKey = orderedProducts.Count > 0 ? (orderedProducts?.Max(i => i.Key) ?? 0) + 1 : 1;
                                    var rowSeq = productsRowSeq > orderedRowSeq ? productsRowSeq : orderedRowSeq;
                                    var key = productsKey > orderedKey ? productsKey : orderedKey;
                                    foreach (var splitProduct in splitProducts)
                                    {
                                        splitProduct.RowSeQ = rowSeq;
                                        splitProduct.Key = key;
                                        // Amount-based offer and scheme values are cleared on each
                                        // batch line, while percentages and per-volume amounts are
                                        // copied from the order line. This way no batch line
                                        // carries the whole line's amount.
                                        splitProduct.ItemSchemeBillDiscountAmount = 0;
                                        splitProduct.ItemSchemeBillDiscountPercentage = saleProduct1.BillSchemeOfferPercent;
                                        splitProduct.FlatOfferItemDiscountAmount = 0;
                                        splitProduct.FlatOfferItemDiscountPercentage = saleProduct1.FlatOfferItemDiscountPercentage;
                                        splitProduct.SchemeOfferItemDiscountAmount = 0;
                                        splitProduct.SchemeOfferItemDiscountPercentage = saleProduct1.ItemSchemeOfferPercent;
                                        splitProduct.SchemeOfferItemDiscountAmountPerVolume = saleProduct1.ItemSchemeOfferAmountPerVolume;
                                        splitProduct.SpecialOfferItemDiscountAmountPerVolume = saleProduct1.ItemSpecialOfferAmountPerVolume;
                                        splitProduct.ItemSpecialBillDiscountAmount = 0;
                                        splitProduct.ItemSpecialBillDiscountPercentage = saleProduct1.OfferBillDiscountPercent;
                                        orderedProducts.Add(splitProduct);
                                        rowSeq++;
                                        key++;
                                    }
                                    products.AddRange(orderedProducts.ToList());
                                }
                            }
                            else
                            {
                                // SKU choice falls back in this order: a SkuNo match, then a
                                // barcode equal to the order's SkuNo, then the default SKU, then
                                // the supplier-level default (skipped under third-party login
                                // access), then the price-policy default when that policy is
                                // enabled.
                                if (!string.IsNullOrEmpty(saleProduct1?.SkuNo))
                                {
                                    skudetail = temp?.SkuDetails?.FirstOrDefault(i => i.SkuNo == saleProduct1.SkuNo);
                                }
                                if (skudetail == null && !string.IsNullOrEmpty(saleProduct1?.SkuNo))
                                {
                                    skudetail = temp?.SkuDetails?.FirstOrDefault(i => i.BarCode == saleProduct1.SkuNo);
                                }
                                if (skudetail == null)
                                {
                                    skudetail = temp?.SkuDetails?.FirstOrDefault(i => i.IsDefault == true);

                                    //Supplier level issue -change 
                                    if (skudetail == null && !AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
                                    {
                                        skudetail = temp?.SkuDetails?.FirstOrDefault(x => x.IsSupplierLevelDefault == true);
                                    }
                                    if (skudetail == null && AppSettings.WebReporter.ConfigurationFactory.IsPricePolicyEnabled)
                                    {
                                        skudetail = temp?.SkuDetails?.FirstOrDefault(x => x.IsPricePolicyDefault == true);
                                    }
                                }

                                // A found SKU supplies supplier, MRP, cost and barcode, while both
                                // prices come from the order line, and a free line's edited price
                                // becomes 0. Without a SKU, the order line's MRP is used.
                                if (skudetail != null)
                                {
                                    temp.SkuNo = skudetail.SkuNo;
                                    temp.SupplierName = skudetail.SupplierName;
                                    temp.Price = saleProduct1.OriginalPrice;
                                    temp.Mrp = skudetail.Mrp;
                                    temp.Cost = skudetail.Cost;
                                    temp.MinSellingPrice = skudetail.MinSellingPrice;
                                    temp.BarCode = skudetail.BarCode;
                                    temp.SkuDetail = skudetail;
                                    temp.CostWithoutTax = skudetail.CostWithoutTax;
                                    temp.EditedPrice = saleProduct1.IsFree ? 0 : saleProduct1.Price;
                                }
                                else
                                {
                                    temp.Price = saleProduct1.OriginalPrice;
                                    temp.EditedPrice = saleProduct1.Price;
                                    temp.Mrp = saleProduct1.Mrp;
                                }
                                // A serialized product that still has no SKU takes the batch with
                                // the fetched product's PurchaseId, and its SkuNo comes from the
                                // fetched product.
                                if (temp.ProductType.ToUpper(CultureInfo.InvariantCulture) == "SERIALIZED")
                                {
                                    if (temp.SkuDetail == null)
                                    {
                                        temp.SkuDetail = temp?.SkuDetails?.FirstOrDefault(i => i.PurchaseId == product.PurchaseId);
                                        temp.SkuNo = product?.SkuDetail?.SkuNo ?? product.SkuNo;
                                    }
                                }

                                // For products with conversions, the mapping list starts with a
                                // "None" entry of Id 0, followed by the stored mappings. The order
                                // line's conversion is selected only if it is among them.
                                if (temp.ConversionApplicable)
                                {
                                    var conversionResults = await new ConversionRepositryAccess().GetConversionMappingAsync(temp.Id, Model?.Model?.SyncHelper?.SyncEngine, System.Threading.CancellationToken.None);
                                    if (conversionResults != null && !conversionResults.HasError && conversionResults.Result != null && conversionResults.Result.Any())
                                    {
                                        temp.ConversionMappings = new List<ConversionMapping>();
                                        temp.ConversionMappings.Add(new ConversionMapping() { Id = 0, Name = "None", Rate = 0 });
                                        temp.ConversionMappings.AddRange(conversionResults.Result.Select(i => i.ToModel()));
                                        if (saleProduct1.ConversionId != 0 && temp.ConversionMappings.Any(i => i.Id == saleProduct1.ConversionId))
                                        {
                                            temp.SelectedConversion = temp.ConversionMappings.FirstOrDefault(x => x.Id == saleProduct1.ConversionId);
                                            temp.NotAppliedConversion = false;
                                            // The factor is Dividend divided by Divisor. Example:
                                            // Dividend 12 and Divisor 1 give 12, so an order line
                                            // price of 5 is compared as 60 below.
                                            var conversionFactor = DoubleHelper.RoundedMaxDouble(temp.SelectedConversion.Dividend / temp.SelectedConversion.Divisor);
                                            var conversionMappedBarCodes = await new ConversionRepositryAccess().GetConversionMappedEanCodes(temp.Id, temp.SelectedConversion.Name, Model?.Model?.SyncHelper?.SyncEngine, System.Threading.CancellationToken.None);
                                            // For a price-edited line, an EAN code whose
                                            // conversion price equals the converted order price is
                                            // selected.
                                            if (temp.IsPriceEditApplied && conversionMappedBarCodes != null && !ListHelper.IsNullOrEmpty(conversionMappedBarCodes.Result) && conversionMappedBarCodes.Result.Any(i => i.ConversionPrice == DoubleHelper.RoundedDouble(saleProduct1.Price * conversionFactor)))
                                            {
                                                var eanCodeDetail = conversionMappedBarCodes.Result.FirstOrDefault(i => i.ConversionPrice == DoubleHelper.RoundedDouble(saleProduct1.Price * conversionFactor));
                                                temp.SelectedEanCodeDetail = eanCodeDetail;
                                                temp.IsEanCodeBasedConversion = true;
                                            }
                                            // A price-edited line is treated as not edited when
                                            // its converted price matches either the conversion
                                            // master rate (when that setting applies) or the
                                            // selected EAN code's price. Every other line, edited
                                            // or not, gets the converted price as its edited
                                            // price, which is 60 in the example above.
                                            if (temp.IsPriceEditApplied &&
                                                ((AppSettings.WebReporter.ConfigurationFactory.ApplySellingRateFromConversionMaster && temp.SelectedConversion.Rate == saleProduct1.Price * conversionFactor) ||
                                                ((temp.IsEanCodeBasedConversion && temp.SelectedEanCodeDetail != null && temp.SelectedEanCodeDetail.ConversionPrice == DoubleHelper.RoundedDouble(saleProduct1.Price * conversionFactor)))))
                                            {
                                                temp.IsPriceEditApplied = false;
                                            }
                                            else
                                            {
                                                temp.EditedPrice = DoubleHelper.RoundedDouble(conversionFactor * saleProduct1.Price);
                                            }
                                        }
                                    }
                                }
                                // When the sale has a matrix detail for this SkuNo, the line
                                // carries that detail, and also its display value string when that
                                // lookup succeeds.
                                if (sale != null && sale.MatrixDetails != null && sale.MatrixDetails.Any(i => i.ItemCode == saleProduct1.SkuNo))
                                {
                                    var saleMatrixDetail = sale.MatrixDetails.FirstOrDefault(i => i.ItemCode == saleProduct1.SkuNo);

                                    var matrixResult = await new MatrixRepositryAccess().GetMatrixDeatilBySaleIdAsync(saleMatrixDetail, Model.Model.SyncHelper.SyncEngine);
                                    if (matrixResult != null && !matrixResult.HasError && matrixResult.Result != null)
                                    {
                                        {
                                            temp.MatrixDetail = matrixResult.Result;
                                            var resultMatrix = await new MatrixRepositryAccess().GetMatrixValueString(temp.MatrixDetail, Model.Model.SyncHelper.SyncEngine);
                                            if (resultMatrix != null && !resultMatrix.HasError && resultMatrix.Result != null)
                                            {
                                                temp.MatrixDetailValue = resultMatrix.Result;
                                            }
                                        }
                                    }
                                }

                                // Price-level lines set Price to the order's original price again
                                // after the SKU and conversion steps.
                                if (saleProduct1.PriceLevelId > 0)
                                {
                                    temp.Price = saleProduct1.OriginalPrice;
                                }
                                products.Add(temp);
                            }
                        }
                    }
                    else
                    {
                        // Skips this line without advancing sno.
                        continue;
                    }

                }
                else
                {
                    // The lookup failed or found nothing. A placeholder holding only the order
                    // line's name and Id, flagged as unable to fetch, keeps the line visible in
                    // the result.
                    if ((result?.Result == null || result.HasError) && saleProduct1 != null)
                    {
                        var unfetchedProduct = new Product();
                        unfetchedProduct.Name = saleProduct1.Name;
                        unfetchedProduct.Id = saleProduct1.Id;
                        unfetchedProduct.IsUnableToFetch = true;
                        products.Add(unfetchedProduct);
                    }
                }
                sno++;
            }
            // Entries follow the order lines' order, with batch lines standing in place of their
            // source line.
            return products;
        }
    }
}
