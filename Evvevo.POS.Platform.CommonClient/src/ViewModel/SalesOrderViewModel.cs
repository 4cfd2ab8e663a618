/*
 * Backs the sales order screen with bindable state. Each property setter stores its value and
 * raises a change notification so the view refreshes. The constructor fills lookup lists from
 * settings: cancel reasons, third-party search modes, online order statuses and order types. It
 * then selects defaults, and those selections run their setters' side effects. Incoming orders
 * arrive through NewSalesOrder, which queues them newest-first in ListOfNewOrders, may prepend
 * them to SalesOrderItems, and updates the "n/total" text and the next/previous buttons. Changing
 * SelectedOrdertype resets the search state and reloads orders, and SelectedOrder opens the chosen
 * order through SaleOrder.
 */
using Evvevo.POS.Core;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Domain.Models.SalesOrder;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.DataBase.Models.SaleOrder;
using Evvevo.POS.DataAccess;
using Evvevo.POS.DataAccess.DBAccess;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.DomainHelper;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Platform.CommonClient.View;
using Evvevo.POS.Platform.Sales;
using Evvevo.POS.WPF.Shared.ViewModel;
using Newtonsoft.Json;
using Quartz;
using Quartz.Impl;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Media;
using SQLiteNetExtensions.Extensions;
using OrderType = Evvevo.POS.Core.Domain.Models.SalesOrder.OrderType;

namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    public partial class SalesOrderViewModel : ViewModelBase<SalesViewModel>
    {

        public bool IsCloseWindowEvent { get; set; } = false;

        private bool isKOTNeeded = false;
        private object content;
        private Visibility showVirtualKeypadVisibility;
        private Visibility salesListVisibility;
        private Visibility refreshButtonVisibility;
        private Visibility addButtonVisibility;
        private Visibility showSalesOrderTabMenus = Visibility.Collapsed;
        private Visibility nextButtonVisibility = Visibility.Collapsed;
        private Visibility previousButtonVisibility = Visibility.Collapsed;
        private bool showVirtualKeypad;
        private bool isSearchEnabled = true;
        private Visibility toastMsgVisibility = Visibility.Collapsed;
        /// <summary>
        /// Set to true by the SelectedOnlineOrderStatus setter whenever an online order status is
        /// chosen.
        /// </summary>
        private bool isStatusFilter = false;
        /// <summary>
        /// When true, NewSalesOrder takes the branch that makes the incoming order the current one
        /// even if another is already on display; that branch sets it back to false.
        /// </summary>
        private bool isChangeOrder = false;
        private Visibility confirmOrderToastMsgVisibility = Visibility.Collapsed;
        private object salesListContent;
        private List<Evvevo.POS.CoreHelper.DataBase.Models.SalesOrderCommon> salesOrderItems;
        private IEnumerable<TabControlDetail> salesOrderFooterMenus;
        private IEnumerable<TabControlDetail> orderArrivedFooterMenus;
        private IEnumerable<TabControlDetail> orderArrivedMenus;
        private IEnumerable<TabControlDetail> salesOrderMenus;
        private IEnumerable<TabControlDetail> salesOrderSubMenu;
        private IEnumerable<Evvevo.POS.CoreHelper.DataBase.Models.Sale> saleInvoices;
        private string salesOrderNo;
        private TabControlDetail selectedSalesOrderMenus;
        private string salesOrderSearchWaterMark;
        private ThirdPartySalesOrderSearchItem selectedThirdPartSalesOrderMode;
        private Visibility showInVoiceNumberWithSO;
        private Visibility sectionBorderVisibiity;
        private ReprintMode selectedReprintMode;
        private string toastMsgText;
        private string orderArrivedText;
        /// <summary>
        /// Queue of arrived orders with the newest at index 0. NewSalesOrder changes it in place
        /// with Insert, which raises no notification; only assigning a whole list through this
        /// setter does.
        /// </summary>
        public List<Evvevo.POS.CoreHelper.DataBase.Models.SalesOrderCommon> ListOfNewOrders
        {
            get
            {
                return listOfNewOrders;
            }
            set
            {
                listOfNewOrders = value;
                OnPropertyChanged("ListOfNewOrders");
            }
        }
        private string selectedCancelReason;
        private Visibility footerMenuVisibility;
        private List<string> cancelReasons;
        private ThirdPartyOnlineOrderStatusItem selectedOnlineOrderStatus;
        private string searchEmptyText;
        private Evvevo.POS.CoreHelper.DataBase.Models.SalesOrderCommon newOrder;
        /// <summary>
        /// Null until the constructor assigns an empty list, and NewSalesOrder dereferences it on
        /// every non-null assignment.
        /// </summary>
        private List<Evvevo.POS.CoreHelper.DataBase.Models.SalesOrderCommon> listOfNewOrders;
        private bool isNetworkConnected;
        private SoundPlayer mediaPlayer;
        public bool IsNotificationWindowOpen { get; set; }


        #region Command
        private ICommand confirmSOOrderCommand;
        private Visibility hideBackButton;
        private double backButtonWidth;
        /// <summary>
        /// Stored by the view and read only by the SelectedOrder setter, to ignore selection
        /// changes caused by the Up and Down arrow keys.
        /// </summary>
        private Key keyPressed;
        private ModifierKeys modifiers;
        public Window NotificationUI { get; set; }
        private SalesOrderCommon selectedOrder;
        private string newInvoiceCount;
        private string updateStatusOrderToastMsg;
        private string voidReason;
        private Visibility isRestuarantVerticalVisibility;
        private Visibility declineOrderVisibility;
        /// <summary>
        /// Backing field for SelectedOrdertype; it can hold null when no saved order type matches.
        /// </summary>
        private OrderTypeSettings selectedOrderType;

        /// <summary>
        /// Delivery boy details info
        /// </summary>
        public Evvevo.POS.CoreHelper.DataBase.Models.SaleOrder.RiderInfo RiderInfo { get; set; }
        #endregion Command

        /// <summary>
        /// SalesOrderSearchViewModel is created before SelectedThirdPartSalesOrderMode and
        /// SelectedOrdertype are assigned, because both setters dereference it. Moving those
        /// assignments above its creation would throw.
        /// </summary>
        public SalesOrderViewModel(SalesViewModel model)
            : base(model)
        {
            Log.Info("SO inside Constructor");
            // The add button needs both the vertical flag and AllowSalesOrderCreate equal to 1 or
            // above 2. For example, 0 or 2 hides it, while 1 or 3 shows it. The refresh button
            // depends only on the vertical flag and is its inverse.
            AddButtonVisibility = (AppSettings.WebReporter.CurrentVertical.IsAddSalesOrderOptionRequired && (AppSettings.WebReporter.ConfigurationFactory.AllowSalesOrderCreate == 1 || AppSettings.WebReporter.ConfigurationFactory.AllowSalesOrderCreate > 2)).ToVisibility();
            RefreshButtonVisibility = AppSettings.WebReporter.CurrentVertical.IsAddSalesOrderOptionRequired.ToInverseVisibility();
            SalesOrderSearchViewModel = new SOSearchViewModel(this);
            SaleRepositry = new SaleRepositryAccess();
            // Cancel reasons are kept twice: as enum values in AllCancelReason and as resource
            // descriptions in CancelReasons, which is built in the same order so the two lists
            // correspond by index.
            AllCancelReason = EnumHelper.GetValues<SalesOrderCancelReason>();
            CancelReasons = new List<string>();
            CheckNetworkConnection();
            foreach (var item in AllCancelReason)
            {
                CancelReasons.Add(item.GetResourceDescription());
            }
            ThirdPartySOSearch = new ObservableCollection<Evvevo.POS.Core.Domain.Models.SalesOrder.ThirdPartySalesOrderSearchItem>();

            // Reprinting starts in the FromMailbox mode.
            SelectedReprintMode = ReprintMode.FromMailbox;

            foreach (var item in SalesOrderModeSettings.ThirdPartySalesOrderSearchValues)
            {
                ThirdPartySOSearch.Add(new Evvevo.POS.Core.Domain.Models.SalesOrder.ThirdPartySalesOrderSearchItem { Name = item, Description = item.GetResourceDescription() });
            }

            OnlineOrdersStatus = new ObservableCollection<ThirdPartyOnlineOrderStatusItem>();

            foreach (var item in SalesOrderModeSettings.ThirdPartyOnlineOrderStatusValues)
            {
                OnlineOrdersStatus.Add(new ThirdPartyOnlineOrderStatusItem { Name = item, Description = item.GetResourceDescription() });
            }

            // Assigning the first configured search mode runs its setter, which sets the
            // watermark, the search module and ShowInVoiceNumberWithSO for that mode.
            SelectedThirdPartSalesOrderMode = ThirdPartySOSearch?.FirstOrDefault();

            OrderTypes = new ObservableCollection<OrderTypeSettings>();
            IEnumerable<OrderType> orderTypes = OrderModeSettings.Values;

            foreach (var item in orderTypes)
            {
                OrderTypes.Add(new OrderTypeSettings() { Type = item, Name = item.GetResourceDescription() });
            }

            // Reuses the saved order type when one in OrderTypes has the same Type, otherwise the
            // first entry. The setter triggers an order reload and writes the choice back to
            // AppSettings.WebReporter.OrderType, so a saved type with no match is replaced by
            // null.
            SelectedOrdertype = AppSettings.WebReporter.OrderType != null ? OrderTypes.FirstOrDefault(i => i.Type == AppSettings.WebReporter.OrderType.Type) : OrderTypes.FirstOrDefault();

            Model.IsProductAvailable = false;

            // This comes after the two selections above, so its watermark overrides the ones their
            // setters assigned. The setter appends the search shortcut key in brackets to either
            // resource text.
            SalesOrderSearchWaterMark = !AppSettings.WebReporter.AppType.SalesActAsOrder ? Resources.Type_here_to_search : Resources.Reprint_SearchBy_OrderNo;
            ShowVirtualKeypad = false;
            ShowSalesOrderTabMenus = Visibility.Collapsed;
            ShowVirtualKeypadVisibility = Model.IsVirtualKeyBoardRequired.ToVisibility();
            IsRestuarantVerticalVisibility = AppSettings.WebReporter.CurrentVertical.IsRestaurantVertical.ToVisibility();
            DeclineOrderVisibility = AppSettings.WebReporter.AppType.ThirdPartyLoginAccess.ToVisibility();
            // Orders must not be assigned to NewSalesOrder before this line, because that setter
            // reads ListOfNewOrders.
            ListOfNewOrders = new List<SalesOrderCommon>();
            Log.Info("SO Constructor End");
        }
        private int pageNo = 1;
        private Visibility loadingPrevious = Visibility.Collapsed;
        private Visibility loadingNew = Visibility.Collapsed;
        private Visibility newInvoiceVisibility = Visibility.Collapsed;

        public System.Windows.Visibility HideBackButton
        {
            get { return hideBackButton; }
            set
            {
                hideBackButton = value;
                OnPropertyChanged("HideBackButton");
            }
        }
        public Visibility IsRestuarantVerticalVisibility
        {
            get { return isRestuarantVerticalVisibility; }
            set
            {
                isRestuarantVerticalVisibility = value; OnPropertyChanged("IsRestuarantVerticalVisibility");
            }
        }

        public Visibility DeclineOrderVisibility
        {
            get { return declineOrderVisibility; }
            set
            {
                declineOrderVisibility = value; OnPropertyChanged("DeclineOrderVisibility");
            }
        }
        public bool IsSearchEnabled
        {
            get
            {
                return isSearchEnabled;
            }
            set
            {
                isSearchEnabled = value;
                OnPropertyChanged("IsSearchEnabled");
            }
        }

        /// <summary>
        /// Assigning null clears the current order silently: the queue, the text and the buttons
        /// keep their old values and no notification is raised.
        /// </summary>
        public Evvevo.POS.CoreHelper.DataBase.Models.SalesOrderCommon NewSalesOrder
        {
            get
            {
                return newOrder;
            }
            set
            {
                if (value == null)
                {
                    newOrder = null;
                    return;
                }

                // The argument is true only when no order was being shown, which separates a first
                // arrival from arrivals while one is already displayed.
                PlayAudioAsync(newOrder == null);


                // This branch makes the incoming order the current one. It runs for the first
                // order on display or when isChangeOrder asked for a switch.
                if (isChangeOrder || (newOrder == null))
                {
                    // Because && binds tighter than ||, this inserts when the queue is empty, or
                    // when no order is shown and the queue lacks this Id. During a change with an
                    // order already shown, the queue is left as is.
                    if (newOrder == null && ListOfNewOrders.Any() && ListOfNewOrders.FirstOrDefault(a => a.Id == value.Id) == null || !ListOfNewOrders.Any())
                    {
                        ListOfNewOrders.Insert(0, value);
                    }

                    // The order is prepended to the visible list only while the sales order view
                    // is the current content and its Id is not already listed. A new list is
                    // assigned through SalesOrderItems instead of inserting in place, so the
                    // property's setter runs.
                    if (Model.Model.Content is SalesOrderView && SalesOrderItems.FirstOrDefault(a => a.Id == value.Id) == null)
                    {
                        string deliveryDate = string.Empty;
                        GetDefaultFormattedDate(value, false, out deliveryDate);
                        value.DisplayDeliveryTime = deliveryDate;
                        List<SalesOrderCommon> salesOrderList = SalesOrderItems.ToList();
                        salesOrderList.Insert(0, value);
                        SalesOrderItems = new List<SalesOrderCommon>(salesOrderList); ;
                    }

                    newOrder = value;
                    isChangeOrder = false;
                }
                else
                {
                    if (ListOfNewOrders.Count > 0 && ListOfNewOrders.FirstOrDefault(a => a.Id == value.Id) == null)
                    {
                        ListOfNewOrders.Insert(0, value);
                    }
                    else
                    {
                        return;
                    }
                }
                // Finds the 1-based position of the order on display. New arrivals go to index 0,
                // so each one pushes the current order down. Example: showing A at 1/1, then B
                // arrives, giving [B, A], and A becomes 2/2. If the current order is not in the
                // queue, IndexOf gets null and returns -1, giving 0.
                int currentOrderNoOfNewOrder = ListOfNewOrders.IndexOf(ListOfNewOrders.FirstOrDefault(a => a.Id == NewSalesOrder.Id)) + 1;

                OrderArrivedText = "New Order arrived - " + currentOrderNoOfNewOrder + "/" + ListOfNewOrders.Count;

                // With several queued orders, both buttons show, except that the first position
                // hides Previous and the last hides Next. For example, 2/3 shows both and 3/3
                // shows only Previous. A single order hides both, and an empty queue leaves them
                // as they were.
                if (ListOfNewOrders.Count > 1)
                {
                    NextButtonVisibility = Visibility.Visible;
                    PreviousButtonVisibility = Visibility.Visible;

                    if (currentOrderNoOfNewOrder == 1)
                    {
                        NextButtonVisibility = Visibility.Visible;
                        PreviousButtonVisibility = Visibility.Collapsed;
                    }
                    else if (currentOrderNoOfNewOrder == ListOfNewOrders.Count)
                    {
                        NextButtonVisibility = Visibility.Collapsed;
                        PreviousButtonVisibility = Visibility.Visible;
                    }
                }
                else if (ListOfNewOrders.Count == 1)
                {
                    NextButtonVisibility = Visibility.Collapsed;
                    PreviousButtonVisibility = Visibility.Collapsed;
                }
                AssignOrderArrivedMenuValues();
                AssignOrderArrivedFooterMenus();
                OnPropertyChanged("NewSalesOrder");
            }
        }

        public string SearchEmptyText
        {
            get
            {
                return searchEmptyText;
            }
            set
            {
                searchEmptyText = value;
                OnPropertyChanged("SearchEmptyText");
            }
        }

        public string ToastMsgText
        {
            get
            {
                return toastMsgText;
            }

            set
            {
                toastMsgText = value;
                OnPropertyChanged("ToastMsgText");
            }
        }

        /// <summary>
        /// Filled once in the constructor from OrderModeSettings.Values, with display names taken
        /// from resources.
        /// </summary>
        public ObservableCollection<OrderTypeSettings> OrderTypes { get; set; }

        public string OrderArrivedText
        {
            get
            {
                return orderArrivedText;
            }

            set
            {
                orderArrivedText = value;
                OnPropertyChanged("OrderArrivedText");
            }
        }

        public OrderTypeSettings SelectedOrdertype
        {
            get
            {
                return selectedOrderType;
            }

            set
            {
                // Changing the order type resets the search UI: tags, paging (PageNo set to 0),
                // watermark and search text. It then reloads orders with an empty search. The
                // field and AppSettings.WebReporter.OrderType are updated only after that reload
                // call returns.
                SalesOrderSearchViewModel.ShowSearchResetButton = Visibility.Collapsed;
                SalesOrderSearchViewModel.ShowSearchTextBox = Visibility.Visible;
                SalesOrderSearchViewModel.ShowRepintComboForThirdParty = AppSettings.WebReporter.AppType.SalesActAsOrder ? Visibility.Visible : Visibility.Collapsed;

                if (SalesOrderSearchViewModel.TagItems.Count > 0)
                {
                    SalesOrderSearchViewModel.TagItems.Clear();
                }

                PageNo = 0;
                // The order-number mode gets the order-number watermark, and every other mode gets
                // the customer-or-mobile one.
                this.SalesOrderSearchWaterMark = SelectedThirdPartSalesOrderMode?.Name == ThirdPartySalesOrderSearch.OrderNumber ? Resources.Reprint_SearchBy_OrderNo : Resources.SearchCustomerOrMobile;
                SalesOrderSearchViewModel.SearchText = string.Empty;
                SalesOrderSearchViewModel.SearchTextContent = string.Empty;
                IsFilterIsInProcess = true;
                GetSalesOrderCommonAccess(string.Empty, 0, false, false, false, false, false, false);
                selectedOrderType = value;
                AppSettings.WebReporter.OrderType = value;
                OnPropertyChanged("SelectedOrdertype");
            }
        }

        public Visibility OrderNoVisibility { get; set; }

        public Visibility ToastMsgVisibility
        {
            get
            {
                return toastMsgVisibility;
            }

            set
            {
                toastMsgVisibility = value;
                OnPropertyChanged("ToastMsgVisibility");
            }
        }

        public Visibility ConfirmOrderToastMsgVisibility
        {
            get
            {
                return confirmOrderToastMsgVisibility;
            }

            set
            {
                confirmOrderToastMsgVisibility = value;
                OnPropertyChanged("ConfirmOrderToastMsgVisibility");
            }
        }

        public string UpdateStatusOrderToastMsg
        {
            get
            {
                return updateStatusOrderToastMsg;
            }

            set
            {
                updateStatusOrderToastMsg = value;
                OnPropertyChanged("UpdateStatusOrderToastMsg");
            }
        }

        public SalesOrderCommon SelectedOrder
        {
            get
            {
                return selectedOrder;
            }
            set
            {
                // Arrow-key moves in the list are ignored unless Shift is held or the left mouse
                // button is down. The setter returns without storing, so the order is neither
                // selected nor opened.
                if (Modifiers != ModifierKeys.Shift && Mouse.LeftButton != MouseButtonState.Pressed && ((KeyPressed == Key.Down || KeyPressed == Key.Up)))
                {
                    return;
                }

                // Reassigning the same order does nothing, which prevents it from being opened
                // twice. Null is stored and notified, but SaleOrder is not called.
                if (selectedOrder == value)
                {
                    return;
                }

                selectedOrder = value;
                OnPropertyChanged("SelectedOrder");

                if (value != null)
                {
                    SaleOrder(value);
                }
            }
        }

        /// <summary>
        /// Plain holder with no change notification, written by the view for the SelectedOrder
        /// setter.
        /// </summary>
        public Key KeyPressed
        {
            get
            {
                return keyPressed;
            }

            set
            {
                keyPressed = value;
            }
        }

        public ModifierKeys Modifiers
        {
            get
            {
                return modifiers;
            }

            set
            {
                modifiers = value;
            }
        }


        public Visibility OrderRefNoVisibility { get; set; }


        public string SelectedCancelReason
        {
            get
            {
                return selectedCancelReason;
            }
            set
            {
                selectedCancelReason = value;
                OnPropertyChanged("SelectedCancelReason");
            }
        }

        public ReprintMode SelectedReprintMode
        {
            get
            {
                return selectedReprintMode;
            }

            set
            {
                selectedReprintMode = value;
                OnPropertyChanged("SelectedReprintMode");
            }
        }


        public SOCommonSelectionViewModel SOSelectionViewModel { get; set; }
        public IEnumerable<SalesOrderCancelReason> AllCancelReason { get; set; }

        public List<string> CancelReasons
        {
            get
            {
                return cancelReasons;
            }

            set
            {
                cancelReasons = value;
                OnPropertyChanged("CancelReasons");
            }
        }
        public SOSearchViewModel SalesOrderSearchViewModel { get; set; }
        public SaleRepositryAccess SaleRepositry { get; set; }

        public ObservableCollection<Evvevo.POS.Core.Domain.Models.SalesOrder.ThirdPartySalesOrderSearchItem> ThirdPartySOSearch { get; set; }

        public ObservableCollection<ThirdPartyOnlineOrderStatusItem> OnlineOrdersStatus { get; set; }

        public ThirdPartyOnlineOrderStatusItem SelectedOnlineOrderStatus
        {
            get
            {
                return selectedOnlineOrderStatus;
            }

            // In the restaurant vertical, choosing a status switches searching to the OrderStatus
            // module. In every vertical the search is reset and the status filter flag is set.
            set
            {
                selectedOnlineOrderStatus = value;
                OnPropertyChanged("SelectedOnlineOrderStatus");

                if (AppSettings.WebReporter.CurrentVertical.IsRestaurantVertical)
                {
                    this.SalesOrderSearchViewModel.CurrentSearchModule = SearchModule.OrderStatus;
                }

                this.SalesOrderSearchViewModel.ResetSearch();
                this.isStatusFilter = true;
            }
        }

        public ThirdPartySalesOrderSearchItem SelectedThirdPartSalesOrderMode
        {
            get
            {
                return selectedThirdPartSalesOrderMode;
            }

            set
            {
                // Only the OrderNumber and Customer modes change anything beyond storing and
                // notifying. Each clears the search only if text is present, sets its own
                // watermark and search module, shows the invoice number, and refocuses the search
                // box. Other names are only stored. The setter dereferences value, so null throws
                // here.
                selectedThirdPartSalesOrderMode = value;

                //3D Searching
                if (value.Name == ThirdPartySalesOrderSearch.OrderNumber)
                {
                    if (!string.IsNullOrEmpty(SalesOrderSearchViewModel.SearchTextContent))
                    {
                        SalesOrderSearchViewModel.ResetSearch();
                    }

                    SalesOrderSearchWaterMark = Resources.Reprint_SearchBy_OrderNo;
                    SalesOrderSearchViewModel.CurrentSearchModule = SearchModule.InvoiceNo;
                    ShowInVoiceNumberWithSO = Visibility.Visible;
                    SalesOrderSearchViewModel.Focus();
                }
                else if (value.Name == ThirdPartySalesOrderSearch.Customer)
                {

                    if (!string.IsNullOrEmpty(SalesOrderSearchViewModel.SearchTextContent))
                    {
                        SalesOrderSearchViewModel.ResetSearch();
                    }

                    SalesOrderSearchWaterMark = Resources.SearchCustomerOrMobile;
                    SalesOrderSearchViewModel.CurrentSearchModule = SearchModule.Customer;
                    ShowInVoiceNumberWithSO = Visibility.Visible;
                    SalesOrderSearchViewModel.Focus();
                }

                OnPropertyChanged("SelectedThirdPartSalesOrderMode");
            }
        }

        public Visibility ShowInVoiceNumberWithSO
        {
            get
            {
                return showInVoiceNumberWithSO;
            }

            set
            {
                showInVoiceNumberWithSO = value;
                OnPropertyChanged("ShowInVoiceNumberWithSO");
            }
        }

        public Visibility FooterMenuVisibility
        {
            get
            {
                return footerMenuVisibility;
            }

            set
            {
                footerMenuVisibility = value;
                OnPropertyChanged("FooterMenuVisibility");
            }
        }

        #region Properties
        public IEnumerable<Evvevo.POS.CoreHelper.DataBase.Models.Sale> SaleInvoices
        {
            get
            {
                return saleInvoices;
            }
            set
            {
                saleInvoices = value;

                OnPropertyChanged("SaleInvoices");
            }
        }

        public string SalesOrderSearchWaterMark
        {
            get
            {
                return salesOrderSearchWaterMark;
            }

            set
            {
                // Decorates the text as "{value} [{key}]", with the key looked up from the
                // shortcut repository on every set. The getter returns the decorated text, so
                // writing it back decorates it again: "X [k]" becomes "X [k] [k]".
                salesOrderSearchWaterMark = string.Format("{0} [{1}]", value, new ShortcutRepositryAccess().GetKey(Model.Model.SyncHelper.SyncEngine, "search"));

                OnPropertyChanged("SalesOrderSearchWaterMark");
            }
        }



        /// <summary>
        /// To get or set Selected TabControlDetail.
        /// </summary>
        public TabControlDetail SelectedSalesOrderMenus
        {
            get
            {
                return selectedSalesOrderMenus;
            }

            set
            {
                selectedSalesOrderMenus = value;
                OnPropertyChanged("SelectedSalesOrderMenus");
            }
        }


        public string SalesOrderNo
        {
            get
            {
                return salesOrderNo;
            }

            set
            {
                salesOrderNo = value;
                OnPropertyChanged("SalesOrderNo");
            }
        }


        public string VoidReason
        {
            get
            {
                return voidReason;
            }

            set
            {
                voidReason = value;
                // Any non-empty reason enables the void button, including one made only of spaces.
                // Null or "" disables it.
                VoidButtonEnabled = string.IsNullOrEmpty(value) ? false : true;
                OnPropertyChanged("VoidReason");
            }
        }
        private bool voidButtonEnabled = false;
        public bool VoidButtonEnabled
        {
            get
            {
                return voidButtonEnabled;
            }
            set
            {
                voidButtonEnabled = value;
                OnPropertyChanged("VoidButtonEnabled");
            }
        }
        /// <summary>
        /// To get or set SalesOrderSubMenu.
        /// </summary>
        public IEnumerable<TabControlDetail> SalesOrderSubMenu
        {
            get
            {
                return salesOrderSubMenu;
            }

            set
            {
                salesOrderSubMenu = value;
                OnPropertyChanged("SalesOrderSubMenu");
            }
        }

        public bool IsNetworkConnected
        {
            get
            {
                return isNetworkConnected;
            }

            set
            {
                isNetworkConnected = value;
                OnPropertyChanged("IsNetworkConnected");
            }
        }

        public string NewInvoiceCount
        {
            get
            {
                return newInvoiceCount;
            }

            set
            {
                newInvoiceCount = value;
                OnPropertyChanged("NewInvoiceCount");
            }
        }
        /// <summary>
        /// Auto-property without change notification, so the view is not told when a different list
        /// is assigned.
        /// </summary>
        public List<SalesOrderCommon> LoadedNewInvoice { get; set; }
        #endregion
    }
}
