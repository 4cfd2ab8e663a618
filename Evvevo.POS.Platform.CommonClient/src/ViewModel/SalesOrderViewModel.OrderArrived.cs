/*
 * Drives the "order arrived" and sales-order detail screens: it accepts an incoming online order,
 * opens a selected order as an invoice cart, and rebuilds the label strips and footer buttons that
 * the screen binds to. The builders read the order from SOSelectionViewModel (or NewSalesOrder for
 * the arrived-order strip) and flags on AppSettings.WebReporter, then assign a fresh
 * List<TabControlDetail> to a bound property in one step. Acceptance flows from ConfirmOnlineOrder
 * through the server post to ConfirmOnlineOrderSuccess, which refreshes the tab, footer and
 * sub-menu builders and may print a KOT through the shared isKOTNeeded flag. Every footer button
 * is created with Visibility.Collapsed and carries a command defined elsewhere in the class or on
 * SOSelectionViewModel.
 */
namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    using Core.Common;
    using Core.Domain.Models;
    using Core.Exceptions;
    using Core.Helpers;
    using Core.Properties;
    using Core.Settings;
    using CoreHelper.DataBase.Models;
    using CoreHelper.HelperModels;
    using DomainHelper.BusinessEngine.DataAccess;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using WPF.Shared.Helpers;
    using WPF.Shared.ViewModel;
    public partial class SalesOrderViewModel : ViewModelBase<SalesViewModel>
    {
        #region OrderArrived Screen Methods
        /// <summary>
        /// Confirm Online Order
        /// </summary>
        public async void ConfirmOnlineOrder()
        {
            // Marks the current order as "Accepted" and posts it to the server in the background;
            // the result arrives in ConfirmOnlineOrderSuccess, while failures are handed to
            // ShowWindowHelper.ShowError.
            Log.Info("SO Inside of Confirm Online Order  method");
            // The order chosen in the selection view wins; NewSalesOrder is used only when no
            // selection view model exists, so the arrived-order screen and the detail screen share
            // this method.
            SalesOrderCommon salesOrderCommon = SOSelectionViewModel != null ? SOSelectionViewModel.SalesOrder : NewSalesOrder;

            // When the chosen order is null, nothing is posted and no callback runs.
            if (salesOrderCommon != null)
            {
                var salesOrderProcessorAccess = new SalesOrderCommonProcessorAccess();
                // Status is set on the shared object before posting, so the local order already
                // reads as accepted while the request is in flight.
                salesOrderCommon.Status = "Accepted";

                // Because Status was set to "Accepted" on the line above, the conditional passes
                // false as the second argument. The sync engine from the model's SyncHelper goes
                // to the processor, and Resources.SalesOrderUpdating is passed as the message for
                // the running call.
                ExecuteAsync(async token => await salesOrderProcessorAccess.PostSalesOrderCommonAsync(salesOrderCommon, salesOrderCommon.Status == "Accepted" ? false : true, Model.Model.SyncHelper.SyncEngine, token), null, ShowWindowHelper.ShowError, null, ConfirmOnlineOrderSuccess, true, true, Resources.SalesOrderUpdating);
            }
        }

        /// <summary>
        /// Turns the selected sales order into a new invoice cart: it swaps the screen to a fresh
        /// Invoice sales model, loads the order's data into it through
        /// SalesOrderCommonLoadViewModel and hands the load result on. SOSelectionViewModel must be
        /// set before calling.
        /// </summary>
        public async void GenerateInvoice()
        {
            // When IsSessionAvialble is true, the menu is reset and the session-mandatory alert is
            // shown instead of creating an invoice.
            if (Model.IsSessionAvialble)
            {
                ResetSalesMenu();
                AlertHelper.SessionMandatoryTransaction();
                return;
            }
            ResetSalesMenu();
            // The loading window is kept so it can be closed once loading finishes and also passed
            // to LoadSaleCartSuccessTask.
            System.Windows.Window window = ShowWindowHelper.ShowLoadingWindow("Fetching Details...", this);
            // The Invoice cart must exist before the view is swapped and before the load view
            // model is built, since that view model takes Model.Model.SalesViewModel, which then
            // refers to this new model.
            Model.Model.CreateNewSalesModel(cartType: CartType.Invoice);
            Model.Model.AssignNewContent(Model.Model.GetView());

            SalesOrderCommonLoadViewModel salesOrderViewModel = new SalesOrderCommonLoadViewModel(Model.Model.SalesViewModel);

            salesOrderViewModel.SelectedSalesOrderItem = SOSelectionViewModel.SalesOrder;

            // CancellationToken.None means this load cannot be cancelled from here.
            SOLoadState soLoadResult = await salesOrderViewModel.InitializeSOToSales(System.Threading.CancellationToken.None);

            // The loading window is closed before the success handling runs, which receives the
            // same window reference.
            ShowWindowHelper.ShowLoadingClose(window);

            await salesOrderViewModel.LoadSaleCartSuccessTask(soLoadResult, window);
        }

        /// <summary>
        /// Confirm online order success
        /// </summary>
        /// <param name="operationResult"></param>
        public void ConfirmOnlineOrderSuccess(OperationResult<string> operationResult)
        {
            // Success callback for ConfirmOnlineOrder. It refreshes the order list with the
            // accepted status, reports the server result in the toast, rebuilds the detail menus
            // and prints a KOT when the server returned a numeric result. Without a selection view
            // model it only closes the notify window.
            ValidateAndCloseNotifyWindow();
            if (SOSelectionViewModel == null)
            {
                return;
            }
            ToastMsgVisibility = Visibility.Collapsed;
            // Runs before the menus are rebuilt so the list already shows Resources.OrderAccepted.
            UpdateSalesOrderList(Resources.OrderAccepted);
            
            // added condition to print aknowledge KOT only when online order has been processed in server
            if (StringHelper.IsNumeric(operationResult.Result))
            {
                // Reached when the result is numeric, e.g. "1024"; the toast names the order
                // number and its channel, and isKOTNeeded is set so the KOT is printed after the
                // menus are rebuilt.
                ToastMsgText = "Accepted Order " + SalesOrderNo + " from " + SOSelectionViewModel.SalesOrder.Channel;
                ToastMsgVisibility = Visibility.Visible;
                isKOTNeeded = true;
            }
            else
            {
                // Any non-numeric result, such as a message text, becomes the toast text as is,
                // and isKOTNeeded stays unchanged here.
                ToastMsgText = operationResult.Result;
                ToastMsgVisibility = Visibility.Visible;
            }

            if (SOSelectionViewModel == null)
                return;

            // Menus are rebuilt in this order: tabs, footer buttons, then sub-menu labels, all
            // from the now accepted order.
            SalesOrderTabMenu();
            AssignSalesOrderFooterMenu();
            AssignSalesOrderSubMenuValues();
            if (isKOTNeeded)
            {
                // isKOTNeeded is cleared straight after printing so a later call prints again only
                // when the server again returns a numeric result.
                SOSelectionViewModel.PrintKOT();
                isKOTNeeded = false;
            }
            // The toast made visible above is collapsed again before the method returns.
            ToastMsgVisibility = Visibility.Collapsed;
            Log.Info("SO End of Confirm Online Order ");
        }

        /// <summary>
        /// Builds the three labels of the arrived-order strip (order reference, channel, delivery
        /// time) from NewSalesOrder and replaces OrderArrivedMenus with the new list. NewSalesOrder
        /// must be set before calling.
        /// </summary>
        public void AssignOrderArrivedMenuValues()
        {
            List<TabControlDetail> tempList = new List<TabControlDetail>();
            // OrderRefNo is formatted with the invariant culture so the number keeps one form
            // regardless of the user's regional settings; the margins differ per entry only to
            // space the labels.
            tempList.Add(new TabControlDetail()
            {
                LabelName = Resources.SOOrder,
                LabelValues = NewSalesOrder.OrderRefNo.ToString(System.Globalization.CultureInfo.InvariantCulture),
                FillColor = (System.Windows.Media.SolidColorBrush)(System.Windows.Application.Current.Resources["Foreground"]),
                Visibility = Visibility.Visible,
                ShowActiveList = Visibility.Collapsed,
                ShowClosedList = Visibility.Visible,
                LabelMargin = new Thickness(-7, 0, 50, 0)
            });

            tempList.Add(new TabControlDetail()
            {
                LabelName = Resources.SOChannel,
                LabelValues = NewSalesOrder.Channel,
                FillColor = (System.Windows.Media.SolidColorBrush)(System.Windows.Application.Current.Resources["Foreground"]),
                Visibility = Visibility.Visible,
                ShowActiveList = Visibility.Collapsed,
                ShowClosedList = Visibility.Visible,
                LabelMargin = new Thickness(0, 0, 70, 0)
            });

            string deliveryTime;
            // With true as the second argument, GetDefaultFormattedDate puts the delivery time
            // text into the out parameter; its return value is not read here.
            GetDefaultFormattedDate(NewSalesOrder, true, out deliveryTime);
            tempList.Add(new TabControlDetail()
            {
                LabelName = Resources.SODeliveryTime,
                LabelValues = deliveryTime,
                FillColor = (System.Windows.Media.SolidColorBrush)(System.Windows.Application.Current.Resources["Foreground"]),
                Visibility = Visibility.Visible,
                ShowActiveList = Visibility.Collapsed,
                ShowClosedList = Visibility.Visible,
                LabelMargin = new Thickness(0, 0, 90, 0)
            });

            // Assigning a new list, rather than changing the old one, lets the binding see the
            // whole set at once.
            OrderArrivedMenus = tempList;
        }

        /// <summary>
        /// Builds the label strip for the selected order: received time and channel when online
        /// orders are enabled, always customer and amount, payment status with third-party login
        /// access, and delivery status when it has text. Returns without touching SalesOrderSubMenu
        /// when nothing is selected.
        /// </summary>
        public void AssignSalesOrderSubMenuValues()
        {
            if (SOSelectionViewModel == null)
                return;

            List<TabControlDetail> tabMenu = new List<TabControlDetail>();

            if (AppSettings.WebReporter.ConfigurationFactory.HasOnlineOrders)
            {
                var customValue = string.Empty;
                // With false as the second argument, the returned value and the out text are
                // combined: if the returned value is null or empty only the out text is shown,
                // otherwise the two are joined as "value customValue" with one space.
                var value = GetDefaultFormattedDate(SOSelectionViewModel.SalesOrder, false, out customValue);
                var formattedOrderReceivedDateTime = string.Empty;
                if (ListHelper.IsNullOrEmpty(value))
                    formattedOrderReceivedDateTime = customValue;
                else
                    formattedOrderReceivedDateTime = value + " " + customValue;
                tabMenu.Add(new TabControlDetail()
                {
                    LabelName = Resources.SORECEIVED_ON,
                    LabelValues = formattedOrderReceivedDateTime,
                    FillColor = (System.Windows.Media.SolidColorBrush)(System.Windows.Application.Current.Resources["Foreground"]),
                    Visibility = Visibility.Visible,
                    ShowActiveList = Visibility.Collapsed,
                    ShowClosedList = Visibility.Visible,
                    LabelMargin = new Thickness(0, 5, 90, 0)
                });
            }

            tabMenu.Add(new TabControlDetail()
            {
                LabelName = Resources.CUSTOMER_TOUCH_UI,
                LabelValues = SOSelectionViewModel.SalesOrder.CustomerName,
                FillColor = (System.Windows.Media.SolidColorBrush)(System.Windows.Application.Current.Resources["Foreground"]),
                Visibility = Visibility.Visible,
                ShowActiveList = Visibility.Collapsed,
                ShowClosedList = Visibility.Visible,
                LabelMargin = new Thickness(0, 5, 40, 0),
                LabelWidth=175,
            });

            tabMenu.Add(new TabControlDetail()
            {
                LabelName = Resources.SalesOrderAmount,
                LabelValues = SOSelectionViewModel.SalesOrder.TotalAmountWithCurrency,
                FillColor = (System.Windows.Media.SolidColorBrush)(System.Windows.Application.Current.Resources["Foreground"]),
                Visibility = Visibility.Visible,
                ShowActiveList = Visibility.Collapsed,
                ShowClosedList = Visibility.Visible,
                LabelMargin = new Thickness(0, 5, 40, 0),
                LabelWidth = 150
            });

            // The raw "FullSales" status is shown as the localized Resources.OrderFullSales; any
            // other status is shown as is, and a null or empty status leaves out the
            // delivery-status label further down.
            var status = SOSelectionViewModel.DeliveryStatus == "FullSales" ? Resources.OrderFullSales : SOSelectionViewModel.DeliveryStatus;
            if (AppSettings.WebReporter.ConfigurationFactory.HasOnlineOrders)
            {
                tabMenu.Add(new TabControlDetail()
                {
                    LabelName = Resources.SalesOrderChannel,
                    LabelValues = SOSelectionViewModel.SalesOrder.Channel,
                    FillColor = (System.Windows.Media.SolidColorBrush)(System.Windows.Application.Current.Resources["Foreground"]),
                    Visibility = Visibility.Visible,
                    ShowActiveList = Visibility.Collapsed,
                    ShowClosedList = Visibility.Visible,
                    LabelMargin = new Thickness(0, 5, 90, 0)

                });

            }

            if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
            {
                // The brush is looked up by the payment status plus "ForegroundBrush", so each
                // status text needs a matching resource key; a missing key yields null from the
                // resource indexer and so a null FillColor.
                tabMenu.Add(new TabControlDetail()
                {
                    LabelName = Resources.payment_status,
                    LabelValues = SOSelectionViewModel.SalesOrder.PaymentStatus,
                    FillColor = (System.Windows.Media.SolidColorBrush)(System.Windows.Application.Current.Resources[SOSelectionViewModel.SalesOrder.PaymentStatus + "ForegroundBrush"]),
                    Visibility = Visibility.Visible,
                    ShowActiveList = Visibility.Collapsed,
                    ShowClosedList = Visibility.Visible,
                    LabelMargin = new Thickness(0, 5, 40, 0),
                    LabelWidth = 150
                });
            }
            if (!string.IsNullOrEmpty(status))
            {
                // The label text uses the mapped status, but the brush key is built from the
                // order's own DeliveryStatus plus "ForegroundBrush", e.g. "FullSales" gives
                // "FullSalesForegroundBrush".
                tabMenu.Add(new TabControlDetail()
                {
                    LabelName = Resources.DELIVERY_STATUS,
                    LabelValues = status,
                    FillColor = (System.Windows.Media.SolidColorBrush)(System.Windows.Application.Current.Resources[SOSelectionViewModel.SalesOrder.DeliveryStatus + "ForegroundBrush"]),
                    Visibility = Visibility.Visible,
                    ShowActiveList = Visibility.Collapsed,
                    ShowClosedList = Visibility.Visible,
                    LabelMargin = new Thickness(0, 5, 40, 0),
					LabelWidth=190
                });

            }

            // The whole list replaces SalesOrderSubMenu in one assignment.
            SalesOrderSubMenu = tabMenu;



        }

        /// <summary>
        /// Creates the Reject and Accept buttons of the arrived-order footer once; if
        /// OrderArrivedFooterMenus already has entries the existing list is kept, so repeated calls
        /// add no duplicates.
        /// </summary>
        public void AssignOrderArrivedFooterMenus()
        {
            if (OrderArrivedFooterMenus != null && OrderArrivedFooterMenus.Any())
                return;
            List<TabControlDetail> tempList = new List<TabControlDetail>();
            // Reject is listed before Accept, which fixes their order in the footer; both start
            // collapsed.
            tempList.Add(new TabControlDetail()
            {
                ButtonName = Resources.Reject,
                ClickAction = RejectOrderCommand,
                Style = (Style)(System.Windows.Application.Current.Resources["SessionFooterEndSessionButtonStyle"]),
                Visibility = Visibility.Collapsed,
                Foreground = (System.Windows.Media.SolidColorBrush)(System.Windows.Application.Current.Resources["CloseSessionForegroundBrush"]),
                LabelMargin = new Thickness(50, 3, 0, 5),
            });
            tempList.Add(new TabControlDetail()
            {
                ButtonName = Resources.Accept_Order,
                ClickAction = ConfirmOrderCommand,
                Style = (Style)(System.Windows.Application.Current.Resources["SessionFooterCashOutBlueButtonStyle"]),
                Visibility = Visibility.Collapsed,
                Foreground = (System.Windows.Media.SolidColorBrush)(System.Windows.Application.Current.Resources["SessionMenuForegroundBrush"]),
                LabelMargin = new Thickness(0, 3, 0, 5),
            });
            OrderArrivedFooterMenus = tempList;
        }

        /// <summary>
        /// Picks the footer buttons for the selected order. In the restaurant vertical the delivery
        /// status decides: accepted orders get Cancel, KOT print and Food ready; full-sales,
        /// out-for-delivery and delivery-scheduled orders get Cancel, Preview and Invoice print;
        /// cancelled or completed orders hide the footer; "Ordered" orders get Reject and Accept.
        /// Otherwise settings flags and the order's Status, BilledStatus and fulfilled quantities
        /// decide.
        /// </summary>
        public void AssignSalesOrderFooterMenu()
        {

            // The footer starts visible and is hidden only by the cancelled or completed case
            // below.
            FooterMenuVisibility = Visibility.Visible;
            List<TabControlDetail> tempList = new List<TabControlDetail>();
            // The null-conditional leaves deliveryStatus null when nothing is selected; in the
            // restaurant vertical no case then matches and the footer gets an empty list.
            var deliveryStatus = SOSelectionViewModel?.DeliveryStatus;
            Thickness thickness = new Thickness(0, 0, 0, 5);

            if (AppSettings.WebReporter.CurrentVertical.IsRestaurantVertical)
            {
                if (deliveryStatus == Resources.OrderAccepted)
                {
                    tempList.Add(new TabControlDetail()
                    {
                        ButtonName = Resources.CancelOrder,
                        ClickAction = CancelSalesOrderCommand,
                        Style = (Style)(System.Windows.Application.Current.Resources["SessionFooterEndSessionButtonStyle"]),
                        Visibility = Visibility.Collapsed,
                        Foreground = (System.Windows.Media.SolidColorBrush)(System.Windows.Application.Current.Resources["CloseSessionForegroundBrush"]),
                        LabelMargin = thickness,
                    });
                    tempList.Add(new TabControlDetail()
                    {
                        ButtonName = Resources.kot_print,
                        ClickAction = SOSelectionViewModel.KOTPrintCommand,
                        Style = (Style)(System.Windows.Application.Current.Resources["SessionFooterCashOutButtonStyle"]),
                        Visibility = Visibility.Collapsed,
                        Foreground = (System.Windows.Media.SolidColorBrush)(System.Windows.Application.Current.Resources["Foreground"]),
                        LabelMargin = thickness,
                    });
                    tempList.Add(new TabControlDetail()
                    {
                        ButtonName = Resources.Food_ready,
                        ClickAction = FoodReadyCommand,
                        Style = (Style)(System.Windows.Application.Current.Resources["SessionFooterCashOutBlueButtonStyle"]),
                        Visibility = Visibility.Collapsed,
                        Foreground = (System.Windows.Media.SolidColorBrush)(System.Windows.Application.Current.Resources["SessionMenuForegroundBrush"]),
                        LabelMargin = thickness,
                    });

                }
                else if (deliveryStatus == Resources.OrderFullSales ||
                         deliveryStatus == "FullSales" ||
                         deliveryStatus == "Out for Delivery" ||
                         deliveryStatus == "Delivery scheduled")
                {
                    // Both the localized Resources.OrderFullSales and the raw "FullSales" text
                    // match this case, so it holds whichever form the status arrives in.
                    tempList.Add(new TabControlDetail()
                    {
                        ButtonName = Resources.CancelOrder,
                        ClickAction = CancelSalesOrderCommand,
                        Style = (Style)(System.Windows.Application.Current.Resources["SessionFooterEndSessionButtonStyle"]),
                        Visibility = Visibility.Collapsed,
                        Foreground = (System.Windows.Media.SolidColorBrush)(System.Windows.Application.Current.Resources["CloseSessionForegroundBrush"]),
                        LabelMargin = thickness,
                    });
                    tempList.Add(new TabControlDetail()
                    {
                        ButtonName = Resources.Preview,
                        ClickAction = SOSelectionViewModel.PrintPreviewClickCommand,
                        Style = (Style)(System.Windows.Application.Current.Resources["SessionFooterCashOutButtonStyle"]),
                        Visibility = Visibility.Collapsed,
                        Foreground = (System.Windows.Media.SolidColorBrush)(System.Windows.Application.Current.Resources["Foreground"]),
                        LabelMargin = thickness,
                    });
                    tempList.Add(new TabControlDetail()
                    {
                        ButtonName = Resources.Invoice__print,
                        ClickAction = SOSelectionViewModel.ReprintClickCommand,
                        Style = (Style)(System.Windows.Application.Current.Resources["SessionFooterCashOutButtonStyle"]),
                        Visibility = Visibility.Collapsed,
                        Foreground = (System.Windows.Media.SolidColorBrush)(System.Windows.Application.Current.Resources["Foreground"]),
                        LabelMargin = thickness,
                    });

                }
                else if (deliveryStatus == Resources.OrderCancelled || deliveryStatus == "Completed")
                {
                    // Hiding the footer here leaves tempList empty, so SalesOrderFooterMenus is
                    // still replaced, with an empty list.
                    FooterMenuVisibility = Visibility.Collapsed;
                }
                // A separate if, not part of the chain above, so it is checked after that chain;
                // e.g. deliveryStatus "Ordered" matches none of the earlier cases and ends with
                // only Reject and Accept.
                if (deliveryStatus == "Ordered")
                {
                    tempList.Add(new TabControlDetail()
                    {
                        ButtonName = Resources.Reject,
                        ClickAction = RejectOrderCommand,
                        Style = (Style)(System.Windows.Application.Current.Resources["SessionFooterEndSessionButtonStyle"]),
                        Visibility = Visibility.Collapsed,
                        Foreground = (System.Windows.Media.SolidColorBrush)(System.Windows.Application.Current.Resources["CloseSessionForegroundBrush"]),
                        LabelMargin = thickness,
                    });
                    tempList.Add(new TabControlDetail()
                    {
                        ButtonName = Resources.Accept_Order,
                        ClickAction = ConfirmOrderCommand,
                        Style = (Style)(System.Windows.Application.Current.Resources["SessionFooterCashOutBlueButtonStyle"]),
                        Visibility = Visibility.Collapsed,
                        Foreground = (System.Windows.Media.SolidColorBrush)(System.Windows.Application.Current.Resources["SessionMenuForegroundBrush"]),
                        LabelMargin = thickness,
                    });
                }
            }
            else
            {
                // Without third-party login access, a ReprintSOCommonSelectionViewModel is built
                // for the selected order so its cancel and edit commands can be bound; each of
                // those buttons is added only when its setting allows it.
                if (!AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
                {
                    // The reprint model's selection view model is replaced each time the footer is
                    // rebuilt, so the bound commands act on the current order.
                    Model.ReprintViewModel.ReprintSOCommonSelectionViewModel = new ReprintSOCommonSelectionViewModel(Model.ReprintViewModel, SOSelectionViewModel.SalesOrder);

                    if (AppSettings.WebReporter.ConfigurationFactory.SalesOrderCancel)
                    {
                        tempList.Add(new TabControlDetail()
                        {
                            ButtonName = Resources.CancelOrder,
                            ClickAction = Model.ReprintViewModel.ReprintSOCommonSelectionViewModel.SOCancelClickCommand,
                            Style = (Style)(System.Windows.Application.Current.Resources["SOSIFooterEndSessionButtonStyle"]),
                            Visibility = Visibility.Collapsed,
                            Foreground = (System.Windows.Media.SolidColorBrush)(System.Windows.Application.Current.Resources["Foreground"]),
                            LabelMargin = thickness,
                        });
                    }

                    if (AppSettings.WebReporter.ConfigurationFactory.SalesOrderEdit)
                    {
                        tempList.Add(new TabControlDetail()
                        {
                            ButtonName = Resources.EditOrder,
                            ClickAction = Model.ReprintViewModel.ReprintSOCommonSelectionViewModel.SOEditClickCommand,
                            Style = (Style)(System.Windows.Application.Current.Resources["SOSIFooterEndSessionButtonStyle"]),
                            Visibility = Visibility.Collapsed,
                            Foreground = (System.Windows.Media.SolidColorBrush)(System.Windows.Application.Current.Resources["Foreground"]),
                            LabelMargin = thickness,
                        });
                    }
                }

                // Preview and Print are added for every order outside the restaurant vertical,
                // whatever its status.
                tempList.Add(new TabControlDetail()
                {
                    ButtonName = Resources.Preview,
                    ClickAction = SOSelectionViewModel.PrintPreviewClickCommand,
                    Style = (Style)(System.Windows.Application.Current.Resources["SOSIFooterEndSessionButtonStyle"]),
                    Visibility = Visibility.Collapsed,
                    Foreground = (System.Windows.Media.SolidColorBrush)(System.Windows.Application.Current.Resources["Foreground"]),
                    LabelMargin = thickness,
                });
                tempList.Add(new TabControlDetail()
                {
                    ButtonName = Resources.Print,
                    ClickAction = SOSelectionViewModel.ReprintClickCommand,
                    Style = (Style)(System.Windows.Application.Current.Resources["SOSIFooterEndSessionButtonStyle"]),
                    Visibility = Visibility.Collapsed,
                    Foreground = (System.Windows.Media.SolidColorBrush)(System.Windows.Application.Current.Resources["Foreground"]),
                    LabelMargin = thickness,
                });
                if (SOSelectionViewModel.SalesOrder.CanManuallyFulfill)
                {
                    tempList.Add(new TabControlDetail()
                    {
                        ButtonName = Resources.MarkAsFulfilled,
                        ClickAction = SOSelectionViewModel.MarkAsFulfillCommand,
                        Style = (Style)(System.Windows.Application.Current.Resources["SOSIFooterEndSessionButtonStyle"]),
                        Visibility = Visibility.Collapsed,
                        Foreground = (System.Windows.Media.SolidColorBrush)(System.Windows.Application.Current.Resources["Foreground"]),
                        LabelMargin = thickness,
                    });
                }
                // Decline is offered only when Status is exactly "Pending".
                if (SOSelectionViewModel.SalesOrder.Status == "Pending")
                {
                    tempList.Add(new TabControlDetail()
                    {
                        ButtonName = Resources.DeclineOrder,
                        ClickAction = SOSelectionViewModel.DeclineOrderCommand,
                        Style = (Style)(System.Windows.Application.Current.Resources["SOSIFooterEndSessionButtonStyle"]),
                        Visibility = Visibility.Collapsed,
                        Foreground = (System.Windows.Media.SolidColorBrush)(System.Windows.Application.Current.Resources["Foreground"]),
                        LabelMargin = thickness,
                    });
                }

                // Undo fulfillment needs at least one product with FulfilledQuantity above 0 and a
                // status other than Draft, Cancelled, Pending or Void; e.g. quantities 0 and 2
                // with status "Confirmed" add the button, the same products with "Pending" do not.
                if (SOSelectionViewModel.SalesOrder.Products.Any(i => i.FulfilledQuantity > 0) && !(SOSelectionViewModel.SalesOrder.Status == "Draft" || SOSelectionViewModel.SalesOrder.Status == "Cancelled" || SOSelectionViewModel.SalesOrder.Status == "Pending" || SOSelectionViewModel.SalesOrder.Status == "Void"))
                {

                    tempList.Add(new TabControlDetail()
                    {
                        ButtonName = Resources.UndoFulfillment,
                        ClickAction = SOSelectionViewModel.UndoFulfillCommand,
                        Style = (Style)(System.Windows.Application.Current.Resources["SOSIFooterEndSessionButtonStyle"]),
                        Visibility = Visibility.Collapsed,
                        Foreground = (System.Windows.Media.SolidColorBrush)(System.Windows.Application.Current.Resources["Foreground"]),
                        LabelMargin = thickness,
                    });
                }
                // Draft and Pending orders get Confirm and never Generate Invoice, because the
                // invoice case is the else branch of this test.
                if (SOSelectionViewModel.SalesOrder.Status == "Draft" || SOSelectionViewModel.SalesOrder.Status == "Pending")
                {
                    tempList.Add(new TabControlDetail()
                    {
                        ButtonName = Resources.SalesOrderConfirm,
                        ClickAction = SOSelectionViewModel.ConfirmOrderCommand,
                        Style = (Style)(System.Windows.Application.Current.Resources["SessionFooterCashOutBlueButtonStyle"]),
                        Visibility = Visibility.Collapsed,
                        Foreground = (System.Windows.Media.SolidColorBrush)(System.Windows.Application.Current.Resources["SessionMenuForegroundBrush"]),
                        LabelMargin = thickness,
                    });
                }
                else if ((!AppSettings.WebReporter.AppType.ThirdPartyLoginAccess && SOSelectionViewModel.SalesOrder.Status != "Full supply") || (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess && (SOSelectionViewModel.SalesOrder.Status == "Confirmed" || SOSelectionViewModel.SalesOrder.Status == "Closed") && (SOSelectionViewModel.SalesOrder.BilledStatus == "Partially Invoiced" || SOSelectionViewModel.SalesOrder.BilledStatus == "Not Invoiced")))
                {
                    // Without third-party login access, Generate Invoice shows for any status
                    // except "Full supply"; with it, only for "Confirmed" or "Closed" orders whose
                    // BilledStatus is "Partially Invoiced" or "Not Invoiced". E.g. third-party,
                    // "Closed", "Not Invoiced" adds it; non-third-party "Full supply" does not.
                    tempList.Add(new TabControlDetail()
                    {
                        ButtonName = Resources.Generate_Invoice,
                        ClickAction = GenerateInvoiceCommand,
                        Style = (Style)(System.Windows.Application.Current.Resources["SessionFooterCashOutBlueButtonStyle"]),
                        Visibility = Visibility.Collapsed,
                        Foreground = (System.Windows.Media.SolidColorBrush)(System.Windows.Application.Current.Resources["SessionMenuForegroundBrush"]),
                        LabelMargin = thickness,
                    });
                }
            }
            // The list replaces SalesOrderFooterMenus in one assignment, also when empty.
            SalesOrderFooterMenus = tempList;

        }

        /// <summary>
        /// Sums the prices of the order-level modifiers attached to one product line by matching
        /// each modifier's ItemRowNo to the product's RowNo; returns 0 when the order has no
        /// modifiers or none match.
        /// </summary>
        public double GetSelectedModifierPrice(SalesOrderCommonProduct SOProduct, Product product, SalesOrderCommon sale)
        {
            double modifierPrice = 0;
            if (!ListHelper.IsNullOrEmpty(sale.Modifiers))
            {

                // E.g. modifiers with ItemRowNo 1, 1, 2 and prices 0.5, 1.0, 2.0 give 1.5 for a
                // product with RowNo 1 and 2.0 for RowNo 2.
                foreach (var selectedModifier in sale.Modifiers.Where(a => a.ItemRowNo == SOProduct.RowNo))
                {

                    modifierPrice = modifierPrice + selectedModifier.Price;

                }

            }
            return modifierPrice;
        }

        /// <summary>
        /// Resets the screen to an empty cart of MainCartType; the print-screen flag of the current
        /// cart segment is cleared first, because the old model is replaced right after.
        /// </summary>
        public void ClearSalesOrderScreen()
        {
            if (Model.CartSegment != null)
            {
                Model.CartSegment.IsPrintScreen = false;
            }
            // CreateNewSalesModel must run before Model is reassigned, since the new
            // SalesViewModel is read from Model.Model only once it has been created.
            Model.Model.CreateNewSalesModel(cartType: MainCartType);
            Model = Model.Model.SalesViewModel;
           
        }

        /// <summary>
        /// Opens the sales-order screen when sales orders are allowed by configuration or
        /// third-party login access is on; otherwise shows the user-menu message for the SalesOrder
        /// menu entry.
        /// </summary>
        public async void LoadSalesOrderView()
        {
            if (AppSettings.WebReporter.ConfigurationFactory.AllowSalesOrderOption || AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
            {
                // IsBusy is cleared before InitiateSalesOrder is started in the background through
                // ExecuteAsync.
                IsBusy = false;
                ExecuteAsync(token => InitiateSalesOrder());
            }
            else if(!AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
            {
                // Reached only when the first condition failed, so ThirdPartyLoginAccess is
                // already false here and the message shows whenever sales orders are not allowed.
                AlertHelper.ShowUserMenuMessage(EnumHelper.GetResourceDescription(AppSettings.MenuList.SalesOrder));
            }

        }
        #endregion
    }
}
