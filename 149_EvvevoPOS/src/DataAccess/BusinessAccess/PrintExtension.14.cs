using System;
using System.Linq;
using System.Threading.Tasks;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.DataAccess.DBAccess.Enum;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.CoreHelper;
using Evvevo.POS.Core.Settings;
using System.Collections.Generic;
using System.Globalization;

namespace Evvevo.POS.DataAccess.BusinessAccess
{
    public partial class PrintExtension
	{

        private async Task<List<PrintProduct>> GetPrintProductsFromSalesOrderProducts(List<SalesOrderCommonProduct> products, List<UnicodeProduct> unicodeProducts, SalesOrderCommon sale, bool isItemGroup, SyncEngine syncEngine)
        {
            var printProducts = new List<PrintProduct>();
            // Grouping is optional. When it is on, grouped rows replace the raw rows, and
            // row-keyed lookups use the grouped rows' RowNo.
            var salesOrderProducts = isItemGroup ? GroupSalesOrderProducts(products) : products;

            foreach (var SOdetail in salesOrderProducts)
            {
                // Null rows are skipped, so the output can have fewer entries than the input.
                if (SOdetail == null)
                    continue;

                // The product taxes are matched by both product id and row number, because the
                // same item can appear on several rows.
                var productTaxes = sale?.ProductTaxes?.Where(i => i.ProductId == SOdetail.Id && i.RowNo == SOdetail.RowNo).ToList();
                var matrixDetail = sale?.MatrixDetails?.FirstOrDefault(i => i.RowNo == SOdetail.RowNo);
                var serialDetail = sale?.SerialDetails?.FirstOrDefault(i => i.RowNo == SOdetail.RowNo);


                var printDetail = new PrintProduct
                {
                    Amount = SOdetail.Amount,
                    ItemDiscountAmount = SOdetail.ItemDiscountAmount,
                    ItemAmountWithoutItemDiscount = (SOdetail.Amount - SOdetail.ItemDiscountAmount - SOdetail.OfferItemDiscountAmount- SOdetail.SchemeOfferItemDiscountAmount),
                    Mrp = SOdetail.Mrp,
                    Name =  SOdetail.Name,
                    BarcodeValue = SOdetail.BarcodeValue,
                    Price = SOdetail.Price,
                    RateWithoutTax = CalculatePriceWithoutTax(SOdetail.Price, SOdetail.TaxAmount, SOdetail.Quantity, SOdetail.IsInclusiveTax),
                    Quantity = SOdetail.Quantity.ToString("0.################", CultureInfo.InvariantCulture),
                    FreeQuantity = SOdetail.FreeQuantity.ToString("0.################", CultureInfo.InvariantCulture),
                    AllowUnit = SOdetail.AllowUnit,
                    Meters = SOdetail.Meters,
                    RowNo = SOdetail.RowNo,
                    IsReplacementBill = SOdetail.IsReplacementBill,
                    UnicodeName = unicodeProducts?.FirstOrDefault(i => i?.ItemId == SOdetail.Id)?.Name ?? SOdetail.Name,
                    ItemBillDiscountAmount = SOdetail.BillDiscountAmount,
                    ItemDiscountPercentage = SOdetail.ItemDiscountPercentage,
                    ExpiryDate = SOdetail.ExpiryDate,
                    BatchNo = SOdetail.SkuNo,
                    Tax = SOdetail.TaxAmount,
                    GstSumPercentage = (SOdetail.SGSTPercentage + SOdetail.CGSTPercentage),
                    CategoryId = SOdetail.CategoryId,
                    HsnCode = SOdetail.HsnCode,
                    ItemCgstAmount = SOdetail.CGSTAmount,
                    ItemSgstAmount = SOdetail.SGSTAmount,
                    ItemCgstPercentage = SOdetail.CGSTPercentage,
                    ItemSgstPercentage = SOdetail.SGSTPercentage,
                    ItemAmountWithoutTax = (SOdetail?.Amount - SOdetail?.TaxAmount) ?? 0,
                    PriceWithoutItemDiscount = CalculatePriceWithoutDiscount(SOdetail.Price, SOdetail.ItemDiscountAmount, SOdetail.OfferItemDiscountAmount, SOdetail.Quantity),
                    ItemWiseSavedAmount = (SOdetail.Mrp - SOdetail.Price) * SOdetail.Quantity,
                    ItemRemarks = SOdetail.Remark == null ? SOdetail.Remark : SOdetail.Remark.Trim(),
                    ConversionName = SOdetail.ConversionName,
                    ConversionQuantity = SOdetail.ConversionQuantity.ToString("0.################", CultureInfo.InvariantCulture),
                    ConversionFreeQuantity = SOdetail.ConversionFreeQuantity.ToString("0.################", CultureInfo.InvariantCulture),
                    ConversionRate = SOdetail.ConversionRate.ToString("0.################", CultureInfo.InvariantCulture),
                    ConversionFactor = SOdetail.ConversionFactor.ToString("0.################", CultureInfo.InvariantCulture),
                    MovedQuantity = (matrixDetail?.MovedQty ?? matrixDetail?.Stock ?? 0).ToString("0.################", CultureInfo.InvariantCulture),
                    WarrantyMonth = SOdetail.WarrantyMonth,
                    ItemSchemeOfferAmount = SOdetail.SchemeOfferItemDiscountAmount,
                    ItemSchemeOfferPercentage = SOdetail.SchemeItemDiscountPercent,
                    ManufactureName = SOdetail.Product?.ManufacturerName ?? string.Empty,
                    Pack = SOdetail.Product?.Pack ?? string.Empty,
                    Description = SOdetail.Product?.Description ?? string.Empty,
                    TotalVolume = SOdetail.Quantity * SOdetail.VolumePerUnit,
                    VolumePerUnit = SOdetail.VolumePerUnit,
                    ItemOfferAmount = SOdetail.OfferItemDiscountAmount,
                    ItemOfferPercentage = SOdetail.OfferItemDiscountPercent,
                    FlatOfferDiscountAmount = SOdetail.OfferItemDiscountAmount,
                    FlatOfferDiscountPercent = SOdetail.OfferItemDiscountPercent,
                    ConversionItemRate = sale.ConversionId > 0 ? sale.Price:sale.BarcodePrice,
                    NoOfCartons = string.Empty,
                    AliasName = SOdetail.Product?.AliasName ?? string.Empty,
                    HsnCode4Char = !string.IsNullOrEmpty(SOdetail.HsnCode) && SOdetail.HsnCode.Length > 4 ? SOdetail.HsnCode.Substring(0,4): SOdetail.HsnCode
                };

                if (AppSettings.WebReporter.CurrentVertical.ConsiderBoxAsCarton && !string.IsNullOrEmpty(SOdetail.Box))
                {
                    double carton;
                    double.TryParse(SOdetail.Box, out carton);
                    // double.TryParse leaves carton at 0 when Box is not numeric, and Box can also
                    // be the literal "0". Either way it falls back to 1, so the carton count
                    // equals the quantity and never divides by zero.
                    if (carton == 0)
                    {
                        carton = 1;
                    }
                    // Box is read as units per carton, so cartons = quantity / Box. For example,
                    // quantity 24 with Box "12" prints "2", and quantity 10 with Box "4" prints
                    // "2.5". The result uses the current culture's default double formatting, not
                    // the invariant format used for quantities.
                    printDetail.NoOfCartons = $"{SOdetail.Quantity / carton}";

                }

                if (matrixDetail != null)
                {
                    // The sale-specific matrix record comes first. The category master lookup
                    // below is used only when this returns null, reports an error, or has no
                    // result, so the same line gets one matrix assignment at most.
                    var saleMatrixDetail = await new MatrixRepositry().GetMatrixDeatilBySaleIdAsync(matrixDetail, syncEngine);
                    if (saleMatrixDetail != null && !saleMatrixDetail.HasError && saleMatrixDetail.Result != null)
                    {
                        AssignMatrixDetail(printDetail, saleMatrixDetail.Result);
                    }
                    else
                    {
                        // Fallback to the category master for size/colour details. If this also
                        // fails, the line prints with no matrix fields.
                        var matrixMasterDetail = await new CategoryRepositry().GetMatrixDetailFromSaleMatrixDetailAsync(matrixDetail,syncEngine);
                        if (!matrixMasterDetail.HasError && matrixMasterDetail.Result != null)
                        {
                            AssignMatrixDetail(printDetail, matrixMasterDetail.Result);
                        }
                    }
                    
                }

                if (serialDetail != null)
                {
                    // When the stored serial record cannot be loaded, a minimal detail is built
                    // from the row's own serial number. This way a serial line still prints a
                    // number rather than nothing.
                    var result = await new SerialItemRepositry().GetSerialNumberDataAsync(serialDetail.AId,syncEngine);
                    if (!result.HasError && result.Result != null)
                    {
                        AssignSerialDetail(printDetail, result.Result);
                    }
                    else
                    {
                        // This holds only the row's serial number, item id and price. Other serial
                        // fields stay at their defaults.
                        var sDetail = new SerialNumberDetail()
                        {
                            AId = serialDetail?.AId ?? 0,
                            ItemId = SOdetail.Id,
                            Price = SOdetail.Price,
                            SerialNo1 = serialDetail?.SerialNumber ?? string.Empty
                        };
                        AssignSerialDetail(printDetail, sDetail);
                    }
                    
                }

                // GstDetails is read without a null check, so a sale with null GstDetails throws
                // here even though sale itself is null-guarded. The summary is built from this
                // line's tax-exclusive amount.
                IList<SalesOrderGst> salesOrderGstList = sale?.GstDetails.ToList();
                printDetail.Gst = PrintOperationHelper.GetSalesOrderGstSummaryDetail(printDetail.ItemAmountWithoutTax, salesOrderGstList);

                printProducts.Add(printDetail);
            }

            return printProducts;
        }

        public async Task<List<PrintProduct>> GetPrintProductsFromSaleReturnProducts(List<SaleProductReturn> products, List<UnicodeProduct> unicodeProducts, SaleReturn sale, bool isItemGroup, Platform.SyncEngine.Helpers.SyncEngine syncEngine)
        {
            var printProducts = new List<PrintProduct>();
            var saleReturnProducts = isItemGroup ? GroupSaleReturnProducts(products) : products;

            foreach (var saleProduct in saleReturnProducts)
            {
                if (saleProduct == null)
                    continue;

                // Only CGST and SGST entries are kept for the line. Other tax types on the row are
                // ignored.
                var productTaxes = sale?.ProductTaxes?.Where(i => i.RowNo == saleProduct.RowNo && i.ProductId == saleProduct.Id && (i.Type == TaxType.CGST || i.Type == TaxType.SGST)).ToList();
                var matrixDetail = sale?.MatrixDetails?.FirstOrDefault(i => i.RowNo == saleProduct.RowNo);
                var serialDetail = sale?.SerialDetails?.FirstOrDefault(i => i.RowNo == saleProduct.RowNo);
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


                
                if (AppSettings.WebReporter.CurrentVertical.ConsiderBoxAsCarton && !string.IsNullOrEmpty(saleProduct.Box))
                {
                    double carton;
                    double.TryParse(saleProduct.Box, out carton);
                    // TryParse yields 0 on failure, so the value 0 stands for both "unreadable"
                    // and "zero per box". Replacing it with 1 keeps the division below defined.
                    if (carton == 0)
                    {
                        carton = 1;
                    }
                    // Cartons = quantity / units per box. Quantity 30 with Box "6" gives "5".
                    // Unparsable or zero Box text was already forced to 1 above, so this division
                    // always has a non-zero divisor.
                    printDetail.NoOfCartons = $"{saleProduct.Quantity/ carton}";
                }
                
                if (matrixDetail != null)
                {
                    // The same two-step lookup as for sales orders: the sale-level matrix record
                    // first, then the category master only if this misses.
                    var saleMatrixDetail = await new MatrixRepositry().GetMatrixDeatilBySaleIdAsync(matrixDetail,syncEngine);
                    if (saleMatrixDetail != null && !saleMatrixDetail.HasError && saleMatrixDetail.Result != null)
                    {
                        AssignMatrixDetail(printDetail, saleMatrixDetail.Result);
                    }
                    else
                    {
                        var matrixMasterDetail = await new CategoryRepositry().GetMatrixDetailFromSaleMatrixDetailAsync(matrixDetail,syncEngine);
                        if (!matrixMasterDetail.HasError && matrixMasterDetail.Result != null)
                        {
                            AssignMatrixDetail(printDetail, matrixMasterDetail.Result);
                        }

                    }
                }

                if (serialDetail != null)
                {
                    // The lookup is keyed by the serial row's AId. On error or no result, the
                    // fallback below prints the serial number held on the return row.
                    var result = await new SerialItemRepositry().GetSerialNumberDataAsync(serialDetail.AId,syncEngine);
                    if (!result.HasError && result.Result != null)
                    {
                        AssignSerialDetail(printDetail, result.Result);
                    }
                    else
                    {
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

                // The ?. guards only a null sale. If SaleReturnGst is null while the sale exists,
                // ToList throws. The summary takes this line's amount without tax.
                IList<SaleReturnGst> saleGstList = sale?.SaleReturnGst.ToList();
                printDetail.Gst = PrintOperationHelper.GetGstSummaryDetail(printDetail.ItemAmountWithoutTax, saleGstList);

                printProducts.Add(printDetail);
            }

            return printProducts;
        }
    }
}
