/*
 * Part of the payment view model that checks a cart before payment, picks which tender types are
 * offered, gates the OK action and starts background payment work. CommonPaymentValidations runs
 * its checks in a fixed order and returns false at the first one that fails, often after showing
 * an alert or changing the cart. SetAvailableTypes chooses the tender list for the current page
 * and cart type, and AssignAvailableTenderTypes splits a given list into express buttons and the
 * other-payments button. The remaining helpers run the invoice-assignment, service-sale posting
 * and bill-sync calls on the thread pool and await their results.
 */
using Evvevo.POS.Core;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.LibraryHelper;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.Platform.Payment.Helpers;
using Evvevo.POS.WPF.Shared.Controls;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using DialogResult = Evvevo.POS.WPF.Shared.Helpers.DialogResult;

namespace Evvevo.POS.Platform.Payment.ViewModel
{
    public partial class PaymentLibViewModel : OkCancelViewModel<ViewModelBase>
    {
        #region Methods
        /// <summary>
        /// Returns true only when every check passes. Some failures also edit the cart or call
        /// EnablePaymentRunning, so the user can fix the cart and start payment again.
        /// </summary>
        private async Task<bool> CommonPaymentValidations()
        {
            // An invalid auth token logs out without reset, restarts the app only if that logout
            // succeeds, and blocks payment either way.
            if(!PaymentToClientBridge.ValidateAuthTokenStatus())
            {
                if(await PaymentToClientBridge.RegisterLibraryAccess.LogoutWithoutReset())
                {
                    PaymentToClientBridge.RestartApplication();
                }
                return false;
            }

            if (CartSegment.CartType != CartType.SalesOrder && !IsPaymentPage && AppSettings.WebReporter.IsInvoiceRestricted)
            {
                AlertHelper.InvoiceLimitReachedAlertMessage();
                return false;
            }

            // Choosing Yes on the free-plan alert re-runs the whole condition, including the
            // internet check, so the prompt repeats until connectivity returns or the user
            // declines.
            while (true)
            {
                if (CartSegment.CartType != CartType.SalesOrder
                    && !IsPaymentPage
                    && "Free".Equals(AppSettings.WebReporter.PlanName, StringComparison.OrdinalIgnoreCase) 
                    && !AppSettings.WebReporter.IsInternetAvailable())
                {
                    var result = AlertHelper.FreePlanRestrictionAlertMessage();
                    if (result == DialogResult.Yes)
                    {
                        continue;
                    }
                    return false;
                }
                else
                {
                    break;
                }
            }

            if (!(await PaymentToClientBridge.ValidateYearEndProcessCheck(CartType.Invoice)))
            {
                return false;
            }

            // A negative total with a positive advance cannot be paid; the advance is cleared and
            // payment is re-enabled before aborting.
            if (CartSegment.TotalAmount < 0 && CartSegment.AdvanceAmount > 0)
            {
                AlertHelper.AdvanceAmountResetMessage();
                BillGridModelItems.ResetAdvanceAmount();
                EnablePaymentRunning();
                return false;
            }

            // The three discrepancy checks run in this order, so inactive items are handled before
            // the wider insufficient-stock check, which would also match them. Each branch returns
            // false whatever the answer; Yes only removes lines.
            if (BillGridModelItems.BillItem.Any(i => i.SODiscrepancyDetail == SODiscrepancyDetails.SODiscrepancyDuetoBatchItem))
            {
                if (AlertHelper.SODiscrepencyBatch() == DialogResult.Yes)
                {
                    List<Product> discprod = new List<Product>();
                    // Lines are removed from a copy while the original BillItem is enumerated, so
                    // the loop never changes the collection it is iterating. This branch removes
                    // every line with IsSODiscrepancy or any detail other than None, not only
                    // batch discrepancies.
                    discprod = BillGridModelItems.BillItem.ToList();
                    foreach (var items in BillGridModelItems.BillItem.Where(i => i.IsSODiscrepancy == true || i.SODiscrepancyDetail != SODiscrepancyDetails.None))
                    {
                        discprod.Remove(items);
                    }
                    BillGridModelItems.BillItem = new List<Product>(discprod);
                    BillGridModelItems.UpdateProductItem();
                }
                EnablePaymentRunning();
                return false;
            }
            if (BillGridModelItems.BillItem.Any(i => i.SODiscrepancyDetail == SODiscrepancyDetails.SODiscrepancyInsufficientStock && i.SODiscrepancy == "Inactive Item"))
            {
                if (AlertHelper.InactiveItemInCart() == DialogResult.Yes)
                {
                    List<Product> discprod = new List<Product>();
                    discprod = BillGridModelItems.BillItem.ToList();
                    foreach (var items in BillGridModelItems.BillItem.Where(i => i.SODiscrepancyDetail == SODiscrepancyDetails.SODiscrepancyInsufficientStock && i.SODiscrepancy == "Inactive Item"))
                    {                        
                        discprod.Remove(items);
                    }
                    // Assigning a new list and calling UpdateProductItem refreshes the grid with
                    // the remaining lines.
                    BillGridModelItems.BillItem = new List<Product>(discprod);
                    BillGridModelItems.UpdateProductItem();
                }
                EnablePaymentRunning();
                return false;
            }
            if (BillGridModelItems.BillItem.Any(i => i.SODiscrepancyDetail == SODiscrepancyDetails.SODiscrepancyInsufficientStock))
            {
                if (AlertHelper.SODiscrepencyInsufficientStock() == DialogResult.Yes)
                {
                    List<Product> discprod = new List<Product>();
                    discprod = BillGridModelItems.BillItem.ToList();
                    foreach (var items in BillGridModelItems.BillItem.Where(i => i.IsSODiscrepancy == true || i.SODiscrepancyDetail == SODiscrepancyDetails.SODiscrepancyInsufficientStock))
                    {
                        discprod.Remove(items);
                    }
                    BillGridModelItems.BillItem = new List<Product>(discprod);
                    BillGridModelItems.UpdateProductItem();
                }
                EnablePaymentRunning();
                return false;
            }
            // The error code is set only when none is already set, so an earlier code is never
            // overwritten. This check does not stop payment.
            if (BillGridModelItems.BillItem.Any(i => i.ProductProperty.PriceList?.Status == "I" && i.PriceLevelId > 0) && AppSettings.WebReporter.SalePostErrorCode == null)
            {
                AppSettings.WebReporter.SalePostErrorCode = "ZAK-P01";
            }
            // Both configuration checks return true when they find a problem, which is why true
            // here aborts.
            if (CustomerConfigurationCheck())
            {
                return false;
            }
            if (SalesManConfigurationCheck())
            {
                return false;
            }

            // Sales orders are judged by the advance, other carts by the total; for example, a
            // sales order with total 500 and advance 0 gives amount 0 and passes.
            var amount = CartSegment.CartType == CartType.SalesOrder ? CartSegment.AdvanceAmount : CartSegment.TotalAmount;
            if (amount < 0)
            {
                AlertHelper.BillAmountLessThanZeroMessage();
                return false;
            }

            // The alert lists only the non-return lines whose discounted total is negative, even
            // when the branch was entered because a discount exceeds a line total.
            if (BillGridModelItems.ModelBillItem != null && (BillGridModelItems.ModelBillItem.Any(i => i.IsReturn == false && i.TotalWithDiscount < 0)
               || BillGridModelItems.ModelBillItem.Any(i => i.IsReturn == false && i.ItemDiscountAmount > i.Total)))
            {
                {
                    ItemAmountLessthanZeroProductsWhenWithoutReturn = new List<Product>();
                    foreach (var item in BillGridModelItems.ModelBillItem.Where(i => i.IsReturn == false && i.TotalWithDiscount < 0))
                    {
                        ItemAmountLessthanZeroProductsWhenWithoutReturn.Add(item);
                    }

                    // Names are joined as " A, B," and the trailing comma is then cut, leaving "
                    // A, B".
                    var itemList = string.Empty;
                    ItemAmountLessthanZeroProductsWhenWithoutReturn.ForEach(i =>
                    {
                        itemList += $" {i.Name},";
                    });
                    if (itemList.Length > 0)
                    {
                        itemList = itemList.Substring(0, itemList.Length - 1);
                    }

                    AlertHelper.ItemAmountLessthanZeroWhenWithoutReturn(itemList);

                    return false;
                }
            }

            // A Due Bill tender on a collection entry is refused with no alert.
            if (SelectedTenderPayment?.UniqueName == "Due Bill" && CartSegment.CartType == CartType.CollectionEntry)
            {
                return false;
            }

            //If Cart is Full with free item then we shouldnt not be Allowing to do any Payment for Normal Product
            if (BillGridModelItems.BillItem.All(i => i.IsFree == true) && (CartSegment.CartType == CartType.SalesOrderReturn || CartSegment.CartType == CartType.CollectionEntry))
            {
                return true;
            }
            else if (BillGridModelItems.BillItem.All(i => i.IsFree == true) && !(CartSegment.CartType == CartType.CollectionEntry))
            {
                AlertHelper.OnlyFreeItemsCannotBeSoldMessage();
                PaymentToClientBridge.SearchViewFocus();
                return false;
            }
            // A delivery bill needs a customer; Yes opens customer selection, but payment still
            // stops so it can be retried.
            if (CartSegment.CartType == CartType.DeliveryBill && CartSegment.Customer==null)
            {
                var dialogResult = AlertHelper.CustomerMandatoryWarning(false);
                if (dialogResult == DialogResult.Yes)
                {
                    PaymentToClientBridge.CustomerClick();
                }
                return false;
            }
            // With area-code validation on, a customer with area code 0 or no address lines needs
            // a delivery address. If one is set, the checks go on.
            if (AppSettings.WebReporter.AppType.IsValidateAreaCodeForDeliveryBill && CartSegment.CartType == CartType.DeliveryBill && CartSegment.Customer!=null && ((CartSegment.Customer as Customer).AreaCode == 0 || (string.IsNullOrEmpty((CartSegment.Customer as Customer).Address1) && string.IsNullOrEmpty((CartSegment.Customer as Customer).Address2))))
            {
                if (CartSegment.DeliveryAddress == null)
                {
                    AlertHelper.CustomerAddressMandatoryWithBilling();
                    return false;
                }
            }
            else if (!AppSettings.WebReporter.AppType.IsValidateAreaCodeForDeliveryBill && ((CartSegment.CartType == CartType.DeliveryBill || CartSegment.CartType == CartType.SalesOrder) && CartSegment.Customer!=null && (string.IsNullOrEmpty((CartSegment.Customer as Customer).Address1)
                && string.IsNullOrEmpty((CartSegment.Customer as Customer).Address2) && (CartSegment.HomeDeliveryAttribute != null && (CartSegment.HomeDeliveryAttribute as HomeDeliveryAttribute).DeliveryId == 1))))
            {
                // This branch covers the case where validation is off: a delivery bill or sales
                // order whose customer has no address lines and whose home-delivery attribute has
                // DeliveryId 1. Such a cart needs a delivery address with text. Yes opens
                // shipping-address editing only when CustomerPermission is 1 or at least 4.
                if (CartSegment.DeliveryAddress == null || string.IsNullOrEmpty((CartSegment.DeliveryAddress as DeliveryAddress).Address))
                {
                    DialogResult dialog = AlertHelper.CustomerAddressMandatoryWithBillingForThirdParty();
                    if (dialog == DialogResult.Yes)
                    {
                        if (AppSettings.WebReporter.ConfigurationFactory.CustomerPermission == 1 || AppSettings.WebReporter.ConfigurationFactory.CustomerPermission >= 4)
                            PaymentToClientBridge.EditShippingAddress();
                        else
                            AlertHelper.CustomerPermissionRestrictionAlert();
                    }
                    return false;
                }
            }

            // With no customer there is nothing more to check, so the DO-number print warning
            // below is skipped.
            var customer = (Customer)CartSegment.Customer;
            if(customer == null)
            {
                return true;
            }
            // Invoices and delivery bills with a DO number go on only if the print selection
            // warning returns true.
            if (!string.IsNullOrEmpty(CartSegment.DONumber) && (CartSegment.CartType == CartType.Invoice || CartSegment.CartType == CartType.DeliveryBill))
            {
                if(!await PaymentToClientBridge.PrintSelectionWarning())
                    return false;
            }

            return true;
        }

        /// <summary>
        /// The express-button count is capped by ExpressPaymentThreshold. For example, with
        /// threshold 4 and six types, the first four non-Loyalty types become express buttons.
        /// Loyalty counts toward the threshold but is never shown as an express button.
        /// </summary>
        public void AssignAvailableTenderTypes(IEnumerable<ExtensionViewModel> availableTypes)
        {
            // The margin is reset on each call, because the single-type case below changes it.
            PaymentButtonMargin = new Thickness(16, 0, 0, 15);

            if (availableTypes.Count() > AppSettings.WebReporter.CurrentBaseProduct.ExpressPaymentThreshold)
            {
                ExpressTenderAvailableTypes = availableTypes.Where(i => i.Name != "Loyalty").Take(AppSettings.WebReporter.CurrentBaseProduct.ExpressPaymentThreshold).ToList();
                PaymentButtonContent = Core.Properties.Resources.Other_Payments + " / " + Core.Properties.Resources.Split_Payments;
            }
            else
            {
                // With only one tender type the other-payments button is hidden and its bottom
                // margin removed. Its visibility is not set back to visible here.
                if(availableTypes.Count() == 1)
                {
                    PaymentButtonMargin = new Thickness(16, 0, 0, 0);
                    IsPaymentButtonVisible = Visibility.Collapsed;
                }
                ExpressTenderAvailableTypes = availableTypes.Where(i => i.Name != "Loyalty").ToList();
                PaymentButtonContent = Core.Properties.Resources.Split_Payments;
            }
        }

        /// <summary>
        /// The branches are tried in order, so a sale return page or a SalesOrderReturn cart wins
        /// over the receipts flag. A null cartSegment with both flags false gets the default list.
        /// </summary>
        public void SetAvailableTypes(bool isSaleReturnPage, bool isReceiptsPage, CartSegment cartSegment)
        {
            if (isSaleReturnPage || cartSegment?.CartType == CartType.SalesOrderReturn)
            {
                AvailableTypes = Helpers.PaymentHelper.PaymentSaleReturnAvailableTypes;
            }
            else if (isReceiptsPage)
            {
                AvailableTypes = Helpers.PaymentHelper.PaymentReceiptsAvailableTypes;
            }
            else if (cartSegment?.CartType == CartType.CollectionEntry)
            {
                AvailableTypes = Helpers.PaymentHelper.PaymentDueBillCollectionAvailableTypes;
            }
            else if (cartSegment?.CartType == CartType.SalesOrder)
            {
                AvailableTypes = Helpers.PaymentHelper.PaymentSalesOrderAvailableType;
            }
            else
            {
                AvailableTypes = Helpers.PaymentHelper.PaymentAvailableTypes;
            }
        }

        /// <summary>
        /// Keeps the latest non-null window. Validation passes only when the add-customer message
        /// is hidden, a payment base exists and its parameters are ok, together with the base
        /// checks.
        /// </summary>
        protected override bool CanValidate(Window w)
        {
            if (w != null)
            {
                Window = w;
            }

            if (ShowAddCustomerMessage == Visibility.Collapsed && PaymentBase != null && PaymentBase.AreParametersOk())
            {
                // Tenders stay disabled while the credit-sale popup is showing.
                IsEnableTender = IsCreditSalePopup == false;
                return base.CanValidate(w) && PaymentBase?.AreParametersOk() == true;
            }
            else
            {
                IsEnableTender = false;
                return false;
            }
        }

        /// <summary>
        /// Express payment goes straight to PaymentComplete with false.
        /// </summary>
        private async Task PrepareExpressPayment()
        {
            await PaymentComplete(false);
        }

        /// <summary>
        /// These wrappers run their work through Task.Run on the thread pool, pass the same
        /// cancellation token along and return the operation result to the caller.
        /// </summary>
        private async Task<Core.Common.OperationResult<InvoiceReturnDetail>> PerformInvoiceReturnAssignment(CancellationToken tempToken)
        {
            return await Task.Run(() => OnAssignInvoiceAsync(tempToken));
        }

        private async Task<Core.Common.OperationResult<bool>> SavePaymentOrdersAsync(CancellationToken tempToken)
        {
            return await Task.Run(() => PostServiceSalesAsync(tempToken));
        }

        private async Task<Core.Common.OperationResult<bool>> PerformPaymentCompletion(CancellationToken tempToken)
        {
            return await Task.Run(() => PerformSyncBill(tempToken));
        }

        private async Task InitPaymentProcessCompleted()
        {
            PaymentToClientBridge.UpdateProductStockAfterTransactionAsync();
        }
        #endregion
    }
}
