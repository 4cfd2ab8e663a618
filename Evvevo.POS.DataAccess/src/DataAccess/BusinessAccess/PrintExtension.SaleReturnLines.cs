/*
 * Builds the printable line items for a sale-return receipt from its returned product lines. The
 * lines are optionally grouped first, then each line's amounts, discounts, GST split, unit
 * conversion and product details are mapped into a PrintProduct. Quantities are written as
 * invariant-culture strings. Where the sale holds a matrix or serial record for the same row
 * number, repository lookups through the given syncEngine fill those fields in, and a second
 * source is used when the first lookup fails. Lines are processed one after another and returned
 * in input order.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Settings;
using System.Collections.Generic;
using System.Globalization;

namespace Evvevo.POS.DataAccess.BusinessAccess
{
    public partial class PrintExtension
	{

        /// <summary>
        /// Returns one PrintProduct per non-null line of the list it iterates. sale and
        /// unicodeProducts may be null: the matrix, serial and unicode-name lookups then find
        /// nothing, and the product's own name is used.
        /// </summary>
        public async Task<List<PrintProduct>> GetPrintProductsFromSaleReturnProducts(List<SaleProductReturn> products, List<UnicodeProduct> unicodeProducts, SaleReturn sale, bool isItemGroup, Platform.SyncEngine.Helpers.SyncEngine syncEngine)
        {
            var printProducts = new List<PrintProduct>();
            // With isItemGroup set, the grouped lines from GroupSaleReturnProducts replace the
            // input, so the row numbers and amounts used below are those of the grouped lines.
            var saleReturnProducts = isItemGroup ? GroupSaleReturnProducts(products) : products;

            foreach (var saleProduct in saleReturnProducts)
            {
                if (saleProduct == null)
                    continue;

                var productTaxes = sale?.ProductTaxes?.Where(i => i.RowNo == saleProduct.RowNo && i.ProductId == saleProduct.Id && (i.Type == "CGST" || i.Type == "SGST")).ToList();
                // Matrix and serial records are matched to the line by RowNo alone, and the first
                // match is used. With no match, the matching enrichment step below is skipped.
                var matrixDetail = sale?.MatrixDetails?.FirstOrDefault(i => i.RowNo == saleProduct.RowNo);
                var serialDetail = sale?.SerialDetails?.FirstOrDefault(i => i.RowNo == saleProduct.RowNo);
                // ItemAmountWithoutItemDiscount removes the item, offer and scheme item discounts.
                // ItemAmountWithoutDiscount also removes the bill, scheme-bill and offer-bill
                // discounts: Amount 100, item 10, offer 5, bill 3 gives 85 and 82.
                // ItemWiseSavedAmount is (Mrp − Price) × Quantity, so Mrp 120, Price 100 and
                // quantity 2 gives 40. The "0.################" format drops trailing zeros, so
                // 2.50 prints as "2.5". HsnCode4Char keeps the first four characters of longer
                // codes and passes shorter or empty codes through. ConversionItemRate uses
                // ConversionRate only when ConversionId is positive.
                var printDetail = new PrintProduct
                {
                    Amount = saleProduct.Amount,
                    ItemDiscountAmount = saleProduct.ItemDiscountAmount,
                    ItemAmountWithoutItemDiscount = (saleProduct.Amount - saleProduct.ItemDiscountAmount - saleProduct.OfferItemDiscountAmount - saleProduct.SchemeOfferItemDiscountAmount),
                    ItemAmountWithoutDiscount = ((saleProduct.Amount - (saleProduct.ItemDiscountAmount + saleProduct.OfferItemDiscountAmount + saleProduct.SchemeOfferItemDiscountAmount+saleProduct.BillDiscountAmount + saleProduct.SchemeBillDiscountAmount + saleProduct.OfferBillDiscountAmount))),
                    Mrp = saleProduct.Mrp,
                    Name = saleProduct.Name,
                    BarcodeValue = saleProduct.BarcodeValue,
                    Price = saleProduct.Price,
                    RateWithoutTax = CalculatePriceWithoutTax(saleProduct.Price, saleProduct.TaxAmount, saleProduct.Quantity, saleProduct.IsInclusiveTax),
                    Quantity = saleProduct.Quantity.ToString("0.################", CultureInfo.InvariantCulture),
                    FreeQuantity = saleProduct.FreeQuantity.ToString("0.################", CultureInfo.InvariantCulture),
                    AllowUnit = saleProduct.AllowUnit,
                    Meters = saleProduct.Meters,
                    RowNo = saleProduct.RowNo,
                    UnicodeName = unicodeProducts?.FirstOrDefault(i => i?.ItemId == saleProduct.Id)?.Name ?? saleProduct.Name,
                    ItemBillDiscountAmount = saleProduct.BillDiscountAmount,
                    ItemDiscountPercentage = saleProduct.ItemDiscountPercentage,
                    ExpiryDate = saleProduct.ExpiryDate,
                    BatchNo = saleProduct.SkuNo,
                    Tax = saleProduct.TaxAmount,
                    GstSumPercentage = (saleProduct.SGSTPercentage + saleProduct.CGSTPercentage),
                    CategoryId = saleProduct.CategoryId,
                    HsnCode = saleProduct.HsnCode,
                    ItemCgstAmount = saleProduct.CGSTAmount,
                    ItemSgstAmount = saleProduct.SGSTAmount,
                    ItemCgstPercentage = saleProduct.CGSTPercentage,
                    ItemSgstPercentage = saleProduct.SGSTPercentage,
                    Id = saleProduct.Id,
                    BillNo = saleProduct.BillNo.ToString(),
                    ItemAmountWithoutTax = (saleProduct?.Amount - saleProduct?.TaxAmount) ?? 0,
                    PriceWithoutItemDiscount = CalculatePriceWithoutDiscount(saleProduct.Price, saleProduct.ItemDiscountAmount, saleProduct.OfferItemDiscountAmount, saleProduct.Quantity),
                    ItemWiseSavedAmount = (saleProduct.Mrp - saleProduct.Price) * saleProduct.Quantity,
                    ItemRemarks = saleProduct.Remark == null ? saleProduct.Remark : saleProduct.Remark.Trim(),
                    ConversionName = saleProduct.ConversionName,
                    ConversionQuantity = saleProduct.ConversionQuantity.ToString("0.################", CultureInfo.InvariantCulture),
                    ConversionFreeQuantity = saleProduct.ConversionFreeQuantity.ToString("0.################", CultureInfo.InvariantCulture),
                    ConversionRate = saleProduct.ConversionRate.ToString("0.################", CultureInfo.InvariantCulture),
                    ConversionFactor = saleProduct.ConversionFactor.ToString("0.################", CultureInfo.InvariantCulture),
                    WarrantyMonth = saleProduct.WarrantyMonth,
                    ItemSchemeOfferAmount = saleProduct.SchemeOfferItemDiscountAmount,
                    ItemSchemeOfferPercentage = saleProduct.SchemeItemDiscountPercent,
                    ManufactureName = saleProduct.Product?.ManufacturerName ?? string.Empty,
                    Pack = saleProduct.Product?.Pack ?? string.Empty,
                    Description = saleProduct.Product?.Description ?? string.Empty,
                    TotalVolume = saleProduct.Quantity * saleProduct.VolumePerUnit,
                    VolumePerUnit = saleProduct.VolumePerUnit,
                    ItemOfferAmount = saleProduct.OfferItemDiscountAmount,
                    ItemOfferPercentage = saleProduct.OfferItemDiscountPercent,
                    FlatOfferDiscountAmount = 0,
                    FlatOfferDiscountPercent = 0,
                    ConversionItemRate = saleProduct.ConversionId > 0 ? saleProduct.ConversionRate : saleProduct.Price,
                    NoOfCartons = string.Empty,
                    AliasName = saleProduct.Product?.AliasName ?? string.Empty,
                    HsnCode4Char = !string.IsNullOrEmpty(saleProduct.HsnCode) && saleProduct.HsnCode.Length > 4 ? saleProduct.HsnCode.Substring(0,4): saleProduct.HsnCode,
                };


                
                // When the current vertical treats Box as the carton size, NoOfCartons becomes
                // quantity divided by that size. For example, Box "12" with quantity 24 gives "2";
                // otherwise NoOfCartons stays empty.
                if (AppSettings.WebReporter.CurrentVertical.ConsiderBoxAsCarton && !string.IsNullOrEmpty(saleProduct.Box))
                {
                    double carton;
                    // A failed parse leaves carton at 0, which the following check turns into 1. A
                    // non-numeric or zero box size therefore prints the plain quantity instead of
                    // dividing by zero.
                    double.TryParse(saleProduct.Box, out carton);
                    if (carton == 0)
                    {
                        carton = 1;
                    }
                    // String interpolation formats with the current culture, unlike the
                    // invariant-culture quantity strings set above.
                    printDetail.NoOfCartons = $"{saleProduct.Quantity/ carton}";
                }
                
                if (matrixDetail != null)
                {
                    // The sale's own stored matrix record is tried first. If that call returns
                    // null, reports an error or has no result, the matrix detail is resolved
                    // through the category repository from the same sale matrix detail.
                    var saleMatrixDetail = await new MatrixRepositry().GetMatrixDeatilBySaleIdAsync(matrixDetail,syncEngine);
                    if (saleMatrixDetail != null && !saleMatrixDetail.HasError && saleMatrixDetail.Result != null)
                    {
                        AssignMatrixDetail(printDetail, saleMatrixDetail.Result);
                    }
                    else
                    {
                        var matrixMasterDetail = await new CategoryRepositry().GetMatrixDetailFromSaleMatrixDetailAsync(matrixDetail,syncEngine, CancellationToken.None);
                        if (!matrixMasterDetail.HasError && matrixMasterDetail.Result != null)
                        {
                            AssignMatrixDetail(printDetail, matrixMasterDetail.Result);
                        }

                    }
                }

                if (serialDetail != null)
                {
                    // The serial record is fetched by the sale serial detail's AId.
                    var result = await new SerialItemRepositry().GetSerialNumberDataAsync(serialDetail.AId,syncEngine, CancellationToken.None);
                    if (!result.HasError && result.Result != null)
                    {
                        AssignSerialDetail(printDetail, result.Result);
                    }
                    else
                    {
                        // When the lookup errors or finds nothing, a minimal record is built from
                        // the line's id and price and the serial number stored on the sale, so the
                        // serial still prints.
                        var sDetail = new SerialNumberDetail()
                        {
                            AId = serialDetail?.AId ?? 0,
                            ItemId = saleProduct.Id,
                            Price = saleProduct.Price,
                            SerialNo1 = serialDetail?.SerialNumber ?? string.Empty
                        };
                        AssignSerialDetail(printDetail, sDetail);
                    }
                }

                // Each line is added only after its awaited matrix and serial enrichment has
                // finished, which keeps the output in the same order as the lines processed.
                printProducts.Add(printDetail);
            }

            return printProducts;
        }
    }
}
