/*
 * Runs the sales-invoice screen: it loads invoices into SalesItems, shows the list or an empty or
 * first-run screen, and opens one invoice with its tabs, labels and footer buttons. Loading runs
 * on a background task through ExecuteAsync. LoadSalesCommonAsync fills SalesItems, and a success
 * callback then picks which view to show. Picking a row goes through Sale, SalesSelectionBasedOnId
 * and SalesSelectionAction, which fetch the full sale, add product and customer details, and build
 * the menus. SalesItems, PageNo, UnsyncedInvoices, SelectedInvoicetype and the search view model
 * are shared by refresh, paging, new-invoice polling and sync. A loop started by the constructor
 * keeps IsNetworkConnected current and offers offline data when the connection drops.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Domain.Models.SalesOrder;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.Platform.CommonClient.Helpers;
using Evvevo.POS.Platform.CommonClient.View;
using Evvevo.POS.Platform.CommonClient.View.Transaction.SalesOrder;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    /// <summary>
    /// View model for the invoice list and invoice detail. The base class gives it the parent
    /// SalesViewModel as Model, and Model.Model is the top-level window model whose Content is the
    /// whole page.
    /// </summary>
    public class SalesInvoiceViewModel : ViewModelBase<SalesViewModel>
    {
        #region Private Variables

        private ICommand addCommand;
        private ICommand cancelCommand;
        private object content;
        private Visibility showVirtualKeypadVisibility;
        private Visibility showSalesTabMenus;
        private Visibility salesListVisibility;
        private Visibility refreshButtonVisibility;
        private Visibility addButtonVisibility;
        private Visibility nextButtonVisibility;
        private Visibility previousButtonVisibility;
        private bool showVirtualKeypad;
        private ICommand fullCloseCommand;
        private ICommand saleClickCommand;
        private ICommand refreshScreenCommand;
        private ICommand overViewClickCommand;
        private ICommand invoicesClickCommand;
        private ICommand invoicePrintCommand;
        private ICommand exitCommand;
        private ICommand proceedCommand;
        private ICommand confirmOrderCommand;
        private ICommand keyPadEnableCommand;
        private ICommand closeNotificationWindow;
        private ICommand goToNextOrderCommand;
        private ICommand goToPreviousOrderCommand;
        private object salesListContent;
        /// <summary>
        /// Current rows of the list. They are always replaced with a new list rather than changed
        /// in place, so the property setter raises a change notification each time.
        /// </summary>
        private List<Sale> salesItems;
        private IEnumerable<TabControlDetail> salesFooterMenus;
        private IEnumerable<TabControlDetail> orderArrivedFooterMenus;
        private IEnumerable<TabControlDetail> orderArrivedMenus;
        private IEnumerable<TabControlDetail> salesMenus;
        private IEnumerable<TabControlDetail> salesOrderSubMenu;
        private IEnumerable<Sale> saleInvoices;
        private string salesNo;
        private TabControlDetail selectedSalesOrderMenus;
        private string salesOrderSearchWaterMark;
        private Visibility sectionBorderVisibiity;
        private ReprintMode selectedReprintMode;
        private string selectedCancelReason;
        private Visibility footerMenuVisibility;
        private Visibility toastMsgVisibility;
        private bool isSearchEnabled;
        private List<string> cancelReasons;
        private string searchEmptyText;
        private bool isStatusFilter;
        private List<Sale> listOfNewOrders;
        /// <summary>
        /// The unsynced invoice count kept as text for binding. RefreshSalesScreen, LoadNew and
        /// LoadSalesCommonAsync read it back with Convert.ToInt64, which turns a null string into
        /// 0.
        /// </summary>
        private string unsyncedInvoices;
        private ICommand syncNowCommand;
        private Visibility unsyncVisibility;
        private Visibility syncingVisibility;
        private ICommand salesCommand;
        private Visibility syncSuccessVisibility;
        private bool isNetworkConnected;
        private Visibility noInterenetVisibility;
        private Visibility interenetRestoreVisibility;
        private ThirdPartySalesSearchItem selectedThirdPartSalesOrderMode;
        private Visibility hideBackButton;
        private ModifierKeys modifiers;

        #endregion

        /// <summary>
        /// The order of steps matters. SalesInvoiceSearchViewModel is created before
        /// SelectedInvoicetype is assigned, because that setter uses it and starts the first load.
        /// </summary>
        public SalesInvoiceViewModel(SalesViewModel model) : base(model)
        {
            Log.Info("SI inside Constructor", null, "");
            AddButtonVisibility = AppSettings.WebReporter.CurrentVertical.IsAddSalesOrderOptionRequired.ToVisibility();
            RefreshButtonVisibility = AppSettings.WebReporter.CurrentVertical.IsAddSalesOrderOptionRequired.ToInverseVisibility();
            // Not awaited, so the network-polling loop starts on a background task and keeps
            // running while the constructor continues.
            CheckNetworkConnection();
            IsNetworkConnected = AppSettings.WebReporter.IsInternetAvailable();
            // The first banner state comes from a direct check, so the screen is correct before
            // the polling loop reports anything.
            NoInterenetVisibility = IsNetworkConnected ? Visibility.Collapsed : Visibility.Visible;
            SalesInvoiceSearchViewModel = new SalesInvoiceSearchViewModel(this);
            SaleRepositry = new SaleRepositryAccess();
            // Runs before any load, because LoadSalesCommonAsync reads UnsyncedInvoices to decide
            // whether local unsynced sales go in front of the server results.
            CheckUnsyncedBills();
            LoadOfflineBill = false;
            SalesOrderSearchWaterMark = Evvevo.POS.Core.Properties.Resources.Reprint_SearchBy_InvoiceNo;
            ShowVirtualKeypad = false;
            Model.IsProductAvailable = false;
            ThirdPartySaleSearch = new ObservableCollection<ThirdPartySalesSearchItem>();
            // Builds the search-mode choices, such as order number or customer, and shows each one
            // with its resource description.
            foreach (ThirdPartySalesSearch search in SalesOrderModeSettings.ThirdPartySalesOrderSearchValues)
            {
                ThirdPartySaleSearch.Add(new ThirdPartySalesSearchItem { Name = search, Description = EnumHelper.GetResourceDescription(search) });
            }
            InvoiceTypes = new ObservableCollection<InvoiceTypeSettings>();
            // Builds the invoice-type filter choices; each entry has its enum value and a display
            // name.
            foreach (InvoiceType type in InvoiceModeSettings.Values)
            {
                InvoiceTypes.Add(new InvoiceTypeSettings { Type = type, Name = EnumHelper.GetResourceDescription(type) });
            }
            // Restores the last filter saved in AppSettings. If nothing is saved, or the saved
            // type is no longer in the list, the first entry is used. For example, a saved type of
            // paid selects the paid entry. Assigning the property also starts a load through its
            // setter.
            SelectedInvoicetype = AppSettings.WebReporter.InvoiceType == null ? InvoiceTypes.FirstOrDefault() : InvoiceTypes.FirstOrDefault(i => i.Type == AppSettings.WebReporter.InvoiceType.Type) ?? InvoiceTypes.FirstOrDefault();
            Model.CheckNetworkConnectionStop = false;
            // Going through the setter sets the search watermark and search module and focuses
            // search; with an empty mode list it would get null and throw.
            SelectedThirdPartSalesMode = ThirdPartySaleSearch?.FirstOrDefault();
            ShowSalesTabMenus = Visibility.Collapsed;
            ShowVirtualKeypadVisibility = Model.IsVirtualKeyBoardRequired.ToVisibility();
            ListOfNewOrders = new List<Sale>();
            Log.Info("SI Constructor End", null, "");
        }

        #region public variables
        public bool IsNotificationWindowOpen { get; set; }
        public bool IsCloseWindowEvent { get; set; } = false;
        /// <summary>
        /// No other member in this class reads or writes this list after the constructor sets it.
        /// </summary>
        public List<Sale> ListOfNewOrders
        {
            get { return listOfNewOrders; }
            set { listOfNewOrders = value; OnPropertyChanged(nameof(ListOfNewOrders)); }
        }
        public Visibility HideBackButton { get => hideBackButton; set { hideBackButton = value; OnPropertyChanged(nameof(HideBackButton)); } }
        public bool IsNetworkConnected { get => isNetworkConnected; set { isNetworkConnected = value; OnPropertyChanged(nameof(IsNetworkConnected)); } }
        string invoiceTypeContent;
        public string InvoiceTypeContent { get { return invoiceTypeContent; } set { invoiceTypeContent = value; OnPropertyChanged("InvoiceTypeContent"); } }
        string toastMsgText;
        public string ToastMsgText { get { return toastMsgText; } set { toastMsgText = value; OnPropertyChanged("ToastMsgText"); } }
        public Visibility NoInterenetVisibility { get => noInterenetVisibility; set { noInterenetVisibility = value; OnPropertyChanged(nameof(NoInterenetVisibility)); } }
        public string UnsyncedInvoices { get => unsyncedInvoices; set { unsyncedInvoices = value; OnPropertyChanged("UnsyncedInvoices"); } }
        public bool IsSearchEnabled { get => isSearchEnabled; set { isSearchEnabled = value; OnPropertyChanged(nameof(IsSearchEnabled)); } }
        int pageNo;
        /// <summary>
        /// Page counter for server paging. RefreshSalesScreen resets it to 1, a filter change
        /// resets it to 0, and LoadMore adds one before each request.
        /// </summary>
        public int PageNo { get { return pageNo; } set { pageNo = value; OnPropertyChanged("PageNo"); } }
        public string SearchEmptyText { get => searchEmptyText; set { searchEmptyText = value; OnPropertyChanged(nameof(SearchEmptyText)); } }
        public Visibility ToastMsgVisibility { get => toastMsgVisibility; set { toastMsgVisibility = value; OnPropertyChanged(nameof(ToastMsgVisibility)); } }
        Visibility tryAgainToast;
        public Visibility TryAgainToast { get => tryAgainToast; set { tryAgainToast = value; OnPropertyChanged(nameof(TryAgainToast)); } }

        string toastMsgContent;
        public string ToastMsgContent { get { return toastMsgContent; } set { toastMsgContent = value; OnPropertyChanged("ToastMsgContent"); } }
        public Visibility RecordToastMsgVisibility { get => recordToastMsgVisibility; set { recordToastMsgVisibility = value; OnPropertyChanged(nameof(RecordToastMsgVisibility)); } }
        public Visibility OrderRefNoVisibility { get; set; }

        public SalesInvoiceSelectionViewModel SalesInvoiceSelectionViewModel { get; set; }

        Sale selectedSale;
        /// <summary>
        /// The row the user has chosen. Setting a new non-null value opens that invoice through
        /// Sale.
        /// </summary>
        public Sale SelectedSale
        {
            get
            {
                return selectedSale;
            }
            set
            {
                // While KeyPressed holds Up or Down and Shift is not held, changes from the list
                // are ignored. Moving through rows with the arrow keys therefore does not fetch
                // each invoice; Enter, through ExecuteEnterCommand, or a click opens the row.
                if (Modifiers != ModifierKeys.Shift && (KeyPressed == Key.Down || KeyPressed == Key.Up))
                {
                    return;
                }
                // Sale assigns SelectedSale again with the same object; this check stops that
                // second call from opening the invoice twice.
                if (selectedSale == value)
                {
                    return;
                }
                selectedSale = value;
                OnPropertyChanged(nameof(SelectedSale));
                if (value != null)
                {
                    Sale(value);
                }
            }
        }

        public SalesInvoiceSearchViewModel SalesInvoiceSearchViewModel { get; set; }

        public SaleRepositryAccess SaleRepositry { get; set; }

        Key keyPressed;
        /// <summary>
        /// Set from outside this class and raises no notification; only the SelectedSale setter
        /// reads it.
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
        /// <summary>
        /// Switching the search mode clears any typed search, then sets the watermark and the
        /// SearchModule the search view model uses. Only OrderNumber and Customer are handled;
        /// other modes only store the value. The value must not be null, because its Name is read
        /// at once.
        /// </summary>
        public ThirdPartySalesSearchItem SelectedThirdPartSalesMode
        {
            get { return selectedThirdPartSalesOrderMode; }
            set
            {
                selectedThirdPartSalesOrderMode = value;
                if (value.Name == ThirdPartySalesSearch.OrderNumber)
                {
                    if (!string.IsNullOrEmpty(SalesInvoiceSearchViewModel.SearchTextContent))
                    {
                        this.SalesInvoiceSearchViewModel.ResetSearch();
                    }
                    this.SalesOrderSearchWaterMark = Evvevo.POS.Core.Properties.Resources.Reprint_SearchBy_InvoiceNo;
                    this.SalesInvoiceSearchViewModel.CurrentSearchModule = SearchModule.InvoiceNo;
                    SalesInvoiceSearchViewModel.Focus();
                }
                else if (value.Name == ThirdPartySalesSearch.Customer)
                {
                    if (!string.IsNullOrEmpty(SalesInvoiceSearchViewModel.SearchTextContent))
                    {
                        this.SalesInvoiceSearchViewModel.ResetSearch();
                    }
                    this.SalesOrderSearchWaterMark = Evvevo.POS.Core.Properties.Resources.SearchCustomerOrMobile;
                    this.SalesInvoiceSearchViewModel.CurrentSearchModule = SearchModule.Customer;
                    SalesInvoiceSearchViewModel.Focus();
                }
                OnPropertyChanged(nameof(SelectedThirdPartSalesMode));
            }
        }
        #endregion

        #region Property Implementation
        public Visibility UnsyncVisibility { get => unsyncVisibility; set { unsyncVisibility = value; OnPropertyChanged(nameof(UnsyncVisibility)); } }
        /// <summary>
        /// Marks that the offline prompt has already been shown for the current loss of connection,
        /// so the polling loop does not ask again until the connection returns and the flag is
        /// cleared.
        /// </summary>
        public bool LoadOfflineBill { get { return loadOfflineBill; } set { loadOfflineBill = value; OnPropertyChanged("LoadOfflineBill"); } }
        public Visibility OfflineEmptyScreen
        {
            get
            {
                return offlineEmptyScreen;
            }
            set
            {
                offlineEmptyScreen = value;
                OnPropertyChanged("OfflineEmptyScreen");
            }
        }
        public Visibility OnlineEmptyScreen
        {
            get
            {
                return onlineEmptyScreen;
            }
            set
            {
                onlineEmptyScreen = value;
                OnPropertyChanged("OnlineEmptyScreen");
            }
        }
        bool refreshSyncInProgress;

        /// <summary>
        /// Guard for RefreshSalesScreen; while true, further refresh calls return at once.
        /// </summary>
        public bool RefreshSyncInProgress
        {
            get { return refreshSyncInProgress; }
            set { refreshSyncInProgress = value; OnPropertyChanged("RefreshSyncInProgress"); }
        }
        bool viewOfflinePresent;
        /// <summary>
        /// True while the offline-data dialog is open, so the polling loop and Sale cannot open a
        /// second one.
        /// </summary>
        public bool ViewOfflinePresent
        {
            get { return viewOfflinePresent; }
            set { viewOfflinePresent = value; OnPropertyChanged("ViewOfflinePresent"); }
        }
        /// <summary>
        /// True from a filter change until SalesCommonSuccessFinal runs; LoadNew does nothing while
        /// it is set.
        /// </summary>
        public bool IsFilterChangeInprocess { get; set; } = false;
        /// <summary>
        /// Starts ProcessInternetCheck on a thread-pool thread and finishes only when that loop
        /// ends. The constructor does not await it.
        /// </summary>
        public async Task CheckNetworkConnection()
        {
            var status = await Task.Run(() => ProcessInternetCheck());
        }

        /// <summary>
        /// Polls connectivity in a loop. The stopwatch is local and never stopped, so in practice
        /// the loop ends only when the parent's SalesInvoiceViewModel becomes null. When the
        /// connection comes back while the no-internet banner is showing, it swaps to the restored
        /// banner and clears LoadOfflineBill. When the connection drops, it offers offline data
        /// once and then sets LoadOfflineBill.
        /// </summary>
        public async Task<bool> ProcessInternetCheck()
        {
            Stopwatch Stopwatch = Stopwatch.StartNew();
            while (true)
            {
                IsNetworkConnected = AppSettings.WebReporter.IsInternetAvailable();
                if (Model.Model.SalesViewModel.SalesInvoiceViewModel == null || !Stopwatch.IsRunning)
                {
                    break;
                }
                if (NoInterenetVisibility == Visibility.Visible && isNetworkConnected == true)
                {
                    NoInterenetVisibility = Visibility.Collapsed;
                    InterenetRestoreVisibility = Visibility.Visible;
                    LoadOfflineBill = false;
                }
                else if (isNetworkConnected)
                {
                    // Clears the flag through the field, so no change notification is raised in
                    // this case.
                    loadOfflineBill = false;
                }

                if (!isNetworkConnected)
                {
                    // Prompts only when the prompt has not been handled yet and the user is not
                    // already viewing offline data, which is shown by the visible no-internet
                    // banner.
                    if (!LoadOfflineBill && NoInterenetVisibility != Visibility.Visible)
                    {
                        await ViewOfflineData();
                        LoadOfflineBill = true;
                    }
                }
            }

            return true;
        }
        /// <summary>
        /// Asks whether to show offline data. On Yes it shows the no-internet banner and reloads
        /// with an empty filter; LoadSalesCommonAsync then asks the repository for local data,
        /// because the internet check fails. The restored banner is hidden in every case.
        /// </summary>
        private async Task ViewOfflineData()
        {
            if (ViewOfflinePresent)
            {
                return;
            }
            ViewOfflinePresent = true;
            SalesInvoiceSearchViewModel.Focus();
            var dialogResult = AlertHelper.ViewOfflineData();
            if (dialogResult == DialogResult.Yes)
            {
                NoInterenetVisibility = Visibility.Visible;
                GetSalesOrderCommonAccess(string.Empty, 0, false, false, false);
            }
            InterenetRestoreVisibility = Visibility.Collapsed;
            ViewOfflinePresent = false;
        }

        /// <summary>
        /// Waits synchronously for the local count of inactive, unsynced sales. A count of 3 sets
        /// the text to "3" and shows the unsync banner; a count of 0 hides the banner.
        /// </summary>
        public void CheckUnsyncedBills()
        {
            OperationResult<int> result = new SaleRepositryAccess().GetSalesInActiveCount(Model.Model.SyncHelper.SyncEngine, CancellationToken.None).Result;
            UnsyncedInvoices = result.Result.ToString();
            UnsyncVisibility = result.Result > 0 ? Visibility.Visible : Visibility.Collapsed;
        }
        /// <summary>
        /// Runs on the background task that Sale starts. It fetches the full invoice, then adjusts
        /// the copy held by SalesInvoiceSelectionViewModel, which Sale has already created, and
        /// rebuilds the tab menu. isRecordpayment forces the payments tab to appear.
        /// </summary>
        public async Task<OperationResult<object>> SalesSelectionOption(object sale, CancellationToken token,bool isRecordpayment=false)
        {
            var operation = await SalesSelectionBasedOnId(sale, token);
            Sale sales = operation.Result as Sale;
            if (operation.Result != null)
            {
                SalesInvoiceSelectionViewModel.SalesInvoice = sales;
                SalesInvoiceSelectionViewModel.CounterSourceVisibility = !string.IsNullOrEmpty(SalesInvoiceSelectionViewModel.SalesInvoice.Channel) ? Visibility.Visible : Visibility.Collapsed;
                // Keeps a PaymentStatus that is already set; only an empty one is worked out from
                // the payments and amounts.
                SalesInvoiceSelectionViewModel.SalesInvoice.PaymentStatus = string.IsNullOrEmpty(SalesInvoiceSelectionViewModel.SalesInvoice.PaymentStatus) ? PaymentStatus(sales) : SalesInvoiceSelectionViewModel.SalesInvoice.PaymentStatus;
                // Payments with processing type credit_sale or due_bill are removed, so the
                // payments tab and its count show only money actually received.
                SalesInvoiceSelectionViewModel.SalesInvoice.Payments = SalesInvoiceSelectionViewModel.SalesInvoice.Payments.Where(i => i.ProcessingType != "credit_sale" && i.ProcessingType != "due_bill").ToList();
                // When offline, the order number shown is replaced by the prefixed order number,
                // if the sale has one.
                if (!AppSettings.WebReporter.IsInternetAvailable() && !string.IsNullOrEmpty(sales.SalesActAsOrderNoWithPrefix))
                {
                    SalesInvoiceSelectionViewModel.SalesInvoice.SalesOrderNo = sales.SalesActAsOrderNoWithPrefix;
                }
                SalesOrderTabMenu(isRecordpayment);
            }
            return operation;
        }

        /// <summary>
        /// Schedules a list load on a background task with a progress message. A non-empty filter
        /// counts as a search: isSearch is forced to true and the result goes to
        /// LoadSalesSearchSuccess. An empty filter goes to LoadSalesCommonSuccess. Both paths end
        /// with SalesCommonSuccessFinal. The catch only covers errors raised while the job is being
        /// scheduled.
        /// </summary>
        public void GetSalesOrderCommonAccess(string filter, long customerId = 0, bool isCustomerSearch = false, bool isOrderStatusSearch = false, bool isSearch = false)
        {
            base.IsBusy = false;
            Model.Model.IsBusy = false;
            try
            {
                if (!string.IsNullOrEmpty(filter))
                {
                    ExecuteAsync(async token => await Task.Run(() => LoadSalesCommonAsync(filter, customerId, isCustomerSearch, token, true)), LoadSalesSearchSuccess, ShowWindowHelper.ShowError, null, SalesCommonSuccessFinal, true, true,
                    Evvevo.POS.Core.Properties.Resources.WPF_Shared_Task_InProgress, false, Model.Model, false, null);
                }
                else
                {
                    ExecuteAsync(async token => await Task.Run(() => LoadSalesCommonAsync(filter, customerId, isCustomerSearch, token, isSearch)), LoadSalesCommonSuccess, ShowWindowHelper.ShowError, null, SalesCommonSuccessFinal, true, true,
                    Evvevo.POS.Core.Properties.Resources.WPF_Shared_Task_InProgress, false, Model.Model, false, null);
                }
            }
            catch (Exception ex)
            {
                InternalException exceptions = ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.BusinessLogic, ErrorCode.SOSI, ExceptionType.INFO, true);
                Log.Error(exceptions, System.Reflection.MethodInfo.GetCurrentMethod());
                ClientException.ShowError(exceptions);
            }
        }

        /// <summary>
        /// Reports whether the parent currently shows a screen that leaving should clear: a reprint
        /// screen with its view model, the save-sales view, or a sales-return cart whose product is
        /// not available.
        /// </summary>
        public bool IsClearScreensApplicable()
        {
            if (Model.Model.SalesViewModel.CartSegment.IsPrintScreen && Model.Model.SalesViewModel.ReprintViewModel != null)
            {
                return true;
            }
            if (Model.Model.SalesViewModel.CartSegment.IsSaveSalesScreen && Model.Model.Content is View.SaveSales)
            {
                return true;
            }
            if (Model.Model.SalesViewModel.CartSegment.CartType == Evvevo.POS.Core.Domain.Models.CartType.SalesReturn && Model.Model.SalesViewModel.SalesReturnViewModel != null && !Model.Model.SalesViewModel.IsProductAvailable)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Enter opens the focused list row by assigning its Sale to SelectedSale, which then opens
        /// it through the setter.
        /// </summary>
        private async void ExecuteEnterCommand()
        {
            if (System.Windows.Input.Keyboard.FocusedElement != null && Keyboard.FocusedElement is ListViewItem)
            {
                ListViewItem focusedControl = (ListViewItem)Keyboard.FocusedElement;
                this.SelectedSale = (Sale)focusedControl.Content;
            }
        }

        /// <summary>
        /// Builds the detail tabs. Overview is always first and is selected. The payments tab
        /// appears when the invoice has at least one payment or paymentreceived is true, and its
        /// label shows the count; with 2 payments the Payment_Received text is formatted with 2.
        /// The credits tab appears only when credit details exist.
        /// </summary>
        public void SalesOrderTabMenu(bool paymentreceived=false)
        {
            List<TabControlDetail> menus = new List<TabControlDetail>();
            menus.Add(new TabControlDetail { ButtonName = Evvevo.POS.Core.Properties.Resources.OverView, ClickAction = OverViewClickCommand });

            if (SalesInvoiceSelectionViewModel.SalesInvoice != null && SalesInvoiceSelectionViewModel.SalesInvoice.Payments != null && SalesInvoiceSelectionViewModel.SalesInvoice.Payments.Count() > 0 || paymentreceived)
            {
                menus.Add(new TabControlDetail { ButtonName = string.Format(CultureInfo.InvariantCulture, Evvevo.POS.Core.Properties.Resources.Payment_Received, SalesInvoiceSelectionViewModel.SalesInvoice.Payments?.Count() ?? 0), ClickAction = InvoicesClickCommand });
            }

            if (SalesInvoiceSelectionViewModel.SalesInvoice != null && SalesInvoiceSelectionViewModel.SalesInvoice.SaleCnDetails != null && SalesInvoiceSelectionViewModel.SalesInvoice.SaleCnDetails.Count() > 0)
            {
                menus.Add(new TabControlDetail { ButtonName = string.Format("{0} ({1})", Evvevo.POS.Core.Properties.Resources.Credits_Applied, SalesInvoiceSelectionViewModel.SalesInvoice.SaleCnDetails?.Count()), ClickAction = CreditAppliedClickCommand });
            }
            SalesMenus = menus;
            SelectedSalesMenus = SalesMenus.FirstOrDefault();
        }

        /// <summary>
        /// Builds the label and value pairs at the top of the detail view. The customer label uses
        /// the first customer's name, then CustomerNameForDisplay, then "-". Payment status shows
        /// Pending_Collection as UnPaid, and its colour brush is looked up by that text plus
        /// "ForegroundBrush".
        /// </summary>
        public void AssignSalesSubMenuValues()
        {
            if (SalesInvoiceSelectionViewModel == null)
                return;
            List<TabControlDetail> values = new List<TabControlDetail>();

            values.Add(new TabControlDetail
            {
                LabelName = Evvevo.POS.Core.Properties.Resources.CUSTOMER_TOUCH_UI,
                LabelValues = SalesInvoiceSelectionViewModel.SalesInvoice.Customers?.Count() > 0 ? SalesInvoiceSelectionViewModel.SalesInvoice.Customers.FirstOrDefault().Name : !string.IsNullOrEmpty(SalesInvoiceSelectionViewModel.SalesInvoice.CustomerNameForDisplay) ? SalesInvoiceSelectionViewModel.SalesInvoice.CustomerNameForDisplay : "-",
                FillColor = (SolidColorBrush)Application.Current.Resources["Foreground"],
                Visibility = Visibility.Visible,
                ShowActiveList = Visibility.Collapsed,
                ShowClosedList = Visibility.Visible,
                LabelMargin = new Thickness(0, 5, 40, 0),
                LabelWidth = 175,
            });
            values.Add(new TabControlDetail
            {
                LabelName = Evvevo.POS.Core.Properties.Resources.SalesOrderAmount,
                LabelValues = SalesInvoiceSelectionViewModel.SalesInvoice.TotalAmountWithCurrency,
                FillColor = (SolidColorBrush)Application.Current.Resources["Foreground"],
                Visibility = Visibility.Visible,
                ShowActiveList = Visibility.Collapsed,
                ShowClosedList = Visibility.Visible,
                LabelMargin = new Thickness(0, 5, 40, 0),
                LabelWidth = 150,
            });
            var deliveryStatus = SalesInvoiceSelectionViewModel.DeliveryStatus == "FullSales" ? Evvevo.POS.Core.Properties.Resources.OrderFullSales : SalesInvoiceSelectionViewModel.DeliveryStatus;
            var paymentStatus = SalesInvoiceSelectionViewModel.SalesInvoice.PaymentStatus == Evvevo.POS.Core.Properties.Resources.Pending_Collection ? Evvevo.POS.Core.Properties.Resources.UnPaid : SalesInvoiceSelectionViewModel.SalesInvoice.PaymentStatus;
            values.Add(new TabControlDetail
            {
                LabelName = Evvevo.POS.Core.Properties.Resources.payment_status.ToUpper(),
                LabelValues = paymentStatus,
                FillColor = (SolidColorBrush)Application.Current.Resources[paymentStatus + "ForegroundBrush"],
                Visibility = Visibility.Visible,
                ShowActiveList = Visibility.Collapsed,
                ShowClosedList = Visibility.Visible,
                LabelMargin = new Thickness(0, 5, 40, 0),
                LabelWidth = 150,
            });

            // The associated order number is shown when it is set and is not "0"; for third-party
            // login "0" is also shown. Otherwise a non-empty shipment status is shown, with its
            // brush looked up by status text plus "Foreground".
            if (!string.IsNullOrEmpty(SalesInvoiceSelectionViewModel.SalesInvoice.SalesOrderNo) && (SalesInvoiceSelectionViewModel.SalesInvoice.SalesOrderNo != "0" || AppSettings.WebReporter.AppType.ThirdPartyLoginAccess))
            {
                values.Add(new TabControlDetail
                {
                    LabelName = Evvevo.POS.Core.Properties.Resources.Associated_Sales_order,
                    LabelValues = SalesInvoiceSelectionViewModel.SalesInvoice.SalesOrderNo.ToString(),
                    FillColor = (SolidColorBrush)Application.Current.Resources["Foreground"],
                    Visibility = Visibility.Visible,
                    ShowActiveList = Visibility.Collapsed,
                    ShowClosedList = Visibility.Visible,
                    LabelMargin = new Thickness(0, 5, 40, 0),
                    LabelWidth = 150,
                });
            }
            else if(!string.IsNullOrEmpty(SalesInvoiceSelectionViewModel.SalesInvoice.ShipmentStatus))
            {
                values.Add(new TabControlDetail
                {
                    LabelName = Evvevo.POS.Core.Properties.Resources.DELIVERY_STATUS,
                    LabelValues = SalesInvoiceSelectionViewModel.SalesInvoice.ShipmentStatus,
                    FillColor = (SolidColorBrush)Application.Current.Resources[SalesInvoiceSelectionViewModel.SalesInvoice.ShipmentStatus+ "Foreground"],
                    Visibility = Visibility.Visible,
                    ShowActiveList = Visibility.Collapsed,
                    ShowClosedList = Visibility.Visible,
                    LabelMargin = new Thickness(0, 5, 40, 0),
                    LabelWidth = 150,
                });
            }

            SalesSubMenu = values;
        }

        /// <summary>
        /// Without internet it shows the sales-order internet error. Otherwise it does a full
        /// refresh, which itself syncs first when the unsynced count is above zero.
        /// </summary>
        public async void SyncNow()
        {
            if (!AppSettings.WebReporter.IsInternetAvailable())
            {
                AlertHelper.SaleOrderInternetError();
                return;
            }
            RefreshSalesScreen();
        }
        /// <summary>
        /// Pushes locally stored unsynced sales to the server and switches the syncing, unsync and
        /// success banners. On success it also hides the parent's offline-bill warning and starts a
        /// 3000 ms timer, which is not awaited, to hide the success banner. On failure the unsync
        /// banner comes back.
        /// </summary>
        public async Task SyncProcess()
        {
            if (!AppSettings.WebReporter.IsInternetAvailable())
            {
                AlertHelper.SaleOrderInternetError();
                return;
            }
            SyncingVisibility = Visibility.Visible;
            UnsyncVisibility = Visibility.Collapsed;
            OperationResult<bool> postResults = await new SaleRepositryAccess().SyncUnsyncedSales(Model.Model.SyncHelper.SyncEngine, CancellationToken.None);
            if (postResults.Result)
            {
                SyncingVisibility = Visibility.Collapsed;
                SyncSuccessVisibility = Visibility.Visible;
                Model.OfflineBillWarning = Visibility.Collapsed;
                HideTextBlockAfterDelayAsync(3000);
            }
            else
            {
                SyncingVisibility = Visibility.Collapsed;
                UnsyncVisibility = Visibility.Visible;
            }
        }
        public async Task HideTextBlockAfterDelayAsync(int delayMilliseconds)
        {
            // Wait for the specified delay
            await Task.Delay(delayMilliseconds);

            // Set the visibility back to collapsed after the delay
            SyncSuccessVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Builds the footer buttons for the open invoice; each entry starts Collapsed. Outside
        /// third-party login it first creates a ReprintSelectionViewModel for this invoice, because
        /// the Cancel and Edit buttons bind to its commands. Preview and Print are always added.
        /// </summary>
        public void AssignSalesFooterMenu()
        {
            FooterMenuVisibility = Visibility.Visible;
            List<TabControlDetail> menu = new List<TabControlDetail>();
            string deliveryStatus = SalesInvoiceSelectionViewModel?.DeliveryStatus;

            // Common LabelMargin for all buttons
            var labelMargin = new Thickness(0, 0, 0, 5);
            if (!AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
            {
                Model.ReprintViewModel.ReprintSelectionModel = new ReprintSelectionViewModel(Model.ReprintViewModel, SalesInvoiceSelectionViewModel.SalesInvoice);
                // Copies the products from the list row in SelectedSale, or an empty list, into
                // the reprint model.
                Model.ReprintViewModel.ReprintSelectionModel.SaleProducts = new ObservableCollection<SaleProduct>(SelectedSale?.Products ?? new List<SaleProduct>());
                // Cancel Bill needs all of these: cancelling is not restricted for the base
                // product, the user has ALWCANCEL, the bill was fetched live by id, its status is
                // active with case ignored, and the configuration does not call the service sale.
                if (!AppSettings.WebReporter.CurrentBaseProduct.RestrictBillCancel && AppSettings.WebReporter.GetUserConfigBoolValues("ALWCANCEL") && SalesInvoiceSelectionViewModel.SalesInvoice.IsLiveFetchedBill && "active".Equals(SalesInvoiceSelectionViewModel.SalesInvoice.Status, StringComparison.OrdinalIgnoreCase) && !AppSettings.WebReporter.ConfigurationFactory.ShouldCallServiceSale)
                {
                    menu.Add(new TabControlDetail { ButtonName = Evvevo.POS.Core.Properties.Resources.Cancel_Bill, ClickAction = Model.ReprintViewModel.ReprintSelectionModel.BillCancelClickCommand, Style = (Style)Application.Current.Resources["SOSIFooterEndSessionButtonStyle"], Visibility = Visibility.Collapsed, Foreground = (SolidColorBrush)Application.Current.Resources["Foreground"], LabelMargin = labelMargin });
                }

                // Add Edit Bill if user has permission to do so
                if (AppSettings.WebReporter.CurrentBaseProduct.IsBillEditOption && AppSettings.WebReporter.GetUserConfigBoolValues("SALEDIT") && SalesInvoiceSelectionViewModel.SalesInvoice.IsLiveFetchedBill && "active".Equals(SalesInvoiceSelectionViewModel.SalesInvoice.Status, StringComparison.OrdinalIgnoreCase))
                {
                    menu.Add(new TabControlDetail { ButtonName = Evvevo.POS.Core.Properties.Resources.Edit_Bill, ClickAction = Model.ReprintViewModel.ReprintSelectionModel.BillEditClickCommand, Style = (Style)Application.Current.Resources["SOSIFooterEndSessionButtonStyle"], Visibility = Visibility.Collapsed, Foreground = (SolidColorBrush)Application.Current.Resources["Foreground"], LabelMargin = labelMargin });
                }
            }
            menu.Add(new TabControlDetail { ButtonName = Evvevo.POS.Core.Properties.Resources.Preview, ClickAction = SalesInvoiceSelectionViewModel.PrintPreviewClickCommand, Style = (Style)Application.Current.Resources["SOSIFooterEndSessionButtonStyle"], Visibility = Visibility.Collapsed, Foreground = (SolidColorBrush)Application.Current.Resources["Foreground"], LabelMargin = labelMargin });
            menu.Add(new TabControlDetail { ButtonName = Evvevo.POS.Core.Properties.Resources.Print, ClickAction = SalesInvoiceSelectionViewModel.ReprintClickCommand, Style = (Style)Application.Current.Resources["SOSIFooterEndSessionButtonStyle"], Visibility = Visibility.Collapsed, Foreground = (SolidColorBrush)Application.Current.Resources["Foreground"], LabelMargin = labelMargin } );

            // Third-party login only: Undo Fulfillment is offered for shipped or fulfilled
            // invoices that have no order number and are not Draft or Void.
            if ((SalesInvoiceSelectionViewModel.SalesInvoice.ShipmentStatus == "Shipped" || SalesInvoiceSelectionViewModel.SalesInvoice.ShipmentStatus == "Fulfilled")
                && string.IsNullOrEmpty(SalesInvoiceSelectionViewModel.SalesInvoice.SalesOrderNo)
                && SalesInvoiceSelectionViewModel.SalesInvoice.Status != "Draft"
                && SalesInvoiceSelectionViewModel.SalesInvoice.Status != "Void" && AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
            {
                menu.Add(new TabControlDetail
                {
                    ButtonName = Evvevo.POS.Core.Properties.Resources.UndoFulfillment,
                    ClickAction = SalesInvoiceSelectionViewModel.UndoFulfillCommand,
                    Style = (Style)Application.Current.Resources["SessionFooterCashOutButtonStyle"],
                    Visibility = Visibility.Collapsed,
                    Foreground = (SolidColorBrush)Application.Current.Resources["Foreground"],
                    LabelMargin = labelMargin,
                });
            }

            // Third-party login only: Mark As Fulfilled is offered for invoices that are not
            // shipped or are pending, with the same order-number and status rules as above.
            if ((SalesInvoiceSelectionViewModel.SalesInvoice.ShipmentStatus == "Not Shipped"
                || SalesInvoiceSelectionViewModel.SalesInvoice.ShipmentStatus == "Pending")
                && string.IsNullOrEmpty(SalesInvoiceSelectionViewModel.SalesInvoice.SalesOrderNo)
                && SalesInvoiceSelectionViewModel.SalesInvoice.Status != "Draft"
                && SalesInvoiceSelectionViewModel.SalesInvoice.Status != "Void" && AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
            {
                menu.Add(new TabControlDetail
                {
                    ButtonName = Evvevo.POS.Core.Properties.Resources.MarkAsFulfilled,
                    ClickAction = SalesInvoiceSelectionViewModel.MarkAsFulfillCommand,
                    Style = (Style)Application.Current.Resources["SessionFooterCashOutButtonStyle"],
                    Visibility = Visibility.Collapsed,
                    Foreground = (SolidColorBrush)Application.Current.Resources["Foreground"],
                    LabelMargin = labelMargin,
                });
            }
            // Third-party login only: a Draft invoice gets a Confirm Invoice button.
            if (SalesInvoiceSelectionViewModel.SalesInvoice.Status == "Draft" && AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
            {
                menu.Add(new TabControlDetail
                {
                    ButtonName = Evvevo.POS.Core.Properties.Resources.Confirm_Invoice,
                    ClickAction = SalesInvoiceSelectionViewModel.ConfirmInvoiceCommand,
                    Style = (Style)Application.Current.Resources["SessionFooterCashOutButtonStyle"],
                    Visibility = Visibility.Collapsed,
                    Foreground = (SolidColorBrush)Application.Current.Resources["SessionMenuForegroundBrush"],
                    LabelMargin = labelMargin,
                });
            }
            SalesFooterMenus = menu;
        }

        /// <summary>
        /// Adds up the prices of the sale's modifiers that belong to this product line, matched by
        /// ItemRowNo against RowNo. For example, modifiers on row 1 priced 10 and 5 and one on row
        /// 2 priced 7 give 15 for the row-1 line. A sale with no modifiers gives 0.
        /// </summary>
        public double GetSelectedModifierPrice(SaleProduct products, Product product, Sale sale)
        {
            double price = 0;
            if (!ListHelper.IsNullOrEmpty(sale.Modifiers))
            {
                foreach (var saleModifier in sale.Modifiers.Where(a => a.ItemRowNo == products.RowNo))
                {
                    price = price + saleModifier.Price;
                }
            }
            return price;
        }

        /// <summary>
        /// Asks the window model to build a new sales model for MainCartType, then points Model at
        /// the new SalesViewModel. Without that second step this view model would keep using the
        /// old one.
        /// </summary>
        public void ClearSalesScreen()
        {
            if (Model.CartSegment != null)
            {
                Model.CartSegment.IsPrintScreen = false;
            }
            Model.Model.CreateNewSalesModel(false, MainCartType);
            Model = Model.Model.SalesViewModel;
        }

        /// <summary>
        /// Starting a new sale first runs the parent's exit checks, passing whether the current
        /// screen should be cleared. It stops if those checks fail or if the parent reports
        /// IsSessionAvialble, which shows the session alert.
        /// </summary>
        public async void SalesClickCommandAction()
        {
            var isClearApplicable = IsClearScreensApplicable();
            if (!Model.Model.ExitValidations(isClearApplicable))
            {
                return;
            }
            if (Model.Model.SalesViewModel.IsSessionAvialble)
            {
                AlertHelper.SessionMandatoryTransaction();
                return;
            }
            await SalesClickCommand();
        }

        /// <summary>
        /// Runs InitiateSales through ExecuteAsync without waiting; errors go to
        /// ShowWindowHelper.ShowError.
        /// </summary>
        public async Task SalesClickCommand()
        {
            IsBusy = false;
            ExecuteAsync(token => InitiateSales(), null, ShowWindowHelper.ShowError);

        }

        /// <summary>
        /// Opens one invoice. If the connection is gone and the user is not viewing offline data
        /// yet, it offers offline data and does not open the invoice. Otherwise it resets the
        /// detail UI and creates a new SalesInvoiceSelectionViewModel before the background fetch,
        /// because SalesSelectionOption writes into it. SalesSelectionBasedOnIdSuccess handles the
        /// result.
        /// </summary>
        public async void Sale(object sale)
        {
            if (!AppSettings.WebReporter.IsInternetAvailable() && NoInterenetVisibility == Visibility.Collapsed)
            {
                await ViewOfflineData();
            }
            else
            {
                try
                {
                    ShowVirtualKeypadVisibility = ShowVirtualKeypad.ToVisibility();
                    SectionBorderVisibiity = Visibility.Visible;
                    FooterMenuVisibility = Visibility.Visible;
                    ToastMsgVisibility = Visibility.Collapsed;
                    RecordToastMsgVisibility = Visibility.Collapsed;
                    SalesInvoiceSelectionViewModel = new SalesInvoiceSelectionViewModel(this, sale as Sale);
                    SelectedSale = sale as Sale;
                    ExecuteAsync(async token => await Task.Run(() => SalesSelectionOption(sale, token)), null, null, null, SalesSelectionBasedOnIdSuccess, true, true,
                    Evvevo.POS.Core.Properties.Resources.SalesInvoiceFetching, false, null);
                }
                catch (Exception ex)
                {
                    // The flag is cleared so the bill grid does not stay marked as busy after a
                    // failed open.
                    Model.BillGridViewModel.IsBindItemRunning = false;
                    InternalException exceptions = ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty, string.Empty, Evvevo.POS.Core.Exceptions.InternalExceptionType.BusinessLogic, ErrorCode.SOSI, ExceptionType.INFO, true);
                    Log.Error(exceptions, System.Reflection.MethodInfo.GetCurrentMethod());
                    Evvevo.POS.Platform.CommonClient.Helpers.ClientException.ShowError(exceptions);
                }
            }
        }
        /// <summary>
        /// Turns the on-screen keypad on or off and updates its visibility to match.
        /// </summary>
        private void EnableVirtualKeyBoard()
        {
            ShowVirtualKeypad = !ShowVirtualKeypad;
            ShowVirtualKeypadVisibility = ShowVirtualKeypad.ToVisibility();
        }

        /// <summary>
        /// Handles the result of opening an invoice. A sale builds the detail view. No error and no
        /// sale means SalePostErrorCode is checked: two codes show alerts and refresh on OK, and
        /// two others replace the page with the unauthorized view. Any other empty result changes
        /// nothing. An error shows a message. A null result returns before search is focused again.
        /// </summary>
        private async void SalesSelectionBasedOnIdSuccess(OperationResult<object> operationResult)
        {
            if (operationResult != null && !operationResult.HasError && operationResult.Result != null)
            {
                SalesSelectionAction(operationResult.Result);
            }
            else
            {
                if (operationResult == null)
                {
                    return;
                }
                if (!operationResult.HasError && operationResult.Result == null)
                {
                    if (AppSettings.WebReporter.SalePostErrorCode == "ZAK-3000-1002")
                    {
                        if (AlertHelper.InvoiceNotFound() == DialogResult.OK)
                        {
                            RefreshSalesScreen();
                        }
                        return;
                    }
                    if (AppSettings.WebReporter.SalePostErrorCode == "ZAK-3000-9255")
                    {
                        if (AlertHelper.WarehouseRestriction() == DialogResult.OK)
                        {
                            RefreshSalesScreen();
                        }
                        return;
                    }
                    if (AppSettings.WebReporter.SalePostErrorCode == "ZAK-7003" || AppSettings.WebReporter.SalePostErrorCode == "ZAK-7001")
                    {
                        Model.Model.Content = new SaleInvoiceUnauthorizedAccess(this);
                    }
                }
                else
                {
                    ClientException.ShowError(operationResult.InternalException, Evvevo.POS.Core.Properties.Resources.UnableToProcess);
                }
            }
            SalesInvoiceSearchViewModel.Focus();
        }

        /// <summary>
        /// Fills the detail view from a sale. The sub-menu and footer are built before the tabs are
        /// shown, because both read SalesInvoice. The Overview tab also calls this to rebuild the
        /// view.
        /// </summary>
        public async void SalesSelectionAction(object sale)
        {
            if (sale is Sale _)
            {
                SalesInvoiceSelectionViewModel.SalesInvoice = sale as Sale;
                AssignSalesSubMenuValues();
                AssignSalesFooterMenu();
                ShowSalesTabMenus = Visibility.Visible;
                await SalesInvoiceSelectionViewModel.LoadSalesView();
            }
        }

        /// <summary>
        /// Fetches the full invoice. It tries by SaleId when SaleId is set or outside third-party
        /// login, and marks that result IsLiveFetchedBill, which Cancel and Edit need. If that
        /// gives nothing, it falls back to a lookup by invoice number, which is not marked live.
        /// Each product and the first customer then get details from their repositories. Input that
        /// is not a Sale is passed straight through as the result.
        /// </summary>
        public async Task<OperationResult<object>> SalesSelectionBasedOnId(object sale, CancellationToken token)
        {
            Log.Info("SI Inside of SalesOrderSelectionBasedOnId method ", null, "");
            OperationResult<object> operationResult = new OperationResult<object>();
            if (sale is Sale sales)
            {
                SyncSuccessVisibility = Visibility.Collapsed;
                SalesNo = sales.InvoiceNoWithPrefix;
                var saleAccess = new SaleRepositryAccess();
                Evvevo.POS.Core.Common.OperationResult<Sale> salesResult = new OperationResult<Sale>();
                if (((sale as Sale).SaleId != null || !AppSettings.WebReporter.AppType.ThirdPartyLoginAccess))
                {
                    salesResult = await saleAccess.GetSaleFromID(sales, Model.Model.SyncHelper.SyncEngine, token, false);
                    if (salesResult?.Result != null)
                    {
                        salesResult.Result.IsLiveFetchedBill = true;
                    }
                }
                // The invoice-number lookup also runs when the id lookup failed with an error, so
                // its result decides HasError below.
                if (salesResult?.Result == null)
                {
                    salesResult = await saleAccess.GetSalesAsyncId(sales.InvoiceNo, Model.Model.SyncHelper.SyncEngine, token);
                }

                if (salesResult.HasError == false)
                {
                    if (salesResult.Result != null)
                    {
                        Sale saleresult = salesResult.Result;
                        foreach (var item in saleresult.Products)
                        {
                            OperationResult<Product> productResult = await new ProductRepositryAccess().GetProuctByIdAsync(item.Id, Model.Model.SyncHelper.SyncEngine, token);
                            if (!productResult.HasError && productResult.Result != null)
                            {
                                item.HsnCode = productResult.Result.HsnCode;
                                item.Product = productResult.Result;
                                item.Box = productResult.Result.Box;
                                // The edited price is the line price plus its modifiers. For
                                // example, a line price of 100 with modifiers worth 15 gives 115.
                                double modifierPrice = GetSelectedModifierPrice(item, item.Product, saleresult);
                                item.Product.EditedPrice = item.Price + modifierPrice;
                            }
                        }
                        // Only the first customer is kept. Its address, contact and code fields
                        // come from the customer repository when that lookup succeeds; otherwise
                        // the fields stay as fetched.
                        if (saleresult.Customers != null && saleresult.Customers.Any())
                        {
                            var Customer = saleresult.Customers.FirstOrDefault();
                            var customerResult = await new CustomerRepositryAccess().GetCustomerIdORMobileBySearchAsync(Customer.CustomerId, string.Empty, Model.Model.SyncHelper.SyncEngine, token, false);
                            if (!customerResult.HasError && customerResult.Result != null)
                            {
                                Customer.Pincode = customerResult.Result.Pincode;
                                Customer.Address3 = customerResult.Result.Address3;
                                Customer.City = customerResult.Result.City;
                                Customer.ContactPerson = customerResult.Result.ContactName;
                                Customer.Street = customerResult.Result.StreetName;
                                Customer.District = customerResult.Result.DistrictName;
                                Customer.CustomerCode = customerResult.Result.CustomerCode;
                                Customer.CID = customerResult.Result.CID;
                            }
                            saleresult.Customers = new List<SaleCustomer>() { Customer };
                        }

                        // The display name worked out for the list row is carried over to the
                        // fetched sale.
                        saleresult.CustomerNameForDisplay = sales.CustomerNameForDisplay;
                        operationResult.Result = saleresult;
                    }
                }
                else
                {
                    // With no error and no sale, Result stays null and no exception is set;
                    // SalesSelectionBasedOnIdSuccess reads that as the error-code case.
                    operationResult.InternalException = salesResult?.InternalException;
                }
            }
            else
            {
                operationResult.Result = sale;
            }
            Log.Info("SI End of SalesSelectionBasedOnId method ", null, "");
            Log.Info("SI ENd of SalesSelectionBasedOnId method ", null, "");
            return operationResult;
        }

        /// <summary>
        /// Closes the dialog and shows the open invoice's status in the list.
        /// </summary>
        private void ExitClick()
        {
            ShowWindowHelper.DialogWindow.Close();
            UpdateSalesList(SalesInvoiceSelectionViewModel.SalesInvoice.Status);
        }

        /// <summary>
        /// Shows a new status everywhere it appears: on list rows with the same prefixed invoice
        /// number, on the selection view model's DeliveryStatus, and on the open invoice. The tab
        /// goes back to Overview when the detail view is showing. SalesItems is then replaced with
        /// a new list so the binding refreshes.
        /// </summary>
        public void UpdateSalesList(string updatedStatus, string paymentStatus = "")
        {
            if (this.SalesInvoiceSelectionViewModel == null)
            {
                return;
            }
            var items = SalesItems?.ToList();
            if (items == null)
            {
                return;
            }

            foreach (var item in items)
            {
                if (this.SalesInvoiceSelectionViewModel.SalesInvoice != null && item.InvoiceNoWithPrefix == this.SalesInvoiceSelectionViewModel.SalesInvoice.InvoiceNoWithPrefix)
                {
                    item.DisplayStatus = updatedStatus;
                    item.Status = updatedStatus;
                }
            }
            this.SalesInvoiceSelectionViewModel.DeliveryStatus = updatedStatus;
            if (this.SalesInvoiceSelectionViewModel.SalesInvoice != null)
            {
                this.SalesInvoiceSelectionViewModel.SalesInvoice.DisplayStatus = updatedStatus;
                this.SalesInvoiceSelectionViewModel.SalesInvoice.Status = updatedStatus;
            }
            if (Content is SIInvoiceSelectionView)
            {
                SelectedSalesMenus = SalesMenus.FirstOrDefault(a => a.ButtonName.Contains("Overview"));
            }
            SalesItems = new List<Sale>(items);
        }

        /// <summary>
        /// Selects the tab that matches the content now shown: Overview for the detail view, or the
        /// payment tab for the payments view.
        /// </summary>
        public void ResetSalesMenu()
        {
            if (Content is SIInvoiceSelectionView)
            {
                SelectedSalesMenus = SalesMenus.FirstOrDefault(a => a.ButtonName.Contains("Overview")); ;
            }
            if (Content is SalesInvoicePaymentReceived)
            {
                SelectedSalesMenus = SalesMenus.FirstOrDefault(a => a.ButtonName.Contains(Evvevo.POS.Core.Properties.Resources.Payment));
            }
        }

        /// <summary>
        /// Prepares each payment for display before the payments view is shown: the amount as
        /// currency text, the transaction date in the configured format (or dd-MM-yyyy when none is
        /// set), and "-" for an empty reference.
        /// </summary>
        private void InvoicesTabClick()
        {
            foreach (var payment in SalesInvoiceSelectionViewModel.SalesInvoice.Payments)
            {
                payment.CurrencyString = DoubleHelper.RoundedStringWithCurrency(payment.Amount);
                payment.ReferenceDate = DateHelper.ToDate(payment.TranDate).Date.ToString(AppSettings.WebReporter.ConfigurationFactory.DateFormat ?? "dd-MM-yyyy");
                payment.ReferenceId = string.IsNullOrEmpty(payment.ReferenceId) ? "-" : payment.ReferenceId;
            }
            FooterMenuVisibility = Visibility.Visible;
            Content = new SalesInvoicePaymentReceived(SalesInvoiceSelectionViewModel);
        }

        /// <summary>
        /// Prepares each applied credit for display, then shows the credits view. The Date field is
        /// replaced in place by its formatted text.
        /// </summary>
        private void CreditAppliedClick()
        {
            foreach (var credit in SalesInvoiceSelectionViewModel.SalesInvoice.SaleCnDetails)
            {
                credit.AmountString = DoubleHelper.RoundedStringWithCurrency(credit.AdjustedAmount);
                credit.Date = DateHelper.ToDate(credit.Date).Date.ToString(AppSettings.WebReporter.ConfigurationFactory.DateFormat ?? "dd-MM-yyyy");
            }
            FooterMenuVisibility = Visibility.Visible;
            Content = new SalesInvoiceCreditsApplied(SalesInvoiceSelectionViewModel);
        }

        /// <summary>
        /// Rebuilds the Overview detail from the invoice that is already loaded, with no new fetch.
        /// </summary>
        private async void OverViewTabClickAsync()
        {
            SalesSelectionAction(SalesInvoiceSelectionViewModel.SalesInvoice);
        }

        /// <summary>
        /// Clears the sales screen and shows the window's default view for the current cart type.
        /// </summary>
        private void RedirectMainPage()
        {
            ClearSalesScreen();
            Model.Model.AssignNewContent(Model.Model.GetView(null));
        }

        /// <summary>
        /// Chooses the cart type for the landing screen before clearing it: "Collection Entry"
        /// gives CollectionEntry, "Order" gives SalesOrder, and any other value gives Invoice.
        /// </summary>
        private void ExitMainPage()
        {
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
            ClearSalesScreen();
            Model.Model.AssignNewContent(Model.Model.GetView(null));
        }
        #endregion

        #region Commands

        /// <summary>
        /// Each command is created the first time it is read and then cached in its field, so
        /// bindings always get the same instance.
        /// </summary>
        public ICommand EnterClickCommand => enterClickCommand ?? (enterClickCommand = new RelayCommand(ExecuteEnterCommand));

        public ICommand PageCancelCommand => cancelCommand ?? (cancelCommand = new RelayCommand(Cancel));

        public ICommand AddCommand => addCommand ?? (addCommand = new RelayCommand(RedirectMainPage));

        public ICommand SalesCommand => salesCommand ?? (salesCommand = new RelayCommand(SalesClickCommandAction));
        public ICommand RefreshScreenCommand => refreshScreenCommand ?? (refreshScreenCommand = new RelayCommand(RefreshSalesScreen));

        public ICommand FullCloseCommand => fullCloseCommand ?? (fullCloseCommand = new RelayCommand(ExitMainPage));

        /// <summary>
        /// Takes the clicked row as its parameter and opens it through Sale.
        /// </summary>
        public ICommand SaleClickCommand => saleClickCommand ?? (saleClickCommand = new RelayCommand<object>(Sale));

        public ICommand InvoicesClickCommand => invoicesClickCommand ?? (invoicesClickCommand = new RelayCommand(InvoicesTabClick));
        public ICommand CreditAppliedClickCommand => creditAppliedClickCommand ?? (creditAppliedClickCommand = new RelayCommand(CreditAppliedClick));
        public ICommand OverViewClickCommand => overViewClickCommand ?? (overViewClickCommand = new RelayCommand(OverViewTabClickAsync));

        public ICommand ExitCommand => exitCommand ?? (exitCommand = new RelayCommand(ExitClick));

        public ICommand KeyPadEnableCommand => keyPadEnableCommand ?? (keyPadEnableCommand = new RelayCommand(EnableVirtualKeyBoard));

        public ICommand SyncNowCommand => syncNowCommand ?? (syncNowCommand = new RelayCommand(SyncNow));
        public ICommand LoadNewCommand => loadNewCommand ?? (loadNewCommand = new RelayCommand(LoadNewProceed));
        /// <summary>
        /// Uses the same full refresh as the refresh button.
        /// </summary>
        public ICommand TryAgainCommand => tryagainCommand ?? (tryagainCommand = new RelayCommand(RefreshSalesScreen));

        private ICommand enterClickCommand;
        private ICommand creditAppliedClickCommand;
        private Visibility counterSourceVisibility;
        Visibility recordToastMsgVisibility;
        private Visibility loadingPrevious;
        private Visibility newInvoiceVisibility;
        private ICommand loadNewCommand;
        private ICommand tryagainCommand;
        private Visibility loadingNew;
        private string newInvoiceCount;
        private bool disableSerachDropDown;
        private bool loadOfflineBill;
        private InvoiceTypeSettings selectedInvoiceType;
        private Visibility offlineEmptyScreen;
        private Visibility onlineEmptyScreen;
        #region Forinvoice
        /// <summary>
        /// Content for the list area of the page; it changes between the list view and the
        /// empty-search view.
        /// </summary>
        public object SalesListContent
        {
            get => salesListContent;
            set
            {
                if (salesListContent != value)
                {
                    salesListContent = value;
                    OnPropertyChanged("SalesListContent");
                }
            }
        }

        /// <summary>
        /// Content for the detail area; the whole page is set separately through
        /// Model.Model.Content.
        /// </summary>
        public object Content
        {
            get => content;
            set
            {
                if (content != value)
                {
                    content = value;
                    OnPropertyChanged("Content");
                }
            }
        }
        public bool DisableSerachDropDown
        {
            get => disableSerachDropDown;
            set { disableSerachDropDown = value; OnPropertyChanged("DisableSerachDropDown"); }
        }
        #region Visibility
        public Visibility SalesListVisibility
        {
            get => salesListVisibility;
            set
            {
                if (salesListVisibility != value)
                {
                    salesListVisibility = value;
                    OnPropertyChanged("SalesListVisibility");
                }
            }
        }
        public Visibility RefreshButtonVisibility
        {

            get => refreshButtonVisibility;
            set
            {
                if (refreshButtonVisibility != value)
                {
                    refreshButtonVisibility = value;
                    OnPropertyChanged("RefreshButtonVisibility");
                }
            }
        }
        public Visibility SectionBorderVisibiity
        {
            get => sectionBorderVisibiity;
            set
            {
                if (sectionBorderVisibiity != value)
                {
                    sectionBorderVisibiity = value;
                    OnPropertyChanged("SectionBorderVisibiity");
                }
            }
        }

        public Visibility AddButtonVisibility
        {

            get => addButtonVisibility;
            set
            {
                if (addButtonVisibility != value)
                {
                    addButtonVisibility = value;
                    OnPropertyChanged("AddButtonVisibility");
                }
            }
        }

        public Visibility NextButtonVisibility
        {

            get => nextButtonVisibility;
            set
            {
                if (nextButtonVisibility != value)
                {
                    nextButtonVisibility = value;
                    OnPropertyChanged("NextButtonVisibility");
                }
            }
        }

        public Visibility PreviousButtonVisibility
        {

            get => previousButtonVisibility;
            set
            {
                if (previousButtonVisibility != value)
                {
                    previousButtonVisibility = value;
                    OnPropertyChanged("PreviousButtonVisibility");
                }
            }
        }

        #endregion

        public Visibility ShowSalesTabMenus
        {
            get => showSalesTabMenus;
            set
            {
                if (showSalesTabMenus != value)
                {
                    showSalesTabMenus = value;
                    OnPropertyChanged("ShowSalesTabMenus");
                }
            }
        }

        public Visibility ShowVirtualKeypadVisibility
        {
            get
            {
                return showVirtualKeypadVisibility;
            }
            set
            {
                showVirtualKeypadVisibility = value;
                OnPropertyChanged("ShowVirtualKeypadVisibility");
            }
        }

        public Visibility NewInvoiceVisibility
        {
            get { return newInvoiceVisibility; }
            set { newInvoiceVisibility = value; OnPropertyChanged(nameof(NewInvoiceVisibility)); }
        }


        public bool ShowVirtualKeypad
        {
            get { return showVirtualKeypad; }
            set { showVirtualKeypad = value; OnPropertyChanged("ShowVirtualKeypad"); }
        }

        public IEnumerable<TabControlDetail> SalesFooterMenus
        {
            get { return salesFooterMenus; }
            set { salesFooterMenus = value; OnPropertyChanged("SalesFooterMenus"); }
        }

        /// <summary>
        /// Cart type used by ClearSalesScreen when a new sales model is built; ExitMainPage sets it
        /// from the landing-screen setting.
        /// </summary>
        public CartType MainCartType { get; set; }
        #endregion

        #region Private Methods

        /// <summary>
        /// Asks the parent to start an invoice cart.
        /// </summary>
        private async Task<bool> InitiateSales()
        {
            Model.Model.SalesViewModel.Sales(CartType.Invoice);
            IsClearScreensApplicable();
            return true;
        }

        /// <summary>
        /// Full reload. The guard flag stops overlapping refreshes. If the count is above zero, it
        /// syncs unsynced bills first, then resets paging and toasts. It builds a new search view
        /// model and runs an empty search, resets the search mode, hides the restored banner, and
        /// counts unsynced bills again so the banner matches what the sync left behind.
        /// </summary>
        public async void RefreshSalesScreen()
        {
            if (RefreshSyncInProgress)
                return;
            RefreshSyncInProgress = true;
            if (Convert.ToInt64(UnsyncedInvoices) > 0)
            {
                await SyncProcess();
            }
            PageNo = 1;
            ToastMsgVisibility = Visibility.Collapsed;
            RecordToastMsgVisibility = Visibility.Collapsed;
            LoadingPrevious = Visibility.Collapsed;
            SalesInvoiceSearchViewModel = new SalesInvoiceSearchViewModel(this);
            await SalesInvoiceSearchViewModel.ReprintSearchAccess(string.Empty);
            SelectedThirdPartSalesMode = ThirdPartySaleSearch?.FirstOrDefault();
            ShowVirtualKeypadVisibility = Model.IsVirtualKeyBoardRequired.ToVisibility();
            InterenetRestoreVisibility = Visibility.Collapsed;
            RefreshSyncInProgress = false;
            CheckUnsyncedBills();
        }

        /// <summary>
        /// Gets each row ready for the list: the customer display name, the prefixed invoice
        /// number, the date as display text, status flags and DisplayStatus. The method is async
        /// void, so callers go on before the customer lookups finish; names are filled in as each
        /// lookup completes.
        /// </summary>
        private async void AssignCartValue(List<Sale> list)
        {
            foreach (var item in list)
            {
                if (item.Customers == null)
                {
                    // Uses a customer id when there is one; otherwise it looks the customer up by
                    // ClientUID and falls back to "Walk-in Customer".
                    if (item.CustomerId > 0)
                    {
                        var customerResult = await new CustomerRepositryAccess().GetCustomerIdORMobileBySearchAsync(item.CustomerId, string.Empty, Model.Model.SyncHelper.SyncEngine, CancellationToken.None);
                        if (!customerResult.HasError && customerResult.Result != null)
                        {
                            item.CustomerNameForDisplay = customerResult.Result.Name;
                        }
                    }
                    else
                    {
                        var customerResult = await new CustomerRepositry().GetCustomerUsingClientUID(item.ClientUID, string.Empty, Model.Model.SyncHelper.SyncEngine, CancellationToken.None);
                        if (!customerResult.HasError && customerResult.Result != null)
                        {
                            item.CustomerNameForDisplay = customerResult.Result.Name;
                        }
                        else
                        {
                            item.CustomerNameForDisplay = "Walk-in Customer";
                        }
                    }
                }
                if (item.InvoiceNoWithPrefix == null && !AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
                {
                    // Builds the number from its parts; prefix "INV" and number 42 give "INV42".
                    item.InvoiceNoWithPrefix = $"{item.InvoicePrefix}{item.InvoiceNo}";
                }
                // SaleDate becomes display text: the configured format for third-party login when
                // one is set, otherwise dd/MM/yyyy. LoadNewProceed parses it back with the same
                // rule.
                item.SaleDate = AppSettings.WebReporter.AppType.ThirdPartyLoginAccess && !string.IsNullOrEmpty(AppSettings.WebReporter.ConfigurationFactory.DateFormat) ? DateHelper.ToDate(item.SaleDate).Date.ToString(AppSettings.WebReporter.ConfigurationFactory.DateFormat, CultureInfo.InvariantCulture) : DateHelper.ToDate(item.SaleDate).Date.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture) ?? string.Empty;
                item.IsInActiveBill = item.Status.Equals("InActive") ? Visibility.Visible : Visibility.Collapsed;
                // Contains is used, so a status such as "Overdue" sets both IsStatusOverdue and
                // IsStatusDue.
                item.IsStatusOverdue = item.Status.Contains("Overdue");
                item.IsStatusDue = item.Status.Contains("Due");
                // Active and InActive rows show a payment status worked out by PaymentStatus;
                // other statuses are shown as they are.
                item.DisplayStatus = item.Status.Equals("InActive") || item.Status.Equals("Active") ? PaymentStatus(item) : item.Status;
            }
        }

        /// <summary>
        /// Checks for new invoices. It runs only when there is no search text, the filter is not
        /// unsynced invoices, and no filter change is running. If unsynced bills exist and the
        /// connection is up, it does a full refresh instead. Otherwise it fetches the first page
        /// and puts it in front of the current rows, removing duplicates.
        /// </summary>
        public async void LoadNew()
        {
            if (string.IsNullOrEmpty(SalesInvoiceSearchViewModel.SearchText) && string.IsNullOrEmpty(SalesInvoiceSearchViewModel.SearchTextContent) && !SelectedInvoicetype.Type.Equals(InvoiceType.UnsynedInvoice) && !IsFilterChangeInprocess)
            {
                LoadingNew = Visibility.Visible;
                if (Convert.ToInt64(UnsyncedInvoices) > 0 && AppSettings.WebReporter.IsInternetAvailable())
                {
                    RefreshSalesScreen();
                    LoadingNew = Visibility.Collapsed;
                    return;
                }
                var reult = await new SaleRepositryAccess().GetSalesAllAsync(string.Empty, 0, false, Model.Model.SyncHelper.SyncEngine, CancellationToken.None, false, false, 0, !IsNetworkConnected, SelectedInvoicetype.Type.Equals(InvoiceType.AllInvoice) ? string.Empty : SelectedInvoicetype.Type.ToString().ToLowerInvariant());

                if (!reult.HasError && reult.Result != null && reult.Result.Count() > 0 && string.IsNullOrEmpty(SalesInvoiceSearchViewModel.SearchText))
                {
                    AssignCartValue(reult.Result.ToList());
                    var list = SalesItems.ToList();
                    list.InsertRange(0, reult.Result.ToList());
                    // GroupBy keeps the first item for each invoice number, so the new copy wins
                    // over the old row. Current rows A, B and fetched rows C, A give C, A, B.
                    LoadedNewInvoice = (list.GroupBy(x => x.InvoiceNoWithPrefix).Select(g => g.First())).ToList();
                    var items = SalesItems.ToList();
                    // Counts the invoice numbers that are not in the current list. In the example
                    // only C is new, so the badge shows "1 New".
                    var diffItem = (LoadedNewInvoice.Select(item => item.InvoiceNoWithPrefix).Except(items.Select(item => item.InvoiceNoWithPrefix)).Select(id => LoadedNewInvoice.First(item => item.InvoiceNoWithPrefix == id))).ToList();

                    var diffcount = diffItem.Count();
                    if (diffcount > 0)
                    {
                        NewInvoiceCount = string.Format("{0} {1}", diffcount, "New");
                        NewInvoiceVisibility = Visibility.Visible;
                    }
                }
                LoadingNew = Visibility.Collapsed;
            }
        }
        /// <summary>
        /// Runs when the new-invoice badge is clicked. It hides the badge and replaces the list
        /// with the merged rows from LoadNew, newest first.
        /// </summary>
        private void LoadNewProceed()
        {
            NewInvoiceVisibility = Visibility.Collapsed;
            LoadingNew = Visibility.Visible;
            // Sorts by sale date, parsed with the same format AssignCartValue used because SaleDate has
            // already been turned into display text, then by invoice number, both descending.
            var list = LoadedNewInvoice.OrderByDescending(i => DateHelper.ToDate(i.SaleDate, AppSettings.WebReporter.AppType.ThirdPartyLoginAccess && !string.IsNullOrEmpty(AppSettings.WebReporter.ConfigurationFactory.DateFormat) ? AppSettings.WebReporter.ConfigurationFactory.DateFormat : "dd/MM/yyyy")).ThenByDescending(j => j.InvoiceNo).ToList();
            SalesItems = new List<Sale>(list);
            LoadingNew = Visibility.Collapsed;
        }

        /// <summary>
        /// Returns the merged row with this invoice number; First throws if there is none.
        /// </summary>
        private Sale GetCorrespondingItem(string id) => LoadedNewInvoice.First(item => item.InvoiceNoWithPrefix == id);

        /// <summary>
        /// Loads the rows for the current filter and also sets SalesItems itself. The unsynced
        /// filter reads local inactive sales and filters them in memory, by invoice-number
        /// substring or customer id. Other filters call the repository with an offline flag and the
        /// type name in lower case; for example partially_paid is sent as "partially_paid", and
        /// AllInvoice sends an empty string. Exceptions are logged and returned in the result, not
        /// thrown.
        /// </summary>
        private async Task<OperationResult<IEnumerable<Sale>>> LoadSalesCommonAsync(string filter, long customerId, bool isCustomerSearch, CancellationToken token, bool isSearch = false)
        {
            Log.Info("SI Inside of Load SO  method");
            var result = new OperationResult<IEnumerable<Sale>>();
            try
            {
                if (SelectedInvoicetype.Type.Equals(InvoiceType.UnsynedInvoice))
                {
                    OperationResult<IEnumerable<Sale>> salesOrderResult = new SaleRepositryAccess().GetSalesInActive(Model.Model.SyncHelper.SyncEngine, CancellationToken.None).Result;
                    if (!string.IsNullOrEmpty(filter))
                    {
                        salesOrderResult.Result = salesOrderResult.Result.Where(a => a.InvoiceNoWithPrefix.ToString(CultureInfo.InvariantCulture).Contains(filter));
                    }
                    else if (isCustomerSearch)
                    {
                        salesOrderResult.Result = salesOrderResult.Result.Where(a => a.CustomerId == customerId);
                    }
                    var list2 = salesOrderResult.Result.ToList();
                    // Orders by the SaleDate string as stored, before AssignCartValue turns it
                    // into display text, and then by invoice number, both descending.
                    salesOrderResult.Result = list2?.OrderByDescending(i => i.SaleDate).ThenByDescending(j => j.InvoiceNo);
                    AssignCartValue(salesOrderResult.Result.ToList());
                    result.Result = salesOrderResult.Result;
                    SalesItems = new List<Sale>(salesOrderResult.Result);
                    salesOrderResult = null;
                    list2 = null;
                }
                else
                {
                    var salesOrderResult = await new SaleRepositryAccess()
                    .GetSalesAllAsync(filter, customerId, isCustomerSearch, Model.Model.SyncHelper.SyncEngine, token, false,false,0,!AppSettings.WebReporter.IsInternetAvailable(),
                                        SelectedInvoicetype.Type.Equals(InvoiceType.AllInvoice) ? string.Empty : SelectedInvoicetype.Type.ToString().ToLowerInvariant());
                                        // Online, with unsynced bills and no filter, the local
                                        // unsynced sales are put in front of the server rows,
                                        // newest first by parsed date.
                                        if (Convert.ToInt64(UnsyncedInvoices) > 0 && string.IsNullOrEmpty(filter) && AppSettings.WebReporter.IsInternetAvailable())
                                        {
                                            OperationResult<IEnumerable<Sale>> unsyncedResult = new SaleRepositryAccess().GetSalesInActive(Model.Model.SyncHelper.SyncEngine, CancellationToken.None).Result;
                                            var unsyncedList = unsyncedResult.Result.ToList();
                                            unsyncedResult.Result = unsyncedList?.OrderByDescending(i => DateHelper.ToDate(i.SaleDate)).ThenByDescending(j => j.InvoiceNo);
                                            AssignCartValue(unsyncedResult.Result.ToList());
                                            unsyncedList.AddRange(salesOrderResult.Result.ToList());
                                            salesOrderResult.Result = unsyncedList;
                                            unsyncedResult = null;
                                            unsyncedList = null;
                                        }
                                        else if (!SelectedInvoicetype.Type.Equals(InvoiceType.AllInvoice) && !AppSettings.WebReporter.IsInternetAvailable())
                                        {
                                            switch (SelectedInvoicetype.Type)
                                            {
                                                case InvoiceType.unpaid:
                                                    // For example, total 500 with a 200 cash payment:
                                                    // 200 is not 500, so the invoice counts as unpaid,
                                                    // and it also passes the partially_paid test below
                                                    // because the payments are not zero.
                                                    salesOrderResult.Result = salesOrderResult.Result.Where(i => i.Payments.Where(k => k.ProcessingType != "credit_sale").Sum(j=>j.Amount) != i.TotalAmount).ToList();
                                                    break;
                                                case InvoiceType.partially_paid:
                                                    salesOrderResult.Result = salesOrderResult.Result.Where(i => (i.Payments.Where(k => k.ProcessingType != "credit_sale").Sum(j=>j.Amount) != i.TotalAmount 
                                                                                                && i.Payments.Sum(j=>j.Amount) != 0)).ToList();
                                                    break;
                                                case InvoiceType.paid:
                                                    salesOrderResult.Result = salesOrderResult.Result.Where(i => i.Payments.Where(k => k.ProcessingType != "credit_sale").Sum(j=>j.Amount) == i.TotalAmount).ToList();
                                                    break;
                                                case InvoiceType.Void:
                                                    salesOrderResult.Result = salesOrderResult.Result.Where(i => i.Status == "Void");
                                                    break;

                                            }
                                        }
                    // An empty or failed result leaves Result null and copies the repository's
                    // exception, which may be null. LoadSalesCommonSuccess uses this to choose
                    // between the empty screens.
                    if (!salesOrderResult.HasError && salesOrderResult.Result != null && salesOrderResult.Result.Count() > 0)
                    {
                        result.Result = salesOrderResult.Result;
                        AssignCartValue(salesOrderResult.Result.ToList());
                        SalesItems = new List<Sale>(result.Result);
                    }
                    else
                    {
                        result.InternalException = salesOrderResult?.InternalException;
                    }
                    salesOrderResult = null;
                }
            }
            catch (Exception ex)
            {
                var exceptions = ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.BusinessLogic, ErrorCode.SOSI, ExceptionType.INFO, true);
                Log.Error(exceptions, System.Reflection.MethodInfo.GetCurrentMethod());
                result.InternalException = exceptions;
                exceptions = null;
            }
            Log.Info("SI End of Load SI  method");
            return result;
        }
        /// <summary>
        /// Works out a status from the checks in this order: any credit_sale payment or a CREDIT
        /// SALE bill gives UnPaid; a DUE BILL with payments gives Pending_Collection; nothing
        /// pending gives Paid; pending equal to the total gives UnPaid; anything else gives
        /// Partially Paid. For example, total 500 with 200 pending is partially paid. BillType must
        /// be non-null.
        /// </summary>
        private string PaymentStatus(Sale item)
        {
            if ((item.Payments != null && item.Payments.Any(i => i.ProcessingType == "credit_sale")) || item.BillType.Equals("CREDIT SALE"))
            {
                return Evvevo.POS.Core.Properties.Resources.UnPaid;
            }
            else if (item.Payments != null && item.BillType.Equals("DUE BILL"))
            {
                return Evvevo.POS.Core.Properties.Resources.Pending_Collection;
            }
            else if (item.PendingAmount == 0)
            {
                return Evvevo.POS.Core.Properties.Resources.Paid_Status;
            }
            else if (item.PendingAmount == item.TotalAmount)
            {
                return Evvevo.POS.Core.Properties.Resources.UnPaid;
            }
            else
            {
                return Evvevo.POS.Core.Properties.Resources.Partially_Paid_Status;
            }
        }

        /// <summary>
        /// Fetches the next page and adds it to the end of the list. It runs only while online and
        /// while the restored banner is hidden. PageNo is raised before the request and stays
        /// raised if the request fails.
        /// </summary>
        public async Task LoadMore()
        {
            if (AppSettings.WebReporter.IsInternetAvailable() && InterenetRestoreVisibility != Visibility.Visible)
            {
                LoadingPrevious = Visibility.Visible;
                PageNo = PageNo + 1;
                OperationResult<IEnumerable<Sale>> salesOrderResult = new OperationResult<IEnumerable<Sale>>();
                if (SelectedThirdPartSalesMode.Name == ThirdPartySalesSearch.Customer && !string.IsNullOrEmpty(SalesInvoiceSearchViewModel.SearchTextContent))
                {
                    // In customer mode with search text, the customer id comes from the first
                    // row's first customer, so the list must already hold that customer's
                    // invoices.
                    long customerid = SalesItems.FirstOrDefault().Customers.FirstOrDefault().CustomerId;
                    salesOrderResult = await new SaleRepositryAccess().GetSalesAllAsync(string.Empty, customerid, true, Model.Model.SyncHelper.SyncEngine, CancellationToken.None, false, true, pageNo, !IsNetworkConnected, SelectedInvoicetype.Type.Equals(InvoiceType.AllInvoice) ? string.Empty : SelectedInvoicetype.Type.ToString().ToLowerInvariant());
                }
                else
                {
                    salesOrderResult = await new SaleRepositryAccess().GetSalesAllAsync(SalesInvoiceSearchViewModel.SearchTextContent, 0, false, Model.Model.SyncHelper.SyncEngine, CancellationToken.None, false, true, pageNo, !IsNetworkConnected, SelectedInvoicetype.Type.Equals(InvoiceType.AllInvoice) ? string.Empty : SelectedInvoicetype.Type.ToString().ToLowerInvariant());
                }
                if (!salesOrderResult.HasError && salesOrderResult.Result != null)
                {
                    AssignCartValue(salesOrderResult.Result.ToList());
                    List<Sale> list = SalesItems.ToList();
                    list.AddRange(salesOrderResult.Result.ToList());
                    SalesItems = list;
                    LoadingPrevious = Visibility.Collapsed;
                }
                else
                {
                    LoadingPrevious = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Chooses the page for a non-search load. Errors show a message, and two error codes open
        /// the unauthorized view. Rows open the list view. An empty result with a type filter shows
        /// that type's "none available" text. An empty result under AllInvoice shows the empty
        /// search when a list was already loaded; otherwise it shows the first-run screen with the
        /// online or offline empty message.
        /// </summary>
        private void LoadSalesCommonSuccess(OperationResult<IEnumerable<Sale>> operationResult)
        {
            OfflineEmptyScreen = Visibility.Collapsed;
            OnlineEmptyScreen = Visibility.Collapsed;
            SearchEmptyText = SalesInvoiceSearchViewModel.CurrentSearchModule == SearchModule.Customer ? Evvevo.POS.Core.Properties.Resources.EmptySOSICustomerSerach : Evvevo.POS.Core.Properties.Resources.EmptySalesOrderSearch;

            if (operationResult.HasError)
            {
                ClientException.ShowError(operationResult.InternalException);
            }
            else
            {
                if (AppSettings.WebReporter.SalePostErrorCode == "ZAK-7003" || AppSettings.WebReporter.SalePostErrorCode == "ZAK-7001")
                {
                    Model.Model.Content = new SaleInvoiceUnauthorizedAccess(this);
                }
                else if (operationResult.Result != null && operationResult.Result.Any())
                {
                    SalesListVisibility = Visibility.Visible;
                    ShowSalesTabMenus = Visibility.Collapsed;
                    SectionBorderVisibiity = Visibility.Collapsed;
                    FooterMenuVisibility = Visibility.Collapsed;
                    Model.Model.Content = new SalesInvoiceView(this);
                    SalesListContent = new SalesInvoiceListView(this);
                    string message = string.Empty;
                    SalesItems = new List<Sale>(operationResult.Result);
                    Content = new EmptySalesInvoice();
                }
                else if (!SelectedInvoicetype.Type.Equals(InvoiceType.AllInvoice))
                {
                    switch (SelectedInvoicetype.Type)
                    {
                        case InvoiceType.UnsynedInvoice:
                            SearchEmptyText = Evvevo.POS.Core.Properties.Resources.UnsyncedInvoiceNotAvailable;
                            break;
                        case InvoiceType.unpaid:
                            SearchEmptyText = Evvevo.POS.Core.Properties.Resources.NoUnpaidInvoiceAvailable;
                            break;
                        case InvoiceType.partially_paid:
                            SearchEmptyText = Evvevo.POS.Core.Properties.Resources.NoPartiallypaidInvoiceAvailable;
                            break;
                        case InvoiceType.paid:
                            SearchEmptyText = Evvevo.POS.Core.Properties.Resources.NoPaidInvoiceAvailable;
                            break;
                        case InvoiceType.Void:
                            SearchEmptyText = Evvevo.POS.Core.Properties.Resources.NoVoidInvoiceAvailable;
                            break;
                    }
                    FooterMenuVisibility = Visibility.Collapsed;
                    ShowSalesTabMenus = Visibility.Collapsed;
                    SectionBorderVisibiity = Visibility.Collapsed;
                    Content = new EmptySalesInvoice();
                    SalesListContent = new SalesInvoiceSearchEmpty(this);
                }
                else if (operationResult.Result == null && SalesItems != null)
                {
                    FooterMenuVisibility = Visibility.Collapsed;
                    ShowSalesTabMenus = Visibility.Collapsed;
                    Content = new EmptySalesInvoice();
                    SalesListContent = new SalesInvoiceSearchEmpty(this);
                }
                else
                {
                    if(AppSettings.WebReporter.IsInternetAvailable())
                    {
                        OnlineEmptyScreen = Visibility.Visible;
                    }
                    else
                    {
                        OfflineEmptyScreen = Visibility.Visible;
                    }
                    ShowVirtualKeypadVisibility = Visibility.Collapsed;
                    SalesListVisibility = Visibility.Collapsed;
                    FooterMenuVisibility = Visibility.Collapsed;
                    Model.Model.Content = new InitialSalesInvoice(this);
                }
            }
        }
        /// <summary>
        /// Runs after either kind of load. It clears the filter-change flag so LoadNew can run
        /// again, copies the typed text into SearchText, and focuses search.
        /// </summary>
        public void SalesCommonSuccessFinal(OperationResult<IEnumerable<Sale>> operationResult)
        {
            IsFilterChangeInprocess = false;
            SalesInvoiceSearchViewModel.SearchText = SalesInvoiceSearchViewModel.SearchTextContent;
            SalesInvoiceSearchViewModel.Focus();
        }
        /// <summary>
        /// Chooses the page for a search load. Errors show the invoice page with an empty detail.
        /// Matches open the list view. An empty result shows the empty search, and only when no
        /// list was ever loaded is the search drop-down enabled again.
        /// </summary>
        private void LoadSalesSearchSuccess(OperationResult<IEnumerable<Sale>> operationResult)
        {
            SearchEmptyText = SalesInvoiceSearchViewModel.CurrentSearchModule == SearchModule.Customer ? Evvevo.POS.Core.Properties.Resources.EmptySOSICustomerSerach : Evvevo.POS.Core.Properties.Resources.EmptySalesOrderSearch;
            if (operationResult.HasError)
            {
                FooterMenuVisibility = Visibility.Collapsed;
                ShowSalesTabMenus = Visibility.Collapsed;
                Model.Model.Content = new SalesInvoiceView(this);
                Content = new EmptySalesInvoice();
            }
            else
            {
                if (operationResult.Result != null && operationResult.Result.Any())
                {
                    SalesListVisibility = Visibility.Visible;
                    ShowSalesTabMenus = Visibility.Collapsed;
                    SectionBorderVisibiity = Visibility.Collapsed;
                    FooterMenuVisibility = Visibility.Collapsed;
                    Model.Model.Content = new SalesInvoiceView(this);
                    SalesListContent = new SalesInvoiceListView(this);
                    string message = string.Empty;
                    Content = new EmptySalesInvoice();
                    SalesItems = new List<Sale>(operationResult.Result);
                }
                else if ((operationResult.Result == null || !operationResult.Result.Any()) && SalesItems != null)
                {
                    FooterMenuVisibility = Visibility.Collapsed;
                    ShowSalesTabMenus = Visibility.Collapsed;
                    Model.Model.Content = new SalesInvoiceView(this);
                    Content = new EmptySalesInvoice();
                    SalesListContent = new SalesInvoiceSearchEmpty(this);
                }
                else if (operationResult.Result == null || !operationResult.Result.Any())
                {
                    FooterMenuVisibility = Visibility.Collapsed;
                    ShowSalesTabMenus = Visibility.Collapsed;
                    Content = new EmptySalesInvoice();
                    SalesListContent = new SalesInvoiceSearchEmpty(this);
                    DisableSerachDropDown = false;
                }
            }
        }
        #endregion

        public Visibility FooterMenuVisibility
        {
            get => footerMenuVisibility;
            set
            {
                footerMenuVisibility = value;
                OnPropertyChanged("FooterMenuVisibility");
            }
        }


        public Visibility LoadingPrevious
        {
            get { return loadingPrevious; }
            set { loadingPrevious = value; OnPropertyChanged("LoadingPrevious"); }
        }
        public Visibility LoadingNew
        {
            get { return loadingNew; }
            set { loadingNew = value; OnPropertyChanged("LoadingNew"); }
        }

        /// <summary>
        /// The shortcut key for "search" is read from the shortcut repository on every set and
        /// added in brackets; text "T" with key K becomes "T [K]".
        /// </summary>
        public string SalesOrderSearchWaterMark
        {
            get => salesOrderSearchWaterMark;
            set
            {
                salesOrderSearchWaterMark = value + " [" + new ShortcutRepositryAccess().GetKey(Model.Model.SyncHelper.SyncEngine, "search") + "]";
                OnPropertyChanged("SalesOrderSearchWaterMark");
            }
        }

        public TabControlDetail SelectedSalesMenus
        {
            get { return selectedSalesOrderMenus; }
            set
            {
                selectedSalesOrderMenus = value;
                OnPropertyChanged("SelectedSalesMenus");
            }
        }

        public string SalesNo
        {
            get { return salesNo; }
            set { salesNo = value; OnPropertyChanged("SalesNo"); }
        }

        public IEnumerable<TabControlDetail> SalesSubMenu
        {
            get { return salesOrderSubMenu; }
            set { salesOrderSubMenu = value; OnPropertyChanged("SalesSubMenu"); }
        }

        public ObservableCollection<ThirdPartySalesSearchItem> ThirdPartySaleSearch { get; set; }
        public string NewInvoiceCount
        {
            get { return newInvoiceCount; }
            set { newInvoiceCount = value; OnPropertyChanged("NewInvoiceCount"); }
        }
        /// <summary>
        /// Merged rows that LoadNew keeps for LoadNewProceed; null until LoadNew first finds
        /// results.
        /// </summary>
        public List<Sale> LoadedNewInvoice { get; set; }
        public IEnumerable<TabControlDetail> SalesMenus
        {
            get { return salesMenus; }
            set { salesMenus = value; OnPropertyChanged("SalesMenus"); }
        }
        ObservableCollection<InvoiceTypeSettings> invoiceTypes;

        public ObservableCollection<InvoiceTypeSettings> InvoiceTypes
        {
            get { return invoiceTypes; }
            set { invoiceTypes = value; }
        }
        /// <summary>
        /// Changing the filter resets the search box, clears tags, sets PageNo to 0, sets the
        /// watermark for the current mode, disables the search drop-down and sets
        /// IsFilterChangeInprocess. The choice is saved to AppSettings, which the constructor
        /// reads, and a new load starts. The value must not be null, and
        /// SalesInvoiceSearchViewModel must already exist.
        /// </summary>
        public InvoiceTypeSettings SelectedInvoicetype
        {
            get { return selectedInvoiceType; }
            set
            {
                InvoiceTypeContent = value.Name;
                SalesInvoiceSearchViewModel.ShowSearchResetButton = Visibility.Collapsed;
                SalesInvoiceSearchViewModel.ShowSearchTextBox = Visibility.Visible;
                SalesInvoiceSearchViewModel.ShowRepintComboForThirdParty = AppSettings.WebReporter.AppType.SalesActAsOrder ? Visibility.Visible : Visibility.Collapsed;
                if (SalesInvoiceSearchViewModel.TagItems.Count > 0)
                {
                    SalesInvoiceSearchViewModel.TagItems.Clear();
                }
                PageNo = 0;
                SalesOrderSearchWaterMark = SelectedThirdPartSalesMode?.Name == ThirdPartySalesSearch.OrderNumber ? Evvevo.POS.Core.Properties.Resources.Reprint_SearchBy_InvoiceNo : Evvevo.POS.Core.Properties.Resources.SearchCustomerOrMobile;
                DisableSerachDropDown = true;
                SalesInvoiceSearchViewModel.SearchText = string.Empty;
                SalesInvoiceSearchViewModel.SearchTextContent = string.Empty;
                IsFilterChangeInprocess = true;
                selectedInvoiceType = value;
                if (value != AppSettings.WebReporter.InvoiceType)
                {
                    AppSettings.WebReporter.InvoiceType = value;
                }
                GetSalesOrderCommonAccess(string.Empty, 0, false, false, false);
                OnPropertyChanged("SelectedInvoicetype");
            }
        }

        public List<Sale> SalesItems
        {
            get { return salesItems; }
            set { salesItems = value; OnPropertyChanged("SalesItems"); }
        }

        public Visibility SyncingVisibility { get => syncingVisibility; set { syncingVisibility = value; OnPropertyChanged(nameof(SyncingVisibility)); } }
        public Visibility SyncSuccessVisibility { get => syncSuccessVisibility; set { syncSuccessVisibility = value; OnPropertyChanged(nameof(SyncSuccessVisibility)); } }
        /// <summary>
        /// Banner shown after the connection returns. LoadMore does not run while it is visible,
        /// and a refresh or the offline dialog hides it.
        /// </summary>
        public Visibility InterenetRestoreVisibility { get => interenetRestoreVisibility; set { interenetRestoreVisibility = value; OnPropertyChanged(nameof(InterenetRestoreVisibility)); } }
        #endregion
    }
}
