/*
 * Builds a printable PrintModel from either a sales order or a sale return, through two overloads
 * of ConstructModel on the partial PrintExtension class. Each overload first looks up the salesman
 * through the sync engine. It then fills header totals, discount labels and the amount in words
 * from the record, and converts the line items. Finally it passes the model through
 * ProcessCalculations, BuildCustomer, ConstructLocationDetails and ConstructShopDetails in that
 * order, each of which returns the updated model. Flags in AppSettings.WebReporter.AppType change
 * how invoice numbers, times, discount labels and the gross amount are chosen. Exceptions are
 * caught, logged and returned inside the OperationResult instead of being thrown.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.DataAccess.BusinessAccess;
using Evvevo.POS.DataAccess.Helpers;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Threading.Tasks;
using System.Resources;
using System.Text;


namespace Evvevo.POS.DataAccess.BusinessAccess
{
    public partial class PrintExtension
    {

        /// <summary>
        /// Build Sales Order Model
        /// </summary>
        public virtual async Task<OperationResult<PrintModel>> ConstructModel(SalesOrderCommon sale, List<UnicodeProduct> unicodeProducts, UnicodeCustomer unicodeCustomer, bool isItemGroup, global::Evvevo.POS.Platform.SyncEngine.Helpers.SyncEngine syncEngine, string currencyName = "Rupees", string coinName = "Paise")
        {
            // The wrapper is returned on every path, and its Result stays unset when sale is null,
            // so callers must check Result as well as InternalException.
            OperationResult<PrintModel> printModel = new OperationResult<PrintModel>();
            try
            {
                // A null sale skips all building and returns an empty result with no exception
                // recorded.
                if(sale != null)
                {
                    // The salesman is fetched before the model is built, but only its mobile
                    // number is used for orders; the printed salesman name comes from sale.RepName
                    // instead.
                    SalesMan salesMan = await GetSalesmanDetails(sale.SalesmanId, syncEngine);

                    // BillDateTime uses the order date plus OrderTime unless OrderTime is null
                    // under third-party access, when CreatedAt is used. The format
                    // "0.################" drops trailing zeros, so 12.50 prints as "12.5".
                    // GrossAmount has two formulas. Take TotalAmount 110, bill discount 5, item
                    // discount 3, tax 10, round-off 0.2 and no bill offer. With
                    // SubTotalFromFormula it is 110+5-10-0.2 = 104.8. Otherwise item discount is
                    // added back and round-off ignored: 110+5+3-10 = 108. GetOfferName and
                    // GetOrderTypeName are awaited one after the other while the initializer runs.
                    PrintModel tempPrintModel = new PrintModel
                    {
                        BillDate = DateHelper.ToDate(sale.OrderDate).Date.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture) ?? string.Empty,
                        BillDateTime = (sale.OrderTime != null || !AppSettings.WebReporter.AppType.ThirdPartyLoginAccess) ? DateHelper.ToDate(sale.OrderDate).Date.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture) + " " + sale.OrderTime : sale.CreatedAt,
                        BillType = "Sales Order",
                        BillTypeName = sale.HeaderBillTypeName ?? string.Empty,
                        DeliveryBill = string.Empty,
                        InvoiceNo = AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? sale.OrderNoWithPrefix : sale.OrderNo.ToString("0.################", CultureInfo.InvariantCulture),
                        SalesOrderNumber = AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? (!(string.IsNullOrEmpty(sale.OrderNoWithPrefix))) ? sale.OrderNoWithPrefix : sale.OrderPrefix + sale.OrderNo : sale.OrderRefNo.ToString("0.################", CultureInfo.InvariantCulture),
                        SalesOrderPk = 0,
                        RegisterName = sale.RegisterName,
                        SaleTaxSummary = BuildTaxSummary(sale.SaleTaxSummary),
                        UserName = AppSettings.WebReporter.UserName ?? string.Empty,
                        TotalAmount = sale.TotalAmount,
                        TransactionPrefix = sale.TransactionPrefix,
                        TotalBillDiscountAmount = sale.TotalBillDiscountAmount,
                        TotalBillDiscountAmountWithSign = sale.TotalBillDiscountAmount != 0 ? "-" + sale.TotalBillDiscountAmount : string.Empty,
                        TotalBillDiscountPercentage = sale.TotalBillDiscountPercentage,
                        TotalBillDiscountPercentageWithLabel = (sale.TotalBillDiscountPercentage != 0) ? "Bill discount(" + sale.TotalBillDiscountPercentage.ToString("0.################", CultureInfo.InvariantCulture) + "%)" : string.Empty,
                        TotalCGSTAmount = sale.TotalSaleTaxSummary.TotalCGSTAmount,
                        TotalSGSTAmount = sale.TotalSaleTaxSummary.TotalSGSTAmount,
                        TotalIGSTAmount = sale.TotalSaleTaxSummary.TotalIGSTAmount,
                        TotalCalamityCessAmount = sale.TotalSaleTaxSummary.TotalCalamityCessAmount,
                        TotalCessAmount = sale.TotalSaleTaxSummary.TotalCessAmount,
                        TotalTaxAmount = sale.TotalTaxAmount,
                        TotalItemDiscountAmount = sale.TotalItemDiscountAmount,
                        TotalItemDiscountAmountWithLabel = (sale.TotalItemDiscountAmount != 0) ? "(Item discount included: -" + DoubleHelper.RoundedStringWithCurrency(sale.TotalItemDiscountAmount) + ")" : string.Empty,
                        TotalDiscountAmount = GetTotalDiscountAmount(sale),
                        GrossAmount = AppSettings.WebReporter.AppType.SubTotalFromFormula ? sale.TotalAmount + sale.TotalBillDiscountAmount + sale.BillOfferTotalAmount - sale.TotalTaxAmount - sale.RoundOffAmount : sale.TotalAmount + sale.TotalBillDiscountAmount + sale.TotalItemDiscountAmount + sale.BillOfferTotalAmount - sale.TotalTaxAmount,
                        RoundOffAmount = sale.RoundOffAmount,
                        TotalPriceWithoutTax = sale.TotalPriceWithoutTax == 0 ? sale.TotalAmount - sale.TotalTaxAmount : sale.TotalPriceWithoutTax,
                        TotalProducts = sale.TotalProducts.ToString("0.################", CultureInfo.InvariantCulture),
                        TotalQuantity = sale.TotalQuantity.ToString("0.################", CultureInfo.InvariantCulture),
                        SalesManName = sale.RepName ?? string.Empty,
                        Time = AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? DateHelper.ToDate(sale.CreatedAt).ToString("hh:mm tt", CultureInfo.CurrentCulture) : sale.OrderTime,
                        AmountInWords = NumerToWordHelper.DecimalToWords(sale.TotalAmount, currencyName, coinName, false),
                        TotalAmountWithoutTax = sale.TotalAmount - sale.TotalTaxAmount - sale.RoundOffAmount,
                        GrossTotalAmount = sale.Products.Sum(i => i.Amount),
                        BillOfferAmount = sale.BillOfferAmount,
                        ItemOfferTotalAmount = sale.OfferAmount,
                        BillOfferTotalAmount = sale.BillOfferTotalAmount,
                        BillOfferName = await GetOfferName(sale.OfferCode, sale.BillOfferAmount, syncEngine),
                        BillOfferPrecentage = sale.BillOfferPercentage,
                        TotalQuantityandProductsWithLabel = "No. of Items: " + sale.TotalProducts.ToString("0.################", CultureInfo.InvariantCulture) + ", Total Quantity: " + sale.TotalQuantity.ToString("0.################", CultureInfo.InvariantCulture),
                        CurrencySymbol = ConfigFileResolver.ConfigInfo.Currency,
                        LocationBillPrefix = (!string.IsNullOrEmpty(AppSettings.WebReporter.ConfigurationFactory.Location?.BillPrefix)) ? AppSettings.WebReporter.ConfigurationFactory.Location.BillPrefix : string.Empty,
                        SalesMan = sale.SalesmanId.ToString(),
                        SalesManMobile = salesMan?.MobileNumber ?? string.Empty,
                        BillSchemeOfferAmount = sale.SchemeBillDiscountAmount,
                        BillSchemeOfferPercentage = sale.SchemeBillDiscountPercentage,
                        TotalItemVolume = sale.Products.Sum(i => i.Quantity * i.VolumePerUnit),
                        ItemSchemeOfferTotalAmount = sale.Products.Sum(i => i.ItemSchemeOfferAmount),
                        TotalFlatOfferDiscountAmount = 0,
                        BillDiscountTotalAmount = sale.BillOfferAmount + sale.TotalBillDiscountAmount + sale.SchemeBillDiscountAmount,
                        ItemDiscountTotalAmount = sale.TotalItemDiscountAmount + sale.OfferAmount + sale.Products.Sum(i => i.ItemSchemeOfferAmount),
                        BillRemarks = sale.Remarks,
                        OnlineRefNo = sale.OrderRefNo,
                        ChannelName = sale.Channel,
                        TransactionCancelRemarks = sale.Remarks,
                        OrderType = await GetOrderTypeName(sale.OrderTypeId, syncEngine),
                        AdvanceAmount = sale.AdvanceAmount,
                        PendingAmount = sale.PendingAmount
                    };

                    // Line items are converted only after the header exists, and the sale itself
                    // is passed along so the conversion can use order-level data.
                    tempPrintModel.Products = await ConvertSaleProductToPrintProduct(sale.Products, unicodeProducts, sale, isItemGroup, syncEngine);

                    // When items are grouped, the product count becomes the number of printed
                    // lines, which can differ from sale.TotalProducts set above.
                    if (isItemGroup)
                    {
                        tempPrintModel.TotalProducts = tempPrintModel.Products.Count.ToString();
                    }

                    // Under third-party access both bill-discount labels are rebuilt with the
                    // percentage rounded. The ConfigDetails flag picks which one is filled: the
                    // standard label when true, the above-tax label when false. The other is left
                    // empty. A discount given only as an amount gets the plain text "Bill
                    // discount".
                    if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
                    {
                        tempPrintModel.TotalBillDiscountPercentageWithLabel = JsonHelper.GetConfigValue(sale.ConfigDetails) ? ((sale.TotalBillDiscountPercentage != 0) ? "Bill discount(" + DoubleHelper.RoundedDouble(sale.TotalBillDiscountPercentage).ToString("0.################", CultureInfo.InvariantCulture) + "%)" : ((sale.TotalBillDiscountAmount != 0) ? "Bill discount" : string.Empty)) : string.Empty;
                        tempPrintModel.TotalBillDiscountPercentageAboveTaxWithLabel = !JsonHelper.GetConfigValue(sale.ConfigDetails) ? ((sale.TotalBillDiscountPercentage != 0) ? "Bill discount(" + DoubleHelper.RoundedDouble(sale.TotalBillDiscountPercentage).ToString("0.################", CultureInfo.InvariantCulture) + "%)" : ((sale.TotalBillDiscountAmount != 0) ? "Bill discount" : string.Empty)) : string.Empty;
                    }

                    // The null check gives 0 when Products is null. The Sum calls in the
                    // initializer above already read Products, though, and would have thrown
                    // first.
                    tempPrintModel.SumOfMrpMultipliedWithQuantity = sale.Products?.Sum(i => i.Mrp*i.Quantity) ?? 0;

                    // The order matters because each step receives the model returned by the
                    // previous one; calculations run on the model after its products have been
                    // filled in.
                    tempPrintModel = ProcessCalculations(tempPrintModel, sale);
                    tempPrintModel = BuildCustomer(tempPrintModel, sale, unicodeCustomer, syncEngine);
                    tempPrintModel = ConstructLocationDetails(tempPrintModel);
                    tempPrintModel = ConstructShopDetails(tempPrintModel, sale.Organization);

                    printModel.Result = tempPrintModel;
                }

                // Reached both after a successful build and when sale was null.
                return printModel;
            }
            catch (Exception ex)
            {
                // Any failure during lookups, conversion or calculation is wrapped as a
                // business-logic exception, logged with the current method and stored on the
                // result.
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty,"","","", InternalExceptionType.BusinessLogic);
                Log.Error(internalException, System.Reflection.MethodBase.GetCurrentMethod());
                printModel.InternalException = internalException;
                return printModel;
            }

        }

        /// <summary>
        /// Converts the text to UTF-8 bytes and then to Base64, so "AB" becomes "QUI=". It is used
        /// below to pack SaleBillInfo. A null string makes Encoding.GetBytes throw
        /// ArgumentNullException, which the caller's catch would record.
        /// </summary>
        public string Base64Encode(string plainText)
        {
            var plainTextBytes = System.Text.Encoding.UTF8.GetBytes(plainText);
            return Convert.ToBase64String(plainTextBytes);
        }

        /// <summary>
        /// Counts UTF-8 bytes rather than characters, so non-ASCII text gives a larger number; "é"
        /// is one character but two bytes.
        /// </summary>
        private int GetByteCount(string plainText)
        {
            return System.Text.Encoding.UTF8.GetByteCount(plainText);
        }

        /// <summary>
        /// Build Sale Return Model
        /// </summary>
        public virtual async Task<OperationResult<PrintModel>> ConstructModel(SaleReturn saleReturn, List<UnicodeProduct> unicodeProducts, UnicodeCustomer unicodeCustomer, bool isItemGroup, global::Evvevo.POS.Platform.SyncEngine.Helpers.SyncEngine syncEngine, string currencyName = "Rupees", string coinName = "Paise")
        {
            // As with orders, the result carries either a model, an exception, or neither when
            // saleReturn is null.
            OperationResult<PrintModel> printModel = new OperationResult<PrintModel>();
            try
            {
                // A null return produces an empty result without touching any lookup.
                if(saleReturn != null)
                {
                    // The salesman is looked up by RepCode here, and both its name and mobile
                    // number are printed, falling back to empty strings when no salesman is found.
                    SalesMan salesMan = await GetSalesmanDetails(saleReturn.RepCode, syncEngine);

                    // CGST, SGST and IGST totals are summed from the product lines instead of
                    // being taken from a stored summary. SaleBillInfo joins fields, each opened by
                    // a one-character tag from 1 to 5. Tags 2 to 5 are followed by a one-character
                    // length and then the value; the shop name under tag 1 has no length
                    // character. The timestamp length is fixed at 20, which is 10 for the date, 1
                    // for "T", 8 for the time and 1 for "Z". The amount lengths come from default
                    // ToString output. The combined string is then Base64-encoded.
                    PrintModel tempPrintModel = new PrintModel
                    {
                        Balance = saleReturn.Balance,
                        BillDate = DateHelper.ToDate(saleReturn.ReturnDate).Date.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture) ?? string.Empty,
                        BillType = saleReturn.BillType ?? string.Empty,
                        BillTypeName = saleReturn.BillTypeName ?? string.Empty,
                        InvoiceNo = saleReturn.InvoiceNo,
                        AdjustedBillNo = saleReturn.AdjustedBillNo,
                        RegisterName = saleReturn.RegisterName,
                        SaleTaxSummary = BuildTaxSummary(saleReturn.SaleTaxSummary),
                        UserName = AppSettings.WebReporter.UserName ?? string.Empty,
                        TenderedAmount = saleReturn.TenderedAmount,
                        TotalAmount = saleReturn.TotalAmount,
                        TotalBillDiscountAmount = saleReturn.TotalBillDiscountAmount,
                        TotalBillDiscountPercentage = saleReturn.TotalBillDiscountPercentage,
                        TotalCGSTAmount = saleReturn.Products.Sum(i => i.CGSTAmount),
                        TotalSGSTAmount = saleReturn.Products.Sum(i => i.SGSTAmount),
                        TotalIGSTAmount = saleReturn.Products.Sum(i => i.IGSTAmount),
                        TotalTaxAmount = saleReturn.TotalTaxAmount,
                        TransactionPrefix = saleReturn.TransactionPrefix,
                        TotalItemDiscountAmount = saleReturn.TotalItemDiscountAmount,
                        TotalDiscountAmount = GetTotalDiscountAmount(saleReturn),
                        GrossAmount = saleReturn.TotalAmount + saleReturn.TotalBillDiscountAmount + saleReturn.TotalItemDiscountAmount - saleReturn.TotalTaxAmount,
                        RoundOffAmount = saleReturn.RoundOffAmount,
                        TotalPriceWithoutTax = saleReturn.TotalPriceWithoutTax,
                        TotalProducts = saleReturn.TotalProducts.ToString("0.################", CultureInfo.InvariantCulture),
                        TotalQuantity = saleReturn.TotalQuantity.ToString("0.################", CultureInfo.InvariantCulture),
                        TotalFreeQuantity = saleReturn.TotalFreeQuantity.ToString("0.################", CultureInfo.InvariantCulture),
                        Time = saleReturn.ReturnDateTime.ToString("hh:mm tt", CultureInfo.CurrentCulture),
                        AmountInWords = NumerToWordHelper.DecimalToWords(saleReturn.TotalAmount, currencyName, coinName, false),
                        TotalAmountWithoutTax = saleReturn.TotalAmount - saleReturn.TotalTaxAmount - saleReturn.RoundOffAmount,
                        LocationBillPrefix = (!string.IsNullOrEmpty(AppSettings.WebReporter.ConfigurationFactory.Location?.BillPrefix)) ? AppSettings.WebReporter.ConfigurationFactory.Location.BillPrefix : string.Empty,
                        SalesManMobile = salesMan?.MobileNumber ?? string.Empty,
                        BillSchemeOfferAmount = saleReturn.SchemeBillDiscountAmount,
                        BillSchemeOfferPercentage = saleReturn.SchemeBillDiscountPercentage,
                        SalesMan = saleReturn.RepCode.ToString(),
                        SalesManName = salesMan?.Name ?? string.Empty,
                        ItemOfferTotalAmount = saleReturn.OfferAmount,
                        ItemSchemeOfferTotalAmount = saleReturn.Products.Sum(i => i.SchemeOfferItemDiscountAmount),
                        TotalItemVolume = saleReturn.Products.Sum(i => i.Quantity * i.VolumePerUnit),
                        TotalFlatOfferDiscountAmount = 0,
                        BillDiscountTotalAmount = saleReturn.BillOfferAmount + saleReturn.TotalBillDiscountAmount + saleReturn.SchemeBillDiscountAmount,
                        ItemDiscountTotalAmount = saleReturn.TotalItemDiscountAmount + saleReturn.OfferAmount + saleReturn.Products.Sum(i => i.SchemeOfferItemDiscountAmount),
                        DirectPrintString = saleReturn.PrintString,
                        BillRemarks = saleReturn.Remarks,
                        SaleBillInfo = Base64Encode
                        (
                            String.Format("{0}{1}", (char)1, GetShopName()) +
                            String.Format("{0}{1}{2}", (char)2, (char)GetTINnumber().Length, GetTINnumber()) +
                            //Timestamp
                            String.Format("{0}{1}{2}{3}{4}{5}", (char)3, (char)20, DateHelper.ToDate(saleReturn.ReturnDate).Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture), "T", saleReturn.ReturnDateTime.ToString("HH:mm:ss", CultureInfo.CurrentCulture), "Z") +
                            //Total Amount After Tax
                            String.Format("{0}{1}{2}", (char)4, (char)saleReturn.TotalAmount.ToString().Length, saleReturn.TotalAmount) +
                            //Total Tax
                            String.Format("{0}{1}{2}", (char)5, (char)saleReturn.TotalTaxAmount.ToString().Length, saleReturn.TotalTaxAmount)
                        ),
                        UniqueReferenceNo = saleReturn.ClientUID,

                        QrCode = saleReturn.QrCode,
                        Irn = saleReturn.Irn,
                        EInvoiceStatus = saleReturn.EInvoiceStatus

                    };

                    // The products are copied into a new list, so the converter works on its own
                    // list instance rather than on saleReturn.Products itself.
                    tempPrintModel.Products = await GetPrintProductsFromSaleReturnProducts(new List<SaleProductReturn>(saleReturn.Products), unicodeProducts, saleReturn, isItemGroup, syncEngine);

                    // With grouping, the printed count is replaced by the number of converted
                    // lines, as in the order overload.
                    if (isItemGroup)
                    {
                        tempPrintModel.TotalProducts = tempPrintModel.Products.Count.ToString();
                    }

                    // Same chain as for orders: calculations, then customer, location and shop
                    // details, each reassigning the model returned by the step before.
                    tempPrintModel = ProcessCalculations(tempPrintModel, saleReturn);
                    tempPrintModel = BuildCustomer(tempPrintModel, saleReturn, unicodeCustomer, syncEngine);
                    tempPrintModel = ConstructLocationDetails(tempPrintModel);
                    tempPrintModel = ConstructShopDetails(tempPrintModel, saleReturn.Organization);

                    printModel.Result = tempPrintModel;
                }

                // Returned both after a successful build and when saleReturn was null.
                return printModel;
            }
            catch (Exception ex)
            {
                // Failures are wrapped, logged and attached to the result, so the method never
                // throws to its caller.
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty,"","","", InternalExceptionType.BusinessLogic);
                Log.Error(internalException, System.Reflection.MethodBase.GetCurrentMethod());
                printModel.InternalException = internalException;
                return printModel;
            }

        }
    }
}
