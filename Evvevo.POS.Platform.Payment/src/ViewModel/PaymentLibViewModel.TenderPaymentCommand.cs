/*
 * Validates the cart before payment starts, then picks how tendering goes ahead. It first checks
 * for lines with sales-order discrepancies or inactive items. The user can drop those lines, and
 * payment stops either way. When the payment view applies, it rejects empty, free-only,
 * price-changed and unallowed zero-total carts. It then resets tender and offer state and rebuilds
 * the tender list. Last, it sends the cart to a background offer calculation that ends in
 * SplitExtensionPayment, or straight to NormalPaymentExecution.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.DomainHelper;
using Evvevo.POS.Platform.Payment.Helpers;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.WPF.Shared;
using Evvevo.POS.DataAccess;
using Evvevo.POS.CoreHelper.DataBase;

namespace Evvevo.POS.Platform.Payment.ViewModel
{
    public partial class PaymentLibViewModel : OkCancelViewModel<ViewModelBase>
    {
        /// <summary>
        /// Declared async void, so callers cannot await it, and an exception thrown after the await
        /// of NormalPaymentCheck does not reach the caller.
        /// </summary>
        public async void TenderPaymentCommand()
        {
            // The discrepancy branches run in order, and only the first matching one runs. Each of
            // these branches returns, so payment does not go ahead on this call even after the
            // lines are removed.
            if (BillGridModelItems.BillItem.Any(i => i.SODiscrepancyDetail == SODiscrepancyDetails.SODiscrepancyDuetoBatchItem))
            {
                if (AlertHelper.SODiscrepencyBatch() == DialogResult.Yes)
                {
                    var productList = BillGridModelItems.BillItem.ToList();

                    // This filter is wider than the check above. It removes every line flagged
                    // IsSODiscrepancy or with any discrepancy detail, not only batch-item lines.
                    foreach (var i in BillGridModelItems.BillItem.Where(i => i.IsSODiscrepancy || i.SODiscrepancyDetail != SODiscrepancyDetails.None))
                    {
                        // Lines are removed from the copy while the original BillItem is being
                        // enumerated, so the foreach is not disturbed by the removal.
                        productList.Remove(i);
                    }
                     
                    // A new list is assigned instead of changing BillItem in place, and the grid
                    // is then refreshed through UpdateProductItem.
                    BillGridModelItems.BillItem = new List<Product>(productList);
                    BillGridModelItems.UpdateProductItem(true, true, false, false, false, false);
                }
               
            // Runs whether the user answered Yes or No.
            EnablePaymentRunning();
            return;
            }
            else if (BillGridModelItems.BillItem.Any(i => i.SODiscrepancyDetail == SODiscrepancyDetails.SODiscrepancyInsufficientStock && i.SODiscrepancy == "Inactive Item"))
            {
             
                // Only inactive-item lines are removed here. Other insufficient-stock lines stay
                // in the cart.
                if (AlertHelper.InactiveItemInCart() == DialogResult.Yes)
                {
                    var productList = BillGridModelItems.BillItem.ToList();
                    foreach (var i in BillGridModelItems.BillItem.Where(i => i.SODiscrepancyDetail == SODiscrepancyDetails.SODiscrepancyInsufficientStock && i.SODiscrepancy == "Inactive Item"))
                    {

                        productList.Remove(i);
                    }

                    BillGridModelItems.BillItem = new List<Product>(productList);
                    BillGridModelItems.UpdateProductItem(true, true, false, false, false, false);
                }

                EnablePaymentRunning();
                return;
            }
            else if (BillGridModelItems.BillItem.Any(i => i.SODiscrepancyDetail == SODiscrepancyDetails.SODiscrepancyInsufficientStock) == true && BillGridModelItems.BillItem.FirstOrDefault().AllowNegativeStock == false)
            {

                if (AlertHelper.SODiscrepencyInsufficientStock() == DialogResult.Yes)
                {
                    var productList = BillGridModelItems.BillItem.ToList();
                    foreach (var i in BillGridModelItems.BillItem.Where(i => i.IsSODiscrepancy || i.SODiscrepancyDetail == SODiscrepancyDetails.SODiscrepancyInsufficientStock))
                    {
                        productList.Remove(i);
                    }
                    BillGridModelItems.BillItem = new List<Product>(productList);
                    BillGridModelItems.UpdateProductItem(true, true, false, false, false, false);
                }

                EnablePaymentRunning();
                return;
            }
            else if (BillGridModelItems.BillItem.Any(i =>
                                i.ProductProperty.PriceList?.Status == "I" && i.PriceLevelId > 0))
            {
                // This case records an error code but does not return, so payment goes on below.
                AppSettings.WebReporter.SalePostErrorCode = "ZAK-P01";
            }
            SalesActAsOrderDetails = BillGridModelItems.SONoContent;

            OrderSummaryVisibility = !string.IsNullOrEmpty(BillGridModelItems.SONoContent) ? Visibility.Visible : Visibility.Collapsed;

            SalesMan salesMan = CartSegment.SalesMan as SalesMan;
            SalesPersonContent = salesMan?.Name;
            // When the payment button is visible and the sales-order button is not, nothing below
            // runs.
            if ((IsPaymentButtonVisible != Visibility.Visible) || (IsSalesOrderButtonVisible == Visibility.Visible))
            {
                PaymentToClientBridge.ClearSearchText();

                // These cases return silently. Example: on the payment page with any split payment
                // already entered, tendering does nothing.
                if ((!BillGridModelItems.BillItem.Any() && !IsBusy && CartSegment.CartType != CartType.Appointment) || PaymentToClientBridge.IsBindItemRunning || (IsPaymentPage && SplitPayments != null && SplitPayments.Any()))
                {
                    return;
                }
                else if (BillGridModelItems.BillItem.All(i => i.IsFree) && CartSegment.CartType != CartType.Appointment)
                {
                    AlertHelper.OnlyFreeItemsCannotBeSoldMessage();
                    PaymentToClientBridge.SearchViewFocus();
                    return;
                }
                // A true result from NormalPaymentCheck stops tendering. Receipt carts also stop
                // here, after the check has run.
                bool isPriceChanged = await NormalPaymentCheck();
                if (isPriceChanged || CartSegment?.CartType == CartType.Receipt)
                {
                    return;
                }
                else if (!AppSettings.WebReporter.AppType.AllowZeroBillingWithAllTenders && CartSegment.TotalAmount == 0 && CartSegment.CartType != CartType.Loan)
                {
                    AlertHelper.BillAmountEqualToZeroMessage();
                    PaymentToClientBridge.SearchViewFocus();
                    return;
                }
                else if (AppSettings.WebReporter.AppType.AllowZeroBillingWithAllTenders && CartSegment.TotalAmount == 0 && CartSegment.CartType != CartType.Loan)
                {
                    // With zero billing allowed, the first available tender is preselected and the
                    // method returns without executing any payment.
                    SelectedTenderPayment = AvailableTypes.FirstOrDefault();
                    PaymentToClientBridge.SearchViewFocus();
                    return;
                }
                else if ((CartSegment.CartType == CartType.Loan) && (CartSegment.TotalAmount == 0))
                {
                    // Only a Yes answer lets a zero-total loan go on to tendering.
                    var result = AlertHelper.CompleteOrderZeroBillingAlert();
                    if (result != DialogResult.Yes)
                    {
                        EnablePaymentRunning();
                        return;
                    }
                }

                if (PreviousSelectedTender != null)
                {
                    PreviousSelectedTender = null;
                }
                if (PreviousPaymentAction != null)
                {
                    PreviousPaymentAction = null;
                }
                // The alert appears only when the earlier conditions hold, because the && operator
                // short-circuits. A Yes answer ends tendering here.
                if ((CartSegment.CartType == CartType.Invoice || CartSegment.CartType == CartType.Exchange) && (!string.IsNullOrEmpty(CartSegment.DONumber) && CartSegment.SalesOrderNumber == 0) && (AlertHelper.BFLSaveSaleMessage(DoubleHelper.RoundedStringWithCurrency(CartSegment.TotalNetLoanAmount), PaymentHelper.ActivePaymentTypes.FirstOrDefault(i => i.AddonPk == POSConstants.BFLAddonCode).Name) == DialogResult.Yes))
                {
                    return;
                }

                // A null bill list becomes empty. The descending-Key ordering is deferred and is
                // never enumerated: ValidateOfferCalculation orders the bill lines itself.
                var item = BillGridModelItems.BillItem ?? new List<Product>();
                var ordered = from s in item orderby s.Key descending select s;
                // Offer confirmation state is cleared so that offers are confirmed fresh for this
                // payment.
                BillGridModelItems.IsConfirmationAccepted = false;
                BillGridModelItems.ConfirmationOfferList = null;
                TotalAmount = CartSegment.UITotalAmount;
                if (AppSettings.WebReporter.CurrentBaseProduct.IsShowLoyaltyTenderBasedOnLoyaltyPoints)
                {
                    // Any customer that is not a Customer instance counts as having points, so
                    // Loyalty stays in the list.
                    bool isLoyalCustomerHasNoPoints = CartSegment.Customer is Customer customer && customer?.LoyaltyPointsValue == 0 && customer.LoyaltyAmount == 0;
                    SetAvailableTypes(isSalesReturnScreen, isReceiptScreen, CartSegment);
                    // SetAvailableTypes rebuilds the tender list first. Then Loyalty is dropped by
                    // name when both the points value and the loyalty amount are zero.
                    AvailableTypes = isLoyalCustomerHasNoPoints ? AvailableTypes.Where(i => i.Name != "Loyalty") : AvailableTypes;
                }
                if (CartSegment.TotalSchemeBillDiscountAmount != 0 || CartSegment.TotalSpecialBillDiscountAmount != 0)
                {
                    // Runs only when a scheme or special bill discount is present.
                    BillGridModelItems.RefreshCartItems(true);
                }
                // LayBy carts need an internet connection. Without one, a toast is shown and
                // tendering stops.
                if (AppSettings.WebReporter.IsInternetAvailable() == false && CartSegment.CartType == CartType.LayBy)
                {
                    PaymentToClientBridge.CollectionEntryToast(Resources.Check_Internet_Connection);
                    return;
                }
                if (CartSegment.CartType != CartType.Receipt
                    && CartSegment.CartType != CartType.Suspended
                    && CartSegment.CartType != CartType.LayBy
                    && AppSettings.WebReporter.ConfigurationFactory.ApplyOfferForSalesOrder)
                {
                    // Bill-level offers are removed before offers are evaluated again. A null list
                    // stays null.
                    BillGridModelItems.MultipleOfferList = BillGridModelItems.MultipleOfferList?.Where(i => i.MultipleOffertype != MultipleOffertype.Bill)?.ToList();
                    var activeOffers = ConfirmBeforeBillingOffers();
                    // IsBusy is cleared before the task starts.
                    IsBusy = false;

                    // Offer lookup runs as a task. Errors go to an error window, and the response
                    // continues in SplitExtensionPayment. ValidateOfferCalculation works out the
                    // offers over the same lines (by descending key) with the same active offers.
                    ExecuteAsync(async tempToken => await ValidateOfferCalculation(), null, ex => ShowWindowHelper.ShowError(ex), null, response => SplitExtensionPayment(response), true, true, Resources.WPF_Shared_Task_InProgress, true
                    );
                }
                else
                {
                    // Receipt, suspended and lay-by carts, and every cart when offers are not
                    // applied for sales orders, skip the offer calculation.
                    NormalPaymentExecution();
                }
            }
        }
    }
}
