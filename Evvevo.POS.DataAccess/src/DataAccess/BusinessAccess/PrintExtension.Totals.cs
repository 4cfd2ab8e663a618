/*
 * Computes the totals printed on a sale: quantities and values from order lines, tax sums,
 * per-method payment totals, and figures over printed product lines. Each helper is a reduction
 * over the list it is given and keeps no state of its own, so the helpers can be called in any
 * order. Payment helpers pick SalePayment rows by their Type string, ignoring case except in the
 * multi-currency check, and return 0 when nothing matches. Tax helpers sum whatever rows they
 * receive, so choosing which kind of tax to pass is left to the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evvevo.POS.CoreHelper;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;

namespace Evvevo.POS.DataAccess.BusinessAccess
{
    public partial class PrintExtension
    {

        /// <summary>
        /// Adds every line's Quantity as it stands; an empty list gives 0.
        /// </summary>
        private double? GetNetSalesQuantity(List<SalesOrderDetail> items)
        {
            return items.Sum(i => i.Quantity);
        }



        /// <summary>
        /// Counts lines whose ItemType is "LL" in any case, not their quantities: two such lines of
        /// Quantity 3 each give 2, not 6. The other pack helpers count the same way.
        /// </summary>
        private double? GetLongPackQuantity(List<SalesOrderDetail> items)
        {
            return items.Where(i => i.ItemType.Equals("LL", StringComparison.OrdinalIgnoreCase)).Count();
        }

        private double? GetRetailPackQuantity(List<SalesOrderDetail> items)
        {
            return items.Where(i => i.ItemType.Equals("RL", StringComparison.OrdinalIgnoreCase)).Count();
        }

        private double? GetFixedPackQuantity(List<SalesOrderDetail> items)
        {
            return items.Where(i => i.ItemType.Equals("F", StringComparison.OrdinalIgnoreCase)).Count();
        }

        /// <summary>
        /// Matches only an empty ItemType; a line whose ItemType is null throws on Equals instead
        /// of being counted.
        /// </summary>
        private double? GetNoPackQuantity(List<SalesOrderDetail> items)
        {
            return items.Where(i => i.ItemType.Equals(string.Empty, StringComparison.OrdinalIgnoreCase)).Count();
        }

        private double? GetDiscount(List<SalesOrderDetail> items)
        {
            // Each line adds MaxRate times Quantity.
            return items.Sum(i => i.MaxRate * i.Quantity);
        }

        private double? GetNetSaleValue(List<SalesOrderDetail> items)
        {
            // Each line adds ItemRate times Quantity, e.g. rate 40 and quantity 2.5 add 100.
            return items.Sum(i => i.ItemRate * i.Quantity);
        }

        /// <summary>
        /// Sums every Value in the list whatever tax it holds, so the caller must pass only CGST
        /// rows; the SGST, IGST and cess helpers work the same way.
        /// </summary>
        private double? GetCGSTAmount(List<SaleProductTax> taxes)
        {
            return taxes.Sum(j => j.Value);
        }

        private double? GetSGSTAmount(List<SaleProductTax> taxes)
        {
            return taxes.Sum(j => j.Value);
        }

        private bool AreThereAnyCurrencyPayments(List<SalePayment> paymentDetails)
        {
            // Compares Type exactly, case-sensitively, unlike the other payment filters in this
            // file.
            return paymentDetails.Any(i => i.Type == "Multi_Currency");
        }

        private double? GetIGSTAmount(List<SaleProductTax> taxes)
        {
            return taxes.Sum(j => j.Value);
        }

        private double? GetCessAmount(List<SaleProductTax> taxes)
        {
            return taxes.Sum(j => j.Value);
        }

        private double GetTotalAmountWithoutItemDiscount(List<PrintProduct> items)
        {
            // These product sums read fields already set on each PrintProduct; an empty list gives
            // 0.
            return items.Sum(i => i.ItemAmountWithoutItemDiscount);
        }

        private double GetTotalAmount(List<PrintProduct> items)
        {
            return items.Sum(i => i.Amount);
        }

        private double GetGrandTotal(List<PrintProduct> items)
        {
            return items.Sum(i => i.Price);
        }

        private double GetItemLevelDiscount(List<PrintProduct> items)
        {
            // Only products with Tax equal to 0 count, and their ItemAmountWithoutItemDiscount is
            // what gets added.
            return items.Where(i => i.Tax == 0).Sum(i => i.ItemAmountWithoutItemDiscount);
        }

        private double GetTransactionLevelDiscount(List<PrintProduct> items)
        {
            // Adds each product's Mrp as stored, with no quantity factor.
            return items.Sum(i => i.Mrp);
        }

        private double? GetCashSaleWithSingleCashPaymentMethod(List<SalePayment> payments)
        {
            double? retVal = 0;

            // Type is matched ignoring case, so "cash" and "Cash" both count; a null Type throws.
            var cashPayments = payments.Where(i => i.Type.Equals("CASH", StringComparison.OrdinalIgnoreCase));

            // With no cash rows this returns 0, the same value Sum would give for an empty set.
            if (cashPayments == null || cashPayments.Count() == 0)
            {
                return retVal;
            }

            // The cash-only figure sums the bill Amount, not what the customer tendered
            // (TotalAmountGiven). Any change handed back is left out of this total, as in the
            // mixed-method version below.
            retVal = cashPayments.Sum(j => j.Amount);

            return retVal;
        }

        /// <summary>
        /// Uses the same filter and sum as the single-method version; whether other tender types
        /// are present is not checked.
        /// </summary>
        private double? GetCashSaleWithAnyOtherPaymentMethod(List<SalePayment> payments)
        {
            double? retVal = 0;

            var cashPayments = payments.Where(i => i.Type.Equals("CASH", StringComparison.OrdinalIgnoreCase));

            if (cashPayments == null || cashPayments.Count() == 0)
            {
                return retVal;
            }

            retVal = cashPayments.Sum(j => j.Amount);

            return retVal;
        }

        private double? GetCreditCardSale(List<SalePayment> payments)
        {
            double? retVal = 0;

            var creditCardPayments = payments.Where(i => i.Type.Equals("CREDIT CARD", StringComparison.OrdinalIgnoreCase));

            if (creditCardPayments == null || creditCardPayments.Count() == 0)
            {
                return retVal;
            }

            // The card service charge is added per payment: Amount 100 with ServiceChargeAmount 2
            // counts as 102.
            retVal = creditCardPayments.Sum(j => j.Amount + j.ServiceChargeAmount);

            return retVal;
        }

        private double? GetCreditSale(List<SalePayment> payments)
        {
            double? retVal = 0;

            // Only rows typed "CREDIT SALE" count; the card rows above are kept separate.
            var creditSales = payments.Where(i => i.Type.Equals("CREDIT SALE", StringComparison.OrdinalIgnoreCase));

            if (creditSales == null || creditSales.Count() == 0)
            {
                return retVal;
            }

            retVal = creditSales.Sum(j => j.Amount);

            return retVal;
        }

        private double? GetWallet(List<SalePayment> payments)
        {
            double? retVal = 0;

            var walletPayments = payments.Where(i => i.Type.Equals("WALLET", StringComparison.OrdinalIgnoreCase));

            if (walletPayments == null || walletPayments.Count() == 0)
            {
                return retVal;
            }

            retVal = walletPayments.Sum(j => j.Amount);

            return retVal;
        }

        private double? GetCheque(List<SalePayment> paymentDetails)
        {
            double? retVal = 0;

            var chequePayments = paymentDetails.Where(i => i.Type.Equals("CHEQUE", StringComparison.OrdinalIgnoreCase));

            if (chequePayments == null || chequePayments.Count() == 0)
            {
                return retVal;
            }

            retVal = chequePayments.Sum(j => j.Amount);

            return retVal;
        }

        private double? GetCoupon(List<SalePayment> paymentDetails)
        {
            double? retVal = 0;

            var couponPayments = paymentDetails.Where(i => i.Type.Equals("COUPON", StringComparison.OrdinalIgnoreCase));

            if (couponPayments == null || couponPayments.Count() == 0)
            {
                return retVal;
            }

            retVal = couponPayments.Sum(j => j.Amount);

            return retVal;
        }

        /// <summary>
        /// Returns a plain double, not a nullable one like the other payment totals.
        /// </summary>
        private double GetRRNUtilization(List<SalePayment> paymentDetails)
        {
            double retVal = 0d;

            // A row counts if its Type matches either of the two spellings, each compared ignoring
            // case.
            var rrnPayments = paymentDetails.Where(i => i.Type.Equals("RETURN REDEEMPTION NOTE", StringComparison.OrdinalIgnoreCase) || i.Type.Equals("RRN", StringComparison.OrdinalIgnoreCase));

            if (rrnPayments == null || rrnPayments.Count() == 0)
            {
                return retVal;
            }

            retVal = rrnPayments.Sum(j => j.Amount);

            return retVal;
        }

        private double? GetMRPValue(List<SaleProduct> items)
        {
            // Each line adds Mrp times Quantity times Meters: Mrp 50, Quantity 2 and Meters 1.5
            // add 150.
            return items.Sum(i => i.Mrp * (i.Quantity * i.Meters));
        }
    }
}
