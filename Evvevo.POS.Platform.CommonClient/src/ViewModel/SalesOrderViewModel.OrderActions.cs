/*
 * Drives the actions on the sales-order screen: opening a selected order, stepping through and
 * dismissing the new-order notification list, marking an order food-ready, cancelling it, and
 * refreshing status in the order list. Repository and posting work goes through ExecuteAsync,
 * mostly on a Task.Run worker thread, and a paired callback then updates toasts, menus and the
 * order list. SOSelectionViewModel holds the currently open order and is read by most methods;
 * SaleOrder creates it, so code that dereferences SOSelectionViewModel.SalesOrder relies on
 * SaleOrder having run first, while UpdateSalesOrderList and ProceedToCancelOrder check it for
 * null. The isKOTNeeded flag is set when the cancel dialog opens and is read and cleared in
 * CancelOnlineOrderSuccess.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.DomainHelper.BusinessEngine.DataAccess;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.Platform.CommonClient.Helpers;
using Evvevo.POS.Platform.CommonClient.View;
using System.Reflection;
using Evvevo.POS.WPF.Shared.ViewModel;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.WPF.Shared.Helpers;
using System.Globalization;
using System.Threading.Tasks;
using System.Threading;
using System.Diagnostics;
using System.Windows.Controls;
using System.Windows.Media;
using Evvevo.POS.DataAccess.BusinessAccess;
using FontFamily=System.Windows.Media.FontFamily;
using System.Linq.Expressions;
using Newtonsoft.Json;
using Evvevo.POS.Core.Domain;
using CommonClient = Evvevo.POS.Platform.CommonClient;
namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    public partial class SalesOrderViewModel : ViewModelBase<SalesViewModel>
    {
       
        /// <summary>
        /// When there is no internet, the model content becomes the no-internet view and the method
        /// returns before any screen state changes. Otherwise it resets visibilities, stores the
        /// order and builds a fresh selection view model; the `as` casts yield null for any
        /// argument that is not a SalesOrderCommon.
        /// </summary>
        public void SaleOrder(object sale)
        {
            if (!AppSettings.WebReporter.IsInternetAvailable())
            {
                Model.Model.Content = new View.Transaction.SalesOrder.SalesOrderNoInternetView(this);
                return;
            }
            try
            {
				ShowVirtualKeypadVisibility = ShowVirtualKeypad.ToVisibility();
                SectionBorderVisibiity = Visibility.Visible;
                FooterMenuVisibility = Visibility.Visible;
                ConfirmOrderToastMsgVisibility = Visibility.Collapsed;
                SelectedOrder = sale as SalesOrderCommon;
                SOSelectionViewModel = new SOCommonSelectionViewModel(this, sale as SalesOrderCommon);
                // The fetch runs on a thread-pool thread via Task.Run, and
                // SalesOrderSelectionBasedOnIdSuccess is passed to ExecuteAsync as the handler for
                // the resulting OperationResult<object>.
                ExecuteAsync(async (token) => await Task.Run(async () => await SalesOrderSelectionOption(sale, token)),
                null, null, null,
                SalesOrderSelectionBasedOnIdSuccess, true, true, Resources.SalesOrdersFetching);
            }
            catch (Exception ex)
            {
                // The bill grid's IsBindItemRunning flag is cleared before the exception is
                // wrapped, logged and shown.
                Model.BillGridViewModel.IsBindItemRunning = false;
                InternalException exception = ExceptionHandler.Exception(ex, String.Empty, nameof(SalesOrderViewModel), "SaleOrder", "", InternalExceptionType.BusinessLogic);
                Log.Error(exception, MethodInfo.GetCurrentMethod());
                ClientException.ShowError(exception);
            }
        }
        /// <summary>
        /// Reselects the tab that matches the current content: Overview for the order view, the
        /// invoice menu for the invoice or empty-invoice view. Any other content leaves the
        /// selection unchanged, and FirstOrDefault gives null if no button name matches.
        /// </summary>
        public void ResetSalesMenu()
        {
            if (Content is View.SOCommonSelectionView)
            {
                SelectedSalesOrderMenus = SalesOrderMenus.FirstOrDefault(a => a.ButtonName.Contains("Overview"));
            }
            if (Content is View.InvoicesSelectionView || Content is View.EmptyInvoiceView)
            {
                SelectedSalesOrderMenus = SalesOrderMenus.FirstOrDefault(a => a.ButtonName.Contains(Resources.Menu_SaleInvoice));
            }

        }
        /// <summary>
        /// Locates the current NewSalesOrder by Id and steps back one entry, for example from index
        /// 2 to index 1. It requires the current order to be past the first entry, since index 0
        /// would index -1.
        /// </summary>
        private void GoToPreviousOrder()
        {
            isChangeOrder = true;
            NewSalesOrder = ListOfNewOrders[ListOfNewOrders.IndexOf(ListOfNewOrders.FirstOrDefault(a => a.Id == NewSalesOrder.Id)) - 1];
        }
        /// <summary>
        /// Steps forward one entry from the current order's position, for example from index 2 to 3
        /// in a list of four, so the current order must not be the last one.
        /// </summary>
        private void GoToNextOrder()
        {
            isChangeOrder = true;
            var newOrderList = ListOfNewOrders.IndexOf(ListOfNewOrders.FirstOrDefault(a => a.Id == NewSalesOrder.Id)) + 1;
            NewSalesOrder = ListOfNewOrders[ListOfNewOrders.IndexOf(ListOfNewOrders.FirstOrDefault(a => a.Id == NewSalesOrder.Id)) + 1];
        }

        private void ValidateAndCloseNotifyWindow()
        {
            isChangeOrder = true; // To change order
            // The index is taken before the removal, so it can pick the neighbour of the removed
            // entry.
            var currIndex = ListOfNewOrders.IndexOf(ListOfNewOrders.FirstOrDefault(a => a.Id == NewSalesOrder.Id));
            ListOfNewOrders.Remove(newOrder);
            // A new order is chosen while at least one remains.
            if (ListOfNewOrders.Count > 0)
            {
                if (currIndex == 0)
                {
                    NewSalesOrder = ListOfNewOrders.FirstOrDefault();
                }
                else if (currIndex == ListOfNewOrders.Count)
                {
                    NewSalesOrder = ListOfNewOrders[currIndex - 1];
                }

                else
                {
                    NewSalesOrder = ListOfNewOrders[currIndex];
                }
            }
            // Once the list is empty, the alert sound is stopped and the player reference is
            // cleared before the window closes.
            if (ListOfNewOrders.Count == 0)
            {
                IsNotificationWindowOpen = false;
                AppSettings.WebReporter.SoundPlayer.Stop();
                AppSettings.WebReporter.SoundPlayer = null;
                CloseNotifyWindow();
            }
        }

        /// <summary>
        /// Marks the window closed and raises IsCloseWindowEvent before closing the notification
        /// UI. It then restarts periodic notification polling at a two-second interval without
        /// awaiting it, using CancellationToken.None, so nothing here can cancel that polling.
        /// </summary>
        private void CloseNotifyWindow()
        {
            IsNotificationWindowOpen = false;
            IsCloseWindowEvent = true;
            ShowWindowHelper.ShowLoadingClose(NotificationUI);

            Model.Model.PeriodicNotificationCallAsync(TimeSpan.FromSeconds(2), CancellationToken.None);
        }
        private void EnableVirtualKeyBoard()
        {
            // The visibility is derived from the flag each time it toggles, so the two cannot
            // drift apart.
            ShowVirtualKeypad = !ShowVirtualKeypad;
            ShowVirtualKeypadVisibility = ShowVirtualKeypad.ToVisibility();
        }
        /// <summary>
        /// Runs the polling loop on a thread-pool thread and waits for it to finish. The returned
        /// status is not used.
        /// </summary>
        public async Task CheckNetworkConnection()
        {
            bool status = await Task.Run(() => ProcessInternetCheck());
        }
        /// <summary>
        /// Polls IsInternetAvailable on every pass with no delay and stores the result in
        /// IsNetworkConnected. The stopwatch is started and never stopped here, so the loop ends
        /// only when the model's SalesOrderViewModel reference is non-null. While offline, both
        /// loading indicators are collapsed. The method always returns true.
        /// </summary>
        public async Task<bool> ProcessInternetCheck()
        {
            Stopwatch Stopwatch = Stopwatch.StartNew();

            while (true)
            {
                IsNetworkConnected = AppSettings.WebReporter.IsInternetAvailable();
                if (Model.Model.SalesViewModel.SalesOrderViewModel != null || !Stopwatch.IsRunning)
                {
                    break;
                }
                if (!IsNetworkConnected)
                {
                    LoadingNew = Visibility.Collapsed;
                    LoadingPrevious = Visibility.Collapsed;
                }
            }
            return true;
        }
        /// <summary>
        /// Saves the open order as food-ready on a worker thread. FoodReadyOnlineOrderFinal then
        /// receives the string result.
        /// </summary>
        private async void FoodReadyClick()
        {
            ExecuteAsync(async (token) => await Task.Run(async () => await FoodReadyProcessAsync(token)),
            null, null, null,
            FoodReadyOnlineOrderFinal, true, true, Resources.SalesOrderUpdating);
        }
        /// <summary>
        /// A numeric result counts as success. For example, a result of "1024" marks the order
        /// Completed, builds a completion toast from SalesOrderNo and reprints the receipt. Any
        /// non-numeric text, such as an error message, becomes the toast text instead.
        /// </summary>
        private void FoodReadyOnlineOrderFinal(OperationResult<string> operationResult)
        {
            if (!StringHelper.IsNumeric(operationResult.Result))
            {
                ToastMsgText = operationResult.Result;
                ToastMsgVisibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                SOSelectionViewModel.SalesOrder.Status = "Completed";
                ToastMsgVisibility = Visibility.Collapsed;
                ToastMsgText = "Order " + SalesOrderNo + " Has been Completed";
                SOSelectionViewModel.ReprintClick();
            }
            // In either branch, the list entry then takes the OrderFullSales status and the menus
            // are rebuilt. The toast is shown and collapsed again within this same synchronous
            // call.
            ToastMsgVisibility = Visibility.Visible;
            UpdateSalesOrderList(Resources.OrderFullSales);
            AssignSalesOrderFooterMenu();
            AssignSalesOrderSubMenuValues();
            ToastMsgVisibility = Visibility.Collapsed;
            Log.Info("SO End of Food ready method ");
        }

        /// <summary>
        /// Builds the bill for the selected order against the first open session and saves it
        /// through the processor. With no selected order, it returns an empty OperationResult. The
        /// code reads sessionresult.Result.Id directly, so an open session must exist.
        /// </summary>
        private async Task<OperationResult<string>> FoodReadyProcessAsync(CancellationToken token)
        {
            Log.Info("SO Inside of Food ready method ");
            OperationResult<string> result = new OperationResult<string>();
            var salesOrder = SOSelectionViewModel.SalesOrder; ;
            if (salesOrder != null)
            {
                #region #Get SalesOrder Build #####

                OperationResult<Evvevo.POS.CoreHelper.DataBase.Models.Session> sessionresult = await new SessionRepositryAccess()
                    .GetFirstOpenSession(Model.Model.SyncHelper.SyncEngine, token);

                SalesOrderCommonBuilderAccess salesOrderCommonBuilderAccess = new SalesOrderCommonBuilderAccess();

                OperationResult<OrderBillSave> orderBillSaveResult = await salesOrderCommonBuilderAccess
                    .GetOrdersBilSaveBuildAsync(SOSelectionViewModel.SalesOrder.Id, sessionresult.Result.Id, salesOrder, Model.Model.RegistrationData, Model.Model.SyncHelper.SyncEngine, token);

                SalesOrderCommonProcessorAccess salesOrderProcessorAccess = new SalesOrderCommonProcessorAccess();

                result = await salesOrderProcessorAccess.SaveSalesOrderAsync(orderBillSaveResult.Result, Model.Model.SyncHelper.SyncEngine, token);

                #endregion
            }
            return result;
        }

        /// <summary>
        /// Opens the cancel dialog with KOT printing requested for after a successful cancellation.
        /// </summary>
        private void CancelClick()
        {
            Log.Info("SO Inside of Cancel Online Order Online Order ");
            CancelSalesOrderClick(true);
            Log.Info("SO ENd of Cancel Online Order Online Order ");
        }

        /// <summary>
        /// Closes the current dialog and stores the KOT flag for CancelOnlineOrderSuccess. It
        /// preselects the first cancel reason, which is null when the list is empty, then shows the
        /// cancel view in a fixed-size dialog.
        /// </summary>
        private async void CancelSalesOrderClick(bool isKoTNeeded)
        {
            ShowWindowHelper.DialogWindow.Close();
            isKOTNeeded = isKoTNeeded;
            View.SalesOrderCancelView salesOrderCancelView = new View.SalesOrderCancelView(this);
            selectedCancelReason = CancelReasons.FirstOrDefault();
            ShowWindowHelper.ShowDialog(Resources.CancelOrder, salesOrderCancelView, 550, 490, 200, 200, SizeToContent.WidthAndHeight,ResizeMode.NoResize);
            SalesOrderTabMenu();
        }
        /// <summary>
        /// A non-null result without error loads the order. A null operationResult does nothing.
        /// When WebReporter holds an error code, or the result is null without an error, the code
        /// is matched: two codes show an alert and refresh the screen on OK, two switch to the
        /// unauthorized view, and any other code does nothing. All of these return before the steps
        /// below. Any other failure shows the exception.
        /// </summary>
        private async void SalesOrderSelectionBasedOnIdSuccess(OperationResult<object> operationResult)
        {
            if (operationResult != null && operationResult.Result != null && !operationResult.HasError)
            {
                SalesOrderSelectionAction(operationResult.Result);
            }
            else if (operationResult == null)
            {
                return;
            }
            else if (AppSettings.WebReporter.SaleOrderPostErrorCode != null || (!operationResult.HasError && operationResult.Result == null))
            {
                if (AppSettings.WebReporter.SaleOrderPostErrorCode == "ZAK-3000-1002")
                {
                    if (AlertHelper.SaleOrderNotFound() == DialogResult.OK)
                    {
                        RefreshSalesOrderScreen();
                    }
                }
                else if (AppSettings.WebReporter.SaleOrderPostErrorCode == "ZAK-3000-9255")
                {
                    if (AlertHelper.WarehouseRestriction() == DialogResult.OK)
                    {
                        RefreshSalesOrderScreen();
                    }
                }
                else if (AppSettings.WebReporter.SaleOrderPostErrorCode == "ZAK-7003" || AppSettings.WebReporter.SaleOrderPostErrorCode == "ZAK-7001")
                {
                    Model.Model.Content = new Evvevo.POS.Platform.CommonClient.View.Transaction.SalesOrder.SalesOrderUnauthorizedAccess(this);
                }
                return;
            }
            else
            {
                ClientException.ShowError(operationResult.InternalException, Resources.UnableToProcess);
            }
            // Reached only after a loaded order or a generic error. A pending delivery-status
            // change is written into the list, and its toast is hidden after 3000 ms.
            SalesOrderSearchViewModel.Focus();
            if (DeliveryStatusUpdated)
            {
                DeliveryStatusUpdated = false;
                UpdateSalesOrderList(SOSelectionViewModel.SalesOrder.Status);
                ConfirmOrderToastMsgVisibility = Visibility.Visible;
                SOSelectionViewModel.HideTextBlockAfterDelayAsync(3000);
            }
        }

        /// <summary>
        /// Only a SalesOrderCommon is handled. A "Deleted/Expired" status, compared
        /// case-insensitively, hides the section, tabs and footer, shows an empty order and raises
        /// an alert, skipping the menus. Otherwise the sub-menu and footer are built before the
        /// order view loads.
        /// </summary>
        private async void SalesOrderSelectionAction(object sale)
        {

            if (sale is SalesOrderCommon)
            {
                SOSelectionViewModel.SalesOrder = sale as SalesOrderCommon;
                if (SOSelectionViewModel.SalesOrder != null && SOSelectionViewModel.SalesOrder.Status.Equals("Deleted/Expired", StringComparison.OrdinalIgnoreCase))
                {
                    SectionBorderVisibiity = Visibility.Collapsed;
                    ShowSalesOrderTabMenus = Visibility.Collapsed;
                    FooterMenuVisibility = Visibility.Collapsed;
                    Content = new EmptySalesOrder();
                    AlertHelper.SObillCancelled();
                    return;
                }
                AssignSalesOrderSubMenuValues();
                AssignSalesOrderFooterMenu();
                ShowSalesOrderTabMenus = Visibility.Visible;
                await SOSelectionViewModel.LoadSalesOrderView();
            }
        }

        /// <summary>
        /// For common-sales-order verticals, reloads the order by Id and fills each product line
        /// and the first customer from local repositories. For other verticals the argument passes
        /// through unchanged. A non-SalesOrderCommon in the common path yields an empty result.
        /// </summary>
        public async Task<OperationResult<object>> SalesOrderSelectionBasedOnId(object sale, CancellationToken token)
        {
            Log.Info("SO Inside of SalesOrderSelectionBasedOnId method ");
            OperationResult<object> result = new OperationResult<object>();
            if(AppSettings.WebReporter.CurrentVertical.IsCommonSalesOrderProcess)
            {
                if (sale is SalesOrderCommon salesOrderCommon)
                {
                    // The displayed order number is set before the fetch. Third-party logins use
                    // the prefixed number.
                    SalesOrderNo = !AppSettings.WebReporter.AppType.ThirdPartyLoginAccess
                        ? salesOrderCommon.OrderNo.ToString()
                        : salesOrderCommon.OrderNoWithPrefix.ToString(CultureInfo.InvariantCulture);
                    OperationResult<SalesOrderCommon> salesOrderCommonResult = await new SalesOrderCommonRepoAccess().GetSaleFromID(salesOrderCommon.Id, Model.Model.SyncHelper.SyncEngine, token, false, true);
                    if (!salesOrderCommonResult.HasError)
                    {
                        if (salesOrderCommonResult.Result != null)
                        {
                            SalesOrderCommon orderCommon = salesOrderCommonResult.Result;
                            foreach (var item in orderCommon.Products)
                            {
                                OperationResult<Product> productResult = await new ProductRepositryAccess().GetProuctByIdAsync(item.Id, Model.Model.SyncHelper.SyncEngine, token);
                                if (!productResult.HasError && productResult.Result != null)
                                {
                                    item.HsnCode = productResult.Result.HsnCode;
                                    item.Product = productResult.Result;
                                    item.Box = productResult.Result.Box;
                                    // The edited price adds the selected modifiers to the line
                                    // price. For example, a price of 100 with 15 in modifiers
                                    // gives 115. Lines whose product lookup fails or returns null
                                    // keep their earlier values.
                                    double modifierPrice = GetSelectedModifierPrice(item, item.Product, orderCommon);
                                    item.Product.EditedPrice = item.Price + modifierPrice;
                                }
                            }
                            if (orderCommon.Customers != null && orderCommon.Customers.Any())
                            {
                                SalesOrderCommonCustomer orderCustomer = orderCommon.Customers.FirstOrDefault();
                                OperationResult<Customer> customerResult = await new CustomerRepositryAccess().GetCustomerIdORMobileBySearchAsync(orderCustomer.CustomerId, string.Empty, Model.Model.SyncHelper.SyncEngine, token, false);
                                if (!customerResult.HasError && customerResult.Result != null)
                                {
                                    orderCustomer.Pincode = customerResult.Result.Pincode;
                                    orderCustomer.Address3 = customerResult.Result.Address3;
                                    orderCustomer.City = customerResult.Result.City;
                                    orderCustomer.ContactPerson = customerResult.Result.ContactName;
                                    orderCustomer.Street = customerResult.Result.StreetName;
                                    orderCustomer.District = customerResult.Result.DistrictName;
                                    orderCustomer.CustomerCode = customerResult.Result.CustomerCode;
                                    orderCustomer.CID = customerResult.Result.CID;
                                }
                                // The customer list is reduced to a single entry, the first
                                // customer, whether or not its lookup succeeded.
                                orderCommon.Customers = new List<SalesOrderCommonCustomer> { orderCustomer };
                            }
                            result.Result = orderCommon;
                        }
                    }
                    else
                    {
                        // A fetch error copies only the exception. A null order without an error
                        // leaves Result null, which the success callback handles in its
                        // null-result branch.
                        result.InternalException = salesOrderCommonResult?.InternalException;
                    }
                }
            }
            else {
                result.Result = sale;
            }

            Log.Info("SO End of SalesOrderSelectionBasedOnId method ");
            Log.Info("SO ENd of SalesOrderSelectionBasedOnId method ");
            return result;
        }
        /// <summary>
        /// Closes the dialog. Outside third-party login, it rewrites the open order's list entry
        /// with its current status, which reapplies the selection and the tab choice.
        /// </summary>
        private void ExitClick()
        {
            ShowWindowHelper.DialogWindow.Close();
            if (!AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
            {
                UpdateSalesOrderList(SOSelectionViewModel.SalesOrder.Status);
            }
        }

        /// <summary>
        /// The third-party path only closes the dialog and sets the status to "Void". Otherwise it
        /// cancels the open order, or the notification's NewSalesOrder when no selection view model
        /// exists.
        /// </summary>
        public async void ProceedToCancelOrder()
        {
            if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
            {
                ShowWindowHelper.DialogWindow.Close();
                SOSelectionViewModel.UpdateStatus("Void");

            }
            else
            {
                var salesOrder = (SOSelectionViewModel == null) ? NewSalesOrder : SOSelectionViewModel.SalesOrder;
                SalesOrderCommon salesOrderCommon = null;
                if (salesOrder != null)
                {
                    // The order object is changed in place rather than copied. Its remarks become
                    // the chosen reason followed by ",Order cancelled at POS".
                    salesOrderCommon = salesOrder;
                    salesOrderCommon.Status = "Canceled";
                    salesOrderCommon.Remarks = SelectedCancelReason + ",Order cancelled at POS";
                }

                SalesOrderCommonProcessorAccess salesOrderProcessorAccess = new SalesOrderCommonProcessorAccess();

                // Posting runs through ExecuteAsync, with errors routed to
                // ShowWindowHelper.ShowError and success to CancelOnlineOrderSuccess.
                ExecuteAsync(async (token) =>
                {
                    await salesOrderProcessorAccess.PostSalesOrderCommonAsync(salesOrderCommon, true, Model.Model.SyncHelper.SyncEngine, token);
                }, null, ShowWindowHelper.ShowError, null, CancelOnlineOrderSuccess, true, true, Resources.SalesOrderUpdating);
            }
        }

        /// <summary>
        /// Closes the dialog and removes the order from the notification list. The channel for the
        /// toast comes from NewSalesOrder when no selection view model exists. The list entry is
        /// then marked OrderCancelled and the menus are rebuilt.
        /// </summary>
        private void CancelOnlineOrderSuccess()
        {
            ShowWindowHelper.DialogWindow.Close();
            ValidateAndCloseNotifyWindow();
            string channel = (SOSelectionViewModel == null) ? NewSalesOrder?.Channel : SOSelectionViewModel.SalesOrder.Channel;
            ToastMsgText = "Cancelled Order " + SalesOrderNo + " from " + channel;
            ToastMsgVisibility = System.Windows.Visibility.Collapsed;
            UpdateSalesOrderList(Resources.OrderCancelled);
            AssignSalesOrderFooterMenu();
            AssignSalesOrderSubMenuValues();
            ToastMsgVisibility = System.Windows.Visibility.Visible;
            // The flag is cleared before the KOT prints, so a later cancellation that did not ask
            // for a KOT will not print one.
            if (isKOTNeeded)
            {
                isKOTNeeded = false;
                SOSelectionViewModel.PrintKOT();
            }
            ToastMsgVisibility = System.Windows.Visibility.Collapsed;
            Log.Info("SO End of Confirm Online Order ");
        }
        /// <summary>
        /// Returns early, leaving every status unchanged, when no order is open or the list is
        /// null. Otherwise it works on a copy of the list, selecting and updating only the entry
        /// whose Id matches the open order and deselecting every other entry.
        /// </summary>
        public void UpdateSalesOrderList(string updatedStatus)
        {
            if (SOSelectionViewModel == null)
            {
                return;
            }
            var list = SalesOrderItems?.ToList();
            if(list == null)
            {
                return;
            }
            foreach (var item in list)
            {
                if (item.Id == SOSelectionViewModel.SalesOrder.Id)
                {
                    item.IsSelected = true;
                    item.Status = updatedStatus;
                }
                else
                {
                    item.IsSelected = false;
                }
            }
            SOSelectionViewModel.SalesOrder.Status = updatedStatus;
            // The tab selection is reset to Overview or Invoices to match the visible content. For
            // third-party logins the Invoices tab is not reselected.
            if (Content is View.SOCommonSelectionView)
            {
                SelectedSalesOrderMenus = SalesOrderMenus.FirstOrDefault(a => a.ButtonName.Contains("Overview"));
            }
            else if (Content is View.InvoicesSelectionView && !AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
            {
                SelectedSalesOrderMenus = SalesOrderMenus.FirstOrDefault(a => a.ButtonName.Contains("Invoices"));
            }

            // A new list instance is assigned, so SalesOrderItems receives a new collection rather
            // than the edited one.
            SalesOrderItems = new List<SalesOrderCommon>(list);
        }

        /// <summary>
        /// Fetches the sales linked to the open order through a query filter. For example, order
        /// 5012 gives "q=salesOrderNo==5012". Invariant culture keeps the number format the same on
        /// every machine.
        /// </summary>
        private async Task<OperationResult<IEnumerable<Sale>>> LoadInvoices(CancellationToken cancellationToken)
        {
            string attributesFilter = string.Format(CultureInfo.InvariantCulture, "q=salesOrderNo=={0}",
                SOSelectionViewModel.SalesOrder.OrderNo);
            OperationResult<IEnumerable<Sale>> operationResult = await new SaleRepositryAccess()
                .GetSales(attributesFilter, Model.Model.SyncHelper.SyncEngine, cancellationToken, false);
            return operationResult;
        }

    }
}
