/*
 * Recomputes a sales bill's discounts, totals, charges and round-off, and fills item fields from
 * SKU data, with a few helpers for serial checks, popups and post-bind cleanup.
 * DiscountAppliedRefresh copies the cart's bill, scheme and special discount settings onto one
 * product and leaves each item-level discount held as either an amount or a percentage.
 * CalculateRoundOff first calls RefreshDiscountAmount, which rebuilds the totals on TotalViewModel
 * from the products. It then adds the cart charges, takes off the advance and passes the figure to
 * RoundOffCalculatorAccess. TotalViewModel and CartSegment are shared state that these methods
 * overwrite, so the order of calls matters.
 */
using Evvevo.POS.BusinessAccess.DataAccess;
using Evvevo.POS.BusinessEngine.DataAccess;
using Evvevo.POS.Core;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Helpers;
using static Evvevo.POS.Core.Settings.AppSettings.WebReporter;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DataAccess;
using Evvevo.POS.Platform.SyncEngine;
using Evvevo.POS.WPF.Shared.ExtensionHelper;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;

namespace Evvevo.POS.Platform.Sales.ViewModel
{
    public partial class BillGridLibViewModel : ViewModelBase<SalesLibViewModel>
    {
        /// <summary>
        /// Stamps the cart-level discount settings onto a single product, then normalises its item,
        /// special, flat and scheme discounts. Each is kept either as a percentage or as an amount.
        /// The totals built later in RefreshDiscountAmount sum the per-item amount fields.
        /// </summary>
        private void DiscountAppliedRefresh(Product product)
        {
            // When the restriction setting is on and the item already has its own discount, both
            // bill discount fields are zeroed. The cart's bill discount is then ignored for this
            // item, even if the cart's bill discount mode is set.
            if (AppSettings.WebReporter.ConfigurationFactory.RestrictBillDiscIfItemDiscApplied && (product.ItemDiscountAmount > 0 || product.ItemDiscountPercentage > 0))
            {
                product.ItemBillDiscountAmount = 0;
                product.ItemBillDiscountPercentage = 0;
            }
            else if (Model.Model.SalesToClientBridge.BillDiscountMode == DiscountMode.Percentage)
            {
                // In percentage mode the cart's BillDiscount value is a percentage, so the amount
                // is cleared. For example, a bill discount of 5 gives this item 5 percent and an
                // amount of 0.
                product.ItemBillDiscountPercentage = Model.Model.SalesToClientBridge.BillDiscount;
                product.ItemBillDiscountAmount = 0;
            }
            else if (Model.Model.SalesToClientBridge.BillDiscountMode == DiscountMode.Amount)
            {
                product.ItemBillDiscountAmount = Model.Model.SalesToClientBridge.BillDiscount;
                product.ItemBillDiscountPercentage = 0;
            }

            // Scheme and special bill discounts are not affected by the restriction above. When
            // the cart's mode is neither Percentage nor Amount, the product's existing values are
            // left as they are.
            if (Model.CartSegment.SchemeBillDiscountMode == DiscountMode.Percentage)
            {
                product.ItemSchemeBillDiscountPercentage = Model.TotalViewModel.SchemeOfferResult;
                product.ItemSchemeBillDiscountAmount = 0;
            }
            else if (Model.CartSegment.SchemeBillDiscountMode == DiscountMode.Amount)
            {
                product.ItemSchemeBillDiscountAmount = Model.TotalViewModel.SchemeOfferResult;
                product.ItemSchemeBillDiscountPercentage = 0;
            }

            if (Model.CartSegment.SpecialBillDiscountMode == DiscountMode.Percentage)
            {
                product.ItemSpecialBillDiscountPercentage = Model.TotalViewModel.SpecialOfferResult;
                product.ItemSpecialBillDiscountAmount = 0;
            }
            else if (Model.CartSegment.SpecialBillDiscountMode == DiscountMode.Amount)
            {
                product.ItemSpecialBillDiscountAmount = Model.TotalViewModel.SpecialOfferResult;
                product.ItemSpecialBillDiscountPercentage = 0;
            }

            // Percentage mode with a non-zero percentage keeps the percentage and clears the
            // amount. An amount with no percentage switches the mode to Amount. Any other case
            // zeroes the percentage. For example, mode Amount with 10 percent and an amount of 0
            // ends with both at 0.
            if (product.DiscountMode == DiscountMode.Percentage.ToString() && product.ItemDiscountPercentage != 0)
            {
                product.ItemDiscountAmount = 0;
            }
            else if (product.ItemDiscountAmount != 0 && product.ItemDiscountPercentage == 0)
            {
                product.ItemDiscountPercentage = 0;
                product.DiscountMode = DiscountMode.Amount.ToString();
            }
            else
            {
                product.ItemDiscountPercentage = 0;
            }

            // Uses the same three-way rule as the item discount above, applied to the special
            // offer fields.
            if (product.SpecialOfferDiscountMode == DiscountMode.Percentage.ToString() && product.SpecialOfferItemDiscountPercentage != 0)
            {
                product.SpecialOfferItemDiscountAmount = 0;
            }
            else if (product.SpecialOfferItemDiscountAmount != 0 && product.SpecialOfferItemDiscountPercentage == 0)
            {
                product.SpecialOfferItemDiscountPercentage = 0;
                product.SpecialOfferDiscountMode = DiscountMode.Amount.ToString();
            }
            else
            {
                product.SpecialOfferItemDiscountPercentage = 0;
            }

            // Uses the same three-way rule again, applied to the flat offer fields.
            if (product.FlatOfferDiscountMode == DiscountMode.Percentage.ToString() && product.FlatOfferItemDiscountPercentage != 0)
            {
                product.FlatOfferItemDiscountAmount = 0;
            }
            else if (product.FlatOfferItemDiscountAmount != 0 && product.FlatOfferItemDiscountPercentage == 0)
            {
                product.FlatOfferItemDiscountPercentage = 0;
                product.FlatOfferDiscountMode = DiscountMode.Amount.ToString();
            }
            else
            {
                product.FlatOfferItemDiscountPercentage = 0;
            }
            // Uses the same three-way rule, applied to the scheme offer fields.
            if (product.SchemeOfferDiscountMode == DiscountMode.Percentage.ToString() && product.SchemeOfferItemDiscountPercentage != 0)
            {
                product.SchemeOfferItemDiscountAmount = 0;
            }
            else if (product.SchemeOfferItemDiscountAmount != 0 && product.SchemeOfferItemDiscountPercentage == 0)
            {
                product.SchemeOfferItemDiscountPercentage = 0;
                product.SchemeOfferDiscountMode = DiscountMode.Amount.ToString();
            }
            else
            {
                product.SchemeOfferItemDiscountPercentage = 0;
            }
        }

        /// <summary>
        /// Returns null when extension is null. An explicit cast is used, so a non-null Model that
        /// does not implement IProductInputWPFExtension throws instead of returning null.
        /// </summary>
        private ViewModelBase<ProductInputBase> GetContent(ProductInputBase item, ExtensionViewModel extension)
        {
            return((IProductInputWPFExtension)extension?.Model)?.GetEditViewModel(item);
        }

        /// <summary>
        /// Returns false after reporting the error when the round-off calculation fails. The totals
        /// are then left without round-off applied.
        /// </summary>
        private bool CalculateRoundOff(TaxCalculator taxCalculator, List<Product> products)
        {
            // This must run first, because it reassigns TotalAmount from the products. Without it,
            // the charges and advance added below would pile up on every call.
            RefreshDiscountAmount(taxCalculator, products);
            string roundOffType;
            // The configured round-off type is read only when the cart has none. It is then stored
            // on the cart, so later calls reuse the same type.
            if (!string.IsNullOrEmpty(Model.CartSegment.RoundOffType))
            {
                roundOffType = Model.CartSegment.RoundOffType;
            }
            else
            {
                var roundOffConfig = AppSettings.WebReporter.GetConfigIntValues(2, "RNDOF");
                roundOffType = ((RoundOFFType)roundOffConfig).ToString();
                Model.CartSegment.RoundOffType = roundOffType;
            }
            var sdRoundOffValue = AppSettings.WebReporter.GetConfigIntValues(100, "RNDVA");
            // A sales return ignores the advance, both here and when the total is reduced below.
            double advanceAmount = Model.CartSegment.CartType == CartType.SalesReturn ? 0 : Model.CartSegment.AdvanceAmount;
            double totalAmount = Model.TotalViewModel.TotalAmount + Model.CartSegment.DeliveryCharge + Model.CartSegment.MiscCharges + Model.CartSegment.PackingCharge + Model.CartSegment.FreightCharges;
            // The advance is capped at the charge-inclusive total only while the reset flag is
            // set. For example, a total of 1100 and an advance of 1200 cap the advance at 1100.
            // The flag is then cleared, so the cap runs once per request.
            if (Model.CartSegment.ShouldResetAdvanceAmount && advanceAmount > 0 && totalAmount < advanceAmount)
            {
                Model.TotalViewModel.AdvanceAmount = totalAmount;
                Model.CartSegment.AdvanceAmount = totalAmount;
            }
            Model.CartSegment.ShouldResetAdvanceAmount = false;
            // The new total adds the delivery, misc, packing and freight charges and subtracts the
            // advance, which may have just been capped. With the figures above, 1100 - 1100 gives
            // 0.
            Model.TotalViewModel.TotalAmount = Model.TotalViewModel.TotalAmount + Model.CartSegment.DeliveryCharge + Model.CartSegment.MiscCharges + Model.CartSegment.PackingCharge + Model.CartSegment.FreightCharges - (Model.CartSegment.CartType == CartType.SalesReturn ? 0 : Model.CartSegment.AdvanceAmount);
            double totalAmt = Model.TotalViewModel.TotalAmount;
            // Blocks on the asynchronous calculation and cannot be cancelled. The result
            // dictionary is read below by its roundOffAmount and roundedAmount keys.
            OperationResult<Dictionary<string, string>> result = new RoundOffCalculatorAccess().CalculateAsync(totalAmt, roundOffType, sdRoundOffValue, Model.Model.SyncEngine, System.Threading.CancellationToken.None).Result;
            if (result.HasError)
            {
                Model.Model.ClientException(result.InternalException);
                return false;
            }
            Model.TotalViewModel.RoundOffAmount = (result.Result["roundOffAmount"]).ConvertDouble();
            double roundedAmount = (result.Result["roundedAmount"]).ConvertDouble();
            // The rounded figure replaces the total, and the difference is kept in RoundOffAmount.
            Model.TotalViewModel.TotalAmount = roundedAmount;
            return true;
        }
        /// <summary>
        /// Rebuilds the tax, pre-tax price, discount and cess totals on TotalViewModel from the
        /// products. When the bill is empty, it also clears the charges.
        /// </summary>
        private void RefreshDiscountAmount(TaxCalculator taxCalculator, List<Product> productsList)
        {

            Log.Info("Inside RefreshDiscountAmount Starts", MethodInfo.GetCurrentMethod());
            Model.TotalViewModel.TotalItemDiscountAmount = 0;
            Model.TotalViewModel.TotalSchemeItemDiscountAmount = 0;
            Model.TotalViewModel.TotalSpecialItemDiscountAmount = 0;
            Model.TotalViewModel.TotalFlatOfferDiscountAmount = 0;
            Model.TotalViewModel.TotalBillDiscountAmount = 0;
            Model.TotalViewModel.TotalSchemeBillDiscount = 0;
            Model.TotalViewModel.TotalSpecialBillDiscount = 0;
            Model.TotalViewModel.TotalItemExtraCess = 0;
            double priceWithoutTax = 0, tax = 0, totalInclusiveTaxAmount = 0;
            // Totals are taken over the list returned by AddSubItem, not over productsList
            // directly. A copy of the list is passed in.
            var listWithParentSum = AddSubItem(productsList.ToList(), true);
            Log.Info("Before update tax for products");
            // Products whose UI properties are already assigned contribute their stored values. In
            // formula mode the contribution is SubTotal minus the item discount; otherwise it is
            // the rounded unit price without tax times Quantity times Meters.
            priceWithoutTax = listWithParentSum.Where(j => j.IsUiPropertiesAssigned).Sum(i => AppSettings.WebReporter.AppType.SubTotalFromFormula ? i.SubTotal - i.ItemDiscountAmount : DoubleHelper.RoundedDouble(i.PriceWithoutTax * (i.Quantity * i.Meters)));
            tax = listWithParentSum.Where(j => j.IsUiPropertiesAssigned)?.Sum(i => i.Tax).RoundedDouble(taxRoundOffDigits) ?? 0;
            // This pass treats IsInclusiveTax "y" in any case as inclusive. The loop below goes
            // through IsInclusiveTaxBoolean, which accepts only an uppercase "Y".
            totalInclusiveTaxAmount = listWithParentSum.Where(j => j.IsUiPropertiesAssigned && j.IsInclusiveTax?.ToUpper() == "Y")?.Sum(i => i.Tax).RoundedDouble(taxRoundOffDigits) ?? 0;

            // The remaining products first have PriceWithoutTax recalculated by the tax
            // calculator. For example, 50 times a Quantity of 2 and Meters of 1 adds 100 outside
            // formula mode.
            foreach (var product in listWithParentSum.Where(i => !i.IsUiPropertiesAssigned))
            {
                product.PriceWithoutTax = taxCalculator.TotalPriceWithoutTax(product);
                double tWithoutTax = DoubleHelper.RoundedDouble(product.PriceWithoutTax * (product.Quantity * product.Meters));
                if (AppSettings.WebReporter.AppType.SubTotalFromFormula)
                {
                    priceWithoutTax += (product.SubTotal - product.ItemDiscountAmount);
                }
                else
                {
                    priceWithoutTax = tWithoutTax + priceWithoutTax;
                }
                // Tax is accumulated with rounding to taxRoundOffDigits at each step, not only
                // once at the end.
                tax = DoubleHelper.RoundedPlus(tax, product.Tax, taxRoundOffDigits);
                totalInclusiveTaxAmount = DoubleHelper.RoundedPlus(totalInclusiveTaxAmount, InclusiveTaxAmount(product), taxRoundOffDigits);
            }
            Log.Info("after update tax for products");

            // The discount and cess sums cover every product in the list, whether or not its UI
            // properties are assigned.
            Model.TotalViewModel.TotalItemDiscountAmount = listWithParentSum.Sum(i => i.ItemDiscountAmount);
            Model.TotalViewModel.TotalBillDiscountAmount = listWithParentSum.Sum(i => i.ItemBillDiscountAmount);
            Model.TotalViewModel.TotalSchemeBillDiscount = listWithParentSum.Sum(i => i.ItemSchemeBillDiscountAmount);
            Model.TotalViewModel.TotalSpecialBillDiscount = listWithParentSum.Sum(i => i.ItemSpecialBillDiscountAmount);
            Model.TotalViewModel.TotalSchemeItemDiscountAmount = listWithParentSum.Sum(i => i.SchemeOfferItemDiscountAmount);
            Model.TotalViewModel.TotalSpecialItemDiscountAmount = listWithParentSum.Sum(i => i.SpecialOfferItemDiscountAmount);
            Model.TotalViewModel.TotalFlatOfferDiscountAmount = listWithParentSum.Sum(i => i.FlatOfferItemDiscountAmount);
            Model.TotalViewModel.TotalItemExtraCess = listWithParentSum.Sum(i => i.ItemExtraCessAmount);
            // Only with more than one product are the bill, scheme and special percentages on the
            // totals taken from the first list entry.
            if (productsList.Count() > 1)
            {
                var product = listWithParentSum.FirstOrDefault();
                Model.TotalViewModel.BillDiscountPercentage = product.ItemBillDiscountPercentage;
                Model.TotalViewModel.SchemeBillDiscountPercent = product.ItemSchemeBillDiscountPercentage;
                Model.TotalViewModel.SpecialBillDiscountPercent = product.ItemSpecialBillDiscountPercentage;
            }
            // An empty bill also clears every charge, both in CartSegment and in the UI text
            // fields, and disables amount editing. CalculateRoundOff then adds zero charges.
            if (productsList?.Count == 0)
            {
                Model.TotalViewModel.TotalItemDiscountAmount = 0;
                Model.TotalViewModel.TotalFlatOfferDiscountAmount = 0;
                Model.TotalViewModel.TotalBillDiscountAmount = 0;
                Model.TotalViewModel.TotalSpecialBillDiscount = 0;
                Model.TotalViewModel.TotalSchemeBillDiscount = 0;
                Model.TotalViewModel.TotalSchemeItemDiscountAmount = 0;
                Model.TotalViewModel.TotalSpecialItemDiscountAmount = 0;
                Model.TotalViewModel.BillDiscountPercentage = 0;
                Model.TotalViewModel.SchemeBillDiscountPercent = 0;
                Model.TotalViewModel.SpecialBillDiscountPercent = 0;
                Model.TotalViewModel.DeliveryCharge = 0;
                Model.TotalViewModel.MiscCharges = 0;
                Model.TotalViewModel.UIDeliveryCharge = "0.0";
                Model.TotalViewModel.UIMiscCharges = "0.0";
                Model.TotalViewModel.UIPackingCharges = "0.0";
                Model.TotalViewModel.UIFreightCharges = "0.0";
                Model.CartSegment.PackingCharge = 0;
                Model.CartSegment.DeliveryCharge = 0;
                Model.CartSegment.MiscCharges = 0;
                Model.CartSegment.FreightCharges = 0;
                Model.TotalViewModel.IsEnableAmountEditing = false;
            }
            else
            {
                Model.TotalViewModel.IsEnableAmountEditing = true;
            }
            Model.TotalViewModel.TotalTaxAmount = tax;
            Model.TotalViewModel.TotalPriceWithoutTax = priceWithoutTax;
            // TotalDiscountAmount combines the item, scheme, flat and special item discounts with
            // the bill, scheme-bill and special-bill discounts.
            Model.TotalViewModel.TotalDiscountAmount = Model.TotalViewModel.TotalBillDiscountAmount.RoundedPlus((Model.TotalViewModel.TotalItemDiscountAmount + Model.TotalViewModel.TotalSchemeItemDiscountAmount + Model.TotalViewModel.TotalFlatOfferDiscountAmount + Model.TotalViewModel.TotalSpecialItemDiscountAmount + Model.TotalViewModel.TotalSchemeBillDiscount + Model.TotalViewModel.TotalSpecialBillDiscount));
            if (AppSettings.WebReporter.AppType.SubTotalFromFormula)
            {
                Model.TotalViewModel.SubTotal = Model.TotalViewModel.TotalPriceWithoutTax;

                // In formula mode the subtotal already has the item discount removed, so only the
                // bill discount is subtracted here. The advance is not taken off at this point.
                // CalculateRoundOff then rebuilds TotalAmount from this value and removes the
                // advance once.
                Model.TotalViewModel.TotalAmount = priceWithoutTax.RoundedDouble() + tax.RoundedDouble() - Model.TotalViewModel.TotalBillDiscountAmount.RoundedDouble() + Model.TotalViewModel.TotalItemExtraCess.RoundedDouble();
            }
            else
            {
                // Outside formula mode, SubTotal removes only the item-level discounts.
                // TotalAmount instead subtracts the combined discount. For example, a price of
                // 1000, tax of 180, discount of 100 and cess of 10 gives 1090.
                Model.TotalViewModel.SubTotal = Model.TotalViewModel.TotalPriceWithoutTax - (Model.TotalViewModel.TotalItemDiscountAmount + Model.TotalViewModel.TotalSchemeItemDiscountAmount + Model.TotalViewModel.TotalSpecialItemDiscountAmount + Model.TotalViewModel.TotalFlatOfferDiscountAmount);
                Model.TotalViewModel.TotalAmount = (((priceWithoutTax).RoundedPlus(tax)).RoundedMinus(Model.TotalViewModel.TotalDiscountAmount)).RoundedPlus(Model.TotalViewModel.TotalItemExtraCess);
            }
            // The inclusive-tax figure goes to CartSegment, not to TotalViewModel.
            Model.CartSegment.TotalInclusiveTaxAmount = totalInclusiveTaxAmount;
            Log.Info("Inside RefreshDiscountAmount ends", MethodInfo.GetCurrentMethod());
        }

        /// <summary>
        /// Returns the product's Tax when it is flagged inclusive, and 0 otherwise.
        /// </summary>
        private double InclusiveTaxAmount(Product product)
        {
            double inclusiveTaxValue = 0;
            if (IsInclusiveTaxBoolean(product))
            { inclusiveTaxValue = product.Tax; }
            return inclusiveTaxValue;
        }

        private bool IsInclusiveTaxBoolean(Product product)
        {
            Log.Info(" Inside IsInclusiveTaxBoolean ", MethodInfo.GetCurrentMethod());
            // A null flag counts as not inclusive. The ordinal comparison accepts only the exact
            // uppercase "Y".
            if (product.IsInclusiveTax != null && product.IsInclusiveTax.Equals("Y", StringComparison.Ordinal))
            {
                return true;
            }
            return false;
        }

        public void ClosePopupWindow()
        {
            // After closing, the shared dialog reference is cleared, so later calls do nothing
            // until a new dialog is assigned.
            if (ShowWindowHelper.DialogWindow != null && ShowWindowHelper.DialogWindow != null)
            {
                ShowWindowHelper.DialogWindow.Close();
                ShowWindowHelper.DialogWindow = null;
            }
        }
        /// <summary>
        /// Does nothing when Model is null. Otherwise it clears the bind-running and SO-to-sales
        /// loading flags before notifying the mediator. The automatic product addition check runs
        /// last, after those flags are down.
        /// </summary>
        private void OnCompleteBindItemRunning()
        {
            if (Model != null)
            {
                IsBindItemRunning = false;
                if (Model.CartSegment.IsSoToSalesLoadingProcess)
                {
                    Model.CartSegment.IsSoToSalesLoadingProcess = false;
                }
                Model.Model.SalesVerticalMediater.OnCompleteBindItemRunning();
                Log.Info("*** End of OnCompleteBindItemRunning ***", MethodInfo.GetCurrentMethod());

                CheckAutoProductAdditionFlow();
            }
        }

        private bool CheckSerialNumberAvialble(Product item)
        {
            // Returns false when BillItem is null or no line has a serial. A match needs the same
            // ItemId and all five serial parts equal. The item's SerialNumber must be non-null
            // whenever some bill line carries a serial.
            var serialnumber = BillItem?.Where(i => i.SerialNumber != null);
            if (serialnumber != null && serialnumber.Any(i => (i.SerialNumber.ItemId == item.SerialNumber.ItemId
            && i.SerialNumber.SerialNo1 == item.SerialNumber.SerialNo1
            && i.SerialNumber.SerialNo2 == item.SerialNumber.SerialNo2
            && i.SerialNumber.SerialNo3 == item.SerialNumber.SerialNo3
            && i.SerialNumber.SerialNo4 == item.SerialNumber.SerialNo4
            && i.SerialNumber.SerialNo5 == item.SerialNumber.SerialNo5)))
                return true;
            return false;
        }

        /// <summary>
        /// Copies the SKU's identity, supplier, barcode and stock onto the item. For an item with
        /// PreparationStatus "Child", the item's own price, MRP and cost values are kept instead of
        /// the SKU's.
        /// </summary>
        private void AssignSkuValues(SkuDetail sku, Product item)
        {
            item.SkuNo = sku.SkuNo;
            item.SupplierName = sku.SupplierName;
            item.BarCode = sku.BarCode;
            item.SkuDetail = sku;
            item.Stock = sku.StockQuantity;
            item.Price = item.PreparationStatus == "Child" ? item.Price : sku.Price;
            item.Mrp = item.PreparationStatus == "Child" ? item.Mrp : sku.Mrp;
            item.Cost = item.PreparationStatus == "Child" ? item.Cost : sku.Cost;
            // A Child item takes its own Mrp as the minimum selling price. For other items, an SKU
            // value of -1 keeps the item's current minimum, and any other SKU value replaces it.
            item.MinSellingPrice = item.PreparationStatus == "Child" ? item.Mrp : sku.MinSellingPrice == -1 ? item.MinSellingPrice : sku.MinSellingPrice;
            item.CostWithoutTax = item.PreparationStatus == "Child" ? item.CostWithoutTax : sku.CostWithoutTax;
            // Runs after Price is assigned, so it uses the updated price. A DoNumber keeps the
            // existing edited price. Otherwise the price is divided by IU when IU is positive; for
            // example, a price of 120 with an IU of 12 gives 10.
            item.EditedPrice = (!string.IsNullOrEmpty(item.DoNumber)) ? item.EditedPrice : sku.IU > 0 ? (item.Price / sku.IU) : item.Price;
            // With the item-master setting on, a non-zero MasterRate and no DoNumber, the master
            // rate divided by IU replaces the edited price. The item is then marked as
            // price-edited.
            if (AppSettings.WebReporter.ConfigurationFactory.SellingRateFromItemMaster && item.MasterRate != 0 && string.IsNullOrEmpty(item.DoNumber))
            {
                item.EditedPrice = sku.IU > 0 ? (item.MasterRate / sku.IU) : item.MasterRate;
                item.IsPriceEditApplied = true;
            }
        }
    }
}
