/*
 * Turns the lines of a stored sales order into the list of Product objects the sales screen needs
 * to reload that order. Each line is looked up by SKU code or, if it has none, by barcode through
 * the injected repositories. The SKU branch and the barcode branch then do the same work: they
 * resolve matrix names, choose a before-tax price, pair the matched SKU with its sibling SKUs,
 * apply the order's billing price level and conversion mappings, and attach each pairing to the
 * product. The output keeps the order of the sale lines, and one line can add no entries, one
 * error entry or several entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Evvevo.POS.Core.Common;
using Evvevo.POS.CoreHelper;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.WPF.Shared.ViewModel;
using System.Threading.Tasks;


namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    public partial class SalesOrderCommonLoadViewModel : OkCancelViewModel<SalesViewModel>
    {

        public async Task<List<Product>> GetRequiredProducts(List<SalesOrderCommonProduct> saleProducts, SalesOrderCommon sale)
        {
            // Results are collected in sale-line order, so the caller can match entries back to
            // lines; lookup failures add placeholder entries instead of throwing.
            List<Product> requiredProducts = new List<Product>();
            foreach (var tempSaleProduct in saleProducts)
            {
                OperationResult<Product> gotProduct = null;
                if (tempSaleProduct.SKUCode != null)
                {
                    // A SKU code takes priority over a barcode; the barcode branch below only runs
                    // when SKUCode is null.
                    gotProduct = await _productRepository.Value.GetProductBySKUAsync(tempSaleProduct.SKUCode);
                    if (gotProduct.IsFailure)
                    {
                        // On a failed lookup a placeholder Product is added carrying the SKU code,
                        // the repository's ResultData as ExceptionMessage and the generic loading
                        // error, so the caller can show which line failed while the loop moves on.
                        requiredProducts.Add(new Product() { SKUCode = tempSaleProduct.SKUCode, ExceptionMessage = gotProduct.ResultData, ErrorMessage = StringResources.ErrorLoading, });
                        continue;
                    }
                    // Copies the sale line's BarCode onto the loaded product so it carries the
                    // barcode from the order rather than only the catalogue one.
                    gotProduct.ResultObject.BarCode = tempSaleProduct.BarCode;
                }
                else if (tempSaleProduct.Barcode != null)
                {
                    gotProduct = await _productRepository.Value.GetProductByBarCodeAsync(tempSaleProduct.Barcode);
                    if (gotProduct.IsFailure)
                    {
                        // Same placeholder pattern as the SKU branch, keyed by the barcode that
                        // failed.
                        requiredProducts.Add(new Product() { BarCode = tempSaleProduct.Barcode, ExceptionMessage = gotProduct.ResultData, ErrorMessage = StringResources.ErrorLoading });
                        continue;
                    }
                    gotProduct.ResultObject.BarCode = tempSaleProduct.Barcode;
                }

                // Reached with null only when the line has neither a SKU code nor a barcode; such
                // lines add nothing to the result.
                if (gotProduct == null)
                    continue;

                // Products whose PriceLevelType is the string "1" get their pricing details
                // replaced by the SKU-specific price computed from their own SKU code.
                if (gotProduct.ResultObject.PriceLevelType == "1")
                {
                    OperationResult<PriceLevel> priceLevel = await _priceLevelRepository.Value.GetPriceLevelById(gotProduct.ResultObject.DefaultPriceLevel);
                    gotProduct.ResultObject.ProductPricingDetails = CouponDomainHelper.getSkuSpecificPrice(gotProduct.ResultObject, gotProduct.ResultObject.SKUCode);
                }
                // For products flagged with an offer, a failed offer query drops the whole line
                // from the result, with no placeholder entry.
                if (gotProduct.ResultObject.HasOffer)
                {
                    OfferRepositry offerRepo = new OfferRepositry();
                    OperationResult<string> queryResult = await offerRepo.FindItemByItemCodeAsync(gotProduct.ResultObject.ItemCode);
                    if (queryResult.IsFailure)
                    {
                        continue;
                    }
                }

                if (tempSaleProduct.SKUCode != null)
                {
                    // With DenominationPropertyStyleSwitch on, every SKU detail of the product is
                    // kept; with it off, only details whose SKUCode equals the line's SKU code are
                    // kept, so a product with three SKUs yields a one-item list for a line
                    // ordering one of them.
                    List<SkuDetail> skuDetail = POSConfiguration.Config.TouchPOS.DenominationPropertyStyleSwitch ? gotProduct.ResultObject.SkuDetailForSalesOrder
                        : gotProduct.ResultObject.SkuDetailForSalesOrder.Where(detail => detail?.SKUCode == tempSaleProduct.SKUCode).ToList();
                    // An empty or null list means the line adds nothing further, even though the
                    // product itself loaded.
                    if (skuDetail != null && skuDetail.Count > 0)
                    {
                        // Only the first SKU detail's matrix data drives the name lookups below;
                        // products without matrix data add nothing for this line.
                        SaleMatrixDetail saleMatrixDetail = skuDetail[0].MatrixDetail;
                        if (saleMatrixDetail != null)
                        {
                            OperationResult<MatrixDetail> matrixDetails = await _matrixAttributeRepositry.Value.GetMatrixDetailbyId(saleMatrixDetail?.MatrixRecID);
                            OperationResult<MatrixDetail> matrixAttributes = await _matrixAttributeRepositry.Value.GetMatrixDetailbyId(saleMatrixDetail.AttributeRecID);
                            OperationResult<IEnumerable<SkuDetail>> storeSkuDetails = await _productRepository.Value.GetStoreSkus(skuDetail[0].SKUCode);
                            // Merges the order's SKU details with the store's SKUs for the first
                            // detail's SKU code; Union drops entries that SkuDetail's equality
                            // treats as duplicates.
                            List<SkuDetail> skuDetails = skuDetail.Union(storeSkuDetails.ResultObject).ToList();
                            // The attribute name is only taken when the matrix lookup itself
                            // succeeded, so a failed matrix lookup leaves both names unchanged.
                            if (matrixDetails.IsSuccess)
                            {
                                if (matrixDetails.ResultObject != null)
                                {
                                    gotProduct.ResultObject.MatrixNameForSalesOrder = matrixDetails.ResultObject?.MatrixName;
                                }
                                if (matrixAttributes.IsSuccess)
                                {
                                    gotProduct.ResultObject.MatrixAttributeDetailsForSalesOrder = matrixAttributes.ResultObject?.MatrixName;
                                }
                            }
                            List<SkuDetail> skuItems = new List<SkuDetail>();
                            List<Tuple<SkuDetail, List<SkuDetail>>> skuComponents = new List<Tuple<SkuDetail, List<SkuDetail>>>();
                            double takeNewSalePrice = 0;
                            double regularPriceTemp = 0;
                            double soldRatioPriceTemp = 0;
                            SkuDetail tempMatchedSku = null;
                            // Splits the merged SKUs into the one matching the line's SKU code,
                            // which gets its price adjusted, and all others, which go into
                            // skuItems.
                            foreach (var sku in skuDetails)
                            {
                                if (string.Compare(sku.SKUCode, tempSaleProduct.SKUCode) == 0)
                                {
                                    // Both temporaries are 0 here, so for a RegularPriceBeforeTax
                                    // of 12.5 the inner Min is 0, the first test holds and 12.5 is
                                    // taken; for a negative regular price, such as -1, neither
                                    // test holds and the existing SalesPriceBeforeTax is kept.
                                    takeNewSalePrice = regularPriceTemp == Math.Min(Math.Min(regularPriceTemp, soldRatioPriceTemp), sku.RegularPriceBeforeTax)
                                            ? sku.RegularPriceBeforeTax : soldRatioPriceTemp == Math.Min(Math.Min(regularPriceTemp, soldRatioPriceTemp), sku.RegularPriceBeforeTax) ? sku.SoldRatioPriceBeforeTax
                                            : sku.SalesPriceBeforeTax;
                                    if (takeNewSalePrice != sku.SalesPriceBeforeTax)
                                        sku.SalesPriceBeforeTax = takeNewSalePrice;
                                    // If several SKUs share the code, the last one seen becomes
                                    // the matched SKU.
                                    tempMatchedSku = sku;
                                    continue;
                                }
                                skuItems.Add(sku);
                            }
                            if (tempMatchedSku != null)
                            {
                                // With a single order SKU detail, the matched SKU is taken out of
                                // the merged list so it is not counted among its own siblings.
                                if (skuDetail.Count == 1)
                                    skuDetails.Remove(tempMatchedSku);
                                // With merged list [A, B] and A matched, A is removed, leaving
                                // [B], so case 1 pairs A with [B]; with [A, B, C] it leaves two
                                // entries and the default pairs A with skuItems [B, C]; with only
                                // [A] the list empties and A is paired with an empty list.
                                switch ((skuDetails.Count == 1) ? 1 : 2)
                                {
                                    case 1:
                                        {
                                            // Pairs every order SKU detail with the remaining
                                            // merged list, which may add several entries for one
                                            // line.
                                            foreach (var multipleComponent in skuDetail)
                                            {
                                                skuComponents.Add(new Tuple<SkuDetail, List<SkuDetail>>(multipleComponent, skuDetails));
                                            }
                                            break;
                                        }
                                    default:
                                        {
                                            skuComponents.Add(new Tuple<SkuDetail, List<SkuDetail>>(tempMatchedSku, skuItems));
                                            break;
                                        }
                                }
                            }
                            foreach (var skuRecord in skuComponents)
                            {
                                // Quantity falls back to 0 when the line has no Qty, and in that
                                // case the billing price level is not applied either.
                                decimal qty = 0;
                                if (tempSaleProduct != null && tempSaleProduct.Qty != null)
                                {
                                    qty = Convert.ToDecimal(tempSaleProduct.Qty);

                                    if (sale.BillingPriceLevel != null)
                                    {
                                        // The order-level billing price level is fetched again for
                                        // every pairing and applied to that pairing's SKU only
                                        // when the lookup succeeds.
                                        OperationResult<PriceLevel> currentPriceLevel = await _priceLevelRepository.Value.GetPriceLevelById(sale.BillingPriceLevel);
                                        if (currentPriceLevel.IsSuccess)
                                        {
                                            skuRecord.Item1.SetPriceLevelForSkuBasedOnPriceLevelType(currentPriceLevel.ResultObject);
                                        }
                                    }
                                }
                                // Tax percent is set from the SKU of the current pairing, so later
                                // pairings overwrite it before their own attach call.
                                gotProduct.ResultObject.SetMatrixTaxPercent(skuRecord.Item1);
                                if (POSConfiguration.Config.TouchPOS.DenominationPropertyStyleSwitch)
                                {
                                    foreach (var skuDetailForDenomination in skuDetail)
                                    {
                                        // In denomination mode, the attribute name is replaced
                                        // with that of any SKU detail whose matrix record IDs
                                        // include the order's attribute ID and whose own attribute
                                        // ID equals it; later matches overwrite earlier ones.
                                        if (gotProduct.ResultObject.MatrixRecIDs != null && skuDetailForDenomination.MatrixDetail != null && skuDetailForDenomination.MatrixDetail.MatrixRecIDs.Contains(saleMatrixDetail.AttributeRecID) && skuDetailForDenomination.MatrixDetail.AttributeRecID == saleMatrixDetail.AttributeRecID)
                                        {
                                            OperationResult<MatrixDetail> resultOfBillingMatrixAttribute = await _matrixAttributeRepositry.Value.GetMatrixDetailbyId(skuDetailForDenomination.MatrixDetail.AttributeRecID);
                                            gotProduct.ResultObject.MatrixAttributeDetailsForSalesOrder = resultOfBillingMatrixAttribute.ResultObject?.MatrixName;
                                        }
                                    }
                                }
                                // Builds the sales-order key by joining the matrix record IDs, an
                                // underscore, the line's SKU code and the licensed store ID.
                                gotProduct.ResultObject.MatrixAttributeKeyForSalesOrder = gotProduct.ResultObject?.MatrixRecIDs.ToString() + '_' + tempSaleProduct.SKUCode.ToString() + LicenseCache.LicenseInformation.StoreId;
                                OperationResult<IEnumerable<ConversionMapping>> fetchedConversion = await _conversionRepository.Value.GetConversionMappings(gotProduct.ResultObject.ItemCode, gotProduct.ResultObject.RackId, gotProduct.ResultObject.ProductLayout);
                                if (fetchedConversion.IsSuccess)
                                {
                                    // A fresh list replaces the mappings on each successful fetch;
                                    // when the fetch fails the product keeps whatever mappings it
                                    // already had.
                                    gotProduct.ResultObject.ConversionMappings = new List<ConversionMapping>();
                                    gotProduct.ResultObject.ConversionMappings.AddRange(fetchedConversion.ResultObject);
                                }
                                // Adds one entry per pairing, passing the quantity as double
                                // together with the SKU and its sibling list.
                                requiredProducts.Add(gotProduct.ResultObject.AttachForSalesOrder((double)qty, gotProduct.ResultObject.ConversionMappings, skuRecord.Item1, skuRecord.Item2));
                            }
                        }
                    }
                }
                else if (tempSaleProduct.Barcode != null)
                {
                    // Barcode lines resolve their matrix data through the item's EAN code records
                    // instead of SKU details.
                    OperationResult<List<EanCodeDetail>> eanCodeDetails = await _matrixAttributeRepositry.Value.GetEanCodeDetailByItemCode(gotProduct.ResultObject.ItemCode);
                    if (eanCodeDetails.IsSuccess && eanCodeDetails.ResultObject != null)
                    {
                        // Only the first EAN record whose LinkFieldValue equals the line's barcode
                        // is used; no match means the line adds nothing beyond the loaded product
                        // lookup.
                        var skuDetail = eanCodeDetails.ResultObject.FirstOrDefault(x => x.LinkFieldValue == tempSaleProduct.Barcode);
                        if (skuDetail != null)
                        {
                            SaleMatrixDetail saleMatrixDetail = skuDetail?.MatrixDetail;
                            if (saleMatrixDetail != null)
                            {
                                OperationResult<MatrixDetail> matrixDetails = await _matrixAttributeRepositry.Value.GetMatrixDetailbyId(saleMatrixDetail?.MatrixRecID);
                                OperationResult<MatrixDetail> matrixAttributes = await _matrixAttributeRepositry.Value.GetMatrixDetailbyId(saleMatrixDetail?.AttributeRecID);
                                // Store SKUs are fetched for the product's default SKU code,
                                // because a barcode line carries no SKU code of its own.
                                OperationResult<IEnumerable<SkuDetail>> skuDetails = await _productRepository.Value.GetStoreSkus(gotProduct.ResultObject.DefaultSKUCode);
                                if (matrixDetails.IsSuccess)
                                {
                                    if (matrixDetails.ResultObject != null)
                                    {
                                        gotProduct.ResultObject.MatrixNameForSalesOrder = matrixDetails.ResultObject?.MatrixName;
                                    }
                                    if (matrixAttributes.IsSuccess)
                                    {
                                        gotProduct.ResultObject.MatrixAttributeDetailsForSalesOrder = matrixAttributes.ResultObject?.MatrixName;
                                    }
                                }
                                List<SkuDetail> skuItems = new List<SkuDetail>();
                                List<Tuple<SkuDetail, List<SkuDetail>>> skuComponents = new List<Tuple<SkuDetail, List<SkuDetail>>>();
                                double takeNewSalePrice = 0;
                                double regularPriceTemp = 0;
                                double soldRatioPriceTemp = 0;
                                SkuDetail tempMatchedSku = null;

                                foreach (var sku in skuDetails.ResultObject)
                                {
                                    // The matched SKU is the one equal to the product's
                                    // DefaultSKUCode, and its price goes through the same
                                    // selection as in the SKU branch.
                                    if (string.Compare(sku.SKUCode, gotProduct.ResultObject.DefaultSKUCode) == 0)
                                    {
                                        takeNewSalePrice = regularPriceTemp == Math.Min(Math.Min(regularPriceTemp, soldRatioPriceTemp), sku.RegularPriceBeforeTax)
                                            ? sku.RegularPriceBeforeTax : soldRatioPriceTemp == Math.Min(Math.Min(regularPriceTemp, soldRatioPriceTemp), sku.RegularPriceBeforeTax) ? sku.SoldRatioPriceBeforeTax
                                            : sku.SalesPriceBeforeTax;
                                        if (takeNewSalePrice != sku.SalesPriceBeforeTax)
                                            sku.SalesPriceBeforeTax = takeNewSalePrice;
                                        tempMatchedSku = sku;
                                        continue;
                                    }
                                    skuItems.Add(sku);
                                }

                                if (tempMatchedSku != null)
                                {
                                    // Unlike the SKU branch, nothing is removed first: a single
                                    // store SKU is paired with a list that contains itself, and
                                    // otherwise the matched SKU is paired with all the others.
                                    switch ((skuDetails.ResultObject.Count() == 1) ? 1 : 2)
                                    {
                                        case 1:
                                            {
                                                foreach (var multipleComponent in skuDetails.ResultObject)
                                                {
                                                    skuComponents.Add(new Tuple<SkuDetail, List<SkuDetail>>(multipleComponent, skuDetails.ResultObject.ToList()));
                                                }
                                                break;
                                            }
                                        default:
                                            {
                                                skuComponents.Add(new Tuple<SkuDetail, List<SkuDetail>>(tempMatchedSku, skuItems));
                                                break;
                                            }
                                    }
                                }
                                // Declared outside the loop, but it is reassigned on every pass
                                // whenever the line has a quantity.
                                decimal qty = 0;
                                foreach (var skuRecord in skuComponents)
                                {
                                    if (tempSaleProduct != null && tempSaleProduct.Qty != null)
                                    {
                                        qty = Convert.ToDecimal(tempSaleProduct.Qty);

                                        if (sale.BillingPriceLevel != null)
                                        {
                                            OperationResult<PriceLevel> currentPriceLevel = await _priceLevelRepository.Value.GetPriceLevelById(sale.BillingPriceLevel);
                                            if (currentPriceLevel.IsSuccess)
                                            {
                                                skuRecord.Item1.SetPriceLevelForSkuBasedOnPriceLevelType(currentPriceLevel.ResultObject);
                                            }
                                        }
                                    }
                                    gotProduct.ResultObject.SetMatrixTaxPercent(skuRecord.Item1);
                                    if (POSConfiguration.Config.TouchPOS.DenominationPropertyStyleSwitch)
                                    {
                                        // Denomination mode here scans the store SKUs instead of
                                        // the order's SKU details, using the same attribute-ID
                                        // test.
                                        foreach (var skuDetailForDenomination in skuDetails.ResultObject)
                                        {
                                            if (gotProduct.ResultObject.MatrixRecIDs != null && skuDetailForDenomination.MatrixDetail != null && skuDetailForDenomination.MatrixDetail.MatrixRecIDs.Contains(saleMatrixDetail.AttributeRecID) && skuDetailForDenomination.MatrixDetail.AttributeRecID == saleMatrixDetail.AttributeRecID)
                                            {
                                                OperationResult<MatrixDetail> resultOfBillingMatrixAttribute = await _matrixAttributeRepositry.Value.GetMatrixDetailbyId(skuDetailForDenomination.MatrixDetail.AttributeRecID);
                                                gotProduct.ResultObject.MatrixAttributeDetailsForSalesOrder = resultOfBillingMatrixAttribute.ResultObject?.MatrixName;
                                            }
                                        }
                                    }
                                    // The key uses the default SKU code in place of the line's SKU
                                    // code, with the same layout as in the SKU branch.
                                    gotProduct.ResultObject.MatrixAttributeKeyForSalesOrder = gotProduct.ResultObject?.MatrixRecIDs.ToString() + '_' + gotProduct.ResultObject?.DefaultSKUCode.ToString() + LicenseCache.LicenseInformation.StoreId;
                                    OperationResult<IEnumerable<ConversionMapping>> fetchedConversion = await _conversionRepository.Value.GetConversionMappings(gotProduct.ResultObject.ItemCode, gotProduct.ResultObject.RackId, gotProduct.ResultObject.ProductLayout);
                                    if (fetchedConversion.IsSuccess)
                                    {
                                        gotProduct.ResultObject.ConversionMappings = new List<ConversionMapping>();
                                        gotProduct.ResultObject.ConversionMappings.AddRange(fetchedConversion.ResultObject);
                                    }
                                    // As in the SKU branch, each pairing adds its own entry to the
                                    // result.
                                    requiredProducts.Add(gotProduct.ResultObject.AttachForSalesOrder((double)qty, gotProduct.ResultObject.ConversionMappings, skuRecord.Item1, skuRecord.Item2));
                                }
                            }
                        }
                    }
                }
                else
                {
                    continue;
                }
            }
            // The list can hold several entries for one sale line, placeholders for failed
            // lookups, and nothing at all for lines that were skipped.
            return requiredProducts;
        }
    }
}
