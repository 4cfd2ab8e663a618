/*
 * Turns the saved lines of a sale into cart-ready Product models, used when a bill is reloaded or
 * edited. GetProductsAsync walks the sale lines in RowNo order and loads each item's catalog
 * record by code. It copies the line's quantities, prices, discounts, offers, remarks and tax
 * flags onto the model, then fills display data through more repository lookups: disease, variant,
 * offer and scheme names, unicode name, price level, SKU, serial, conversion and matrix details.
 * The two private helpers turn modifier options into extra cart rows and total a row's modifier
 * prices. App settings choose the restaurant, bill discount and online order paths.
 */
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.DataAccess.DBAccess.DataAccess.Insurance;
using Evvevo.POS.DataAccess.Helpers;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Log = Evvevo.POS.Core.Exceptions.Log;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Evvevo.POS.Core.Common;

namespace Evvevo.POS.DomainHelper.BusinessEngine.DataAccess
{
    /// <summary>
    /// Holds no state between calls except the two properties below, and both matter to
    /// GetProductsAsync.
    /// </summary>
    public class SaleProductsToProductsConvertor
    {
        /// <summary>
        /// Read only by the serialized-item step of GetProductsAsync, not the sale parameter, so a
        /// caller must set it before converting serialized lines; if it is null there, the
        /// resulting exception ends the whole conversion early.
        /// </summary>
        public Sale Sale { get; set; }
        /// <summary>
        /// Replaced with a fresh instance at the start of every GetProductsAsync call, so a value
        /// assigned beforehand is never used.
        /// </summary>
        public ProductRepositryAccess ProductRepositryAccess { get; set; }

        /// <summary>
        /// Returns one Product per sale line whose catalog record is found. Lines whose lookup
        /// fails or returns nothing are skipped silently. The method also changes the input lines,
        /// setting their Product and, when empty, their Type. Pass isEditCall as true when a saved
        /// bill is reopened for editing: quantities are then divided by the line's conversion
        /// factor, and the conversion is not flagged as unapplied.
        /// </summary>
        public async Task<List<Product>> GetProductsAsync(ObservableCollection<SaleProduct> saleProducts,
            Sale sale, Platform.SyncEngine.Helpers.SyncEngine syncEngine, CartSegment cartSegment,
            bool isEditCall = false)
        {
            // Any exception inside the loop is logged and this list is returned as it stands, so
            // callers can get a partial cart with no error signal.
            var products = new List<Product>();
            try
            {
                ProductRepositryAccess = new ProductRepositryAccess();
                // Counts every line in RowNo order, found or not, so keys can have gaps. For
                // example, if the second of three lines is not found, the products get keys 1 and
                // 3.
                var index = 1;
                var variantAccess = new VariantAccess();
                var orderTypeAccess = new OrderTypeAccess();
                foreach (var saleProduct in saleProducts.OrderBy(i => i.RowNo))
                {
                    // The line's Id, formatted with the invariant culture, is used as the lookup
                    // code.
                    var productOperationResult =
                        await ProductRepositryAccess.GetProuctByEanCodeAsync(
                            saleProduct.Id.ToString(CultureInfo.InvariantCulture), syncEngine,
                            CancellationToken.None);

                    if (!productOperationResult.HasError && productOperationResult.Result != null)
                    {
                        // The converted model is filled in below, while the raw repository record
                        // is attached to the sale line and later serves as the source of the
                        // catalog price at the inclusive-tax step.
                        var product = productOperationResult.Result.ToModel();
                        saleProduct.Product = productOperationResult.Result;
                        if (string.IsNullOrEmpty(saleProduct.Type))
                        {
                            saleProduct.Type = product.ProductType;
                        }

                        product.Name = saleProduct.Name;
                        product.Key = index;
                        product.BillNo = saleProduct.BillNo;
                        // Kept as a string on the model and converted back to a number for the
                        // disease lookup below.
                        product.DiseaseId = saleProduct.DiseasePk.ToString();
                        product.RowNo = saleProduct.RowNo;
                        product.RowSeQ = saleProduct.RowNo;
                        product.RowId = saleProduct.RowId;
                        product.ItemDiscountPercentage = saleProduct.ItemDiscountPercentage;
                        product.ItemDiscountAmount = saleProduct.ItemDiscountAmount;
                        product.DoNumber = saleProduct.DoNumber;
                        // On the restaurant vertical the item discount fields carry the line's
                        // bill discount values instead, and the bill discount branches below are
                        // skipped.
                        if (AppSettings.WebReporter.CurrentBaseProduct.IsRestaurantVerticalAvailable)
                        {
                            product.ItemDiscountPercentage = saleProduct.BillDiscountPercentage;
                            product.ItemDiscountAmount = saleProduct.BillDiscountAmount;
                        }

                        var diseaseResult =
                            new DiseaseRepository().GetInsuranceClaimDiseaseByIdAsync(
                                IntHelper.ConvertLong(product.DiseaseId),
                                syncEngine, CancellationToken.None).Result;

                        // The disease name stays null when the lookup returns no record.
                        product.ProductProperty.DiseaseName = diseaseResult.Result?.DiseaseName;
                        product.ProductProperty.SalesOrderNo = saleProduct.SalesOrderNo;
                        // Every product takes the order type of the sale, not of its own line.
                        product.OrderTypeId = sale.OrderTypeId;
                        var variantResult =
                            await variantAccess.GetVariantById(syncEngine, saleProduct.VariantId);

                        product.SelectedVariant = variantResult.Result;
                        // Modifier options stored on the line replace those from the catalog
                        // model; otherwise the catalog's options stay. Either way, any options
                        // mark the price as edited.
                        if (!saleProduct.SelectedModifierOptions.IsNullOrEmpty())
                        {
                            product.SelectedModifierOptions = saleProduct.SelectedModifierOptions;
                        }

                        if (!product.SelectedModifierOptions.IsNullOrEmpty())
                        {
                            product.IsPriceEditApplied = true;
                        }

                        // The helper sets the list on the product itself and returns that same
                        // list, so this assignment keeps the same reference.
                        product.AdditionalRowProducts = GetAddRowProducts(product);
                        // With bill discount mode considered: a percentage-mode cart with a
                        // nonzero line percent gets the percent, and every other case gets the
                        // sale's total bill discount amount. Without it, an amount-mode cart with
                        // a nonzero line amount gets the total amount, and every other case gets
                        // the line percent.
                        if (AppSettings.WebReporter.AppType.ConsiderBillDiscountMode &&
                            !AppSettings.WebReporter.CurrentBaseProduct.IsRestaurantVerticalAvailable)
                        {
                            if (cartSegment.BillDiscountMode == DiscountMode.Percentage &&
                                saleProduct.BillDiscountPercentage != 0)
                            {
                                product.ItemBillDiscountPercentage = saleProduct.BillDiscountPercentage;
                            }
                            else
                            {
                                product.ItemBillDiscountAmount = sale.TotalBillDiscountAmount;
                            }
                        }
                        else if (!AppSettings.WebReporter.CurrentBaseProduct.IsRestaurantVerticalAvailable)
                        {
                            if (saleProduct.BillDiscountAmount != 0 &&
                                cartSegment.BillDiscountMode == DiscountMode.Amount)
                            {
                                product.ItemBillDiscountAmount = sale.TotalBillDiscountAmount;
                            }
                            else
                            {
                                product.ItemBillDiscountPercentage = saleProduct.BillDiscountPercentage;
                            }
                        }

                        product.TaxId = saleProduct.TaxId;
                        // Edit calls turn stored base quantities back into the selected unit. For
                        // example, quantity 24 with factor 12 becomes 2. A zero factor keeps the
                        // raw value so the division never runs with a zero divisor.
                        product.Quantity = isEditCall && saleProduct.ConversionFactor != 0
                            ? saleProduct.Quantity / saleProduct.ConversionFactor
                            : saleProduct.Quantity;
                        product.FreeQuantity =
                            isEditCall && saleProduct.ConversionFactor != 0
                                ? saleProduct.FreeQuantity / saleProduct.ConversionFactor
                                : saleProduct.FreeQuantity;
                        product.Meters = saleProduct.Meters;
                        // Quantity still open for return: 10 sold with 3 already returned gives 7.
                        product.SaleReturnQty = saleProduct.Quantity - saleProduct.ReturnQuantity;
                        product.SaleReturnFreeQty = saleProduct.FreeQuantity - saleProduct.ReturnFreeQuantity;
                        product.SkuNo = saleProduct?.SkuNo;
                        // A free line with no offer code is priced 0. An inclusive-tax line ("Y")
                        // under the gross-price setting takes the catalog price, and any other
                        // line takes the stored line price. The SKU step and the online order step
                        // below can overwrite this.
                        product.EditedPrice = saleProduct.IsFree && saleProduct.OfferCode == 0 ? 0 :
                            saleProduct.IsInclusiveTax == "Y" && AppSettings.WebReporter.CurrentBaseProduct
                                .ConsiderGrossAmountAsPriceForInclusiveItems
                                ? productOperationResult.Result.Price
                                : saleProduct.Price;
                        product.PriceLevelId = saleProduct.PriceLevelId;
                        product.RepCode = saleProduct.RepCode;
                        product.RepCommision = saleProduct.RepCommision;
                        product.IsFree = saleProduct.IsFree;
                        product.OfferAppliedType = saleProduct.IsFree ? OfferType.Free : OfferType.None;
                        product.Volume = saleProduct.VolumePerUnit;
                        product.TotalWithDiscount = saleProduct.TotalWithDiscount;
                        // A negative line quantity marks a returned item.
                        product.IsReturn = saleProduct.Quantity < 0;
                        product.IsInclusiveTax = saleProduct.IsInclusiveTax;
                        product.ItemDiscountAmountPerLitre = saleProduct.ProductDiscountAmountPerLitre;
                        product.IsAutoLoadItemForEdit = isEditCall;
                        product.ItemPLDiscMode = saleProduct.PriceListItemDiscMode;
                        // For bills fetched live, the GST exemption stays as the catalog model set
                        // it.
                        if (!sale.IsLiveFetchedBill)
                        {
                            product.IsGstExempted = saleProduct.IsGstExempted;
                        }

                        product.OrderRefRowNo = saleProduct.OrdRowRefNo;
                        // Only a remark with non-whitespace text is shown on the cart row;
                        // otherwise the note text is cleared and the row's remark area is
                        // collapsed.
                        if (!string.IsNullOrEmpty(saleProduct.Remark) && !string.IsNullOrWhiteSpace(saleProduct.Remark))
                        {
                            product.ItemRemarks = saleProduct.Remark;
                            product.ItemRemarksDetails = "Note: " + saleProduct.Remark;
                            product.SaleCartItemRemarksVisiblity = System.Windows.Visibility.Visible;
                        }
                        else
                        {
                            product.ItemRemarksDetails = string.Empty;
                            product.SaleCartItemRemarksVisiblity = System.Windows.Visibility.Collapsed;
                        }

                        product.OfferCode = saleProduct.OfferCode;
                        var offerRepositry = new OfferRepositry();
                        // The offer counts as applied whenever the code is positive, even if the
                        // name lookup fails and no name is shown.
                        if (saleProduct.OfferCode > 0)
                        {
                            product.IsOfferApplied = true;
                            var offerResult =
                                await offerRepositry.GetOfferNameByOfferId(saleProduct.OfferCode, syncEngine,
                                    CancellationToken.None);
                            if (offerResult != null && !offerResult.HasError &&
                                !string.IsNullOrEmpty(offerResult.Result))
                            {
                                product.SaleCartSpecialOfferName = offerResult.Result;
                            }
                        }

                        product.SchemeitemOfferCode = saleProduct.SchemeitemOfferCode;
                        product.SpecialOfferItemDiscountAmount = saleProduct.OfferItemDiscountAmount;
                        // A free line without an offer code gets no special offer percentage,
                        // matching the zero price set above.
                        product.SpecialOfferItemDiscountPercentage =
                            saleProduct.OfferCode == 0 && saleProduct.IsFree ? 0 : saleProduct.OfferItemDiscountPercent;

                        // A scheme code gives the scheme's stored name; a scheme discount without
                        // a code is labelled as a flat offer instead.
                        if (saleProduct.SchemeitemOfferCode > 0)
                        {
                            var offerResult =
                                await offerRepositry.GetOfferNameByOfferId(saleProduct.SchemeitemOfferCode, syncEngine,
                                    CancellationToken.None);
                            if (offerResult != null && !offerResult.HasError &&
                                !string.IsNullOrEmpty(offerResult.Result))
                            {
                                product.SaleCartSchemeOfferName = offerResult.Result;
                            }
                        }
                        else
                        {
                            if (saleProduct.SchemeOfferItemDiscountAmount > 0 || saleProduct.SchemeItemDiscountPercent > 0)
                            {
                                product.SaleCartSchemeOfferName = "Flat Offer";
                            }
                        }

                        product.SchemeOfferItemDiscountAmount = saleProduct.SchemeOfferItemDiscountAmount;
                        product.SchemeOfferItemDiscountPercentage = saleProduct.SchemeItemDiscountPercent;
                        product.SchemeOfferItemDiscountAmountPerVolume = saleProduct.SchemeOfferItemDiscountAmountPerVolume;
                        product.SpecialOfferItemDiscountAmountPerVolume = saleProduct.SpecialOfferItemDiscountAmountPerVolume;

                        // Any nonzero per-volume special discount marks the special offer as
                        // entered by hand.
                        if (saleProduct.SpecialOfferItemDiscountAmountPerVolume != 0)
                        {
                            product.IsManualSpecialOfferApplied = true;
                        }

                        // The flat offer label appears only when a flat amount or percent is
                        // positive.
                        if (saleProduct.FlatOfferDiscountAmount > 0 || saleProduct.FlatOfferDiscountPercent > 0)
                        {
                            product.SaleCartFlatOfferName = "Flat Offer";
                        }

                        product.FlatOfferItemDiscountAmount = saleProduct.FlatOfferDiscountAmount;
                        product.FlatOfferItemDiscountPercentage = saleProduct.FlatOfferDiscountPercent;
                        product.FlatOfferDiscountAmountPerVolume = saleProduct.FlatOfferDiscountAmountPerVolume;
                        product.ItemSchemeBillDiscountAmount = saleProduct.SchemeBillDiscountAmount;
                        product.ItemSchemeBillDiscountPercentage = saleProduct.SchemeBillDiscountPercentage;
                        product.ItemSpecialBillDiscountAmount = saleProduct.OfferBillDiscountAmount;
                        product.ItemSpecialBillDiscountPercentage = saleProduct.OfferBillDiscountPercent;
                        var uniCodeResult =
                            await ProductRepositryAccess.GetProductUniCodeName(product.Id, syncEngine,
                                CancellationToken.None);
                        // The unicode name is used only when the lookup succeeds with non-empty
                        // text; in every other case the mapped flag is cleared.
                        if (uniCodeResult != null && !uniCodeResult.HasError &&
                            !string.IsNullOrEmpty(uniCodeResult.Result))
                        {
                            product.UnicodeName = uniCodeResult.Result;
                            product.IsUnicodeMapped = true;
                        }
                        else
                        {
                            product.IsUnicodeMapped = false;
                        }

                        // A price level id of 0 or less means none, and no lookup is made.
                        if (product.PriceLevelId > 0)
                        {
                            var priceLevelResult =
                                await new PriceLevelAccess().GetPriceLevelByIdAsync(product.PriceLevelId, syncEngine,
                                    CancellationToken.None);
                            if (priceLevelResult != null && !priceLevelResult.HasError &&
                                priceLevelResult.Result != null)
                            {
                                product.PriceLevelName = priceLevelResult.Result.Name;
                            }
                        }

                        // Child items take the SKU list of their parent item, found by
                        // ParentItemCode, as a copied list.
                        if (product.PreparationStatus == "Child")
                        {
                            var parentProduct =
                                await ProductRepositryAccess.GetProuctByIdAsync(product.ParentItemCode, syncEngine,
                                    CancellationToken.None);
                            if (parentProduct?.Result != null)
                            {
                                product.SkuDetails = parentProduct.Result.SkuDetails.ToList();
                            }
                        }

                        product.PricePickedFrom = saleProduct.PricePickedFrom;

                        // SKU match is by row id first, then by SKU number. A match takes
                        // supplier, cost, stock, barcode and minimum price from the SKU and keeps
                        // the price chosen above. Without a match or any SKUs, both prices fall
                        // back to the stored line price, so the inclusive-tax and free-line choice
                        // above does not last there.
                        if (product?.SkuDetails.Count > 0)
                        {
                            var skuDetail = product?.SkuDetails?.FirstOrDefault(i => i.Id == product?.RowId);
                            if (skuDetail == null)
                            {
                                skuDetail = product?.SkuDetails?.FirstOrDefault(i => i.SkuNo == saleProduct.SkuNo);
                            }

                            if (skuDetail != null)
                            {
                                product.SkuNo = skuDetail.SkuNo;
                                product.SupplierName = skuDetail.SupplierName;
                                product.Price = product.EditedPrice;
                                product.Mrp = saleProduct.Mrp;
                                product.Cost = skuDetail.Cost;
                                product.Stock = skuDetail.StockQuantity;
                                product.MinSellingPrice = skuDetail.MinSellingPrice;
                                product.BarCode = skuDetail.BarCode;
                                product.SkuDetail = skuDetail;
                                product.CostWithoutTax = skuDetail.CostWithoutTax;
                            }
                            else
                            {
                                product.Price = saleProduct.Price;
                                product.EditedPrice = saleProduct.Price;
                                product.Mrp = saleProduct.Mrp;
                            }
                        }
                        else
                        {
                            product.Price = saleProduct.Price;
                            product.EditedPrice = saleProduct.Price;
                            product.Mrp = saleProduct.Mrp;
                        }

                        // The type test ignores case. The serial is taken from the product's own
                        // serial list when it matches a sale serial of the same row; otherwise one
                        // is built from the first sale serial of this row, with AId 0 and an empty
                        // number when none exists.
                        if (product.ProductType.ToUpper(CultureInfo.InvariantCulture) == "SERIALIZED" &&
                            Sale.SerialDetails != null)
                        {
                            var serialDetail =
                                product?.SerialNumberDetailsInternal?.FirstOrDefault(j =>
                                    Sale.SerialDetails.Any(i => i.AId == j.AId && i.RowNo == product.RowNo));
                            if (serialDetail != null)
                            {
                                product.SerialNumber = serialDetail;
                            }
                            else
                            {
                                product.SerialNumber = new SerialNumberDetail
                                {
                                    AId = Sale.SerialDetails.FirstOrDefault(i => i.RowNo == saleProduct.RowNo)?.AId ??
                                          0,
                                    ItemId = saleProduct.Id,
                                    Price = saleProduct.Price,
                                    SerialNo1 = Sale.SerialDetails.FirstOrDefault(i => i.RowNo == saleProduct.RowNo)
                                                    ?.SerialNumber ?? string.Empty
                                };
                            }
                        }

                        // Mappings are loaded only when the product allows conversion and at least
                        // one mapping exists.
                        if (product != null && product.ConversionApplicable)
                        {
                            var conversionResult =
                                await new ConversionRepositryAccess().GetConversionMappingAsync(product.Id, syncEngine,
                                    CancellationToken.None);
                            if (conversionResult != null && !conversionResult.HasError && conversionResult.Result != null &&
                                conversionResult.Result.Any())
                            {
                                product.ConversionMappings = new List<ConversionMapping>();
                                // A "None" entry with id and rate 0 always heads the list, ahead
                                // of the stored mappings.
                                product.ConversionMappings.Add(new ConversionMapping { Id = 0, Name = "None", Rate = 0 });
                                product.ConversionMappings.AddRange(conversionResult.Result?.Select(i => i.ToModel()));
                                // A stored conversion is selected only when its id is nonzero and
                                // a mapping matches: by name when the line has a name, otherwise
                                // by conversion id.
                                if (saleProduct.ConversionId != 0 &&
                                    ((!string.IsNullOrEmpty(saleProduct.ConversionName) &&
                                      product.ConversionMappings.Any(i =>
                                          i.Name == saleProduct.ConversionName)) ||
                                     (string.IsNullOrEmpty(saleProduct.ConversionName) &&
                                      product.ConversionMappings.Any(i =>
                                          i.ConversionId == saleProduct.ConversionId))))
                                {
                                    product.SelectedConversion = string.IsNullOrEmpty(saleProduct.ConversionName)
                                        ? product.ConversionMappings
                                            .FirstOrDefault(i => i.ConversionId == saleProduct.ConversionId)
                                        : product.ConversionMappings
                                            .FirstOrDefault(i => i.Name == saleProduct.ConversionName);
                                    // A reloaded line is flagged as not yet applied, while an edit
                                    // call has already divided quantities by the factor above and
                                    // so is not flagged.
                                    product.NotAppliedConversion = isEditCall ? false : true;
                                }
                            }
                        }

                        // Only the first matrix row with this line's RowNo is used.
                        if (sale != null && sale.MatrixDetails != null &&
                            sale.MatrixDetails.Any(i => i.RowNo == saleProduct.RowNo))
                        {
                            var saleMatrixResult = sale.MatrixDetails.FirstOrDefault(i => i.RowNo == saleProduct.RowNo);
                            var matrixResult =
                                await new MatrixRepositryAccess().GetMatrixDeatilBySaleIdAsync(
                                    saleMatrixResult, syncEngine, CancellationToken.None);
                            if (matrixResult != null && !matrixResult.HasError && matrixResult.Result != null)
                            {
                                product.MatrixDetail = matrixResult.Result;
                                var values =
                                    await new MatrixRepositryAccess().GetMatrixValueString(product.MatrixDetail,
                                        syncEngine, CancellationToken.None);
                                if (values != null && !values.HasError && values.Result != null)
                                {
                                    product.MatrixDetailValue = values.Result;
                                }
                            }
                            else
                            {
                                // When the stored matrix detail cannot be read, one is built from
                                // the sale's matrix row through the category repository and tied
                                // to this item's id before its value string is fetched.
                                var matrixDetailResult =
                                    await new CategoryRepositryAccess()
                                        .GetMatrixDetailFromSaleMatrixDetailAsync(saleMatrixResult, syncEngine,
                                            CancellationToken.None);
                                if (!matrixDetailResult.HasError)
                                {
                                    var matrixDetail = matrixDetailResult.Result;
                                    matrixDetail.ItemId = saleProduct.Id;
                                    product.MatrixDetail = matrixDetail;
                                    var values =
                                        await new MatrixRepositryAccess().GetMatrixValueString(product.MatrixDetail,
                                            syncEngine, CancellationToken.None);
                                    if (values != null && !values.HasError && values.Result != null)
                                    {
                                        product.MatrixDetailValue = values.Result;
                                    }
                                }
                            }
                        }

                        if (AppSettings.WebReporter.ConfigurationFactory.ShowProductImageInCart)
                            product.ImageSource = ImageSourcHelper.GetBitmapImage(product, syncEngine);

                        // With online orders, the price becomes the variant's selling price plus
                        // the modifiers recorded on the sale for this row. For example, selling
                        // 100 plus modifiers 20 and 15 gives 135, shown with currency and marked
                        // as edited.
                        if (AppSettings.WebReporter.ConfigurationFactory.HasOnlineOrders)
                        {
                            product.EditedPrice = product.SelectedVariant.Selling +
                                               GetSelectedModifierPrice(saleProduct, product, sale);
                            product.ShowcasePrice = DoubleHelper.RoundedStringWithCurrency(product.EditedPrice);
                            product.IsPriceEditApplied = true;
                        }

                        products.Add(product);
                    }

                    index++;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }

            return products;
        }

        /// <summary>
        /// Builds one extra cart row per modifier inside each selected option, named and priced
        /// from the modifier. The product's list is replaced first, so repeat calls never duplicate
        /// rows, and it stays empty when there are no options.
        /// </summary>
        private List<AdditionalRowProduct> GetAddRowProducts(Product product)
        {
            product.AdditionalRowProducts = new List<AdditionalRowProduct>();
            if (!product.SelectedModifierOptions.IsNullOrEmpty())
            {
                foreach (var modifiedOption in product.SelectedModifierOptions)
                {
                    foreach (var modifier in modifiedOption.Modifiers)
                    {
                        product.AdditionalRowProducts.Add(new AdditionalRowProduct { Name = modifier.Name, Amount = modifier.Price });
                    }
                }
            }

            return product.AdditionalRowProducts;
        }

        /// <summary>
        /// Sums the prices of the sale-level modifiers whose ItemRowNo equals the line's RowNo.
        /// Returns 0 when the sale has no modifiers or none match the row.
        /// </summary>
        private double GetSelectedModifierPrice(SaleProduct SOProduct, Product product, Sale sale)
        {
            double amount = 0.0;
            if (!sale.Modifiers.IsNullOrEmpty())
            {
                foreach (var modifiers in sale.Modifiers.Where(a => a.ItemRowNo == SOProduct.RowNo))
                {
                    amount = amount + modifiers.Price;
                }
            }

            return amount;
        }
    }
}
