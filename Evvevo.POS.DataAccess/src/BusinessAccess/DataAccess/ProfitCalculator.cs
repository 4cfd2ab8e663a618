/*
 * Computes profit figures for a sale: a margin amount and percentage for each product line, then
 * an amount and percentage for the whole bill. The per-product method either measures the
 * discounted price against the SKU cost when the app type asks for cost-price profit, or follows
 * flags in the "PROFCONFIG" JSON setting. Those flags choose the cost rate, whether tax is
 * included, how free quantities dilute the sell price, and the divisor. It stores the results on
 * both the SkuDetail and the Product. The cart method sums the products' ItemMargin values, so
 * each product must be calculated first. Both methods round through Round and report failures on
 * the result's InternalException, leaving Result false.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Evvevo.POS.Core.Settings;

namespace Evvevo.POS.BusinessAccess.DataAccess
{
    public class ProfitCalculator : IDisposable
    {
        /// <summary>
        /// Here qty and fqty are the quantities passed in. Result becomes true only after both
        /// margin fields have been written.
        /// </summary>
        public virtual async Task<OperationResult<bool>> ProfitCalculateForProductAsync(Product product,SkuDetail skuDetail, double qty, double fqty, SyncEngine syncEngine, CancellationToken token)
        {
            Log.Info(" Inside ProfitCalculateForProductAsync - Item Profit Calculation ", System.Reflection.MethodBase.GetCurrentMethod());
            OperationResult<bool> result = new OperationResult<bool>();
            result.Result= false;
            try
            {
                double purchaseCost = 0;
                double sellCost = 0;
                double itemProfitPercentage = 0;
                double itemProfitAmount = 0;
                // The discounted line total is the sell side, so a line discount lowers the
                // profit.
                double editedPrice = product.TotalWithDiscount;
                if (AppSettings.WebReporter.AppType.CalculateProfitWithCostPrice)
                {
                    // In cost-price mode the percentage is the profit over the edited price; a
                    // price that is not positive gives zero.
                    itemProfitAmount = editedPrice - skuDetail.Cost;
                    // Example: edited price 120 and cost 90 give an amount of 30 and 25%. In this
                    // mode the amount is not multiplied by quantity.
                    itemProfitPercentage = editedPrice > 0 ? Round(itemProfitAmount / editedPrice * 100) : 0;
                }
                else
                {
                    string configJSON = AppSettings.WebReporter.GetConfigStringValues("PROFCONFIG");
                    // The configuration is read and parsed on every call; a parse error falls into
                    // the catch below.
                    ProfitConfiguration profitConfiguration = Newtonsoft.Json.JsonConvert.DeserializeObject<ProfitConfiguration>(configJSON);
                    int freeForProfit;
                    // freeForProfit covers three cases. If the paid stock (stock minus free stock,
                    // truncated to int) cannot cover qty, it is the negative shortfall: stock 10,
                    // free 2 and qty 12 give -4. Otherwise, if free stock cannot cover fqty, it is
                    // the positive gap: free 2 and fqty 5 give 3. Otherwise it is 0. Later steps
                    // use it only when it is positive.
                    if (skuDetail.StockQuantity- skuDetail.StockFreeQuantity - qty < 0)
                    {
                        freeForProfit = (int)(((int)( skuDetail.StockQuantity - skuDetail.StockFreeQuantity)) - qty);
                    }
                    else if (skuDetail.StockFreeQuantity - fqty < 0)
                    {
                        freeForProfit = Math.Abs((int)(skuDetail.StockFreeQuantity - fqty));
                    }
                    else
                    {
                        freeForProfit = 0;
                    }
                    // When neither ManualProfitCalculation nor DefaultProfitConfiguration is set,
                    // both costs stay 0, and every later branch yields a zero amount and
                    // percentage.
                    if (profitConfiguration.ManualProfitCalculation || profitConfiguration.DefaultProfitConfiguration)
                    {
                        // Without tax, the purchase side is CostRateWithFree, or CostWithoutTax
                        // under PurchaseQuantityOnly, and the sell side is the untaxed edited
                        // price.
                        if (profitConfiguration.ProfitWithoutTax)
                        {
                            purchaseCost = skuDetail.CostRateWithFree;
                            if (profitConfiguration.PurchaseQuantityOnly)
                            {
                                purchaseCost = skuDetail.CostWithoutTax;
                            }
                            sellCost = editedPrice;
                            if (profitConfiguration.SalesQuantityWithFree)
                            {
                                if (freeForProfit > 0)
                                {
                                    // Spreads the paid price over paid plus free units: a sell
                                    // cost of 100, qty 3 and freeForProfit 1 give 300 / 4 = 75.
                                    sellCost = (sellCost * qty) / (qty + freeForProfit);
                                }
                            }
                        }
                        else
                        {
                            // With tax, a zero NetRate falls back to CostWithoutTax and a zero
                            // NetRateWithFree falls back to CostRateWithFree.
                            if (profitConfiguration.PurchaseQuantityOnly)
                            {
                                purchaseCost = skuDetail.NetRate;
                                if (skuDetail.NetRate == 0)
                                {
                                    purchaseCost = skuDetail.CostWithoutTax;
                                }
                            }
                            else
                            {
                                purchaseCost = skuDetail.NetRateWithFree;
                                if (skuDetail.NetRateWithFree == 0)
                                {
                                    purchaseCost = skuDetail.CostRateWithFree;
                                }
                            }
                            // The tax amount is added so both sides include tax.
                            sellCost = editedPrice + skuDetail.TaxAmount;
                            if (profitConfiguration.SalesQuantityWithFree)
                            {
                                if (freeForProfit > 0)
                                {
                                    sellCost = (sellCost * qty) / (qty + freeForProfit);
                                }
                            }
                        }
                    }
                    // Both costs must be positive, which also keeps the divisors non-zero.
                    // Example: sell 75 and purchase 60 give 15, which is 25% of purchase cost or
                    // 20% of sell cost.
                    if (sellCost > 0 && purchaseCost > 0)
                    {
                        itemProfitAmount = sellCost - purchaseCost;
                        if (profitConfiguration.DividedByPurchaseCost)
                        {
                            itemProfitPercentage = Round(itemProfitAmount / purchaseCost * 100);
                        }
                        else
                        {
                            itemProfitPercentage = Round(itemProfitAmount / sellCost * 100);
                        }
                    }
                    else
                    {
                        itemProfitAmount = 0;
                        itemProfitPercentage = 0;
                    }
                    // Under SalesQuantityOnly, the per-unit profit is multiplied by qty and
                    // rounded; the percentage stays per unit.
                    if (profitConfiguration.SalesQuantityOnly)
                    {
                        itemProfitAmount = Round(itemProfitAmount * qty);
                    }
                    else
                    {
                        // A line with only free units and a free shortfall is a pure loss:
                        // purchase cost 60 and freeForProfit 3 give -180 and -100%. This
                        // percentage is not rounded.
                        if (qty == 0 && fqty != 0 && freeForProfit > 0)
                        {
                            itemProfitAmount = -purchaseCost * freeForProfit;
                            itemProfitPercentage = (0 - purchaseCost) / (purchaseCost == 0 ? 1 : purchaseCost) * 100;
                        }
                        else
                        {
                            // Manual mode counts paid units plus the positive free shortfall;
                            // otherwise qty + fqty is used. A per-unit profit of 15 with qty 3 and
                            // fqty 1 gives 60.
                            if (profitConfiguration.ManualProfitCalculation)
                            {
                                if (freeForProfit > 0)
                                {
                                    itemProfitAmount *= qty + freeForProfit;
                                }
                                else
                                {
                                    itemProfitAmount *= qty;
                                }
                            }
                            else
                            {
                                itemProfitAmount *= qty + fqty;
                            }
                        }
                    }
                }
                itemProfitAmount = Round(itemProfitAmount);
                // The margins are assigned only after all arithmetic, so a failure earlier leaves
                // skuDetail and product unchanged. The cart calculation reads the copy on product.
                skuDetail.ItemMargin = itemProfitAmount;
                skuDetail.ItemMarginPercentage = itemProfitPercentage;
                product.ItemMargin = skuDetail.ItemMargin;
                product.ItemMarginPercentage = skuDetail.ItemMarginPercentage;
                result.Result = true;
                return result;
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, Resources.ProfitCalculationException, "", "", "", InternalExceptionType.BusinessLogic,
                                                                                  ErrorCode.CA_ProfitCalculationError, ExceptionType.ERROR, true);
                Log.Error(internalException, System.Reflection.MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }


        /// <summary>
        /// The digit count comes from RoundOffValue; the initial 4 is always overwritten. With 2
        /// digits, 12.3456 becomes 1234.56, rounds to 1235 and returns 12.35. Math.Round defaults
        /// to rounding halves to even, so 0.125 gives 0.12.
        /// </summary>
        public double Round(double value)
        {
            int roundOff = 4;
            var getVal = AppSettings.WebReporter.ConfigurationFactory.RoundOffValue;
            roundOff = Convert.ToInt32(AppSettings.WebReporter.ConfigurationFactory.RoundOffValue);
            double roundDigit = Math.Pow(10, roundOff);
            return (Math.Round(value * roundDigit) / roundDigit);
        }

        /// <summary>
        /// Expects each product's ItemMargin to be set already and each product's SkuDetail to be
        /// non-null in the purchase-cost branches.
        /// </summary>
        public virtual async Task<OperationResult<bool>> ProfitCalculateForCartAsync(IEnumerable<Product> products, CartSegment cartSegment, SyncEngine syncEngine, CancellationToken token)
        {
            Log.Info(" Inside ProfitCalculateForCartAsync - Bill Profit Calculation ", System.Reflection.MethodBase.GetCurrentMethod());
            OperationResult<bool> result = new OperationResult<bool>();
            result.Result = false;
            try
            {
                string configJSON = AppSettings.WebReporter.GetConfigStringValues("PROFCONFIG");
                ProfitConfiguration profitConfiguration = Newtonsoft.Json.JsonConvert.DeserializeObject<ProfitConfiguration>(configJSON);
                double totalAmount = 0;
                double totalProfit = 0;
                double billProfitPercentage = 0;
                foreach (Product product in products)
                {
                    totalProfit += product.ItemMargin;
                }
                // Example: margins 60 and 40 with a bill discount of 10 give a total profit of 90.
                totalProfit -= cartSegment.TotalBillDiscountAmount;
                // The base is total purchase cost when DividedByPurchaseCost or
                // DefaultProfitConfiguration is set. The inner check also needs Default or Manual;
                // with neither, totalAmount stays 0, and the division below uses 1. Costs are
                // multiplied by Quantity only.
                if (profitConfiguration.DividedByPurchaseCost || profitConfiguration.DefaultProfitConfiguration)
                {
                    if (profitConfiguration.DefaultProfitConfiguration || profitConfiguration.ManualProfitCalculation)
                    {
                        if (profitConfiguration.ProfitWithoutTax)
                        {
                            if (profitConfiguration.PurchaseQuantityOnly)
                            {
                                foreach (Product product in products)
                                {
                                    totalAmount += product.SkuDetail.CostWithoutTax * product.Quantity;
                                }
                            }
                            else
                            {
                                foreach (Product product in products)
                                {
                                    totalAmount += product.SkuDetail.CostRateWithFree * product.Quantity;
                                }
                            }
                        }
                        else
                        {
                            if (profitConfiguration.PurchaseQuantityOnly)
                            {
                                foreach (Product product in products)
                                {
                                    totalAmount += product.SkuDetail.NetRate * product.Quantity;
                                }
                            }
                            else
                            {
                                foreach (Product product in products)
                                {
                                    totalAmount += product.SkuDetail.NetRateWithFree * product.Quantity;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Otherwise the base is the cart's sell total, without or with tax.
                    if (profitConfiguration.ProfitWithoutTax)
                    {
                        totalAmount = cartSegment.TotalPriceWithoutTax;
                    }
                    else
                    {
                        totalAmount = cartSegment.TotalAmount;
                    }
                }
                // Example: profit 90 over a base of 600 gives 15. A zero base divides by 1, so the
                // result is the profit times 100.
                billProfitPercentage = Round(totalProfit / (totalAmount != 0 ? totalAmount : 1) * 100);
                cartSegment.TotalProfitPercentage = billProfitPercentage;
                // The amount is stored unrounded, while the percentage is rounded.
                cartSegment.TotalProfitAmount = totalProfit;
                result.Result = true;
                return result;
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, Resources.ProfitCalculationException, "", "", "", InternalExceptionType.BusinessLogic,
                                                                                  ErrorCode.CA_ProfitCalculationError, ExceptionType.ERROR, true);
                Log.Error(internalException, System.Reflection.MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }
        /// <summary>
        /// Forwards to Dispose.
        /// </summary>
        public virtual void DisposeInstance()
        {
            this.Dispose();
        }

        /// <summary>
        /// Releases nothing of its own; it suppresses finalization for this object and blocks until
        /// pending finalizers have run.
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
            GC.WaitForPendingFinalizers();
        }
    }
}
