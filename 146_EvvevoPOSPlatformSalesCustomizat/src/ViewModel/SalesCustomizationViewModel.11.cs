using System;
using System.Collections.Generic;
using System.Diagnostics.Eventing.Reader;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Controls;
using Evvevo.POS.Core.Accounts.Model;
using Evvevo.POS.Core.Application.Interface;
using Evvevo.POS.Core.Application.ViewModel;
using Evvevo.POS.Core.Bridge.SalesCustomization;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Sales.Interface;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.Events;
using Evvevo.POS.DataAccess.DataAccess;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.DataAccess.DBAccess.DbInterface;
using Evvevo.POS.DataAccess.Enum;
using Evvevo.POS.DataAccess.Service;
using Evvevo.POS.DataAccess.Settings;
using Evvevo.POS.Uilities.Binding;
using Evvevo.POS.Uilities.UI.Sales;
using Evvevo.POS.DomainHelper.PaymentModule;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Evvevo.POS.DomainHelper.BusinessEngine.DataAccess;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.DomainHelper.Analytics;
using Evvevo.POS.Platform.SalesCustomization.View;
using Evvevo.POS.DataAccess.Helpers;
using Evvevo.POS.CoreHelper.ExtensionEventArgs;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Sales.ViewModel;
using Evvevo.POS.WPF.Shared.ViewModel;
using System.Windows;
using System.Threading;
using OMIPOS.User.Interface;
using Visibility = System.Windows.Visibility;
using Evvevo.POS.Core.Sales.ViewModel.Hold;
using Evvevo.POS.CoreHelper.Extensions.StringExt;
using Evvevo.POS.Platform.SyncEngine.Business;

namespace Evvevo.POS.Platform.SalesCustomization.ViewModel
{
    public partial class SalesCustomizationViewModel : ViewModelBase
    {
        /// <summary>
        /// Rebuilds cart lines from a held sale, in hold order. A hold line is dropped when its
        /// product lookup fails, and set aside in FailedRecallProducts when it needs a stock batch
        /// that can no longer be matched. Only the lines that survive are returned.
        /// </summary>
        private async Task<List<Product>> ConvertHoldToSaleCart(Hold hold, CancellationToken token)
        {
            List<Product> products = new List<Product>();
            // A hold with no product list gives a null here, and the loop below throws on it.
            var holdProducts = hold.Products?.ToList();
            VariantAccess variantRepository = new VariantAccess();
            OrderTypeAccess orderTypeRepository = new OrderTypeAccess();
            var orderTypeResult = await orderTypeRepository.GetOrderTypeById(SyncEngine, hold.HoldOrderTypeId);
            // The hold's order type is applied to the shared cart segment before any line is
            // built. Each line then copies its Id, or 0 when the order type is not found.
            SalesCustomizationToClientBridge.CartSegment.OrderType = orderTypeResult.Result;
            foreach (var holdProduct in holdProducts)
            {
                var result = await productRepositryAccess.GetProuctByEanCodeAsync(holdProduct.ProductId.ToString(CultureInfo.InvariantCulture), SyncEngine, token);
                if (!result.HasError)
                {
                    var temp = result.Result.ToModel();
                    temp.RowSeQ = holdProduct.RowNo;
                    temp.ItemDiscountPercentage = holdProduct.ItemDiscountPercentage;
                    temp.ItemDiscountAmount = holdProduct.ItemDiscountAmount;
                    temp.ItemBillDiscountPercentage = holdProduct.BillDiscountPercentage;
                    temp.ItemBillDiscountAmount = holdProduct.BillDiscountAmount;
                    temp.DiscountMode = holdProduct.DiscountMode;
                    temp.Quantity = holdProduct.Quantity;
                    temp.SaleReturnQty = temp.Quantity;
                    temp.FreeQuantity = holdProduct.FreeQuantity;
                    temp.Meters = holdProduct.Meters;
                    temp.SkuNo = holdProduct?.SkuNo;
                    temp.EditedPrice = holdProduct.EditedPrice;
                    temp.MatrixDetailValue = holdProduct.MatrixDetailValue;
                    temp.IsPriceEditApplied = holdProduct.IsPriceEditApplied;
                    temp.RepCode = holdProduct.RepCode;
                    temp.RepCommision = holdProduct.RepCommision;
                    temp.ItemRemarks = holdProduct.ItemRemarks;
                    temp.OpenItemRemarks = holdProduct.OpenItemRemarks;
                    temp.IsFree = holdProduct.IsFree;
                    temp.OfferCode = holdProduct.OfferCode;
                    // Only free lines are tagged as promotion offers. Every other line starts with
                    // no offer type, whatever its offer code.
                    temp.OfferAppliedType = holdProduct.IsFree ? OfferType.Promotion : OfferType.None;
                    // A negative held quantity marks the line as a return, and the same signed
                    // quantity is copied into SaleReturnQty.
                    temp.IsReturn = holdProduct.Quantity < 0;
                    temp.ItemDiscountAmountPerLitre = holdProduct.ProductDiscountAmountPerLitre;
                    temp.Volume = holdProduct.VolumePerUnit;
                    temp.IsOfferApplied = holdProduct.IsOfferApplied;
                    temp.IsAutoGeneratedItemFromOffer = holdProduct.IsAutoGeneratedItemFromOffer;
                    temp.ValidateStockForAutoLoadItem = holdProduct.ValidateStockForAutoLoadItem;
                    temp.IsAutoLoadForSo = holdProduct.IsAutoLoadForSo;
                    temp.IsEanCodeBasedConversion = holdProduct.IsEancodeBasedConversion;
                    temp.DoNumber = holdProduct.DoNumber;
                    // The discrepancy panel is shown only when the held line carries a discrepancy
                    // detail other than Null.
                    temp.SODiscrepancyVisibility = holdProduct.SODiscrepancyDetail != SODiscrepancyDetails.Null ? Visibility.Visible : Visibility.Collapsed;
                    temp.SODiscrepancy = holdProduct.SODiscrepancy;
                    temp.SODiscrepancyDetail = holdProduct.SODiscrepancyDetail;
                    temp.OrderItemId = holdProduct.OrderItemId;

                    // The saved EAN code is restored only if the product still lists it. Otherwise
                    // SelectedEanCodeDetail stays as the product model left it.
                    if (holdProduct.IsEancodeBasedConversion && !string.IsNullOrEmpty(holdProduct.SelectedEancode) && !temp.EanCodeDetails.IsNullOrEmpty() && temp.EanCodeDetails.Any(a => a.EanCode == holdProduct.SelectedEancode))
                    {
                        temp.SelectedEanCodeDetail = temp.EanCodeDetails.FirstOrDefault(a => a.EanCode == holdProduct.SelectedEancode);
                    }

                    var sizeVariant = (await variantRepository.GetVariantById(SyncEngine, holdProduct.VariantId));
                    temp.SelectedVariant = sizeVariant.Result;
                    temp.SelectedModifierOptions = GetSelectedModifierOptions(temp, hold.HoldModifiers, holdProduct);
                    temp.AdditionalRowProducts = GetAddRowProducts(temp);
                    temp.OrderTypeId = orderTypeResult.Result?.Id ?? 0;
                    // Both offer-name lookups below use CancellationToken.None, so cancelling the
                    // recall does not stop them.
                    var offerAccess = new OfferRepositry();
                    if (holdProduct.OfferCode > 0)
                    {
                        var offerResult = await offerAccess.GetOffeNamerByOfferId(holdProduct.OfferCode, SyncEngine, CancellationToken.None);
                        if (offerResult != null && !offerResult.HasError && !string.IsNullOrEmpty(offerResult.Result))
                        {
                            temp.SaleCartSpecialOfferName = offerResult.Result;
                        }
                    }

                    temp.SchemeitemOfferCode = holdProduct.SchemeitemOfferCode;
                    // When sales orders may use stock without MRP, auto-loaded sales-order lines
                    // restore no special-offer amount. This matches the scheme amount at the later
                    // step.
                    temp.SpecialOfferItemDiscountAmount = holdProduct.IsAutoLoadForSo && AppSettings.WebReporter.CurrentBaseProduct.ConsiderStockWithoutMRPForSalesorder ? 0d : holdProduct.OfferItemDiscountAmount;
                    temp.SpecialOfferItemDiscountPercentage = holdProduct.OfferItemDiscountPercent;
                    if (holdProduct.SchemeitemOfferCode > 0)
                    {
                        var offerResult = await offerAccess.GetOffeNamerByOfferId(holdProduct.SchemeitemOfferCode, SyncEngine, CancellationToken.None);
                        if (offerResult != null && !offerResult.HasError && !string.IsNullOrEmpty(offerResult.Result))
                        {
                            temp.SaleCartSchemeOfferName = offerResult.Result;
                        }
                    }
                    else
                    {
                        // With no scheme offer code, any scheme discount amount or percentage is
                        // labelled as a flat offer instead.
                        if (holdProduct.SchemeOfferItemDiscountAmount > 0 || holdProduct.SchemeItemDiscountPercent > 0)
                        {
                            temp.SaleCartFlatOfferName = "Flat Offer";
                        }
                    }

                    OperationResult<Product> holdItemResult = new OperationResult<Product>();
                    // Child items take negative-stock permission and SKU details from their parent
                    // item. The batch match further down then runs against the parent's SKUs.
                    if (temp.PreparationStatus == "Child")
                    {
                        holdItemResult = await productRepositryAccess.GetProuctByIdAsync(temp.ParentItemCode, SyncEngine, CancellationToken.None);
                        if (holdItemResult?.Result != null)
                        {
                            temp.AllowNegativeStock = holdItemResult.Result.AllowNegativeStock;
                            temp.SkuDetails = holdItemResult.Result.SkuDetails.ToList();
                        }
                    }

                    temp.SchemeOfferItemDiscountAmount = holdProduct.IsAutoLoadForSo && AppSettings.WebReporter.CurrentBaseProduct.ConsiderStockWithoutMRPForSalesorder ? 0d : holdProduct.SchemeOfferItemDiscountAmount;
                    temp.SchemeOfferItemDiscountPercentage = holdProduct.SchemeItemDiscountPercent;
                    temp.SchemeOfferItemDiscountAmountPerVolume = holdProduct.SchemeOfferItemDiscountAmountPerVolume;
                    temp.FlatOfferItemDiscountAmount = holdProduct.FlatOfferDiscAmount;
                    temp.FlatOfferItemDiscountPercentage = holdProduct.FlatOfferDiscPerc;
                    // The mode is derived from the restored amount: any amount above zero means
                    // Value, otherwise Percentage. For example, an amount of 5 gives Value, and an
                    // amount of 0 with 10 percent gives Percentage.
                    temp.SchemeOfferDiscountMode = (temp.SchemeOfferItemDiscountAmount > 0) ? DiscountMode.Value.ToString() : DiscountMode.Percentage.ToString();
                    temp.ItemSchemeBillDiscountAmount = holdProduct.SchemeBillDiscountAmount;
                    temp.ItemSchemeBillDiscountPercentage = holdProduct.SchemeBillDiscountPercentage;
                    temp.ItemSpecialBillDiscountAmount = holdProduct.OfferBillDiscountAmount;
                    temp.ItemSpecialBillDiscountPercentage = holdProduct.OfferBillDiscountPercent;
                    temp.SpecialOfferItemDiscountAmountPerVolume = holdProduct.SpecialOfferItemDiscountAmountPerVolume;
                    temp.IsManualSpecialOfferApplied = holdProduct.IsManualSpecialOfferApplied;
                    temp.IsManualPriceEditApplied = holdProduct.IsManualRateEditOfferApplied;
                    temp.OfferAppliedPrice = holdProduct.OfferAppliedPrice;
                    temp.SpecialOfferDiscountMode = (temp.SpecialOfferItemDiscountAmount > 0) ? DiscountMode.Value.ToString() : DiscountMode.Percentage.ToString();
                    var matrixRepository = new MatrixRepositryAccess();
                    var matrixResult = await matrixRepository.GetMatrixDeatilByIdAsync(holdProduct.MatrixDetailId, SyncEngine, token);
                    if (matrixResult != null && !matrixResult.HasError && matrixResult.Result != null)
                    {
                        temp.MatrixDetail = matrixResult.Result;
                    }

                    var conversionAccess = new ConversionRepositryAccess();
                    var selectedConversionResult = await conversionAccess.GetSelectedConversionMappingAsync(holdProduct.ConversionMappingId, SyncEngine, token);
                    if (selectedConversionResult != null && !selectedConversionResult.HasError && selectedConversionResult.Result != null)
                    {
                        temp.SelectedConversion = selectedConversionResult.Result;
                    }

                    // A missing or empty unicode name clears IsUnicodeMapped rather than leaving
                    // it as loaded.
                    var resultexc = await new ProductRepositryAccess().GetProductUniCodeName(temp.Id, SyncEngine, CancellationToken.None);
                    if (resultexc != null && !resultexc.HasError && !string.IsNullOrEmpty(resultexc.Result))
                    {
                        temp.UnicodeName = resultexc.Result;
                        temp.IsUnicodeMapped = true;
                    }
                    else
                    {
                        temp.IsUnicodeMapped = false;
                    }

                    if (temp.ConversionApplicable)
                    {
                        var resultLoad = await conversionAccess.GetConversionMappingAsync(temp.Id, SyncEngine, token);
                        if (resultLoad != null && !resultLoad.HasError && resultLoad.Result != null && resultLoad.Result.Any())
                        {
                            temp.ConversionMappings = new List<CoreHelper.DataBase.Models.ConversionMapping>();
                            temp.ConversionMappings.Add(new CoreHelper.DataBase.Models.ConversionMapping { Id = 0, Name = "None", Rate = 0 });
                            temp.ConversionMappings.AddRange(resultLoad.Result.Select(i => i.ToModel()));
                        }
                    }

                    // The product type comparison here ignores case. It throws if ProductType is
                    // null.
                    if (temp.ProductType.ToUpper(CultureInfo.InvariantCulture) == "SERIALIZED")
                    {
                        var serialRepository = new SerialItemRepositryAccess();
                        var result1 = await serialRepository.GetSerialNumberDataAsync(holdProduct.SerialAId, SyncEngine, token);

                        // If the serial lookup fails, the model's own serial number is kept.
                        if (!result1.HasError)
                        {
                            temp.SerialNumber = result1.Result;
                        }
                    }

                    // Batch resolution runs only for stocked, non-open, non-service items whose
                    // held SkuNo still appears in the product's SKU list. Any other line keeps the
                    // price and stock from the product record.
                    if ((!temp.IsOpenItem && temp?.SkuNo != null && temp?.SkuDetails.Count() > 0 && temp.SkuDetails.Any(sku => sku.ProductSku == temp.SkuNo)) && temp.ProductType != "Service")
                    {
                        // For matrix items the SKU list is replaced by the SKUs for the held
                        // matrix detail. This only works because the matrix detail is loaded
                        // first, so that load has to stay ahead of this step.
                        if (temp.ProductType.Equals("matrix", StringComparison.OrdinalIgnoreCase) && temp.MatrixDetail != null)
                        {
                            var matrixSkuResult = await new MatrixRepositryAccess().GetMatrixSkuDeatilAsync(temp, temp.MatrixDetail.Id,
                                        SyncEngine, token);
                            if (matrixSkuResult != null && !matrixSkuResult.HasError && matrixSkuResult.Result != null && matrixSkuResult.Result.Count() > 0)
                            {
                                temp.SkuDetails = matrixSkuResult.Result.ToList();
                            }
                        }
                        var skuResult = await BillGridModelItems.GetGroupedSkuDetails(temp);
                        // Matching falls back in order: an exact SKU number, then the product
                        // barcode, then the same two tests inside each grouped SKU list. The first
                        // group that matches on either test wins.
                        var sku = skuResult?.FirstOrDefault(a => a.ProductSku == holdProduct.SkuNo);
                        if (sku == null)
                        {
                            sku = skuResult?.FirstOrDefault(a => a.BarCode == temp.BarCode);
                        }

                        if (sku == null)
                        {
                            if (skuResult?.Any() == true)
                            {
                                foreach (var group in skuResult)
                                {
                                    if (group.GroupedSkuList?.Any(a => a.ProductSku == holdProduct.SkuNo) == true)
                                    {
                                        sku = group;
                                        break;
                                    }

                                    if (group.GroupedSkuList?.Any(a => a.BarCode == temp.BarCode) == true)
                                    {
                                        sku = group;
                                        break;
                                    }
                                }
                            }
                        }

                        if (sku == null)
                        {
                            if (FailedRecallProducts == null)
                            {
                                FailedRecallProducts = new List<Product>();
                            }

                            FailedRecallProducts.Add(temp);
                            // The line is skipped, not added, so a recalled cart never carries a
                            // product without a resolved stock batch. The list is created lazily,
                            // so it stays null when every line resolves.
                            continue;
                        }

                        temp.SkuNo = sku.SkuNo;
                        temp.SupplierName = sku.SupplierName;
                        // Child preparation items keep the price, MRP, cost and minimum price
                        // already loaded for them and take only stock, barcode and SKU from the
                        // batch. Other items are repriced from the batch.
                        temp.Price = temp.PreparationStatus == "Child" ? temp.Price : sku.Price;
                        temp.Mrp = temp.PreparationStatus == "Child" ? temp.Mrp : sku.Mrp;
                        temp.Cost = temp.PreparationStatus == "Child" ? temp.Cost : sku.Cost;
                        temp.Stock = sku.StockQuantity;
                        temp.MinSellingPrice = temp.PreparationStatus == "Child" ? temp.MinSellingPrice : sku.MinSellingPrice;
                        temp.BarCode = sku.BarCode;
                        temp.SkuDetail = sku;
                        temp.CostWithoutTax = temp.PreparationStatus == "Child" ? temp.CostWithoutTax : sku.CostWithoutTax;
                    }

                    // Open and service items have no batch price, so the edited price becomes both
                    // the selling price and the MRP. This runs after the batch step and overrides
                    // it.
                    if (temp.IsOpenItem || temp.ProductType == "Service")
                    {
                        temp.Price = temp.EditedPrice;
                        temp.Mrp = temp.EditedPrice;
                    }

                    if ((AppSettings.WebReporter.CurrentBaseProduct.ConsiderStockWithoutMRPForSalesorder ||
                         AppSettings.WebReporter.AppType.ThirdPartyLoginAccess) && temp.IsAutoLoadForSo)
                    {
                        // Auto-loaded sales-order lines count as price-edited if they already
                        // were, or if the resolved price differs from the held edited price. This
                        // has to run after batch repricing and the open-item override.
                        temp.IsPriceEditApplied = temp.IsPriceEditApplied || temp.Price != temp.EditedPrice;
                    }

                    if (AppSettings.WebReporter.ConfigurationFactory.ShowProductImageInCart)
                        temp.ImageSource = ImageSourcHelper.GetBitmapImage(temp, SyncEngine);

                    temp.IsItemWisePriceLevelApplied = holdProduct.IsItemWisePriceLevelApplied;
                    temp.PriceLevelId = holdProduct.PriceLevelId;
                    temp.ItemPLDiscMode = holdProduct.PriceListItemDiscMode;
                    temp.PriceListDiscount = holdProduct.PriceListDiscount;

                    // Any held price level above zero forces item-wise pricing on, even if the
                    // hold had the flag off. A failed lookup leaves PriceLevelName unset.
                    if (temp.PriceLevelId > 0)
                    {
                        temp.IsItemWisePriceLevelApplied = true;
                        var plResult = await new PriceLevelAccess().GetPriceLevelByIdAsync(temp.PriceLevelId, SyncEngine, CancellationToken.None, false);
                        if (plResult != null && !plResult.HasError && plResult.Result != null)
                        {
                            temp.PriceLevelName = plResult.Result.Name;
                        }
                    }

                    products.Add(temp);
                }
            }
            return products;
        }
    }
}
