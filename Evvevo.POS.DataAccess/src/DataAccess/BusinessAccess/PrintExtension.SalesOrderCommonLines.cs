/*
 * Turns the line items of a sale into PrintProduct rows for printing.
 * ConvertSaleProductToPrintProduct can group the lines first. For each line it then finds the
 * sale's tax, matrix and serial records that share the line's RowNo, and fills a PrintProduct with
 * amounts, invariant-culture number strings and CGST/SGST splits. After that it awaits repository
 * lookups to attach matrix and serial details. Offer names and modifier values come from
 * GetOfferName and the modifier helpers, which receive the same SyncEngine. Lines are processed
 * and awaited one at a time, so rows come out in the order of the list being iterated.
 */
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.Core.Common;
using System.Globalization;
using Evvevo.POS.Core.Settings;

namespace Evvevo.POS.DataAccess.BusinessAccess
{
    public partial class PrintExtension
    {
        /// <summary>
        /// products must not be null, because it is enumerated directly. sale and unicodeProducts
        /// may be null: the tax, matrix and serial lookups then yield null, and the GST sum and tax
        /// splits fall back to 0.
        /// </summary>
        private async Task<List<PrintProduct>> ConvertSaleProductToPrintProduct(List<SalesOrderCommonProduct> products, List<UnicodeProduct> unicodeProducts, SalesOrderCommon sale, bool isItemGroup, SyncEngine syncEngine)
        {
            List<PrintProduct> productDetail = new List<PrintProduct>();
            // When isItemGroup is false, the caller's list is iterated as given. Otherwise the
            // list returned by GroupSalesOrderCommonProducts is iterated.
            List<SalesOrderCommonProduct> productList = isItemGroup ? GroupSalesOrderCommonProducts(products) : products;
            foreach (SalesOrderCommonProduct saleProduct in productList)
            {
                // A null entry produces no row, so the output can be shorter than the input.
                if (saleProduct == null)
                    continue;
                // RowNo is the only link between a line and its side records. A line can have
                // several tax rows, but for matrix and serial only the first match is used.
                List<SaleProductTax> productTaxes = sale?.ProductTaxes?.Where(j => j.RowNo == saleProduct.RowNo)?.ToList();
                SaleMatrixDetail matrixDetail = sale?.MatrixDetails?.FirstOrDefault(matrix => matrix.RowNo == saleProduct.RowNo);
                SaleSerialDetail serialNumberDetail = sale?.SerialDetails?.FirstOrDefault(serial => serial.RowNo == saleProduct.RowNo);
               
                // ItemAmountWithoutDiscount takes all six discount and offer parts off Amount:
                // Amount 100, item discount 10, bill discount 5 gives 85. ItemPriceWithoutDiscount
                // removes only the per-unit item and offer-item discounts: Price 50, quantity 2,
                // item discount 10 gives 45. GstSumPercentage adds every tax rate on the row, so
                // CGST 9 plus SGST 9 gives 18. ItemWiseSavedAmount with Mrp 120, Price 100 and
                // quantity 3 gives 60. HsnCode4Char turns "85171290" into "8517". The
                // "0.################" format drops trailing zeros and uses a dot, so 2.50 becomes
                // "2.5".
                PrintProduct product = new PrintProduct
                {
                    Amount = saleProduct.Amount,
                    ItemDiscountAmount = saleProduct.ItemDiscountAmount,
                    ItemDiscountPercentage = saleProduct.ItemDiscountPercentage,
                    ItemAmountWithoutItemDiscount = saleProduct.TotalWithDiscount,
                    ItemAmountWithoutDiscount = saleProduct.Amount - (saleProduct.ItemDiscountAmount + saleProduct.OfferItemDiscountAmount + saleProduct.BillDiscountAmount + saleProduct.ItemSchemeOfferAmount + saleProduct.BillSchemeOfferAmount + saleProduct.OfferBillDiscountAmount),
                    ItemPriceWithoutDiscount = saleProduct.Price - (saleProduct.ItemDiscountAmount + saleProduct.OfferItemDiscountAmount) / saleProduct.Quantity,
                    Mrp = saleProduct.Mrp,
                    Rack = saleProduct.Rack,
                    Shelf = saleProduct.Shelf,
                    Name = saleProduct.Name,
                    BarcodeValue = saleProduct.BarcodeValue,
                    Price = saleProduct.Price,
                    RateWithoutTax = CalculatePriceWithoutTax(saleProduct.Price, saleProduct.TaxAmount, saleProduct.Quantity, saleProduct.IsInclusiveTax),
                    Quantity = saleProduct.Quantity.ToString("0.################", CultureInfo.InvariantCulture),
                    AllowUnit = saleProduct.AllowUnit,
                    OpenItemRemarks = saleProduct.OpenItemRemarks,
                    Meters = saleProduct.Meters,
                    RowNo = saleProduct.RowNo,
                    UnicodeName = unicodeProducts?.FirstOrDefault(u => u?.ItemId == saleProduct.Id)?.Name ?? saleProduct.Name,
                    ItemBillDiscountAmount = saleProduct.BillDiscountAmount,
                    ExpiryDate = saleProduct.ExpiryDate,
                    ExpiryDateWithoutTime = (saleProduct.ExpiryDate == null || saleProduct.ExpiryDate.StartsWith("000")) ? string.Empty : DateHelper.ToDate(saleProduct.ExpiryDate).Date.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture),
                    BatchNo = saleProduct.SkuNo,
                    Tax = saleProduct.TaxAmount,
                    GstSumPercentage = sale?.ProductTaxes?.Where(j => j.RowNo == saleProduct.RowNo)?.Sum(j => j.Value) ?? 0,
                    CategoryId = saleProduct.CategoryId,
                    HsnCode = saleProduct.HsnCode,
                    ItemCgstAmount = productTaxes?.FirstOrDefault(j => j.Type.ToUpper() == "CGST" )?.Amount ?? 0,
                    ItemSgstAmount = productTaxes?.FirstOrDefault(j => j.Type.ToUpper() == "SGST")?.Amount ?? 0,
                    ItemCgstPercentage = productTaxes?.FirstOrDefault(j => j.Type.ToUpper() == "CGST" )?.Value ?? 0,
                    ItemSgstPercentage = productTaxes?.FirstOrDefault(j => j.Type.ToUpper() == "SGST")?.Value ?? 0,
                    Id = saleProduct.Id,
                    BillNo = saleProduct.BillNo.ToString(),
                    ItemAmountWithoutTax = (saleProduct?.Amount - saleProduct?.TaxAmount) ?? 0,
                    CategoryName1 = saleProduct.CategoryName,
                    PriceWithoutItemDiscount = CalculatePriceWithoutDiscount(saleProduct.Price, saleProduct.ItemDiscountAmount, saleProduct.OfferItemDiscountAmount, saleProduct.Quantity),
                    ItemWiseSavedAmount = (saleProduct.Mrp - saleProduct.Price) * saleProduct.Quantity,
                    ItemOfferName = await GetOfferName(saleProduct.OfferCode,saleProduct.OfferItemDiscountAmount, syncEngine),
                    ItemOfferAmount = saleProduct.OfferItemDiscountAmount,
                    ItemOfferPercentage = saleProduct.OfferItemDiscountPercent,
                    ItemRemarks = saleProduct.Remark == null ? saleProduct.Remark : saleProduct.Remark.Trim(),
                    ConversionName = saleProduct.ConversionName,
                    ConversionRate = saleProduct.ConversionRate.ToString("0.################", CultureInfo.InvariantCulture),
                    ConversionQuantity = saleProduct.ConversionQuantity.ToString("0.################",CultureInfo.InvariantCulture),
                    ConversionFactor = saleProduct.ConversionFactor.ToString("0.################",CultureInfo.InvariantCulture),
                    WarrantyMonth = saleProduct.WarrantyMonth,
                    ItemSchemeOfferAmount = saleProduct.ItemSchemeOfferAmount,
                    ItemSchemeOfferPercentage = saleProduct.ItemSchemeOfferPercent,
                    ManufactureName = saleProduct.Product?.ManufacturerName ?? string.Empty,
                    Pack = saleProduct.Product?.Pack ?? string.Empty,
                    Description = saleProduct.Product?.Description ?? string.Empty,
                    TotalVolume = saleProduct.Quantity * saleProduct.VolumePerUnit,
                    VolumePerUnit = saleProduct.VolumePerUnit,
                    FlatOfferDiscountAmount = 0,
                    FlatOfferDiscountPercent = 0,
                    ConversionItemRate = saleProduct.ConversionId > 0  ? saleProduct.ConversionRate : saleProduct.Price,
                    NoOfCartons = string.Empty,
                    AliasName = saleProduct.Product?.AliasName ?? string.Empty,
                    HsnCode4Char = (string.IsNullOrEmpty(saleProduct.HsnCode) || saleProduct.HsnCode.Length<=4)?saleProduct.HsnCode: saleProduct.HsnCode.Substring(0, 4),
                    PreparationStatus = saleProduct.PreparationStatus,
                    VariantName = saleProduct.VariantName,
                    UnicodeVariantName = string.Empty,
                    UnicodeOrderTypeName = string.Empty,
                    ModifierName = GetModifiersName(saleProduct, syncEngine, sale),
                    ModifierSellingPrice = GetModifiersSellingPrice(saleProduct, syncEngine, sale),
                    ModifierAmount = GetModifiersSellingPrice(saleProduct, syncEngine, sale),
                    ModifierQuantity = 1,
                    ModifierAmountWithTax = GetModifiersSellingPrice(saleProduct, syncEngine, sale),
                    UnicodeModifierName = string.Empty,
                    BrandingName = string.Empty
                };
               
                // NoOfCartons keeps its empty-string default unless the current vertical treats
                // Box as a carton count and the line has a Box value.
                if (AppSettings.WebReporter.CurrentVertical.ConsiderBoxAsCarton && !string.IsNullOrEmpty(saleProduct.Box))
                {
                    double noOfBox;
                    // If Box does not parse, TryParse leaves 0. Both that case and a Box of "0"
                    // fall back to a divisor of 1, so the carton count equals the quantity.
                    double.TryParse(saleProduct.Box, out noOfBox);
                    if (noOfBox == 0)
                    {
                        noOfBox = 1;
                    }
                    // For example, quantity 24 with Box "6" gives "4".
                    product.NoOfCartons = $"{(saleProduct.Quantity / noOfBox)}";
                }
                if (matrixDetail != null)
                {
                    // The matrix repository is tried first. If it returns null, an error or no
                    // result, the category repository is asked to resolve the same sale matrix
                    // record.
                    OperationResult<MatrixDetail> matrixDetailResult = await new MatrixRepositry().GetMatrixDeatilBySaleIdAsync(matrixDetail, syncEngine);
                    if (matrixDetailResult != null && !matrixDetailResult.HasError && matrixDetailResult.Result != null)
                    {
                        AssignMatrixDetail(product, matrixDetailResult.Result);
                    }
                    else
                    {
                        OperationResult<MatrixDetail> catMatrix = await new CategoryRepositry().GetMatrixDetailFromSaleMatrixDetailAsync(matrixDetail, syncEngine, CancellationToken.None);
                        // If this fallback also fails, the row is added without matrix details.
                        if (!catMatrix.HasError && catMatrix.Result != null)
                        {
                            AssignMatrixDetail(product, catMatrix.Result);
                        }
                    }
                }
                if (serialNumberDetail != null)
                {
                    // The serial record is looked up by the sale serial record's AId.
                    OperationResult<SerialNumberDetail> serialDetailResult = await new SerialItemRepositry().GetSerialNumberDataAsync(serialNumberDetail.AId, syncEngine, CancellationToken.None);
                    if (!serialDetailResult.HasError && serialDetailResult.Result != null)
                    {
                        AssignSerialDetail(product, serialDetailResult.Result);
                    }
                    else
                    {
                        // If the lookup fails, a minimal detail is built from the sale's serial
                        // record and the line's Id and Price, so the serial number still prints.
                        SerialNumberDetail serNumber = new SerialNumberDetail()
                        {
                            AId = serialNumberDetail?.AId ?? 0,
                            ItemId = saleProduct.Id,
                            Price = saleProduct.Price,
                            SerialNo1 = serialNumberDetail?.SerialNumber ?? string.Empty,
                        };
                        AssignSerialDetail(product, serNumber);
                    }
                }
                // Rows are appended in iteration order, whether or not matrix or serial details
                // were attached.
                productDetail.Add(product);
            }
            // If the list is empty or every entry is null, an empty list is returned rather than
            // null.
            return productDetail;
        }
    }
}
