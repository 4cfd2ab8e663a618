/*
 * Recomputes and formats the sales cart's totals, quantities and grid state for the bill item grid
 * of the sales screen. SetTotalViewModelAttributes copies figures from the cart segment and the
 * total view model into display strings and visibility flags, and CalculateCartForSplitItems runs
 * tax and round-off on a product list before calling it. GetItemQuantityGeneric scales a line's
 * quantity by child, meter or unit conversion factors for price calculation.
 * GenerateBindModelBillItem rebuilds the bound grid collection from ModelBillItem, and Focus and
 * OnSelectCartItem move the grid selection afterwards.
 */
namespace Evvevo.POS.Platform.Sales.ViewModel
{
    #region References
    using Core.Common;
    using Core.Domain.Models;
    using Core.Exceptions;
    using Core.Helpers;
    using Core.Properties;
    using CoreHelper;
    using CoreHelper.DataBase.Models;
    using DataAccess.BusinessAccess;
    using Platform.Sales.Helpers;
    using Platform.Sales.View;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using WPF.Shared.Helpers;
    using WPF.Shared.ViewModel;

    #endregion

    /// <summary>
    ///     This class have all PropertyChanged event handling for Bill Item
    /// </summary>
    public partial class BillGridLibViewModel : ViewModelBase<SalesLibViewModel>
    {
        #region Methods

        /// <summary>
        /// This method is used to initialize latest amount and quantity. 
        /// </summary>
        /// <param name="products">List of Products</param>
        public void SetTotalViewModelAttributes(List<Product> products)
        {
            // For a record-payment cart the total and subtotal both show the invoice's pending
            // amount, overwriting whatever was calculated, and every display string below is
            // formatted from these values.
            if (this.Model.CartSegment.IsRecordPayment)
            {
                this.Model.TotalViewModel.TotalAmount = this.Model.CartSegment.InvoiceRecordPaymentPending;

                this.Model.TotalViewModel.SubTotal = this.Model.CartSegment.InvoiceRecordPaymentPending;
            }

            // Return lines are left out of both quantity totals, so a cart with a sold line of 5
            // and a returned line of 2 shows a total quantity of 5.
            this.Model.TotalViewModel.TotalQuantity = products.Where(od => !od.IsReturn).Select(od => od.Quantity).Sum();

            this.Model.TotalViewModel.TotalFreeQuantity = products.Where(od => !od.IsReturn).Select(od => od.FreeQuantity).Sum();                                                  
            
            // Volume has no return filter and adds free volume, unlike the quantity totals above.
            this.Model.TotalViewModel.TotalVolume = products.Select(od => od.TotalVolume + od.TotalFreeVolume).Sum();

            // Counts every line, return lines included.
            this.Model.TotalViewModel.TotalProduct = products.Count();

            this.Model.CartSegment.TotalBillDiscountPercentage = this.Model.Model.SalesToClientBridge.BillDiscount;

            // The round-off amount flows from the total view model back into the cart segment, so
            // it must already be calculated when this method runs.
            this.Model.CartSegment.RoundOffAmount = this.Model.TotalViewModel.RoundOffAmount;

            this.Model.TotalViewModel.UITotalAmount = DoubleHelper.RoundedStringWithCurrency(this.Model.TotalViewModel.TotalAmount);

            // Split sales carts show the advance amount as the total for the split; other carts
            // repeat the normal formatted total.
            this.Model.TotalViewModel.UITotalAmountForSplit = this.Model.CartSegment.CartType == CartType.SplitSales ? DoubleHelper.RoundedStringWithCurrency(this.Model.CartSegment.AdvanceAmount) : this.Model.TotalViewModel.UITotalAmount;

            this.Model.TotalViewModel.UITotalDiscountAmount = DoubleHelper.RoundedStringWithCurrency(this.Model.TotalViewModel.TotalBillDiscountAmount);

            this.Model.TotalViewModel.UITotalTaxAmount = DoubleHelper.RoundedStringWithCurrency(this.Model.TotalViewModel.TotalTaxAmount);

            this.Model.TotalViewModel.UIRoundOffAmount = DoubleHelper.RoundedStringWithCurrency(this.Model.TotalViewModel.RoundOffAmount);

            this.Model.TotalViewModel.UITotalPriceWithoutTax = DoubleHelper.RoundedStringWithCurrency(this.Model.TotalViewModel.TotalPriceWithoutTax);

            this.Model.TotalViewModel.UISubTotal = DoubleHelper.RoundedStringWithCurrency(this.Model.TotalViewModel.SubTotal);

            this.Model.TotalViewModel.AdvanceAmount = this.Model.CartSegment.AdvanceAmount;

            this.Model.TotalViewModel.UIAdvanceAmount = DoubleHelper.RoundedStringWithCurrency(this.Model.TotalViewModel.AdvanceAmount);

            this.Model.TotalViewModel.UIDeliveryCharge = DoubleHelper.RoundedStringWithCurrency(this.Model.CartSegment.DeliveryCharge);

            this.Model.TotalViewModel.UIMiscCharges = DoubleHelper.RoundedStringWithCurrency(this.Model.CartSegment.MiscCharges);

            this.Model.TotalViewModel.UIPackingCharges = DoubleHelper.RoundedStringWithCurrency(this.Model.CartSegment.PackingCharge);

            this.Model.TotalViewModel.UIFreightCharges = DoubleHelper.RoundedStringWithCurrency(this.Model.CartSegment.FreightCharges);

            this.Model.TotalViewModel.UITotalItemExtraCess = DoubleHelper.RoundedStringWithCurrency(this.Model.TotalViewModel.TotalItemExtraCess);

            // Discount labels share the pattern "(label: -amount)" with the amount formatted with
            // currency.
            this.Model.TotalViewModel.ItemDiscountUIContent = string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0}: -{1})", Resources.SalesSummaryItemDiscount, DoubleHelper.RoundedStringWithCurrency(this.Model.TotalViewModel.TotalItemDiscountAmount));

            this.Model.TotalViewModel.TotalDiscountContnet = string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0}: -{1})", Resources.SalesSummaryTotalDiscount, DoubleHelper.RoundedStringWithCurrency(this.Model.TotalViewModel.TotalDiscountAmount));

            this.Model.TotalViewModel.FlatDiscountUIContent = string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0}: -{1})", Resources.SalesSummaryFlatDiscount, DoubleHelper.RoundedStringWithCurrency(this.Model.TotalViewModel.TotalFlatOfferDiscountAmount));

            this.Model.TotalViewModel.SchemeDiscountUIContent = string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0}: -{1})", Resources.SalesSummarySchemeItemDiscount, DoubleHelper.RoundedStringWithCurrency(this.Model.TotalViewModel.TotalSchemeItemDiscountAmount));

            this.Model.TotalViewModel.SpecialDiscountUIContent = string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0}: -{1})", Resources.SalesSummarySpecialItemDiscount, DoubleHelper.RoundedStringWithCurrency(this.Model.TotalViewModel.TotalSpecialItemDiscountAmount));

            this.Model.TotalViewModel.SpecialBillDiscountUIContent = DoubleHelper.RoundedStringWithCurrency(this.Model.TotalViewModel.TotalSpecialBillDiscount);

            this.Model.TotalViewModel.SchemeBillDiscountUIContent = DoubleHelper.RoundedStringWithCurrency(this.Model.TotalViewModel.TotalSchemeBillDiscount);

            // The advance row shows only when the advance is positive.
            this.Model.TotalViewModel.IsAdvanceVisibility = this.Model.CartSegment.AdvanceAmount > 0 ? Visibility.Visible : Visibility.Collapsed;

            this.Model.TotalViewModel.UIWriteOffAmount = DoubleHelper.RoundedStringWithCurrency(this.Model.CartSegment.WriteOffAmount);

            this.Model.TotalViewModel.UIWriteOffAmountVisibility = this.Model.CartSegment.WriteOffAmount > 0 ? Visibility.Visible : Visibility.Collapsed;

            this.Model.TotalViewModel.UIPaidAmount = "-" + DoubleHelper.RoundedStringWithCurrency(this.Model.CartSegment.PaidAmount);

            // Paid amount is hidden when nothing is paid or when the whole total is paid; for a
            // total of 100 and a paid amount of 40 it is shown as "-" followed by the formatted
            // 40.
            this.Model.TotalViewModel.UIPaidAmountVisibility = (this.Model.CartSegment.PaidAmount == this.Model.TotalViewModel.TotalAmount || this.Model.CartSegment.PaidAmount <= 0) ? Visibility.Collapsed : Visibility.Visible;

            this.Model.TotalViewModel.UIBalanceDueAmount = DoubleHelper.RoundedStringWithCurrency(this.Model.CartSegment.PendingAmount);

            // Balance due needs a positive pending amount and either a write-off or a payment, so
            // a fresh unpaid cart whose pending amount equals the total does not show it.
            this.Model.TotalViewModel.UIBalanceDueVisibility = (this.Model.CartSegment.PendingAmount > 0 && (this.Model.CartSegment.WriteOffAmount > 0 || this.Model.CartSegment.PaidAmount > 0)) ? Visibility.Visible : Visibility.Collapsed;

            this.Model.TotalViewModel.UICreditsAppliedAmount = DoubleHelper.RoundedStringWithCurrency(this.Model.CartSegment.CreditsAppliedAmount);

            this.Model.TotalViewModel.UICreditsAppliedAmountVisibility = this.Model.CartSegment.CreditsAppliedAmount > 0 ? Visibility.Visible : Visibility.Collapsed;

            // The border around the payment rows appears when any of the partial-payment, pending,
            // credit or write-off rows carry a value that differs from the plain total.
            this.Model.TotalViewModel.UIWriteOffAmountBorderVisibility = ((this.Model.CartSegment.PaidAmount > 0 && this.Model.CartSegment.PaidAmount != this.Model.TotalViewModel.TotalAmount ||
                    this.Model.CartSegment.PendingAmount > 0 && this.Model.CartSegment.PendingAmount != this.Model.TotalViewModel.TotalAmount ||
                     this.Model.CartSegment.CreditsAppliedAmount > 0 || this.Model.CartSegment.WriteOffAmount > 0)) ? Visibility.Visible : Visibility.Collapsed;

            // Only one of the two bill discount fields is updated per call; the other keeps
            // whatever value it held before.
            if (this.Model.Model.SalesToClientBridge.BillDiscountMode == DiscountMode.Percentage)
            {
                this.Model.TotalViewModel.BillDiscountPercentage = this.Model.Model.SalesToClientBridge.BillDiscount;

                this.Model.TotalViewModel.IsBillDiscountPercentageVisibility = Visibility.Visible;
            }
            else
            {
                this.Model.TotalViewModel.BillDiscountAmount = this.Model.Model.SalesToClientBridge.BillDiscount;

                this.Model.TotalViewModel.IsBillDiscountPercentageVisibility = Visibility.Collapsed;
            }

            // Runs after all totals are published, as the last step of the refresh.
            this.ResetUpdateProcessProperties();
        }

        /// <summary>
        /// Used to Get Item quantity for final price calculation
        /// </summary>
        /// <param name="product">Current Product</param>
        /// <returns>Total Item quantity</returns>
        public double GetItemQuantity(Product product)
        {
            // Uses the combined sold and free quantity, so the scaled result covers both.
            return GetItemQuantityGeneric(product, product.QuantityWithFree);
        }

        /// <summary>
        /// Used to Get Item quantity for final price calculation (Bill Item Attributes)
        /// </summary>
        /// <param name="product"> Current Product</param> 
        /// <param name="quantity">Get sell item quantity(output field).</param>
        /// <param name="freeQuantity">Get free item quantity(output field).</param>
        public void GetItemQuantitySplitup(Product product, out double quantity, out double freeQuantity)
        {
            // Both parts are scaled by the same rules separately, so an SO-discrepancy line
            // returns zero for each.
            quantity = GetItemQuantityGeneric(product, product.Quantity);
            freeQuantity = GetItemQuantityGeneric(product, product.FreeQuantity);
        }

        /// <summary>
        /// This helper class used to Get Item quantity for final price calculation 
        /// </summary>
        /// <param name="product"> Current Product</param> 
        /// <param name="quantity">Get product item quantity(output field).</param>
        /// <returns>item quantity</returns>
        private static double GetItemQuantityGeneric(Product product, double quantity)
        {
            // If SO Discrepancy is true, we will make item amount is 0.
            if (product.IsSODiscrepancy)
            {
                return 0;
            }

            // Child lines are first converted by the child factor; for 3 units with factor 2 the
            // quantity becomes 6.
            if (product.PreparationStatus == "Child")
            {
                quantity = quantity * product.ChildConversionFactor;
            }

            // Meter-based units take precedence, and when this branch applies the selected
            // conversion is ignored; 6 units at 1.5 meters give 9.
            if (product.AllowUnit == "Y" && product.Meters > 0)
            {
                quantity = product.Meters * quantity;
            }
            else if (product.SelectedConversion != null)
            {
                var conversionFactor = 0d;

                // A zero conversion factor falls back to dividend over divisor, for example 12
                // over 1 gives 12, and to 1 when both are zero.
                if (product.SelectedConversion.ConversionFactor == 0d)
                {
                    conversionFactor = (product.SelectedConversion.Dividend == 0 && product.SelectedConversion.Divisor == 0) ? 1 : (product.SelectedConversion.Dividend / product.SelectedConversion.Divisor);
                }
                else
                {
                    conversionFactor = product.SelectedConversion.ConversionFactor;
                }

                // The scaled value is returned as is, with no rounding.
                quantity = quantity * conversionFactor;
            }

            return quantity;
        }

        /// <summary>
        /// This method used to open Compare Stock Mismatch For SO To Sales.
        /// </summary>
        public void SOToSalesStockMismatch()
        {
            // The dialog is built around this view model so it reads the stored stock validation
            // response; without a response only an alert is shown.
            if (this.StockValidationResponse != null)
            {
                SOStockMismatchViewModel viewModel = new SOStockMismatchViewModel(this);
                SOStockMismatch salesLibUserControl = new SOStockMismatch(viewModel);
                ShowWindowHelper.ShowDialog(Resources.SOToSalesStockMismatchInfo, salesLibUserControl, 550, 490, sizeToContent: SizeToContent.WidthAndHeight, resizeMode: ResizeMode.NoResize);
            }
            else
            {
                AlertHelper.NoStockMismatchValues();
            }
        }

        /// <summary>
        /// This method is used to add sub items to sales.
        /// </summary>
        /// <param name="item">List of items</param>
        /// <returns>List of items including sub items</returns>
        public List<Product> AddSubItem(IEnumerable<Product> item, bool ignoreParent = false)
        {
            // When the input is left unchanged the result is still a new list, so callers can add
            // to it without touching the source sequence.
            List<Product> items;

            // If any line has an empty, non-null sub-product list, the input is returned as a list
            // unchanged, with no expansion even when ignoreParent is set.
            if (item.Any(i => i.SubProducts != null && i.SubProducts.Count == 0))
            {
                items = item.ToList();
            }
            else
            {
                // With ignoreParent the list starts empty and lines are re-added below in input
                // order; without it every parent is kept and sub-products are appended after all
                // of them.
                items = ignoreParent ? new List<Product>() : item.ToList();

                // While a sales order is loading, sub-products are not expanded and the input
                // lines are added only when ignoreParent left the list empty.
                if (!this.Model.CartSegment.IsSOLoading)
                {
                    // For lines A with sub-products a1 and a2, and B with none, the result is A,
                    // B, a1, a2 normally, and a1, a2, B with ignoreParent.
                    foreach (var currentProduct in item)
                    {
                        if (currentProduct?.SubProducts != null && currentProduct.SubProducts.Count > 0)
                        {
                            foreach (Product subProduct in currentProduct.SubProducts)
                            {
                                // Sub-products take the parent's tax and UI-assignment flags so
                                // later steps treat them in step with their parent.
                                subProduct.IsSubProduct = true;                               
                                subProduct.IsTaxCalculated = currentProduct.IsTaxCalculated;
                                subProduct.IsUiPropertiesAssigned = currentProduct.IsUiPropertiesAssigned;
                                items.Add(subProduct);
                            }
                        }
                        else if (ignoreParent)
                        {
                            // Lines without sub-products are appended here only when
                            // ignoreParent left them out of the list above.
                            items.Add(currentProduct);
                        }
                    }                  
                }
                else if (ignoreParent)
                {
                    // When a sales order is loading and ignoreParent emptied the list, the input
                    // lines are restored without expansion.
                    items.AddRange(item);
                }
            }

            return items;
        }

        /// <summary>
        /// Check the offer to apply.
        /// </summary>
        /// <param name="offers">Offers</param>
        /// <param name="multipleOffers">Multiple Offers</param>
        /// <param name="isAllFalse">Is All False</param>
        /// <returns>Multiple Offers Result</returns>
        internal List<MultipleOffersResult> MultipleOffersCheckStatus(IEnumerable<Offer> offers, MultipleOffers multipleOffers, bool isAllFalse)
        {
            // One result is produced per offer, all sharing the product and offer type of the
            // given multiple-offers entry; an empty offer sequence gives an empty list.
            List<MultipleOffersResult> offerList = new List<MultipleOffersResult>();
            foreach (Offer offer in offers)
            {
                MultipleOffersResult multipleOffersResult = new MultipleOffersResult();
                multipleOffersResult.Product = multipleOffers.Product;
                multipleOffersResult.MultipleOffertype = multipleOffers.MultipleOffertype;
                multipleOffersResult.Offer = offer;
                // isAllFalse marks every offer as not to apply; otherwise an offer is skipped only
                // when its check status is false.
                multipleOffersResult.DontApply = isAllFalse || !offer.CheckStatus;
                offerList.Add(multipleOffersResult);
            }

            return offerList;
        }

        /// <summary>
        /// This method is to Bind the modelBillItem
        /// </summary>
        internal void GenerateBindModelBillItem()
        {
            Log.Info("Inside BindModelBillItem", System.Reflection.MethodBase.GetCurrentMethod());

            if (this.ModelBillItem != null)
            {
                // Only lines not yet marked with UI properties are passed to the cart access call,
                // and these calls run in parallel across the lines.
                if (this.ModelBillItem.Any(i => !i.IsUiPropertiesAssigned))
                {
                    Parallel.ForEach(this.ModelBillItem.Where(i => !i.IsUiPropertiesAssigned), (product) =>
                    {
                        var task = this.ProductSalesCartAccess.GetProductSalesCartAccessAsync(product, this.Model.CartSegment, System.Threading.CancellationToken.None);
                    });
                }
            }

            // A new collection replaces the bound one on each call, sorted by row number, so the
            // grid shows lines in row order whatever order ModelBillItem holds.
            this.BindModelBillItem = new ObservableCollection<Product>();

            this.BindModelBillItem.AddRange(this.ModelBillItem?.OrderBy(i => i.RowNo));
            // The sale cart holds the lines as the grid shows them.
            this.SaleCart?.OnAddProduct(this.BindModelBillItem, this.SelectedBillItem);

            // The grid scrolls to the last row unless the flag asks to keep the last edited item
            // in view.
            if (!this.Model.BillGridCustomizationViewModel.IsSetScrollOnLastEditedItem)
            {
                this.Model.Model.SalesToClientBridge.MoveLastScrollFocus();
            }

            if (this.Model.BillGridCustomizationViewModel.IsQuantityEditUsingShortcutKey)
            {
                this.Model.BillGridCustomizationViewModel.SalesToClientBridge.CurrentViewBillGridFocus(false, this.Model.BillGridCustomizationViewModel.SelectedItemIndex);
            }

            if (this.Model.BillGridCustomizationViewModel.IsRetainSelectedRowFocus)
            {
                // Selection is restored to the last modified line before the grid is refocused at
                // the stored index.
                this.SelectedBillItem = this.LastModifiedItem;
                this.Model.BillGridCustomizationViewModel.SalesToClientBridge.CurrentViewBillGridFocus(false, this.Model.BillGridCustomizationViewModel.SelectedItemIndex);
            }

            if (this.BindModelBillItem != null && this.BindModelBillItem.Count() > 0)
            {
                // The status column follows the first line's setting, and is always collapsed for
                // sales-return carts.
                this.StatusVisibility = this.Model.CartSegment.CartType == CartType.SalesReturn ? Visibility.Collapsed : this.BindModelBillItem.FirstOrDefault().StatusColumnVisibility;
            }

            // Both flags are cleared here so they affect only the one rebuild they were set for.
            this.Model.BillGridCustomizationViewModel.IsQuantityEditUsingShortcutKey = false;
            this.Model.BillGridCustomizationViewModel.IsSetScrollOnLastEditedItem = false;

            Log.Info("End BindModelBillItem", System.Reflection.MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// This method is used to automatically move bill grid row to last visible row
        /// </summary>
        internal void MoveLastScrollFocus()
        {
            this.Model.Model.SalesToClientBridge.MoveLastScrollFocus();
        }

        /// <summary>
        /// Used to set user should edit value
        /// </summary>
        public void SetFocusForLastElement()
        {
            Focus();
        }

        /// <summary>
        /// This method is for focus at first cell of the bill item grid
        /// </summary>
        /// <param name="defaultValue">default value true means focusing on last row first cell</param>
        /// <param name="index">Used to set scroll index</param>
        public void Focus(bool defaultValue = false, int index = -1)
        {
            // Nothing is selected or focused unless the client reports a product is available.
            if (this.Model.Model.SalesLibraryInstance.SalesToClientBridge.IsProductAvailable)
            {
                // The default selects the first line; true selects the last line.
                if (!defaultValue)
                {
                    this.SelectedBillItem = this.ModelBillItem?.First();
                }
                else
                {
                    this.SelectedBillItem = this.ModelBillItem?.LastOrDefault();
                }

                // Setting false before true makes the second assignment a change even when the
                // flag was already true, so a setter that reacts to changes still fires.
                this.UserShouldEditValueNow = false;
                this.UserShouldEditValueNow = true;
                this.Model.Model.SalesToClientBridge.CurrentViewBillGridFocus(defaultValue, index);
                // Marks the product as selected on the client side after focus has moved to the
                // grid.
                this.Model.Model.SalesLibraryInstance.SalesToClientBridge.IsProductSelected = true;
            }
        }

        /// <summary>
        /// This method is used to calculae tax externaly for single product.
        /// </summary>
        /// <param name="productObj">Product</param>
        /// <returns>Object Product</returns>
        public Core.Common.OperationResult<object> CalculateTaxForSingleItem(object productObj)
        {
            Core.Common.OperationResult<object> operationResult = new Core.Common.OperationResult<object>();
            // The result defaults to the input object, so when tax calculation fails the caller
            // gets back what it passed in.
            operationResult.Result = productObj;
            Product product = productObj as Product;
            BusinessAccess.DataAccess.TaxCalculator tax = new BusinessAccess.DataAccess.TaxCalculator();
            // Works on a copy of the bill item list so adding or replacing entries here does not
            // change the cart's own list; the products themselves are the same objects.
            List<Product> products = BillItem != null ? new List<Product>(this.BillItem) : new List<Product>();

            // A product whose key is not yet in the cart is added so tax is calculated for it
            // alongside the existing lines.
            if ((products.Count == 0 && product != null) || (product != null && products.FirstOrDefault(i => i.Key == product.Key) == null))
            {
                products.Add(product);
            }

            if (products.FirstOrDefault(i => i.Key == product.Key) != null)
            {
                // Clearing these flags on both the passed product and its model copy makes the tax
                // calculator treat the line as not yet calculated.
                product.IsTaxCalculated = false;
                product.IsUiPropertiesAssigned = false;
                Product old = products.FirstOrDefault(i => i.Key == product.Key);
                Product current = product.ToModel();
                current.IsTaxCalculated = false;
                current.IsUiPropertiesAssigned = false;
                // The entry with the same key is swapped for the model copy, so the calculation
                // updates the copy and not the object held by the cart.
                products.Remove(old);
                products.Add(current);

                IEnumerable<Product> items = products.OrderByDescending(s => s.Key);
                // Tax is calculated over the whole list with the current cart segment, so
                // cart-level rules see every line and not just this product.
                Core.Common.OperationResult<bool> isTaxCalculated = tax.CalculateTaxForCartAsync(products, this.Model.CartSegment, this.Model.Model.SyncEngine, System.Threading.CancellationToken.None);

                if (isTaxCalculated != null && isTaxCalculated.Result)
                {
                    // On success the recalculated copy with the product's key is returned in place
                    // of the input.
                    operationResult.Result = products.FirstOrDefault(i => i.Key == product.Key);
                }
            }

            return operationResult;
        }

        /// <summary>
        /// This method is used to calculate split cart.
        /// This is used only for product sales attribute calculation. This method will not calculate tax and CalculateCart.
        /// </summary>
        /// <param name="products">Products</param>
        /// <returns>List of Products</returns>
        public List<Product> CalculateCartForSplitItems(List<Product> products)
        {
            try
            {
                int i = 1;

                foreach (Product product in products)
                {
                    // Keys are renumbered from 1 in list order, so for three products the keys
                    // become 1, 2 and 3, replacing any earlier keys.
                    product.Key = i;
                    // Clearing these flags forces the tax step to recalculate every line.
                    product.IsTaxCalculated = false;
                    product.IsUiPropertiesAssigned = false;
                    i++;
                }

                IEnumerable<Product> items = products.OrderByDescending(s => s.Key);
                BusinessAccess.DataAccess.TaxCalculator tax = new BusinessAccess.DataAccess.TaxCalculator();                
                Core.Common.OperationResult<bool> isTaxCalculated = tax.CalculateTaxForCartAsync(products, this.Model.CartSegment, this.Model.Model.SyncEngine, System.Threading.CancellationToken.None);

                // Round-off is applied with the same calculator after tax; a false result stops
                // here with the process properties reset and totals not refreshed.
                bool value = this.CalculateRoundOff(tax, products);

                if (!value)
                {
                    this.ResetUpdateProcessProperties();
                    return products;
                }

                // The calculator is disposed only on the success path, after round-off and before
                // totals are published.
                tax.DisposeInstance();
                tax = null;

                // Totals and display strings are refreshed from the split list, not from the bill
                // grid's own items.
                this.SetTotalViewModelAttributes(products);
            }
            catch (Exception ex)
            {
                // The exception is logged; the products are returned whatever state they are in.
                Log.Error(ex, null);
            }

            return products;
        }

        /// <summary>
        /// Select the cart item
        /// </summary>
        public void OnSelectCartItem()
        {
            // The line whose key matches Value is selected only when the grid has lines, Value is
            // set and focus on the data grid is enabled.
            if (!ListHelper.IsNullOrEmpty(this.BindModelBillItem) && this.Value != null && this.Model.BillGridCustomizationViewModel.SetFocusOnDataGrid)
            {
                this.SelectedBillItem = this.BindModelBillItem?.FirstOrDefault(i => i.Key == this.Value.Key);
            }

            Log.Info("** End OnSelectCartItem this.IsBindItemRunning = false **", System.Reflection.MethodBase.GetCurrentMethod());
            // The running flag is cleared on every call, whether or not a line was selected.
            this.IsBindItemRunning = false;
        }
        #endregion
    }
}
