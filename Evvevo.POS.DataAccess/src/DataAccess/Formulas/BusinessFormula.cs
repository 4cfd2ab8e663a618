/*
 * Computes a bill's net amount after four kinds of per-item discount, and a cap on further
 * discount as a percentage of that amount. CalculateNetAmountBasedOnItemDiscount asks
 * CalculateDiscount for each kind of discount, subtracts all four from the item's gross amount and
 * rounds the running total after each item. The class holds only a disposed flag, and disposal
 * does nothing beyond setting it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Core.Helpers;

namespace Evvevo.POS.DataAccess.Formulas
{
    public class BusinessFormula: IDisposable
    {
        public BusinessFormula()
        {

        }

        private bool disposed = false;

        /// <summary>
        /// Returns three keys: billAmount, maxDiscountPercentage as passed, and maxDiscountAmount
        /// as that percentage of the bill. Example: a bill of 250 with 10 percent gives 25. An
        /// empty list gives 0 for both amounts. The method contains no await, so it completes
        /// synchronously.
        /// </summary>
        public async Task<Dictionary<string, double>> CalculateNetAmountBasedOnItemDiscount(List<BusinessFormulaItem> businessFormulaItems, double maxDiscountPercentage)
        {
            var result = new Dictionary<string, double>();
            double billAmount = 0;
            foreach (var item in businessFormulaItems)
            {
                double itemDiscountAmount = CalculateDiscount(item.ItemAmount, item.ItemDiscountAmount, item.ItemDiscountPercentage);
                double schemeItemDiscountAmount = CalculateDiscount(item.ItemAmount, item.SchemeOfferItemDiscountAmount, item.SchemeOfferItemDiscountPercentage);
                double flatOfferItemDiscountAmount = CalculateDiscount(item.ItemAmount, item.FlatOfferItemDiscountAmount, item.FlatOfferItemDiscountPercentage);
                double specialOfferItemDiscountAmount = CalculateDiscount(item.ItemAmount, item.SpecialOfferItemDiscountAmount, item.SpecialOfferItemDiscountPercentage);
                // Each discount is taken from the gross item amount, not compounded. Example: 100
                // with 10% item and 5% scheme discount nets 85, not 85.5.
                double itemAmount = item.ItemAmount - itemDiscountAmount - schemeItemDiscountAmount - specialOfferItemDiscountAmount - flatOfferItemDiscountAmount;
                billAmount = DoubleHelper.RoundedDouble(billAmount + itemAmount);
            }
            result.Add("billAmount", billAmount);
            result.Add("maxDiscountPercentage", maxDiscountPercentage);
            result.Add("maxDiscountAmount", billAmount / 100 * maxDiscountPercentage);
            return result;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private double CalculateDiscount(double itemAmount, double discountAmount, double discountPercentage)
        {
            double itemDiscountAmount = 0;
            // A discount counts only if its amount or percentage is positive; otherwise it is 0.
            if (discountAmount > 0 || discountPercentage > 0)
            {
                // A positive fixed amount takes precedence over the percentage and is first turned
                // into a rounded percentage of the item amount. Example: 15 off 200 becomes 7.5%,
                // giving 15 again.
                double itemDiscountPercentage = discountAmount > 0 ? (DoubleHelper.RoundedDouble(((discountAmount / itemAmount) * 100) * 100) / 100) : discountPercentage;
                itemDiscountAmount = itemAmount / 100 * itemDiscountPercentage;
            }
            return itemDiscountAmount;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {

                }

                disposed = true;
            }
        }

        ~BusinessFormula()
        {
            Dispose(false);
        }


    }
}
