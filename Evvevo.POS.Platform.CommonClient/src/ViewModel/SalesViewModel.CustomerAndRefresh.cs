/*
 * Handles the customer button on the sales screen and refreshes several parts of the sales view.
 * CustomerClick passes through a chain of gates before it opens the spotlight customer search: a
 * pending session, the sales-order restriction, the auth token, the year-end check and the
 * cart-type rules. After the search it matches the cart's delivery address to the chosen customer.
 * RefreshProductsUI clears the applied price level, updates bill items and recounts the conflicts
 * shown on the clear-conflict option. RefreshLastSale toggles the last-sale panel, and
 * UpdateOfflineBillsCount copies counts of inactive bills and cash-outs into the shared
 * AppSettings.WebReporter and the view's warning.
 */
using Evvevo.POS.Core;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.Platform.CommonClient.Helpers;
using Evvevo.POS.Platform.CommonClient.View;
using Evvevo.POS.Platform.CommonClient.View.SpotlightSearch;
using Evvevo.POS.Platform.Payment.ViewModel;
using Evvevo.POS.Platform.Registration.ViewModel;
using Evvevo.POS.Platform.SalesCustomization.ViewModel;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Quartz;
using SQLiteNetExtensions.Extensions;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using Evvevo.POS.Platform.BillGridCustomization.ViewModel;
using Evvevo.POS.Platform.Sales.ViewModel;
using System.Threading;
using System.Threading.Tasks;
using Evvevo.POS.Platform.BulkSalesOrder.ViewModel;

namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    /// <summary>
    /// This partial class contains Sales Related events and its corresponding methods
    /// </summary>
    public partial class SalesViewModel : ViewModelBase<MainViewModel>
    {
        /// <summary>
        /// Entry point for the customer action. Nothing happens when the cart carries SONO content,
        /// and the search opens only after every earlier gate has passed.
        /// </summary>
        public async void CustomerClick()
        {
            // The selected category is captured before any dialog opens, so it can be assigned
            // back after the customer search returns.
            Category categoryItem = CategoryProductsViewModel?.SelectedCategoryItem;

            if (string.IsNullOrEmpty(CartSegment.SONOContent))
            {
                if (IsSessionAvialble)
                {
                    // When a session is still pending, the user is only asked whether to create
                    // one, and the customer search is not opened whatever the answer.
                    DialogResult dialogResult = AlertHelper.OpenSessionMessage();
                    if (dialogResult == DialogResult.Yes)
                    {
                        InvokeSessionCreation();
                    }
                }
                else if (!IsSessionAvialble && !IsSaveSalesView && string.IsNullOrEmpty(CartSegment.DONumber))
                {
                    // The toast is hidden first so an earlier message does not linger; only the
                    // restricted case just below makes it visible again.
                    PaymentViewModel.PaymentLibViewModel.ShowAlertToastMsg = Visibility.Collapsed;
                    // Invoice or delivery-bill carts with a SalesOrderNumber above 0 may not
                    // change customer unless AllowJantaSales is on. For example, an invoice built
                    // from sales order 42 shows the restriction toast and stops here.
                    if (!AppSettings.WebReporter.ConfigurationFactory.AllowJantaSales && CartSegment.SalesOrderNumber > 0 && (CartSegment.CartType == CartType.Invoice || CartSegment.CartType == CartType.DeliveryBill))
                    {
                        PaymentViewModel.PaymentLibViewModel.ShowAlertToastMsg = Visibility.Visible;
                        PaymentViewModel.PaymentLibViewModel.ToastAlertMessage = Core.Properties.Resources.CustomerRemoveRestrictMsg;
                    }
                    else if (!ValidationHelper.ValidateAuthTokenStatus())
                    {
                        // An invalid auth token logs the user out, and the application restarts
                        // only when LogoutWithoutReset reports true.
                        bool isRestarted = await Model.RegisterLibraryAccess.LogoutWithoutReset();
                        if (isRestarted)
                        {
                            ValidationHelper.RestartApplication();
                        }
                    }
                    else if (CartSegment != null && await ValidationHelper.ValidateYearEndProcessCheck(CartSegment.CartType == CartType.Invoice))
                    {
                        // All remaining work runs only when ValidateCustomerOperation returns
                        // false.
                        if (!ValidateCustomerOperation())
                        {
                            if (CartSegment.CartType == CartType.SalesReturn)
                            {
                                AlertHelper.SaleReturnEnableError();
                                return;
                            }
                            // Cash-out carts need an internet connection and no pending due bill
                            // before a customer can be searched for.
                            if(CartSegment.CartType == CartType.CASHOUT)
                            {
                                if (!AppSettings.WebReporter.IsInternetAvailable())
                                {
                                    CollectionEntryViewModel.ShowAlertToastMessage(Core.Properties.Resources.Check_Internet_Connection);
                                    return;
                                }
                                if (CollectionEntryViewModel?.IsDueBillAvailable ?? false)
                                {
                                    return;
                                }
                            }
                            // The double negation reduces to a cart type of Invoice, HOME_SERVICE,
                            // SalesOrder, DeliveryBill or CASHOUT. Other types skip the search but
                            // still reach the delivery-address handling and SetFocus below.
                            if (!((CartSegment.CartType != CartType.Invoice && CartSegment.CartType != CartType.HOME_SERVICE) &&
                                (CartSegment.CartType != CartType.SalesOrder && CartSegment.CartType != CartType.DeliveryBill)) ||
                                CartSegment.CartType == CartType.CASHOUT)
                            {
                                IsSpotlightSearch = true;
                                SearchViewModel.SearchText = string.Empty;
                                // Existing tags are cleared so the search shows only the
                                // associate-customer tag under the customer module.
                                SearchViewModel.ClearTagItem();
                                SearchViewModel.AddNewSpotlightTagItem(Core.Properties.Resources.Associate_Customer, SearchOption.Customer.ToString());
                                SearchViewModel.CurrentSearchModule = SearchModule.Customer;
                                SearchViewModel.CurrentsmartSearch = new SmartSearch() { Name = SearchOption.Customer.ToString() };
                                var searchViewDialog = new SpotlightSearchView(searchViewModel);
                                SearchViewModel.HasVirtualKeypad = ConfigFileResolver.ConfigInfo.InBuiltKeyboardRequired ? Visibility.Visible : Visibility.Collapsed;
                                if (!string.IsNullOrEmpty(SearchViewModel.ButtonContent))
                                {
                                    SearchViewModel.AddCustomerButtonVisibility = Visibility.Visible;
                                }
                                // The code after this call allows for the cart having been cleared
                                // by the time the search returns.
                                InvokeSpotLightSearch(Core.Properties.Resources.Associate_Customer, Core.Properties.Resources.Search_Customer_WaterMark, SearchOption.Customer.ToString(), SearchModule.Customer, null, true, false);
                                // If the cart was cleared during the search, nothing further is
                                // done. When a consumer customer was chosen, the flag is reset
                                // first.
                                if (CartSegment == null)
                                {
                                    if (ValidationHelper.IsConsumerCustomer)
                                    {
                                        ValidationHelper.IsConsumerCustomer = false;
                                        return;
                                    }
                                    return;
                                }
                                // The mandatory-customer indicator follows whether
                                // CustomerViewViewModel now holds a customer.
                                HandleCustomerMandatoryVisibility(CustomerViewViewModel.Customer != null);
                                if (categoryItem != null)
                                {
                                    // Restores the category captured at the start, but only if one
                                    // was selected then.
                                    CategoryProductsViewModel.SelectedCategoryItem = categoryItem;
                                }
                                searchViewDialog = null;
                            }

                            // A home-service cart that has a customer under third-party login is
                            // passed to SetDeliveryBill instead of the address checks.
                            if (CartSegment.CartType == CartType.HOME_SERVICE && CartSegment.Customer != null && AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
                            {
                                SetDeliveryBill();
                            }
                            else
                            {
                                // For a third-party invoice whose customer has no stored delivery
                                // addresses, an assigned address is put at the head of the list
                                // and selected. If the repository returns a null result, the
                                // comparison with 0 is false and the else branch runs.
                                if (CartSegment.CartType == CartType.Invoice && CartSegment.Customer != null && AppSettings.WebReporter.AppType.ThirdPartyLoginAccess
                                    && DeliveryAddressRepositoryAccess.GetDeliveryAddressesForCustomerId(CustomerViewViewModel.Customer.Id, CancellationToken.None).Result?.Result.Count() == 0)
                                {
                                    DeliveryAddress deliveryAddress = new DeliveryAddress();
                                    deliveryAddress = SalesCustmizationViewModel.AssignDeliveryAddress();
                                    List<DeliveryAddress> deliveryAddresses = SalesCustmizationViewModel.DeliveryTypeViewModel.DeliveryAddresses.ToList();
                                    deliveryAddresses.Insert(0, deliveryAddress);
                                    SalesCustmizationViewModel.DeliveryTypeViewModel.DeliveryAddresses = deliveryAddresses;
                                    SalesCustmizationViewModel.DeliveryTypeViewModel.SelectedDeliveryAddress = deliveryAddress;
                                    deliveryAddress = null;
                                    deliveryAddresses = null;
                                }
                                else 
                                {
                                    // A delivery address left from another customer is dropped
                                    // from both the cart and the delivery view. For example, an
                                    // address with CustomerId 12 is cleared once the cart's
                                    // customer has Id 15.
                                    if (CartSegment.DeliveryAddress != null && (object)CartSegment.Customer != null && CartSegment.DeliveryAddress is DeliveryAddress deliveryAddress 
                                        && CartSegment.Customer is Customer customer && customer.Id != deliveryAddress.CustomerId)
                                    {
                                        CartSegment.DeliveryAddress = null;
                                        DeliveryViewModel.DeliveryAddress = null;
                                    }
                                    deliveryAddress = null;
                                    customer = null;
                                }
                            }
                            // Focus is set on every path that got past the customer-operation
                            // check without an early return.
                            SetFocus();
                        }
                    }
                }
            }
        }

        private async Task RefreshProductsUI(bool checkInactivePricelist = false, bool isPayment = false)
        {
            // The cart's price level goes back to 0 before the applied price level is reset and
            // items are updated.
            CartSegment.PriceLevelId = 0;
            SalesCustmizationViewModel.ResetAppliedPriceLevel(checkInactivePricelist, isPayment);
            if (IsProductAvailable)
            {
                // Bill items are updated only when products are present in the cart.
                BillGridViewModel.UpdateProductItem(false, false, false, false, true, false, true, "");
            }
            if (BillGridViewModel?.ModelBillItem != null)
            {
                // Collects the price-level ids of items whose conflict marker is visible and whose
                // PriceLevelId is above 0. Each price level counts once, so items on levels 5, 5
                // and 7 give 2.
                var priceLevelConflicts = BillGridViewModel?.ModelBillItem.Where(i => i.SaleCartProductPriceLevelConflictVisiblity == Visibility.Visible && i.PriceLevelId > 0).Select(i => i.PriceLevelId.ToString()).ToList();
                var count = priceLevelConflicts.Distinct().Count();
                // Adds items with any sales-order discrepancy to the distinct price-level count.
                // With 2 price levels and 1 discrepancy the label reads ClearConflict (3) and the
                // option is shown.
                SalesCustmizationViewModel.ConflictCount = BillGridViewModel.BillItem.Where(i => i.SODiscrepancyDetail != SODiscrepancyDetails.None).Count() + count;
                SalesCustmizationViewModel.Conflicts = Core.Properties.Resources.ClearConflict + " (" + SalesCustmizationViewModel.ConflictCount + ")";
                SalesCustmizationViewModel.ShowClearConflictOption = SalesCustmizationViewModel.ConflictCount > 0 ? Visibility.Visible : Visibility.Collapsed;
            }
            SalesCustomizationClientViewModel.SalesCustomizationLibraryAccess.RefreshPriceLevelUI();
        }

        /// <summary>
        /// Refresh LastSale
        /// </summary>
        internal async void RefreshLastSale()
        {
            // Toggling applies only to invoice or delivery-bill carts outside third-party login
            // with no pending session. It also requires either that ToCheckLastSaleValue is off or
            // that a last bill payment mode is known.
            if ((CartSegment?.CartType == CartType.Invoice || CartSegment?.CartType == CartType.DeliveryBill) && !AppSettings.WebReporter.AppType.ThirdPartyLoginAccess && !IsSessionAvialble && (!ToCheckLastSaleValue || !string.IsNullOrEmpty(LastbillPaymentMode)))
            {
                if (!SalesCustmizationViewModel.IsProductAvailable)
                {
                    // With no products, the panel and its border flip together between visible and
                    // collapsed.
                    if (LastSaleVisibility == Visibility.Visible)
                    {
                        LastSaleVisibility = Visibility.Collapsed;
                        LastSaleBorderVisibility = Visibility.Collapsed;
                    }
                    else
                    {
                        LastSaleVisibility = Visibility.Visible;
                        LastSaleBorderVisibility = Visibility.Visible;
                    }
                }
                else
                {
                    // With products present the panel still flips, but its border is always
                    // collapsed, since IsProductAvailable is true in this branch.
                    LastSaleVisibility = (LastSaleVisibility == Visibility.Visible) ? Visibility.Collapsed : Visibility.Visible;
                    LastSaleBorderVisibility = (SalesCustmizationViewModel.IsProductAvailable) ? Visibility.Collapsed : Visibility.Visible;
                }
            }
        }

        internal async Task UpdateOfflineBillsCount()
        {
            // The repository call is read through Result, and the null-conditionals make a missing
            // result count as 0 inactive bills.
            int? offlineBillCount = new SaleRepositryAccess().GetSalesInActiveCount(Model.SyncHelper.SyncEngine, CancellationToken.None)?.Result?.Result;
            AppSettings.WebReporter.OfflineBillCount = offlineBillCount ?? 0;
            // Cash-outs are counted from the returned collection, and a null result is stored as
            // 0.
            int? offlineCashOutCount = new SessionRepositryAccess().GetInactiveCashOutAsync(Model.SyncHelper.SyncEngine, CancellationToken.None)?.Result?.Result?.Count();
            AppSettings.WebReporter.OfflineCashTransactionsCount = offlineCashOutCount ?? 0;
            OfflineBillsCount = AppSettings.WebReporter.OfflineBillCount;
            // The warning depends only on the bill count; the cash-out count is stored but does
            // not affect it here.
            OfflineBillWarning = AppSettings.WebReporter.OfflineBillCount == 0 ? Visibility.Collapsed : Visibility.Visible;
        }
    }
}
