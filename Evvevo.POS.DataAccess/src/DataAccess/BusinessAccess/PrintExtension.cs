/*
 * Turns a Sale into a PrintModel for printing a bill. The header fields are copied, formatted or
 * derived from the sale and from AppSettings.WebReporter. Several display names are looked up
 * asynchronously through the SyncEngine. Multi-currency amounts are then filled in, followed by
 * the product lines. Finally the model is passed in a fixed order through calculation, customer,
 * location and shop builders, each of which takes the model and returns it. The private helpers
 * format the bill time and build the shop-name and tax-number pieces of the encoded SaleBillInfo
 * string.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.DataAccess.Helpers;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace Evvevo.POS.DataAccess.BusinessAccess
{
    public partial class PrintExtension
    {
        /// <summary>
        /// Returns an OperationResult whose Result is set only after every step below has
        /// succeeded. For a null sale the result comes back with Result left unset and no exception
        /// attached. Any exception is converted into an InternalException and returned rather than
        /// rethrown, so callers must check both Result and InternalException.
        /// </summary>
        public async virtual Task<OperationResult<PrintModel>> ConstructModel(Sale sale, List<UnicodeProduct> unicodeProducts,
            UnicodeCustomer unicodeCustomer, bool isItemGroup, SyncEngine syncEngine, string currencyName, string coinName)
        {
            var printModel = new OperationResult<PrintModel>();
            try
            {
                Log.Info("Inside ConstructModel");
                if (sale != null)
                {
                    // The salesman is fetched before the initializer because only its mobile
                    // number is read, and that read is null-tolerant.
                    var salesMan = await GetSalesmanDetails(sale.RepCode, syncEngine);

                    // Within this initializer the awaited lookups run one after another in
                    // property order. An exception from any of them discards the whole model.
                    var tempPrintModel = new PrintModel
                    {
                        Balance = sale.Balance,
                        BillDate = sale.SaleDate.ToDate().Date.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture) ?? String.Empty,
                        BillDateTime = (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess && !string.IsNullOrEmpty(AppSettings.WebReporter.ConfigurationFactory.DateFormat)) ?
                                sale.SaleDate.ToDate().Date.ToString(AppSettings.WebReporter.ConfigurationFactory.DateFormat, CultureInfo.InvariantCulture) + " " + sale.BillTime :
                                sale.SaleDate.ToDate().Date.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture) + " " + sale.BillTime,
                        BillType = sale.BillType != "DUE BILL" ? sale.Status == "Pending Collection" ? "DUE INVOICE - COPY" : sale.BillType ?? String.Empty : "DUE INVOICE",
                        BillTypeName = sale.HeaderBillTypeName ?? string.Empty,
                        DeliveryBill = sale.IsDeliveryBill ? "Delivery Bill" : string.Empty,
                        InvoiceNo = AppSettings.WebReporter.AppType.IsPrintInvoiceWithPrefix ? sale.InvoiceNoWithPrefix : sale.InvoicePrefix + sale.InvoiceNo.ToString(),
                        SalesActAsOrderNo = AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? sale.SalesOrderNo : sale.SalesActAsOrderPrefix + sale.SalesOrderNo,
                        InvoiceNoWithoutPrefix = sale.InvoiceNo.ToString(),
                        SalesActAsOrderNoWithoutPrefix = AppSettings.WebReporter.AppType.ThirdPartyLoginAccess
                                                                ? ((!string.IsNullOrEmpty(sale.SalesActAsOrderPrefix) && !string.IsNullOrEmpty(sale.SalesOrderNo))
                                                                    ? (sale.SalesActAsOrderPrefix + sale.SalesOrderNo).ToString() : sale.SalesOrderNo)
                                                                : AppSettings.WebReporter.AppType.IsPrintInvoiceWithPrefix ? sale.SalesActAsOrderNoWithPrefix : sale.SalesOrderNo?.ToString() ?? string.Empty,

                        InvoiceNoWithPrefixAndSeqDigit = sale.InvoiceNoWithPrefix,
                        OrderNoWithPrefixAndSeqDigit = sale.SalesActAsOrderNoWithPrefix,
                        SalesOrderNumber = AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? sale.SalesOrderNo : sale.OrderNo.ToString("0.################", CultureInfo.InvariantCulture),
                        SalesOrderPk = sale.SalesOrderPk,
                        InvoicePrefix = sale.InvoicePrefix ?? String.Empty,
                        TransactionPrefix = sale.TransactionPrefix,
                        SalesActAsOrderPrefix = AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? sale.SalesOrderNo : sale.SalesActAsOrderPrefix ?? string.Empty,
                        RegisterName = sale.RegisterName,
                        SaleTaxSummary = BuildTaxSummary(sale.SaleTaxSummary),
                        UserName = AppSettings.WebReporter.UserName ?? String.Empty,
                        TenderedAmount = sale.TenderedAmount == 0 ? sale.TotalAmount : sale.TenderedAmount,
                        TotalAmount = sale.TotalAmount,
                        TotalBillDiscountAmount = sale.TotalBillDiscountAmount,
                        TotalBillDiscountAmountWithSign = sale.TotalBillDiscountAmount != 0 ? "-" + sale.TotalBillDiscountAmount.RoundedStringWithCurrency() : string.Empty,
                        TotalBillDiscountPercentage = sale.TotalBillDiscountPercentage,
                        TotalCGSTAmount = sale.TotalSaleTaxSummary.TotalCGSTAmount,
                        TotalSGSTAmount = sale.TotalSaleTaxSummary.TotalSGSTAmount,
                        TotalIGSTAmount = sale.TotalSaleTaxSummary.TotalIGSTAmount,
                        TotalCalamityCessAmount = sale.TotalSaleTaxSummary.TotalCalamityCessAmount,
                        TotalCessAmount = sale.TotalSaleTaxSummary.TotalCessAmount,
                        TotalTaxAmount = sale.TotalTaxAmount,
                        TotalItemDiscountAmount = sale.TotalItemDiscountAmount,
                        TotalItemDiscountAmountWithLabel = sale.TotalItemDiscountAmount != 0 ? "(Item discount included: -" + sale.TotalItemDiscountAmount.RoundedStringWithCurrency() + ")" : string.Empty,
                        TotalDiscountAmount = GetTotalDiscountAmount(sale),
                        GrossAmount = AppSettings.WebReporter.AppType.SubTotalFromFormula
                            ? sale.TotalAmount + sale.TotalBillDiscountAmount + sale.BillOfferTotalAmount - sale.TotalTaxAmount - sale.RoundOffAmount - sale.ServiceChargeAmount
                            : sale.TotalAmount + sale.TotalBillDiscountAmount + sale.TotalItemDiscountAmount + sale.BillOfferTotalAmount - sale.TotalTaxAmount - sale.ServiceChargeAmount,
                        RoundOffAmount = sale.RoundOffAmount,
                        RoundOffAmountWithCurrencySymbol = sale.RoundOffAmount != 0 ? sale.RoundOffAmount < 0 ? "-" + Math.Abs(sale.RoundOffAmount).RoundedStringWithCurrency() : sale.RoundOffAmount.RoundedStringWithCurrency() : string.Empty,
                        TotalPriceWithoutTax = sale.TotalPriceWithoutTax == 0 ? sale.TotalAmount - sale.TotalTaxAmount : sale.TotalPriceWithoutTax,
                        TotalProducts = sale.TotalProducts.ToString("0.################", CultureInfo.InvariantCulture),
                        TotalQuantity = sale.TotalQuantity.ToString("0.################", CultureInfo.InvariantCulture),
                        TotalFreeQuantity = sale.TotalFreeQuantity.ToString("0.################", CultureInfo.InvariantCulture),
                        SalesManName = sale.RepName ?? string.Empty,
                        Time = AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? Date(sale.BillDateTime) : Date(sale.BillTime),
                        AmountInWords = NumerToWordHelper.DecimalToWords(sale.TotalAmount, currencyName, coinName, false),
                        TotalAmountWithoutTax = sale.TotalAmount - sale.TotalTaxAmount - sale.RoundOffAmount,
                        GrossTotalAmount = sale.Products.Sum(i => i.Amount),
                        BillOfferAmount = sale.BillOfferAmount,
                        ItemOfferTotalAmount = sale.OfferAmount,
                        BillOfferTotalAmount = sale.BillOfferTotalAmount,
                        BillOfferName = await GetOfferName(sale.OfferCode, sale.BillOfferAmount, syncEngine),
                        BillOfferPrecentage = sale.BillOfferPercentage,
                        TotalQuantityandProductsWithLabel = "No of Items: " + sale.TotalProducts.ToString("0.################", CultureInfo.InvariantCulture) + ", Total Quantity: " + (sale.TotalQuantity + sale.TotalFreeQuantity).ToString("0.################", CultureInfo.InvariantCulture),
                        CurrencySymbol = ConfigFileResolver.ConfigInfo.Currency,
                        LocationBillPrefix = !string.IsNullOrEmpty(AppSettings.WebReporter.ConfigurationFactory.Location?.BillPrefix) ? AppSettings.WebReporter.ConfigurationFactory.Location.BillPrefix : string.Empty,
                        SalesMan = sale.RepCode.ToString(),
                        SalesManMobile = salesMan?.MobileNumber ?? String.Empty,
                        CustomerArea = await GetCustomerArea(sale.Customers?.FirstOrDefault()?.AreaCode ?? 0, syncEngine),
                        BillSchemeOfferAmount = sale.SchemeBillDiscountAmount,
                        BillSchemeOfferPercentage = sale.SchemeBillDiscountPercentage,
                        TotalItemVolume = sale.Products.Sum(i => i.Quantity * i.VolumePerUnit),
                        ItemSchemeOfferTotalAmount = sale.Products.Sum(i => i.SchemeOfferItemDiscountAmount),
                        TotalFlatOfferDiscountAmount = 0,
                        BillDiscountTotalAmount = sale.BillOfferAmount + sale.TotalBillDiscountAmount + sale.SchemeBillDiscountAmount,
                        ItemDiscountTotalAmount = sale.TotalItemDiscountAmount + sale.OfferAmount + sale.Products.Sum(i => i.SchemeOfferItemDiscountAmount),
                        DirectPrintString = sale.PrintString,
                        DoNumber = sale.DoNumber,
                        SaleBillInfo = Base64Encode('\u0001' + GetShopName() + '\u0002' + (char)(GetTINnumber()?.Length ?? 0) + GetTINnumber() +
                         '\u0003' +
                         '\u0014' + sale.BillDateTime.ToDate().ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + "T" + sale.BillDateTime.ToDate().ToString("HH:mm:ss", CultureInfo.CurrentCulture) + "Z" +
                        '\u0004' + (char)sale.TotalAmount.ToString().Length + sale.TotalAmount + '\u0005' + (char)sale.TotalTaxAmount.ToString().Length + sale.TotalTaxAmount),
                        BillRemarks = sale.Remark,
                        UniqueReferenceNo = sale.ClientUID,
                        QrCode = sale.QrCode,
                        Irn = sale.Irn,
                        EInvoiceStatus = sale.EInvoiceStatus,
                        EwayNumber = sale.EWayNo,
                        EwayStatus = sale.EWayStatus,
                        OrderType = await GetOrderTypeName(sale.OrderTypeId, syncEngine),
                        DeliveryCharges = sale.DeliveryCharge,
                        MiscellaneousCharges = sale.MiscellaneousCharges,
                        PackingCharges = sale.PackingCharge,
                        FreightCharges = sale.FreightCharge,
                        TotalProfitPerc = sale.TotalProfitPerc,
                        TotalProfitAmount = sale.TotalProfitAmount,
                        BillAmountWithoutDiscount = (sale.TotalPriceWithoutTax == 0 ? (sale.TotalAmount - sale.TotalTaxAmount + sale.TotalItemDiscountAmount + sale.RoundOffAmount) : (sale.TotalPriceWithoutTax + sale.TotalItemDiscountAmount + sale.RoundOffAmount)).RoundedDouble(),
                        CreditCardServiceChargeAmount = sale.ServiceChargeAmount,
                        TotalAmountWithoutServiceCharge = sale.TotalAmount - sale.ServiceChargeAmount,
                        AdvanceAmount = sale.AdvanceAmount,
                        PendingAmount = sale.IsLiveFetchedBill ? sale.PendingAmount : sale.Payments
                        .Where(i => i.Type.Equals("CREDIT SALE", StringComparison.OrdinalIgnoreCase))?.Sum(j => j.Amount) ?? 0,
                    };

                    // The exchange rate comes from the payment typed "Multi_Currency" on SPLIT
                    // bills and from the first payment otherwise. It falls back to 1 when there is
                    // no such payment or rate. For example, TotalAmount 100 with rate 4 gives
                    // MultiCurrencyNetAmount 25.
                    var exchangeAmount = sale.BillType == "SPLIT" ? (sale.Payments?.FirstOrDefault(i => i.Type == "Multi_Currency")?.ExchangeRate ?? 1) : (sale.Payments?.FirstOrDefault()?.ExchangeRate ?? 1);
                    // A zero rate leaves each multi-currency amount equal to its base amount,
                    // which avoids dividing by zero.
                    tempPrintModel.MultiCurrencyTotTaxAmount = exchangeAmount != 0 ? sale.TotalTaxAmount / exchangeAmount : sale.TotalTaxAmount;
                    tempPrintModel.MultiCurrencyBillDiscAmount = exchangeAmount != 0 ? sale.TotalBillDiscountAmount / exchangeAmount : sale.TotalBillDiscountAmount;
                    tempPrintModel.MultiCurrencyNetAmount = exchangeAmount != 0 ? sale.TotalAmount / exchangeAmount : sale.TotalAmount;
                    tempPrintModel.MultiCurrencySubTotal = exchangeAmount != 0 ? sale.TotalPriceWithoutTax / exchangeAmount : sale.TotalPriceWithoutTax;
                    tempPrintModel.MultiCurrencyRate = exchangeAmount;
                    tempPrintModel.MultiCurrencySymbol = string.Empty;
                    // Adds bill discount, round-off and bill offer back onto the net total and
                    // removes tax. For example, total 110, bill discount 5, round-off 0, offer 0
                    // and tax 10 give 105. The item discount stays inside this figure.
                    tempPrintModel.SubTotalWithoutItemDiscount = sale.TotalAmount + sale.TotalBillDiscountAmount + sale.RoundOffAmount + sale.BillOfferAmount - sale.TotalTaxAmount;
                    tempPrintModel.SubTotalWithoutTotalDiscount = sale.TotalAmount + sale.RoundOffAmount - sale.TotalTaxAmount;
                    // When the rate is zero, the base-currency subtotal computed just above is
                    // reused, so both of those lines must stay before this one.
                    tempPrintModel.MultiCurrencySubTotalWithoutItemDiscount = exchangeAmount != 0 ? (sale.TotalAmount + sale.TotalBillDiscountAmount + sale.RoundOffAmount + sale.BillOfferAmount - sale.TotalTaxAmount) / exchangeAmount : tempPrintModel.SubTotalWithoutItemDiscount;
                    tempPrintModel.MultiCurrencySubTotalWithoutTotalDiscount = exchangeAmount != 0 ? (sale.TotalAmount + sale.RoundOffAmount - sale.TotalTaxAmount) / exchangeAmount : tempPrintModel.SubTotalWithoutTotalDiscount;
                    
                    // Only one of the two bill-discount labels is filled, chosen by the sale's
                    // ConfigDetails flag; the other is set to empty. A 5% discount reads "Bill
                    // discount(5%)". A discount given only as an amount reads "Bill discount", and
                    // no discount gives an empty label.
                    if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
                    {
                        tempPrintModel.TotalBillDiscountPercentageWithLabel = ((JsonHelper.GetConfigValue(sale.ConfigDetails))) ? (sale.TotalBillDiscountPercentage != 0 ? "Bill discount(" + sale.TotalBillDiscountPercentage.RoundedDouble().ToString("0.################", CultureInfo.InvariantCulture) + "%)" : sale.TotalBillDiscountAmount != 0 ? "Bill discount" : string.Empty) : string.Empty;
                        tempPrintModel.TotalBillDiscountPercentageAboveTaxWithLabel = ((!JsonHelper.GetConfigValue(sale.ConfigDetails))) ? (sale.TotalBillDiscountPercentage != 0 ? "Bill discount(" + sale.TotalBillDiscountPercentage.RoundedDouble().ToString("0.################", CultureInfo.InvariantCulture) + "%)" : sale.TotalBillDiscountAmount != 0 ? "Bill discount" : string.Empty) : string.Empty;
                    }
                    // Products are built after the header fields so that ConstructModel can read
                    // the sale. They must exist before the count override and before
                    // ProcessCalculations, which receives the model holding them.
                    tempPrintModel.Products = await ConstructModel(sale, sale.Products, syncEngine, unicodeProducts, isItemGroup);

                    // With item grouping the printed product count becomes the number of built
                    // product lines, replacing the sale's TotalProducts text.
                    if (isItemGroup)
                    {
                        tempPrintModel.TotalProducts = tempPrintModel.Products.Count.ToString();
                    }
                    // Each builder receives the model returned by the previous one, so the result
                    // must be reassigned at every step, in this order.
                    tempPrintModel = ProcessCalculations(tempPrintModel, sale);
                    tempPrintModel = BuildCustomer(tempPrintModel, sale, unicodeCustomer, syncEngine);
                    tempPrintModel = ConstructLocationDetails(tempPrintModel);
                    tempPrintModel = ConstructShopDetails(tempPrintModel, sale.Organization);
                    printModel.Result = tempPrintModel;
                }
                // Reached for both a null and a non-null sale. Only a thrown exception skips it.
                Log.Info("ConstructModel end");
                return printModel;
            }
            catch (Exception ex)
            {
                // The error is tagged ERR008 and logged with the current method before being
                // attached to the returned result.
                var internalException = ExceptionHandler.Exception(ex, String.Empty, "", "", "",
                    InternalExceptionType.Common, ErrorCode.ERR008, ExceptionType.ERROR, true,
                    false, false, false, false);
                Log.Error(internalException, System.Reflection.MethodBase.GetCurrentMethod());
                printModel.InternalException = internalException;
                return printModel;
            }
        }

        /// <summary>
        /// Parses a time string with DateTime.Parse under the current culture and prints it on a
        /// 12-hour clock. For example "14:05" becomes "02:05 PM". Unparseable text throws, which
        /// ConstructModel's catch turns into an InternalException.
        /// </summary>
        private String Date(String bill)
        {
            var formatTime = DateTime.Parse(bill);
            return formatTime.ToString("hh:mm tt", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Returns the Type of the last payment in the sale, or an empty string when there are no
        /// payments.
        /// </summary>
        private string GetPaymentType(Sale sale)
        {
            var type = string.Empty;
            foreach (var item in sale.Payments)
            {
                type = item.Type;
            }

            return type;
        }

        /// <summary>
        /// Returns the shop name preceded by one character whose code is its length, matching the
        /// length-prefixed layout of SaleBillInfo. When the location has no unicode company name,
        /// the plain Name and its character count are used. Otherwise the unicode name is prefixed
        /// by GetByteCount of that name.
        /// </summary>
        private string GetShopName()
        {
            return (string.IsNullOrEmpty(AppSettings.WebReporter.ConfigurationFactory.Location?.UnicodeCompanyName) ?
                               string.Format("{0}{1}", (char)AppSettings.WebReporter.ConfigurationFactory.Location?.Name.Length, AppSettings.WebReporter.ConfigurationFactory.Location?.Name) :
                               string.Format("{0}{1}", (char)GetByteCount(AppSettings.WebReporter.ConfigurationFactory.Location?.UnicodeCompanyName), AppSettings.WebReporter.ConfigurationFactory.Location?.UnicodeCompanyName));
        }

        /// <summary>
        /// Picks the location's TaxId for the VAT tax type and its GstNo otherwise. A missing
        /// location yields null, which SaleBillInfo writes with a zero length character.
        /// </summary>
        private string GetTINnumber()
        {
            return AppSettings.WebReporter.ConfigurationFactory.IsVATTaxType ? AppSettings.WebReporter.ConfigurationFactory.Location?.TaxId : AppSettings.WebReporter.ConfigurationFactory.Location?.GstNo;
        }
    }
}
