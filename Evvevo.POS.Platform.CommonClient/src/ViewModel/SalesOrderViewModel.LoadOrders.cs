/*
 * Drives the sales-order screen of a WPF view model. Tab handlers swap the embedded Content
 * between invoice, empty and overview views, and the navigation helpers either refresh the
 * sales-order screen in place or rebuild the main landing view. LoadSalesOrderCommonAsync fetches
 * orders through SalesOrderCommonRepoAccess in one of three ways (third-party login access, plain
 * list loading, or an in-memory contains search) and stores them in SalesOrderItems. The two
 * success handlers then use the outcome to choose the list, a per-status empty message, the
 * initial screen or the no-internet view, and they format each order's delivery date and time
 * through GetDefaultFormattedDate. LoadMore appends further pages to SalesOrderItems using the
 * PageNo counter that RefreshSalesOrderScreen resets to 1.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Platform.CommonClient.View;
using Evvevo.POS.Platform.CommonClient.View.Transaction.SalesOrder;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Runtime.CompilerServices;
using System.Net.NetworkInformation;
using Evvevo.POS.Core.Domain.Models.SalesOrder;
using Evvevo.POS.Platform.CommonClient.Helpers;
using Evvevo.POS.BusinessAccess;
using System.Reflection;
using Evvevo.POS.DomainHelper.BusinessEngine.DataAccess;
using Evvevo.POS.Platform.Sales;
using System.Collections.Concurrent;
using System.Windows.Threading;
using OrderType = Evvevo.POS.Core.Domain.Models.SalesOrder.OrderType;

namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    /// <summary>
    /// Sales Model
    /// </summary>
    public partial class SalesOrderViewModel : ViewModelBase<SalesViewModel>
    {
        /// <summary>
        /// When the selected order has at least one invoice, shows the invoice selection view;
        /// otherwise shows the empty-invoice view. The footer menu becomes visible in both cases.
        /// </summary>
        private void InvoicesTabClick()
        {
            // Invoices may be null, so the null test must run before Count() is called.
            if (SOSelectionViewModel.SalesOrder.Invoices != null && SOSelectionViewModel.SalesOrder.Invoices.Count() > 0)
            {
                if (SOSelectionViewModel.SalesOrder.Invoices.Count() > 0 && AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
                {
                    // SaleInvoice is only assigned under third-party login access; in other modes
                    // it keeps whatever value it held before.
                    SaleInvoice = SOSelectionViewModel.SalesOrder.Invoices;
                }
                FooterMenuVisibility = Visibility.Visible;
                Content = new InvoicesSelectionView(this);
            }
            else
            {
                FooterMenuVisibility = Visibility.Visible;
                Content = new EmptyInvoiceView();
            }
        }

        private async void OverViewTabClickAsync()
        {
            // Without third-party access, clicking Overview while it is already the selected menu
            // does nothing; with third-party access the overview is always reloaded.
            if (SelectedSalesOrderMenus.ButtonName == "Overview" && !AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
                return;
            SalesOrderSelectionAction(SOSelectionViewModel.SalesOrder);
        }

        private void RedirectToSalesOrderPage()
        {
            // Any open notify window is closed first. If the main model already shows a
            // SalesOrderView, it is refreshed in place; otherwise the sales-order window is built
            // and a new order is started.
            CloseNotifyWindow();
            if (Model.Model.Content is SalesOrderView)
            {
                RefreshSalesOrderScreen();
            }
            else
            {
                InitiateSalesOrderWindow();
                // SaleOrder runs after InitiateSalesOrderWindow, so the new order is opened into
                // the window that was just set up.
                SaleOrder(NewSalesOrder);
            }
        }

        /// <summary>
        /// RedirectMainPage
        /// </summary>
        private void RedirectMainPage()
        {
            // string.Equals here is ordinal and case-sensitive, so any landing value other than
            // the two exact texts, including a differently cased one, falls back to the Invoice
            // cart.
            if (string.Equals(ConfigFileResolver.ConfigInfo.LandingScreenValue, "Collection Entry"))
            {
                MainCartType = CartType.CollectionEntry;
            }
            else if (string.Equals(ConfigFileResolver.ConfigInfo.LandingScreenValue, "Order"))
            {
                MainCartType = CartType.SalesOrder;
            }
            else
            {
                MainCartType = CartType.Invoice;
            }
            // Sales-order state is cleared before GetView builds the landing view for the chosen
            // MainCartType and assigns it as the new content.
            ClearSalesOrderScreen();
            Model.Model.AssignNewContent(Model.Model.GetView());
        }

        /// <summary>
        /// Initiate Sales Order
        /// </summary>
        /// <returns></returns>
        private async System.Threading.Tasks.Task<bool> InitiateSalesOrder()
        {
            // Returns true on every path, so the result does not tell the caller whether a sales
            // order was actually opened.
            bool isClearApplicable = IsClearScreensApplicable();

            // If the exit validations fail, the current screen is left as it is and no new cart is
            // started.
            if (!Model.Model.ExitValidations(isClearApplicable, true, false))
            {
                return true;
            }

            // In the restaurant vertical, when IsSessionAvialble is set, the session-mandatory
            // alert is shown and no sales-order cart is opened.
            if (Model.Model.SalesViewModel.IsSessionAvialble && AppSettings.WebReporter.CurrentVertical.IsRestaurantVertical)
            {
                AlertHelper.SessionMandatoryTransaction();
                return true;
            }
            IsClearScreensApplicable();
            Model.Model.SalesViewModel.Sales(CartType.SalesOrder);
            return true;
        }

        private async Task RefreshSalesOrderAynsc()
        {
            // Runs synchronously with no await, so the returned task is already complete when the
            // method returns.
            RefreshSalesOrderScreen();
        }
        /// <summary>
        /// methods to notify sales order screen based on User Behaviour
        /// </summary>
        public void RefreshSalesOrderScreen()
        {
            // Paging restarts at page 1, so the next LoadMore call requests page 2.
            PageNo = 1;
            ToastMsgVisibility = Visibility.Collapsed;
            ConfirmOrderToastMsgVisibility = Visibility.Collapsed;
            LoadingPrevious = Visibility.Collapsed;
            // Each selection resets to the first entry of its list; a null list leaves the
            // selection null.
            SelectedOnlineOrderStatus = OnlineOrdersStatus?.FirstOrDefault();
            SelectedSalesOrderMenus = SalesOrderMenus?.FirstOrDefault();
            // A fresh SOSearchViewModel replaces the previous one, so any earlier search text and
            // mode are discarded.
            SalesOrderSearchViewModel = new SOSearchViewModel(this);
            SelectedThirdPartSalesOrderMode = ThirdPartySOSearch?.FirstOrDefault();
            ShowVirtualKeypadVisibility = Model.IsVirtualKeyBoardRequired.ToVisibility();
        }
        /// <summary>
        /// Starts a new sale task
        /// </summary>
        private async void SyncNowAsync()
        {
            await Model.SalesCustmizationViewModel.NewSaleTask(true, true, false, true);
        }

        /// <summary>
        /// Sales order search by SO details model
        /// </summary>
        /// <param name="operationResult"></param>
        private void LoadSalesOrderCommonSuccess(OperationResult<IEnumerable<SalesOrderCommon>> operationResult)
        {
            // A plain search gets the customer or general empty text. A status filter gets the
            // status empty text, which is blank under third-party access, and clears
            // isStatusFilter so the next load is treated as a plain search again.
            if (!isStatusFilter)
            {
                SearchEmptyText = SalesOrderSearchViewModel.CurrentSearchModule == SearchModule.Customer ? Resources.EmptySOSICustomerSerach : Resources.EmptySalesOrderSearch;
            }
            else
            {
                SearchEmptyText = AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? string.Empty : Resources.SalesOrderEmptyStatus;
                isStatusFilter = false;
            }

            // The internet check runs before the result is inspected, so when offline the
            // no-internet view is shown even if the result holds orders.
            if (!AppSettings.WebReporter.IsInternetAvailable())
            {
                Model.Model.Content = new SalesOrderNoInternetView(this);
            }
            else if (operationResult.HasError)
            {
                ClientException.ShowError(operationResult.InternalException);
            }
            else
            {
                // Non-empty result: tab menus, border and footer are hidden, the list view is
                // shown, and every order's display date and time is filled in before the list is
                // copied into SalesOrderItems.
                if (operationResult.Result != null && operationResult.Result.Any())
                {
                    SalesListVisibility = Visibility.Visible;
                    ShowSalesOrderTabMenus = Visibility.Collapsed;
                    SectionBorderVisibiity = Visibility.Collapsed;
                    FooterMenuVisibility = Visibility.Collapsed;
                    Model.Model.Content = new View.SalesOrderView(this);
                    SalesListContent = new SalesOrderListView(this);
                    string displayTime = string.Empty;

                    foreach (SalesOrderCommon orderCommon in operationResult.Result)
                    {
                        // displayTime is an out variable reused for each order; each call
                        // overwrites it before it is copied onto that order.
                        orderCommon.DisplayDeliveryDate = GetDefaultFormattedDate(orderCommon, true, out displayTime);
                        orderCommon.DisplayDeliveryTime = displayTime;
                    }
                    SalesOrderItems = new List<SalesOrderCommon>(operationResult.Result);
                    Content = new EmptySalesOrder();
                }
                else if (!SelectedOrdertype.Type.Equals(OrderType.AllOrder))
                {
                    switch (SelectedOrdertype.Type)
                    {
                        case OrderType.to_be_invoiced:
                            SearchEmptyText = Resources.NoToInvoiceOrderAvailable; break;
                        case OrderType.pending:
                            SearchEmptyText = Resources.NoPendingOrderAvailable; break;
                        case OrderType.closed:
                            SearchEmptyText = Resources.NoClosedOrderAvailable; break;
                        case OrderType.pos_online_store:
                           SearchEmptyText = Resources.NoMobileStoreAvailable; break;
                        case OrderType.Void:
                            SearchEmptyText = Resources.NoVoidOrderAvailable; break;
                    }
                    ShowSalesOrderTabMenus = Visibility.Collapsed;
                    SectionBorderVisibiity = Visibility.Collapsed;
                    FooterMenuVisibility = Visibility.Collapsed;
                    Content = new EmptySalesOrder();
                    SalesListContent = new SalesOrderSearchEmpty(this);
                }
                else if (operationResult.Result == null && SalesOrderItems != null)
                {
                    FooterMenuVisibility = Visibility.Collapsed;
                    ShowSalesOrderTabMenus = Visibility.Collapsed;
                    Content = new EmptySalesOrder();
                    SalesListContent = new SalesOrderSearchEmpty(this);
                }
                else
                {
                    // Covers AllOrder with an empty non-null result, or a null result with no
                    // prior SalesOrderItems; the whole screen becomes the initial sales-order
                    // view.
                    ShowVirtualKeypadVisibility = Visibility.Collapsed;
                    SalesListVisibility = Visibility.Collapsed;
                    FooterMenuVisibility = Visibility.Collapsed;
                    Model.Model.Content = new View.InitialSalesOrder(this);
                }                
            }
        }
        /// <summary>
        /// Date in MMM Format
        /// </summary>
        /// <param name="sOCommon"></param>
        /// <param name="isDeliveryDate"></param>
        /// <returns></returns>
        private string GetDefaultFormattedDate(SalesOrderCommon sOCommon, bool isDeliveryDate, out string orderTime)
        {
            // Under third-party login access no formatting is done, and both the date and the time
            // come back empty.
            if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
            {
                orderTime = string.Empty;
                return string.Empty;
            }
            string createdDate = string.Empty;            
            // The delivery date is used only when requested and present; otherwise the created
            // date is used, falling back to the order date.
            if (isDeliveryDate && sOCommon.DeliveryDate != null)
            {
                createdDate = sOCommon.DeliveryDate;
            }
            else
            {
                createdDate = sOCommon.CreatedAt != null ? sOCommon.CreatedAt : sOCommon.OrderDate;
            }

            string displayDate = string.Empty;
            // Relies on a fixed layout: the date is in the first 10 characters and HH:mm starts at
            // index 11. A value shorter than 16 characters makes Substring throw.
            string reqDate = createdDate?.Substring(0, 10);
            string reqTime = createdDate?.Substring(11, 5);            
            string expectedFormat = reqDate + " " + reqTime;
            DateTime convertedExpdtFormat = Convert.ToDateTime(expectedFormat, CultureInfo.InvariantCulture);
            // Converts 24-hour time to a 12-hour invariant form; for example "14:30" becomes
            // "02:30 PM". A null format provider means the current culture is used for parsing.
            orderTime = DateTime.ParseExact(reqTime, "HH:mm", null).ToString("hh:mm tt", CultureInfo.InvariantCulture);
            // An ISO-style value containing T is cut to its date part plus midnight, so the
            // comparison below is by day only.
            if (createdDate.Contains("T"))
            {
                displayDate = createdDate.Substring(0, 10) + " 00:00:00";
            }
            else
            {
                displayDate = createdDate;
            }
            // An order dated today gets an empty date string so only its time is shown; any other
            // day is shown as a three-letter invariant month name plus a two-digit day.
            if (DateHelper.ToDate(displayDate, "") == DateTime.Now.Date)
            {
                displayDate = string.Empty;
            }
            else
            {
                displayDate = convertedExpdtFormat.ToString("MMM dd", CultureInfo.InvariantCulture);
            }

            return displayDate;
        }

        /// <summary>
        /// Final method for LoadsSOSuccess
        /// </summary>
        /// <param name="operationResult"></param>
        public void SalesOrderCommonSuccessFinal(OperationResult<IEnumerable<SalesOrderCommon>> operationResult)
        {
            // Clearing the search text before restoring SearchTextContent makes the final
            // assignment a change from empty, even when the content matches the current text.
            IsFilterIsInProcess = false;
            SalesOrderSearchViewModel.SearchText = string.Empty;
            SalesOrderSearchViewModel.SearchText = SalesOrderSearchViewModel.SearchTextContent;
            SalesOrderSearchViewModel.Focus();

            // The unauthorized-access view replaces the main content when the stored post error
            // code matches either of these two codes; this runs after the search box has been
            // refocused.
            if (AppSettings.WebReporter.SaleOrderPostErrorCode == "ZAK-7003" || AppSettings.WebReporter.SaleOrderPostErrorCode == "ZAK-7001")
            {
                Model.Model.Content = new SalesOrderUnauthorizedAccess(this);
            }
        }
        /// <summary>
        /// Same empty-text logic as LoadSalesOrderCommonSuccess, but there is no internet check. On
        /// error it shows the sales-order view with empty content instead of an error dialog, and
        /// the cart type is forced to SalesOrder.
        /// </summary>
        private void LoadSalesOrderSearchSuccess(OperationResult<IEnumerable<SalesOrderCommon>> operationResult)
        {
            if (!isStatusFilter)
            {
                SearchEmptyText = SalesOrderSearchViewModel.CurrentSearchModule == SearchModule.Customer ? Resources.EmptySOSICustomerSerach : Resources.EmptySalesOrderSearch;
            }
            else
            {
                SearchEmptyText = AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? string.Empty : Resources.SalesOrderEmptyStatus;
                isStatusFilter = false;
            }

            if (operationResult.HasError)
            {
                FooterMenuVisibility = Visibility.Collapsed;
                ShowSalesOrderTabMenus = Visibility.Collapsed;
                Model.CartSegment.CartType = CartType.SalesOrder;
                Model.Model.Content = new View.SalesOrderView(this);
                Content = new EmptySalesOrder();
            }
            else
            {
                if (operationResult.Result != null && operationResult.Result.Any())
                {
                    SalesListVisibility = Visibility.Visible;
                    ShowSalesOrderTabMenus = Visibility.Collapsed;
                    SectionBorderVisibiity = Visibility.Collapsed;
                    FooterMenuVisibility = Visibility.Collapsed;
                    Model.CartSegment.CartType = CartType.SalesOrder;
                    Model.Model.Content = new View.SalesOrderView(this);
                    SalesListContent = new SalesOrderListView(this);

                    string displayTime = string.Empty;

                    foreach (SalesOrderCommon orderCommon in operationResult.Result)
                    {
                        orderCommon.DisplayDeliveryDate = GetDefaultFormattedDate(orderCommon, true, out displayTime);
                        orderCommon.DisplayDeliveryTime = displayTime;
                    }
                    Content = new EmptySalesOrder();
                    SalesOrderItems = new List<SalesOrderCommon>(operationResult.Result);
                }
                else if (operationResult.Result == null || !operationResult.Result.Any())
                {
                    FooterMenuVisibility = Visibility.Collapsed;
                    ShowSalesOrderTabMenus = Visibility.Collapsed;
                    Content = new EmptySalesOrder();
                    SalesListContent = new SalesOrderSearchEmpty(this);
                }
            }
        }
        #region Load Sales Order Async
        /// <summary>
        /// Never throws: every outcome, including exceptions, is returned in the OperationResult.
        /// The branch depends on third-party access first, then on isOrderSearch.
        /// </summary>
        private async Task<OperationResult<IEnumerable<SalesOrderCommon>>> LoadSalesOrderCommonAsync(string filter,
            long customerId, bool isCustomerSearch, CancellationToken token, bool isOnlineOrders = false, bool isOrderSearch=false, bool isSerach=false,bool isInvoicesearch=false)
        {
            Log.Info("SO Inside of Load SO  method");

            OperationResult<IEnumerable<SalesOrderCommon>> operationResult = new OperationResult<IEnumerable<SalesOrderCommon>>();
            try
            {
                if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
                {
                    // The status filter is the lowercase enum name, for example OrderType.pending
                    // becomes "pending"; for AllOrder it is an empty string.
                    var jobOrderResults = await new SalesOrderCommonRepoAccess().GetSalesOrderAccess(filter, customerId, isCustomerSearch, Model.Model.SyncHelper.SyncEngine, false, token, 100, false, null, null, 0, false, isOnlineOrders, isSerach, false, 0, false, SelectedOrdertype.Type.Equals(OrderType.AllOrder) ? string.Empty : SelectedOrdertype.Type.ToString().ToLowerInvariant());

                    if (!jobOrderResults.HasError)
                    {
                        if (jobOrderResults.Result != null && jobOrderResults.Result?.Count() > 0)
                        {
                            operationResult.Result = jobOrderResults.Result;
                            SalesOrderItems = new List<SalesOrderCommon>(operationResult.Result);
                            foreach (SalesOrderCommon item in SalesOrderItems)
                            {
                                // IsStatusOverdue is set when the status text contains "Overdue".
                                // OrderDate is rewritten with the configured DateFormat, or with
                                // "dd/MM/yyyy" when that is empty, because third-party access is
                                // already true in this branch.
                                item.IsStatusOverdue = item.Status.Contains("Overdue");
                                item.OrderDate = DateHelper.ToDate(item.OrderDate, "").Date.ToString(AppSettings.WebReporter.AppType.ThirdPartyLoginAccess && !string.IsNullOrEmpty(AppSettings.WebReporter.ConfigurationFactory.DateFormat) ? AppSettings.WebReporter.ConfigurationFactory.DateFormat : "dd/MM/yyyy", CultureInfo.InvariantCulture) ?? string.Empty;
                            }
                        }
                        else
                        {
                            // An empty result still copies the repository's exception, which lets
                            // callers tell an empty list apart from a failure only through that
                            // exception.
                            operationResult.InternalException = jobOrderResults?.InternalException;
                        }
                    }
                    else
                    {
                        operationResult.InternalException = jobOrderResults?.InternalException;
                    }
                }
                else if(!isOrderSearch)
                {
                    var jobOrderResult = await new SalesOrderCommonRepoAccess().GetSalesOrderAccess(filter, customerId, isCustomerSearch, this.Model.Model.SyncHelper.SyncEngine, false, token, 100, false, null, null, 0, false, isOnlineOrders, false, false, 0 , isInvoicesearch);
                    if (!jobOrderResult.HasError)
                    {
                        if (jobOrderResult.Result != null && jobOrderResult.Result?.Count() > 0)
                        {
                            if (AppSettings.WebReporter.ConfigurationFactory.HasOnlineOrders)
                            {
                                // With online orders enabled, SalesOrderItems is replaced only
                                // under the NewOrder filter, and "Ordered" orders are added to
                                // ListOfNewOrders. Under other filters SalesOrderItems keeps its
                                // previous contents.
                                operationResult.Result = await SortOrdersByDateAndStatus(jobOrderResult.Result);
                                if (SelectedOnlineOrderStatus.Name.ToString() == OnlineOrderStatusFilter.NewOrder.ToString())
                                {
                                    ListOfNewOrders.AddRange(operationResult.Result.Where(a => a.Status == "Ordered"));                                     
                                    SalesOrderItems = new List<SalesOrderCommon>(operationResult.Result);
                                }
                            }
                            else
                            {
                                operationResult.Result = jobOrderResult.Result;
                                SalesOrderItems = new List<SalesOrderCommon>(operationResult.Result);
                            }

                        }
                        // Prefixes are rebuilt for every item in the current list, including kept
                        // ones; for example prefix "SO" and number 1001 give "SO1001".
                        if(!ListHelper.IsNullOrEmpty(SalesOrderItems))
                        {
                            foreach (var item in salesOrderItems)
                            {
                                item.OrderNoWithPrefix = String.Format("{0}{1}", item.OrderPrefix, item.OrderNo);
                            }                           
                        } 
                    }
                    else
                    {
                        operationResult.InternalException = jobOrderResult?.InternalException; 
                    }
                }
                else
                {
                    // Order searches skip the repository and the cancellation token entirely.
                    Log.Info("SO Start of Contains search method ");

                    // This search is Used to filter any matching results from the fetched Order List.
                    operationResult.Result = await ImplementContainsSearch(filter);

                    Log.Info("SO End of Contains search method ");


                }

            }
            catch (Exception ex)
            {
                // Any exception, including cancellation through the token, is wrapped with
                // SalesOrderLoadFailed, logged and returned instead of rethrown.
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.BusinessLogic, ErrorCode.SalesOrderLoadFailed, ExceptionType.ERROR);

                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
            }

            Log.Info("SO End of Load SO  method");
            return operationResult;
        }
        public async Task LoadMore()
        {
            // The loading indicator is shown first and hidden again on both the success and the
            // failure path.
            LoadingPrevious = Visibility.Visible;
            // PageNo advances before the request and stays advanced even when the request fails.
            PageNo = PageNo + 1;
            OperationResult<IEnumerable<SalesOrderCommon>> jobResult = new OperationResult<IEnumerable<SalesOrderCommon>>();
            // In customer mode with search text, the customer id comes from the first customer of
            // the first loaded order, so SalesOrderItems must hold at least one order with a
            // customer.
            if (SelectedThirdPartSalesOrderMode.Name == ThirdPartySalesOrderSearch.Customer && !string.IsNullOrEmpty(SalesOrderSearchViewModel.SearchTextContent))
            {
                long custID = SalesOrderItems.FirstOrDefault().Customers.FirstOrDefault().CustomerId;
                jobResult = await new SalesOrderCommonRepoAccess().GetSalesOrderAccess(string.Empty, custID, true, this.Model.Model.SyncHelper.SyncEngine, false, CancellationToken.None, 100, false, null, null, 0, false, false, false, true, PageNo, false, SelectedOrdertype.Type.Equals(OrderType.AllOrder) ? string.Empty : SelectedOrdertype.Type.ToString().ToLowerInvariant());
            }
            else
            {
                // Every other case searches by the search text with customer id 0 and the same
                // lowercase status filter used in the initial load.
                jobResult = await new SalesOrderCommonRepoAccess().GetSalesOrderAccess(SalesOrderSearchViewModel.SearchTextContent, 0, false, this.Model.Model.SyncHelper.SyncEngine, false, CancellationToken.None, 100, false, null, null, 0, false, false, false, true, PageNo, false, SelectedOrdertype.Type.Equals(OrderType.AllOrder) ? string.Empty : SelectedOrdertype.Type.ToString().ToLowerInvariant());
            }
            if (!jobResult.HasError && jobResult.Result != null)
            {
                // New-page items get the same overdue flag and date formatting as the initial
                // third-party load, so old and new rows look the same.
                foreach (SalesOrderCommon item in jobResult.Result)
                {
                    item.IsStatusOverdue = item.Status.Contains("Overdue");
                    item.OrderDate = DateHelper.ToDate(item.OrderDate, "").Date.ToString(AppSettings.WebReporter.AppType.ThirdPartyLoginAccess && !string.IsNullOrEmpty(AppSettings.WebReporter.ConfigurationFactory.DateFormat) ? AppSettings.WebReporter.ConfigurationFactory.DateFormat : "dd/MM/yyyy", CultureInfo.InvariantCulture) ?? string.Empty;
                }
                // The new page is appended after the existing items, and the combined list
                // replaces SalesOrderItems.
                List<SalesOrderCommon> list = SalesOrderItems.ToList();
                list.AddRange(jobResult.Result.ToList());
                list?.OrderByDescending(i => i.OrderDate);

                SalesOrderItems = list;
                LoadingPrevious = Visibility.Collapsed;
            }
            else
            {
                LoadingPrevious = Visibility.Collapsed;
            }
        }
        #endregion

    }
}
