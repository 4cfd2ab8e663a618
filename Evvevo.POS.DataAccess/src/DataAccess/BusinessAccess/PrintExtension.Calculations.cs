/*
 * Derives the printable totals of a receipt from a sale-like record and writes them into the print
 * model it was given. Item totals come from the model's own product list, while payment totals,
 * card and cheque details and savings come from the record, whose runtime type picks which fields
 * are filled. Each payment total is the sum of the payments whose type string matches a fixed
 * label, compared case-insensitively for most labels. Any exception is logged, and the model is
 * returned with whatever was filled before the failure.
 */
using System;
using System.Linq;
using System.Data;
using System.Timers;
using System.Reflection;
using System.Globalization;
using Jurassic;
using Jurassic.Library;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.CoreHelper.DataBase.Models;
namespace Evvevo.POS.DataAccess.BusinessAccess
{
    public partial class PrintExtension
    {
        /// <summary>
        /// Takes the record as dynamic so one method can serve Sale, SalesOrder, SaleReturn,
        /// Receipts and CollectionEntry. It tests each type in its own if block rather than an
        /// else-if chain. Fields a branch does not assign keep the values the model already had,
        /// and it returns the same instance it was passed.
        /// </summary>
        private PrintModel ProcessCalculations(PrintModel printModel, dynamic sale)
        {
            // The whole body sits in one try, so an exception in any sum stops the remaining
            // assignments but still reaches the return below.
            try
            {
                // A null product list yields 0 for each total, because the null-conditional chain
                // becomes null and the coalesce supplies 0.
                printModel.TotalItemAmountWithoutItemDiscount = printModel.Products?.Sum(i => i.ItemAmountWithoutItemDiscount) ?? 0;
                printModel.TotalItemAmount = printModel.Products?.Sum(i => i.Amount) ?? 0;
                printModel.TotalItemPrice = printModel.Products?.Sum(i => i.Price) ?? 0;
                // Only items whose Tax is exactly 0 count here. For example, items at tax 0 with
                // 40 and 60 and one at tax 5 with 100 give 100.
                printModel.SumOfZeroTaxItemAmountWithoutItemDiscount = printModel.Products?.Where(i => i.Tax == 0)?.Sum(i => i.ItemAmountWithoutItemDiscount) ?? 0;
                printModel.SumOfMrp = printModel.Products?.Sum(i => i.Mrp) ?? 0;
                if (printModel != null)
                {
                    // Sale is the fullest branch: it sets RRN totals, savings, cheque date,
                    // Mrp-times-quantity and the multi-currency tendered amount.
                    if (sale is Sale)
                    {
                        var saleInfo = sale as Sale;
                        // Tendered cash sums TotalAmountGiven rather than Amount, unlike the cash
                        // total on the next line, so the two can differ for the same payments.
                        printModel.TenderedCashAmount = saleInfo.Payments.Where(i => i.Type.Equals("CASH", StringComparison.OrdinalIgnoreCase))?.Sum(j => j.TotalAmountGiven).RoundedDouble() ?? 0;
                        printModel.TotalCashAmount = saleInfo.Payments.Where(i => i.Type.Equals("CASH", StringComparison.OrdinalIgnoreCase))?.Sum(j => j.Amount).RoundedString() ?? string.Empty;
                        // For sales only, the card total adds each card payment's
                        // ServiceChargeAmount to its Amount. A payment of 100 with a 2 charge
                        // prints 102, while the other record types print 100.
                        printModel.TotalCreditCardAmount = saleInfo.Payments.Where(i => i.Type.Equals("CREDIT CARD", StringComparison.OrdinalIgnoreCase))?.Sum(j => j.Amount + j.ServiceChargeAmount).RoundedString() ?? string.Empty;
                        printModel.TotalCreditSaleAmount = saleInfo.Payments.Where(i => i.Type.Equals("CREDIT SALE", StringComparison.OrdinalIgnoreCase))?.Sum(j => j.Amount).RoundedString() ?? string.Empty;
                        printModel.TotalWalletAmount = saleInfo.Payments.Where(i => i.Type.Equals("WALLET", StringComparison.OrdinalIgnoreCase))?.Sum(j => j.Amount).RoundedString() ?? string.Empty;
                        printModel.TotalChequeAmount = saleInfo.Payments.Where(i => i.Type.Equals("CHEQUE", StringComparison.OrdinalIgnoreCase))?.Sum(j => j.Amount).RoundedString() ?? string.Empty;
                        printModel.TotalCouponAmount = saleInfo.Payments.Where(i => i.Type.Equals("COUPON", StringComparison.OrdinalIgnoreCase))?.Sum(j => j.Amount).RoundedString() ?? string.Empty;
                        // Return notes are matched under both the long label and the short "RRN"
                        // label, so payments stored under either spelling add into one total.
                        printModel.TotalRRNAmount = saleInfo.Payments.Where(i => i.Type.Equals("RETURN REDEEMPTION NOTE", StringComparison.OrdinalIgnoreCase) || i.Type.Equals("RRN", StringComparison.OrdinalIgnoreCase))?.Sum(j => j.Amount).RoundedString() ?? string.Empty;
                        // Savings are the Mrp-to-price gap over quantity times meters, plus the
                        // four per-item discount amounts. For example, Mrp 100, price 90, quantity
                        // 2, meters 1 and item discount 5 give (200 − 180) + 5 = 25.
                        var savedAmount = (saleInfo.Products.Sum(i => i.Mrp * (i.Quantity * i.Meters)) - saleInfo.Products.Sum(i => i.Price * (i.Quantity * i.Meters))) + saleInfo.Products.Sum(i => i.ItemDiscountAmount + i.OfferItemDiscountAmount + i.OfferBillDiscountAmount + i.BillDiscountAmount);
                        // Free items add their Mrp once, not multiplied by quantity. The
                        // null-conditional makes this a nullable value.
                        var freeAmount = saleInfo.Products.Where(j => j.IsFree)?.Sum(i => i.Mrp);
                        // The coalesce applies to the whole sum, so a null free amount turns the
                        // entire saving into 0. Otherwise 25 plus a free item with Mrp 50 gives
                        // 75.
                        printModel.YouHaveSavedAmount = savedAmount + freeAmount ?? 0;
                        // Card and cheque details come from the first matching payment only: TxnId
                        // is used as the number and ReferenceId as the name or bank. With no
                        // match, each detail falls back to an empty string.
                        printModel.CardNumber = saleInfo.Payments.FirstOrDefault(i => i.Type.Equals("CREDIT CARD", StringComparison.OrdinalIgnoreCase))?.TxnId ?? string.Empty;
                        printModel.CardName = saleInfo.Payments.FirstOrDefault(i => i.Type.Equals("CREDIT CARD", StringComparison.OrdinalIgnoreCase))?.ReferenceId ?? string.Empty;
                        printModel.ChequeNumber = saleInfo.Payments.FirstOrDefault(i => i.Type.Equals("CHEQUE", StringComparison.OrdinalIgnoreCase))?.TxnId ?? string.Empty;
                        printModel.ChequeBankName = saleInfo.Payments.FirstOrDefault(i => i.Type.Equals("CHEQUE", StringComparison.OrdinalIgnoreCase))?.ReferenceId ?? string.Empty;
                        // ReferenceDate is converted and printed as day/month/year with the
                        // invariant culture, so the layout does not follow the machine's locale.
                        printModel.ChequeDate = saleInfo.Payments.FirstOrDefault(i => i.Type.Equals("CHEQUE", StringComparison.OrdinalIgnoreCase))?.ReferenceDate.ToDate().ToString("dd/MM/yyyy", CultureInfo.InvariantCulture) ?? string.Empty;
                        // Unlike the savings sum, this multiplies Mrp by Quantity only, without
                        // Meters.
                        printModel.SumOfMrpMultipliedWithQuantity = saleInfo.Products?.Sum(i => i.Mrp * i.Quantity) ?? 0;
                        // This label is compared with ==, so it is case-sensitive, unlike the
                        // other payment types.
                        var multiCurrency = saleInfo.Payments?.FirstOrDefault(i => i.Type == "Multi_Currency");
                        // The positive-rate check keeps the division below from running with a
                        // zero or negative rate. An absent multi-currency payment leaves the field
                        // untouched.
                        if (multiCurrency != null && multiCurrency.ExchangeRate > 0)
                        {
                            // Converts the tendered amount by dividing it by the rate. For
                            // example, 500 given at rate 50 gives 10.
                            printModel.MultiCurrencyTenderedAmount = multiCurrency.TotalAmountGiven / multiCurrency.ExchangeRate;
                        }
                    }
                    // Sales orders set no RRN total, no Mrp-times-quantity and no multi-currency
                    // amount, and their card total excludes service charges.
                    if (sale is SalesOrder)
                    {
                        var saleInfo = sale as SalesOrder;
                        printModel.TenderedCashAmount = saleInfo.Payments.Where(i => i.Type.Equals("CASH", StringComparison.OrdinalIgnoreCase))?.Sum(j => j.TotalAmountGiven).RoundedDouble() ?? 0;
                        printModel.TotalCashAmount = saleInfo.Payments.Where(i => i.Type.Equals("CASH", StringComparison.OrdinalIgnoreCase))?.Sum(j => j.Amount).RoundedString() ?? string.Empty;
                        printModel.TotalCreditCardAmount = saleInfo.Payments.Where(i => i.Type.Equals("CREDIT CARD", StringComparison.OrdinalIgnoreCase))?.Sum(j => j.Amount).RoundedString() ?? string.Empty;
                        printModel.TotalCreditSaleAmount = saleInfo.Payments.Where(i => i.Type.Equals("CREDIT SALE", StringComparison.OrdinalIgnoreCase))?.Sum(j => j.Amount).RoundedString() ?? string.Empty;
                        printModel.TotalWalletAmount = saleInfo.Payments.Where(i => i.Type.Equals("WALLET", StringComparison.OrdinalIgnoreCase))?.Sum(j => j.Amount).RoundedString() ?? string.Empty;
                        printModel.TotalChequeAmount = saleInfo.Payments.Where(i => i.Type.Equals("CHEQUE", StringComparison.OrdinalIgnoreCase))?.Sum(j => j.Amount).RoundedString() ?? string.Empty;
                        printModel.TotalCouponAmount = saleInfo.Payments.Where(i => i.Type.Equals("COUPON", StringComparison.OrdinalIgnoreCase))?.Sum(j => j.Amount).RoundedString() ?? string.Empty;
                        // The saving is forced to 0 for orders instead of being derived from
                        // products.
                        printModel.YouHaveSavedAmount = 0;
                        printModel.CardNumber = saleInfo.Payments.FirstOrDefault(i => i.Type.Equals("CREDIT CARD", StringComparison.OrdinalIgnoreCase))?.TxnId ?? string.Empty;
                        printModel.CardName = saleInfo.Payments.FirstOrDefault(i => i.Type.Equals("CREDIT CARD", StringComparison.OrdinalIgnoreCase))?.ReferenceId ?? string.Empty;
                        printModel.ChequeNumber = saleInfo.Payments.FirstOrDefault(i => i.Type.Equals("CHEQUE", StringComparison.OrdinalIgnoreCase))?.TxnId ?? string.Empty;
                        printModel.ChequeBankName = saleInfo.Payments.FirstOrDefault(i => i.Type.Equals("CHEQUE", StringComparison.OrdinalIgnoreCase))?.ReferenceId ?? string.Empty;
                        printModel.ChequeDate = saleInfo.Payments.FirstOrDefault(i => i.Type.Equals("CHEQUE", StringComparison.OrdinalIgnoreCase))?.ReferenceDate.ToDate().ToString("dd/MM/yyyy", CultureInfo.InvariantCulture) ?? string.Empty;
                    }
                    // Returns follow the sale formulas for RRN and savings but differ in cash and
                    // cheque handling.
                    if (sale is SaleReturn)
                    {
                        var saleInfo = sale as SaleReturn;
                        // Here tendered cash sums Amount, not TotalAmountGiven, so it equals the
                        // cash total on the next line apart from formatting.
                        printModel.TenderedCashAmount = saleInfo.Payments.Where(i => i.Type.Equals("CASH", StringComparison.OrdinalIgnoreCase))?.Sum(j => j.Amount).RoundedDouble() ?? 0;
                        printModel.TotalCashAmount = saleInfo.Payments.Where(i => i.Type.Equals("CASH", StringComparison.OrdinalIgnoreCase))?.Sum(j => j.Amount).RoundedString() ?? string.Empty;
                        printModel.TotalCreditCardAmount = saleInfo.Payments.Where(i => i.Type.Equals("CREDIT CARD", StringComparison.OrdinalIgnoreCase))?.Sum(j => j.Amount).RoundedString() ?? string.Empty;
                        printModel.TotalCreditSaleAmount = saleInfo.Payments.Where(i => i.Type.Equals("CREDIT SALE", StringComparison.OrdinalIgnoreCase))?.Sum(j => j.Amount).RoundedString() ?? string.Empty;
                        printModel.TotalWalletAmount = saleInfo.Payments.Where(i => i.Type.Equals("WALLET", StringComparison.OrdinalIgnoreCase))?.Sum(j => j.Amount).RoundedString() ?? string.Empty;
                        printModel.TotalChequeAmount = saleInfo.Payments.Where(i => i.Type.Equals("CHEQUE", StringComparison.OrdinalIgnoreCase))?.Sum(j => j.Amount).RoundedString() ?? string.Empty;
                        printModel.TotalCouponAmount = saleInfo.Payments.Where(i => i.Type.Equals("COUPON", StringComparison.OrdinalIgnoreCase))?.Sum(j => j.Amount).RoundedString() ?? string.Empty;
                        printModel.TotalRRNAmount = saleInfo.Payments.Where(i => i.Type.Equals("RETURN REDEEMPTION NOTE", StringComparison.OrdinalIgnoreCase) || i.Type.Equals("RRN", StringComparison.OrdinalIgnoreCase))?.Sum(j => j.Amount).RoundedString() ?? string.Empty;
                        // Same savings formula as for sales, applied to the returned products.
                        var savedAmount = (saleInfo.Products.Sum(i => i.Mrp * (i.Quantity * i.Meters)) - saleInfo.Products.Sum(i => i.Price * (i.Quantity * i.Meters))) + saleInfo.Products.Sum(i => i.ItemDiscountAmount + i.OfferItemDiscountAmount + i.OfferBillDiscountAmount + i.BillDiscountAmount);
                        var freeAmount = saleInfo.Products.Where(j => j.IsFree)?.Sum(i => i.Mrp);
                        printModel.YouHaveSavedAmount = savedAmount + freeAmount ?? 0;
                        printModel.CardNumber = saleInfo.Payments.FirstOrDefault(i => i.Type.Equals("CREDIT CARD", StringComparison.OrdinalIgnoreCase))?.TxnId ?? string.Empty;
                        printModel.CardName = saleInfo.Payments.FirstOrDefault(i => i.Type.Equals("CREDIT CARD", StringComparison.OrdinalIgnoreCase))?.ReferenceId ?? string.Empty;
                        printModel.ChequeNumber = saleInfo.Payments.FirstOrDefault(i => i.Type.Equals("CHEQUE", StringComparison.OrdinalIgnoreCase))?.TxnId ?? string.Empty;
                        printModel.ChequeBankName = saleInfo.Payments.FirstOrDefault(i => i.Type.Equals("CHEQUE", StringComparison.OrdinalIgnoreCase))?.ReferenceId ?? string.Empty;
                        // The cheque date is always blank for returns, even when a cheque payment
                        // exists.
                        printModel.ChequeDate = string.Empty;
                        printModel.SumOfMrpMultipliedWithQuantity = saleInfo.Products?.Sum(i => i.Mrp * i.Quantity) ?? 0;
                    }
                    // Receipts fill no savings, card name or bank name. Those fields keep whatever
                    // the model held.
                    if (sale is Receipts)
                    {
                        var salePos = sale as Receipts;
                        // Tendered cash uses Amount, matching the return branch rather than the
                        // sale branch.
                        printModel.TenderedCashAmount = salePos.Payments.Where(i => i.Type.Equals("CASH", StringComparison.OrdinalIgnoreCase))?.Sum(j => j.Amount).RoundedDouble() ?? 0;
                        printModel.TotalCashAmount = salePos.Payments.Where(i => i.Type.Equals("CASH", StringComparison.OrdinalIgnoreCase))?.Sum(j => j.Amount).RoundedString() ?? string.Empty;
                        printModel.TotalCreditCardAmount = salePos.Payments.Where(i => i.Type.Equals("CREDIT CARD", StringComparison.OrdinalIgnoreCase))?.Sum(j => j.Amount).RoundedString() ?? string.Empty;
                        printModel.TotalCreditSaleAmount = salePos.Payments.Where(i => i.Type.Equals("CREDIT SALE", StringComparison.OrdinalIgnoreCase))?.Sum(j => j.Amount).RoundedString() ?? string.Empty;
                        printModel.TotalWalletAmount = salePos.Payments.Where(i => i.Type.Equals("WALLET", StringComparison.OrdinalIgnoreCase))?.Sum(j => j.Amount).RoundedString() ?? string.Empty;
                        printModel.TotalChequeAmount = salePos.Payments.Where(i => i.Type.Equals("CHEQUE", StringComparison.OrdinalIgnoreCase))?.Sum(j => j.Amount).RoundedString() ?? string.Empty;
                        printModel.TotalCouponAmount = salePos.Payments.Where(i => i.Type.Equals("COUPON", StringComparison.OrdinalIgnoreCase))?.Sum(j => j.Amount).RoundedString() ?? string.Empty;
                        printModel.TotalRRNAmount = salePos.Payments.Where(i => i.Type.Equals("RETURN REDEEMPTION NOTE", StringComparison.OrdinalIgnoreCase) || i.Type.Equals("RRN", StringComparison.OrdinalIgnoreCase))?.Sum(j => j.Amount).RoundedString() ?? string.Empty;
                        printModel.CardNumber = salePos.Payments.FirstOrDefault(i => i.Type.Equals("CREDIT CARD", StringComparison.OrdinalIgnoreCase))?.TxnId ?? string.Empty;
                        printModel.ChequeNumber = salePos.Payments.FirstOrDefault(i => i.Type.Equals("CHEQUE", StringComparison.OrdinalIgnoreCase))?.TxnId ?? string.Empty;
                        // This cheque match is an exact, case-sensitive comparison, and TxnDate is
                        // used as stored, without date formatting, unlike the other branches.
                        printModel.ChequeDate = salePos.Payments.FirstOrDefault(i => i.Type == "CHEQUE")?.TxnDate ?? string.Empty;
                    }
                    // The type is written with its namespace path, so this check refers to the
                    // CollectionEntry in the data models namespace.
                    if (sale is CoreHelper.DataBase.Models.CollectionEntry)
                    {
                        var salePos = sale as CoreHelper.DataBase.Models.CollectionEntry;
                        // Like sales, tendered cash here sums TotalAmountGiven.
                        printModel.TenderedCashAmount = salePos.Payments.Where(i => i.Type.Equals("CASH", StringComparison.OrdinalIgnoreCase))?.Sum(j => j.TotalAmountGiven).RoundedDouble() ?? 0;
                        printModel.TotalCashAmount = salePos.Payments.Where(i => i.Type.Equals("CASH", StringComparison.OrdinalIgnoreCase))?.Sum(j => j.Amount).RoundedString() ?? string.Empty;
                        printModel.TotalCreditCardAmount = salePos.Payments.Where(i => i.Type.Equals("CREDIT CARD", StringComparison.OrdinalIgnoreCase))?.Sum(j => j.Amount).RoundedString() ?? string.Empty;
                        printModel.TotalCreditSaleAmount = salePos.Payments.Where(i => i.Type.Equals("CREDIT SALE", StringComparison.OrdinalIgnoreCase))?.Sum(j => j.Amount).RoundedString() ?? string.Empty;
                        printModel.TotalWalletAmount = salePos.Payments.Where(i => i.Type.Equals("WALLET", StringComparison.OrdinalIgnoreCase))?.Sum(j => j.Amount).RoundedString() ?? string.Empty;
                        printModel.TotalChequeAmount = salePos.Payments.Where(i => i.Type.Equals("CHEQUE", StringComparison.OrdinalIgnoreCase))?.Sum(j => j.Amount).RoundedString() ?? string.Empty;
                        printModel.TotalCouponAmount = salePos.Payments.Where(i => i.Type.Equals("COUPON", StringComparison.OrdinalIgnoreCase))?.Sum(j => j.Amount).RoundedString() ?? string.Empty;
                        printModel.TotalRRNAmount = salePos.Payments.Where(i => i.Type.Equals("RETURN REDEEMPTION NOTE", StringComparison.OrdinalIgnoreCase) || i.Type.Equals("RRN", StringComparison.OrdinalIgnoreCase))?.Sum(j => j.Amount).RoundedString() ?? string.Empty;
                        printModel.CardNumber = salePos.Payments.FirstOrDefault(i => i.Type.Equals("CREDIT CARD", StringComparison.OrdinalIgnoreCase))?.TxnId ?? string.Empty;
                        printModel.CardName = salePos.Payments.FirstOrDefault(i => i.Type.Equals("CREDIT CARD", StringComparison.OrdinalIgnoreCase))?.ReferenceId ?? string.Empty;
                        printModel.ChequeNumber = salePos.Payments.FirstOrDefault(i => i.Type.Equals("CHEQUE", StringComparison.OrdinalIgnoreCase))?.TxnId ?? string.Empty;
                        // No cheque date, savings or RRN-free fallbacks are set for collections
                        // beyond these details.
                        printModel.ChequeBankName = salePos.Payments.FirstOrDefault(i => i.Type.Equals("CHEQUE", StringComparison.OrdinalIgnoreCase))?.ReferenceId ?? string.Empty;
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is logged with the current method for context and then swallowed, so
                // callers get the partly filled model instead of an exception.
                Log.Error(ex, MethodBase.GetCurrentMethod());
            }
            // The returned model is the caller's own instance, modified in place.
            return printModel;
        }
    }
}
