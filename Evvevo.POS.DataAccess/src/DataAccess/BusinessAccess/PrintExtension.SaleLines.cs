/*
 * Builds the printable line items for a sale receipt by mapping each non-null sale product,
 * optionally grouped first, to a PrintProduct that holds amounts, discounts, taxes, conversion
 * figures and descriptive text. Tax rows, matrix details and serial details are tied to a line
 * through the sale's collections by RowNo, with tax rows also matched on product Id. After the
 * base mapping, currency-converted amounts are derived from a payment exchange rate, and carton
 * counts are set when the vertical setting enables them. Matrix and serial data are then fetched
 * through repositories, with a fallback source when the first lookup gives nothing usable.
 */
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.Platform.SyncEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;

namespace Evvevo.POS.DataAccess.BusinessAccess
{
    public partial class PrintExtension
    {
        /// <summary>
        /// Awaits the offer-name lookup and the matrix and serial repository calls one line at a
        /// time, so lines are produced strictly in input order. The unicodeProducts list may be
        /// null; names then fall back to the sale product's own name.
        /// </summary>
        public async Task<List<PrintProduct>> ConstructModel(Sale sale, List<SaleProduct> products, Platform.SyncEngine.Helpers.SyncEngine syncEngine, List<UnicodeProduct> unicodeProducts, bool isItemGroup, bool showAllVariants = false)
        {
            List<PrintProduct> printProducts = new List<PrintProduct>();
            // Grouping happens before the loop, so every later lookup by RowNo uses the rows that
            // grouping returns, not the original list.
            products = isItemGroup ? GroupProducts(products) : products;
            Log.Info("ConstructModel Product inside");
            foreach (var saleProduct in products)
            {
                // Null entries are skipped and produce no output line, so the result can be
                // shorter than the input.
                if (saleProduct != null)
                {
                    // Tax rows must match both product Id and RowNo, because the same product can
                    // appear on several rows with different taxes. The percentage fields below sum
                    // the Value of all matching rows (for example, two rows of 9 give 18). The
                    // CGST and SGST fields each take the first matching row.
                    var saleProductTaxes = sale?.ProductTaxes?.Where(i => i.ProductId == saleProduct.Id && i.RowNo == saleProduct.RowNo)?.ToList();
                    // Only the first matrix and serial entry for a row is used; any further
                    // entries with the same RowNo are ignored.
                    var matrixDetail = sale?.MatrixDetails?.FirstOrDefault(i => i.RowNo == saleProduct.RowNo);
                    var serialDetail = sale?.SerialDetails?.FirstOrDefault(i => i.RowNo == saleProduct.RowNo);
                    // Several fields are derived here. With Amount 100, item discount 10, offer
                    // discount 5 and scheme discount 0, ItemAmountWithoutItemDiscount is 85.
                    // ItemPriceWithoutDiscount spreads the item and offer discounts over the
                    // quantity, so Price 50, Quantity 2 and discounts of 15 give 50 - 15/2 = 42.5.
                    // ItemWiseSavedAmount with Mrp 60 gives (60 - 50) * 2 = 20. Quantities use an
                    // invariant pattern that drops trailing zeros, so 2.50 prints as "2.5". An
                    // expiry date that is null or starts with "000" prints as empty. HsnCode4Char
                    // turns "85171290" into "8517".
                    var printProduct = new PrintProduct
                    {
                        Amount = saleProduct.Amount,
                        ItemDiscountAmount = saleProduct.ItemDiscountAmount,
                        ItemDiscountPercentage = saleProduct.ItemDiscountPercentage,
                        ItemAmountWithoutItemDiscount =
                            saleProduct.Amount
                            - saleProduct.ItemDiscountAmount
                            - saleProduct.OfferItemDiscountAmount
                            - saleProduct.SchemeOfferItemDiscountAmount,
                        ItemAmount = saleProduct.TotalWithDiscount,
                        ItemAmountWithoutDiscount = saleProduct.Amount - (saleProduct.ItemDiscountAmount + saleProduct.OfferItemDiscountAmount + saleProduct.BillDiscountAmount + saleProduct.SchemeOfferItemDiscountAmount + saleProduct.SchemeBillDiscountAmount),
                        ItemPriceWithoutDiscount = saleProduct.Price - (saleProduct.ItemDiscountAmount + saleProduct.OfferItemDiscountAmount) / saleProduct.Quantity,
                        Mrp = saleProduct.Mrp,
                        Rack = saleProduct.Rack,
                        Shelf = saleProduct.Shelf,
                        Name = saleProduct.Name,
                        BarcodeValue = saleProduct.BarcodeValue,
                        Price = saleProduct.Price,
                        RateWithoutTax = CalculatePriceWithoutTax(saleProduct.Price, saleProduct.TaxAmount, saleProduct.Quantity, saleProduct.IsInclusiveTax),
                        Quantity = saleProduct.Quantity.ToString("0.################", CultureInfo.InvariantCulture),
                        FreeQuantity = saleProduct.FreeQuantity.ToString("0.################", CultureInfo.InvariantCulture),
                        AllowUnit = saleProduct.AllowUnit,
                        OpenItemRemarks = saleProduct.OpenItemRemarks,
                        Meters = saleProduct.Meters,
                        RowNo = saleProduct.RowNo,
                        UnicodeName = unicodeProducts?.FirstOrDefault(i => i?.ItemId == saleProduct.Id)?.Name ?? saleProduct.Name,
                        ItemBillDiscountAmount = saleProduct.BillDiscountAmount,
                        ExpiryDate = saleProduct.ExpiryDate,
                        ExpiryDateWithoutTime = (saleProduct.ExpiryDate == null || saleProduct.ExpiryDate.StartsWith("000")) ? string.Empty : DateHelper.ToDate(saleProduct.ExpiryDate).Date.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture),
                        BatchNo = saleProduct.SkuNo,
                        Tax = saleProduct.TaxAmount,
                        GstSumPercentage = sale?.ProductTaxes?.Where(j => j.ProductId == saleProduct.Id && j.RowNo == saleProduct.RowNo)?.Sum(j => j.Value) ?? 0.0,
                        ItemTaxPercentage = sale?.ProductTaxes?.Where(j => j.ProductId == saleProduct.Id && j.RowNo == saleProduct.RowNo)?.Sum(j => j.Value) ?? 0.0,
                        CategoryId = saleProduct.CategoryId,
                        HsnCode = saleProduct.HsnCode,
                        ItemCgstAmount = saleProductTaxes?.FirstOrDefault(i => i.ProductId == saleProduct.Id && i.RowNo == saleProduct.RowNo)?.Amount ?? 0.0,
                        ItemSgstAmount = saleProductTaxes?.FirstOrDefault(i => i.ProductId == saleProduct.Id && i.RowNo == saleProduct.RowNo)?.Amount ?? 0.0,
                        ItemCgstPercentage = saleProductTaxes?.FirstOrDefault(i => i.ProductId == saleProduct.Id && i.RowNo == saleProduct.RowNo)?.Value ?? 0.0,
                        ItemSgstPercentage = saleProductTaxes?.FirstOrDefault(i => i.ProductId == saleProduct.Id && i.RowNo == saleProduct.RowNo)?.Value ?? 0.0,
                        Id = saleProduct.Id,
                        BillNo = sale.InvoiceNoWithPrefix,
                        ItemAmountWithoutTax = (saleProduct?.Amount - saleProduct?.TaxAmount) ?? 0.0,
                        CategoryName1 = saleProduct.CategoryName,
                        PriceWithoutItemDiscount = CalculatePriceWithoutDiscount(saleProduct.Price, saleProduct.ItemDiscountAmount, saleProduct.OfferItemDiscountAmount, saleProduct.Quantity),
                        ItemWiseSavedAmount = (saleProduct.Mrp - saleProduct.Price) * saleProduct.Quantity,
                        ItemOfferName = await GetOfferName(saleProduct.OfferCode, saleProduct.OfferItemDiscountAmount, syncEngine),
                        ItemOfferAmount = saleProduct.OfferItemDiscountAmount,
                        ItemOfferPercentage = saleProduct.OfferItemDiscountPercent,
                        ItemRemarks = saleProduct.Remark == null ? saleProduct.Remark : saleProduct.Remark.Trim(),
                        ConversionName = saleProduct.ConversionName,
                        ConversionRate = saleProduct.ConversionRate.ToString("0.################", CultureInfo.InvariantCulture),
                        ConversionQuantity = saleProduct.ConversionQuantity.ToString("0.################", CultureInfo.InvariantCulture),
                        ConversionFreeQuantity = saleProduct.ConversionFreeQuantity.ToString("0.################", CultureInfo.InvariantCulture),
                        ConversionFactor = saleProduct.ConversionFactor.ToString("0.################", CultureInfo.InvariantCulture),
                        WarrantyMonth = saleProduct.WarrantyMonth,
                        ItemSchemeOfferAmount = saleProduct.SchemeOfferItemDiscountAmount,
                        ItemSchemeOfferPercentage = saleProduct.SchemeItemDiscountPercent,
                        ManufactureName = saleProduct.Product?.ManufacturerName ?? string.Empty,
                        Pack = saleProduct.Product?.Pack ?? string.Empty,
                        Description = saleProduct.Product?.Description ?? string.Empty,
                        VolumePerUnit = saleProduct.VolumePerUnit,
                        TotalVolume = saleProduct.Quantity * saleProduct.VolumePerUnit,
                        FlatOfferDiscountAmount = 0,
                        FlatOfferDiscountPercent = 0,
                        ConversionItemRate = saleProduct.ConversionId > 0 ? saleProduct.ConversionRate : saleProduct.Price,
                        NoOfCartons = string.Empty,
                        ExchangeRate = (sale.Payments?.FirstOrDefault())?.ExchangeRate ?? 1,
                        MultiCurrencySymbol = string.Empty,
                        AliasName = saleProduct.Product?.AliasName ?? string.Empty,
                        HsnCode4Char = (string.IsNullOrEmpty(saleProduct.HsnCode) || saleProduct.HsnCode.Length <= 4) ? saleProduct.HsnCode : saleProduct.HsnCode.Substring(0, 4),
                        VariantName = saleProduct.SelectedVariant?.Option1 ?? string.Empty,
                        UnicodeVariantName = string.Empty,
                        UnicodeOrderTypeName = string.Empty,
                        ModifierName = this.GetModifiersName(saleProduct, syncEngine, sale),
                        ModifierSellingPrice = this.GetModifiersSellingPrice(saleProduct, syncEngine, sale),
                        ModifierAmount = this.GetModifiersSellingPrice(saleProduct, syncEngine, sale),
                        ModifierQuantity = 1,
                        ModifierAmountWithTax = this.GetModifiersSellingPrice(saleProduct, syncEngine, sale),
                        UnicodeModifierName = string.Empty,
                        BrandingName = string.Empty,
                        EanCode = saleProduct.Eancode,
                        ItemMarginAmount = saleProduct.ItemProfit,
                        ItemMarginPercentage = saleProduct.ItemProfitPer

                    };
                    // This rate differs from the ExchangeRate field above. For SPLIT bills it
                    // comes from the payment of type Multi_Currency; otherwise it comes from the
                    // first payment. It falls back to 1 when no such payment exists.
                    double exchangerate = (sale.BillType == "SPLIT") ? (sale.Payments?.FirstOrDefault(i => i.Type == "Multi_Currency")?.ExchangeRate ?? 1) : (sale.Payments?.FirstOrDefault()?.ExchangeRate ?? 1);
                    // The converted amounts divide by the rate, and a rate of 0 leaves them
                    // unconverted. For example, Amount 118, TaxAmount 18 and rate 80 give (118 -
                    // 18) / 80 = 1.25.
                    printProduct.MultiCurrencyItemAmt = exchangerate != 0 ? (saleProduct.Amount - saleProduct.TaxAmount) / (exchangerate) : (saleProduct.Amount - saleProduct.TaxAmount);
                    printProduct.MultiCurrencyItemDiscountAmount = exchangerate != 0 ? (saleProduct.ItemDiscountAmount / exchangerate) : saleProduct.ItemDiscountAmount;
                    printProduct.MultiCurrencyItemRate = exchangerate != 0 ? saleProduct.Price / (exchangerate) : saleProduct.Price;
                    printProduct.MultiCurrencyItemTotTaxAmount = exchangerate != 0 ? (saleProduct.TaxAmount / exchangerate) : saleProduct.TaxAmount;
                    // Carton counts are filled in only when the current vertical treats Box as a
                    // carton size and the line has a Box value. Otherwise NoOfCartons stays the
                    // empty string set above.
                    if (AppSettings.WebReporter.CurrentVertical.ConsiderBoxAsCarton && !string.IsNullOrEmpty(saleProduct.Box))
                    {
                        // A Box value that does not parse leaves boxValue at 0. The next step then
                        // turns it into 1, so "abc" with Quantity 24 prints 24 cartons, while "12"
                        // prints 2.
                        double.TryParse(saleProduct.Box, out double boxValue);
                        if (boxValue == 0)
                        {
                            boxValue = 1;
                        }
                        // The division is formatted with the current culture, not the invariant
                        // one used for the quantity fields.
                        printProduct.NoOfCartons = string.Format("{0}", saleProduct.Quantity / boxValue);
                    }

                    // Matrix details are looked up only when the sale has a matrix entry for this
                    // row.
                    if (matrixDetail != null)
                    {
                        // The first source is tried first. If it returns null, reports an error or
                        // has no result, the sale-level matrix detail is used instead.
                        var matrixDetailResult = await new MatrixRepositry().GetMatrixDeatilBySaleIdAsync(matrixDetail, syncEngine);
                        if (matrixDetailResult != null && !matrixDetailResult.HasError && matrixDetailResult.Result != null)
                        {
                            this.AssignMatrixDetail(printProduct, matrixDetailResult.Result);
                        }
                        else
                        {
                            var saleMatrixDetailResult = await new CategoryRepositry().GetMatrixDetailFromSaleMatrixDetailAsync(matrixDetail, syncEngine, CancellationToken.None);
                            if (!saleMatrixDetailResult.HasError && saleMatrixDetailResult.Result != null)
                            {
                                this.AssignMatrixDetail(printProduct, saleMatrixDetailResult.Result);
                            }
                        }
                    }

                    // Serial details are looked up only when the sale has a serial entry for this
                    // row, and the lookup is keyed by that entry's AId.
                    if (serialDetail != null)
                    {
                        var serialDetailResult = await new SerialItemRepositry().GetSerialNumberDataAsync(serialDetail.AId, syncEngine, CancellationToken.None);
                        if (!serialDetailResult.HasError && serialDetailResult.Result != null)
                        {
                            this.AssignSerialDetail(printProduct, serialDetailResult.Result);
                        }
                        else
                        {
                            // When the lookup fails, a minimal detail is built from the sale's own
                            // serial entry, the product Id and the price. This keeps the serial
                            // number on the printout even though the other serial fields stay
                            // unset.
                            var modifiedSerialDetail = new SerialNumberDetail
                            {
                                AId = serialDetail?.AId ?? 0,
                                ItemId = saleProduct.Id,
                                Price = saleProduct.Price,
                                SerialNo1 = serialDetail?.SerialNumber ?? string.Empty,
                            };
                            this.AssignSerialDetail(printProduct, modifiedSerialDetail);
                        }
                    }

                    // The line is added only after the matrix and serial data have been applied,
                    // so the caller gets a fully filled item.
                    printProducts.Add(printProduct);
                }
            }

            // An empty or all-null product list gives an empty list, never null.
            return printProducts;
        }
    }
}
