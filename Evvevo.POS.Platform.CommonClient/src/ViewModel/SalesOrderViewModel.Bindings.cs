/*
 * Holds the bindable state and commands behind the sales-order screen and the order selection,
 * search and alert logic that drives them. Most properties store to a backing field and raise
 * OnPropertyChanged with their own name; some raise only when the value actually changes. Each
 * command is built on first read and reused from its field after that. Searches go through
 * GetSalesOrderCommonAccess, which picks a loader and a success handler and hands them to
 * ExecuteAsync on a worker task. SalesOrderSelectionOption stores the chosen order in
 * SOSelectionViewModel and rebuilds the tab menu, because SalesOrderTabMenu reads that order to
 * label its invoice tab.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Domain.Models.SalesOrder;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Platform.CommonClient.Helpers;
using Evvevo.POS.Platform.CommonClient.View;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;
using Quartz;
using Quartz.Impl;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Printing;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Application = System.Windows.Application;
using FontFamily = System.Windows.Media.FontFamily;
using ListView = System.Windows.Controls.ListView;
using MessageBox = System.Windows.MessageBox;
using Padding = System.Windows.Forms.Padding;
using ProgressBar = System.Windows.Controls.ProgressBar;
using Resources = Evvevo.POS.Core.Properties.Resources;
using Sale = Evvevo.POS.CoreHelper.DataBase.Models.Sale;
using System.Media;
using System.Reflection;
using System.Timers;
using System.IO;
using Evvevo.POS.DataAccess;
using System.Windows.Controls.Primitives;
namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
	public partial class SalesOrderViewModel : ViewModelBase<SalesViewModel>
    {
        #region Public property

        /// <summary>
        /// Tab buttons for the selected order, rebuilt by SalesOrderTabMenu. This setter and the
        /// next raise a change notice on every assignment, even when the same list is assigned
        /// again.
        /// </summary>
        public IEnumerable<TabControlDetail> SalesOrderMenus { get { return salesOrderMenus; } set { salesOrderMenus = value; OnPropertyChanged("SalesOrderMenus"); } }
        public List<SalesOrderCommon> SalesOrderItems { get { return salesOrderItems; } set { salesOrderItems = value; OnPropertyChanged("SalesOrderItems"); } }
        /// <summary>
        /// These two are plain auto-properties, so assigning a new list raises no change notice and
        /// a binding to them will not see the new list.
        /// </summary>
        public List<SalesOrderCommon> PendingSalesOrderItems { get; set; }
        public List<SalesOrderCommonInvoice> SaleInvoice { get; set; }

        /// <summary>
        /// Hosted view for the main area. Because both sides are typed object, the != check
        /// compares references, so only a different instance raises the change notice.
        /// </summary>
        public object Content
        {
            get
            {
                return content;
            }

            set
            {
                if (content != value)
                {
                    content = value;
                    OnPropertyChanged("Content");
                }
            }
        }

        /// <summary>
        /// Loading indicators for the previous and next order pages. They raise on every set,
        /// including when the value does not change.
        /// </summary>
        public Visibility LoadingPrevious { get { return loadingPrevious; } set { loadingPrevious = value; OnPropertyChanged("LoadingPrevious"); } }
        public Visibility LoadingNew { get { return loadingNew; } set { loadingNew = value; OnPropertyChanged("LoadingNew"); } }

        //Sales order
        public object SalesListContent
        {
            get
            {
                return salesListContent;
            }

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
        /// Visibility is an enum, so != compares values. Setting the same visibility twice raises
        /// no second notice.
        /// </summary>
        public Visibility SalesListVisibility
        {
            get
            {
                return salesListVisibility;
            }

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
            get
            {
                return refreshButtonVisibility;
            }

            set
            {
                if (refreshButtonVisibility != value)
                {
                    refreshButtonVisibility = value;
                    OnPropertyChanged("RefreshButtonVisibility");
                }
            }
        }

        /// <summary>
        /// The property name is spelled Visibiity in both the getter and the OnPropertyChanged
        /// string. Any XAML binding must use that same spelling.
        /// </summary>
        public Visibility SectionBorderVisibiity
        {
            get
            {
                return sectionBorderVisibiity;
            }

            set
            {
                if (sectionBorderVisibiity != value)
                {
                    sectionBorderVisibiity = value;
                    OnPropertyChanged("SectionBorderVisibiity");
                }
            }
        }

        /// <summary>
        /// Unlike the guarded visibility setters around it, this one raises on every assignment.
        /// </summary>
        public Visibility NewInvoiceVisibility { get { return newInvoiceVisibility; } set { newInvoiceVisibility = value; OnPropertyChanged("NewInvoiceVisibility"); } }

        /// <summary>
        /// Current page number of the order list. It notifies on every set, so paging code can
        /// assign it freely.
        /// </summary>
        public int PageNo { get { return pageNo; } set { pageNo = value; OnPropertyChanged("PageNo"); } }
        public Visibility AddButtonVisibility
        {
            get
            {
                return addButtonVisibility;
            }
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
            get
            {
                return nextButtonVisibility;
            }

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
            get
            {
                return previousButtonVisibility;
            }

            set
            {
                if (previousButtonVisibility != value)
                {
                    previousButtonVisibility = value;
                    OnPropertyChanged("PreviousButtonVisibility");
                }
            }
        }

        public Visibility ShowSalesOrderTabMenus
        {
            get
            {
                return showSalesOrderTabMenus;
            }

            set
            {
                if (showSalesOrderTabMenus != value)
                {
                    showSalesOrderTabMenus = value;
                    OnPropertyChanged("ShowSalesOrderTabMenus");
                }
            }
        }

        /// <summary>
        /// This setter and the ShowVirtualKeypad setter both notify without an equality check, so
        /// re-setting the same value still refreshes their bindings.
        /// </summary>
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

        public bool ShowVirtualKeypad
        {
            get
            {
                return showVirtualKeypad;
            }

            set
            {
                showVirtualKeypad = value;
                OnPropertyChanged("ShowVirtualKeypad");
            }
        }

        public IEnumerable<TabControlDetail> OrderArrivedMenus { get { return orderArrivedMenus; } set { orderArrivedMenus = value; OnPropertyChanged("OrderArrivedMenus"); } }

        public IEnumerable<TabControlDetail> OrderArrivedFooterMenus { get { return orderArrivedFooterMenus; } set { orderArrivedFooterMenus = value; OnPropertyChanged("OrderArrivedFooterMenus"); } }

        public IEnumerable<TabControlDetail> SalesOrderFooterMenus { get { return salesOrderFooterMenus; } set { salesOrderFooterMenus = value; OnPropertyChanged("SalesOrderFooterMenus"); } }

        /// <summary>
        /// Plain auto-property with no change notice. Changing it does not update the view by
        /// itself.
        /// </summary>
        public CartType MainCartType { get; set; }

        #endregion Public property

        #region Commands

        /// <summary>
        /// Every command below follows the same pattern: the ?? operator creates the RelayCommand
        /// on the first get and stores it, and each later get returns that same instance.
        /// </summary>
        private ICommand salesOrderCommand;
        public ICommand SalesOrderCommand { get { return salesOrderCommand ?? (salesOrderCommand = new RelayCommand(LoadSalesOrderView)); } }

        private ICommand cancelCommand;
        public ICommand PageCancelCommand { get { return cancelCommand ?? (cancelCommand = new RelayCommand(Cancel)); } }

        private ICommand refreshScreenCommand;
        /// <summary>
        /// RefreshScreenCommand and TryAgainCommand both run RefreshSalesOrderScreen but keep
        /// separate command instances.
        /// </summary>
        public ICommand RefreshScreenCommand { get { return refreshScreenCommand ?? (refreshScreenCommand = new RelayCommand(RefreshSalesOrderScreen)); } }

        private ICommand syncNowCommand;
        public ICommand SyncNowCommand { get { return syncNowCommand ?? (syncNowCommand = new RelayCommand(SyncNowAsync)); } }

        private ICommand tryagainCommand;
        public ICommand TryAgainCommand { get { return tryagainCommand ?? (tryagainCommand = new RelayCommand(RefreshSalesOrderScreen)); } }

        private ICommand fullCloseCommand;
        public ICommand FullCloseCommand { get { return fullCloseCommand ?? (fullCloseCommand = new RelayCommand(RedirectMainPage)); } }

        private ICommand viewMoreInfoCommand;
        public ICommand ViewMoreInfoCommand { get { return viewMoreInfoCommand ?? (viewMoreInfoCommand = new RelayCommand(RedirectToSalesOrderPage)); } }

        private ICommand saleClickCommand;
        /// <summary>
        /// This is the only generic command here. Its bound command parameter is passed as an
        /// object to SaleOrder.
        /// </summary>
        public ICommand SaleClickCommand { get { return saleClickCommand ?? (saleClickCommand = new RelayCommand<object>(SaleOrder)); } }

        private ICommand invoicesClickCommand;
        public ICommand InvoicesClickCommand { get { return invoicesClickCommand ?? (invoicesClickCommand = new RelayCommand(InvoicesTabClick)); } }

        private ICommand overViewClickCommand;
        /// <summary>
        /// SalesOrderTabMenu attaches this command to the overview tab.
        /// </summary>
        public ICommand OverViewClickCommand { get { return overViewClickCommand ?? (overViewClickCommand = new RelayCommand(OverViewTabClickAsync)); } }

        private ICommand acceptSalesOrderCommand;
        public ICommand AcceptSalesOrderCommand { get { return acceptSalesOrderCommand ?? (acceptSalesOrderCommand = new RelayCommand(OverViewTabClickAsync)); } }

        private ICommand cancelSalesOrderCommand;
        public ICommand CancelSalesOrderCommand { get { return cancelSalesOrderCommand ?? (cancelSalesOrderCommand = new RelayCommand(CancelClick)); } }

        private ICommand foodReadyCommand;
        public ICommand FoodReadyCommand { get { return foodReadyCommand ?? (foodReadyCommand = new RelayCommand(FoodReadyClick)); } }

        private ICommand kOTPrintCommand;
        public ICommand KOTPrintCommand { get { return kOTPrintCommand ?? (kOTPrintCommand = new RelayCommand(OverViewTabClickAsync)); } }

        private ICommand invoicePrintCommand;
        public ICommand InvoicePrintCommand { get { return invoicePrintCommand ?? (invoicePrintCommand = new RelayCommand(OverViewTabClickAsync)); } }

        private ICommand confirmOrderCommand;
        public ICommand ConfirmOrderCommand { get { return confirmOrderCommand ?? (confirmOrderCommand = new RelayCommand(ConfirmOnlineOrder)); } }

        private ICommand generateInvoiceCommand;
        public ICommand GenerateInvoiceCommand { get { return generateInvoiceCommand ?? (generateInvoiceCommand = new RelayCommand(GenerateInvoice)); } }

        private ICommand exitCommand;
        public ICommand ExitCommand { get { return exitCommand ?? (exitCommand = new RelayCommand(ExitClick)); } }

        private ICommand proceedCommand;
        public ICommand ProceedCommand { get { return proceedCommand ?? (proceedCommand = new RelayCommand(ProceedToCancelOrder)); } }

        private ICommand rejectOrder;
        public ICommand RejectOrderCommand { get { return rejectOrder ?? (rejectOrder = new RelayCommand(RejectOnlineOrder)); } }

        private ICommand keyPadEnableCommand;

        public ICommand KeyPadEnableCommand
        {
            get
            {
                return keyPadEnableCommand ?? (keyPadEnableCommand = new RelayCommand(EnableVirtualKeyBoard));
            }
        }

        private ICommand closeNotificationWindow;

        public ICommand CloseNotificationWindowCommand
        {
            get
            {
                return closeNotificationWindow ?? (closeNotificationWindow = new RelayCommand(CloseNotifyWindow));
            }
        }

        private ICommand goToPreviousOrderCommand;
        public ICommand GoToPreviousOrderCommand
        {
            get
            {
                return goToPreviousOrderCommand ?? (goToPreviousOrderCommand = new RelayCommand(GoToPreviousOrder));
            }
        }

        private ICommand goToNextOrderCommand;
        public ICommand GoToNextOrderCommand
        {
            get
            {
                return goToNextOrderCommand ?? (goToNextOrderCommand = new RelayCommand(GoToNextOrder));
            }
        }

        private ICommand loadNewCommand;
        public ICommand LoadNewCommand
        {
            get
            {
                return loadNewCommand ?? (loadNewCommand = new RelayCommand(LoadNewProceed));
            }
        }

        #endregion Commands

        #region Members

        /// <summary>
        /// Plain flags with no change notice. They are read and written as ordinary state, not
        /// through bindings.
        /// </summary>
        public bool DeliveryStatusUpdated { get; set; }

        public bool IsFilterIsInProcess { get; set; }


        #endregion Members

        /// <summary>
        /// Sets the order-number and reference-number columns from the same HasOnlineOrders flag,
        /// using opposite converters. SelectedOnlineOrderStatus becomes the first status, or null
        /// when the status list is null or empty.
        /// </summary>
        public void InitiateSalesOrderWindow()
        {
            OrderNoVisibility = AppSettings.WebReporter.ConfigurationFactory.HasOnlineOrders.ToInverseVisibility();
            OrderRefNoVisibility = AppSettings.WebReporter.ConfigurationFactory.HasOnlineOrders.ToVisibility();
            SelectedOnlineOrderStatus = OnlineOrdersStatus?.FirstOrDefault();
        }
        
        #region

        public async Task PeriodicNotificationCallAsync(TimeSpan interval, CancellationToken cancellationToken)
        {
        }

        #endregion Function used for auto call

        /// <summary>
        /// Loads the order identified by sale into SOSelectionViewModel and returns the lookup
        /// result. The caller can test Result for null to see whether an order was found.
        /// </summary>
        public async Task<OperationResult<object>> SalesOrderSelectionOption(object sale, CancellationToken token)
        {
            // Invoices are loaded up front only for a restaurant vertical without online orders.
            // In every other case, rider info is cleared so details from a previously selected
            // order are not shown.
            if (!AppSettings.WebReporter.ConfigurationFactory.HasOnlineOrders &&
                 AppSettings.WebReporter.CurrentVertical.IsRestaurantVertical)
            {
                var result = await LoadInvoices(token);
                SaleInvoices = result.Result;
            }
            else
            {
                
                SOSelectionViewModel.RiderInfo = null;
            }

            // This first build runs before the new order is stored, so its invoice label still
            // reflects whichever order SOSelectionViewModel held before.
            SalesOrderTabMenu();

            // The lookup runs after the menu build and after any invoice load, so an invoice load
            // in the first branch finishes before the order arrives.
            var operation = await SalesOrderSelectionBasedOnId(sale, token);
            if (operation.Result != null)
            {
                var salesOrder = operation.Result as SalesOrderCommon;
                // Stores the order and copies its DeliveryStatus into the selection model, then
                // rebuilds the menu so the invoice tab count matches this order.
                this.SOSelectionViewModel.SalesOrder = salesOrder;
                this.SOSelectionViewModel.DeliveryStatus = salesOrder.DeliveryStatus;
                SalesOrderTabMenu();

                return operation;
            }
            else
            {
                return operation;
            }
        }

        #region Function 

        /// <summary>
        /// Chooses one of three loader and success-handler pairs, then starts it through
        /// ExecuteAsync. Only the first pair uses the status-search loader; the other two run
        /// LoadSalesOrderCommonAsync with every flag passed through unchanged.
        /// </summary>
        public void GetSalesOrderCommonAccess(string filter, long customerId = 0, bool isCustomerSearch = false, bool isOrderStatusSearch = false, bool isOnlineOrders = false,
            bool isOrderSearch = false, bool isSerach = false, bool isInvoiceSearch = false)
        {
            // Both busy flags are reset before a new load is started.
            IsBusy = false;
                Model.Model.IsBusy = false;
            try
            {
                // A status search takes priority over a text filter, but only for the restaurant
                // vertical. Outside that vertical, a status search falls through to the general
                // loader.
                if (isOrderStatusSearch && AppSettings.WebReporter.CurrentVertical.IsRestaurantVertical)
                {
                    // Task.Run moves the load off the UI thread and uses the token that
                    // ExecuteAsync supplies. ShowWindowHelper.ShowError is passed as the error
                    // callback and SalesOrderCommonSuccessFinal as the final callback.
                    ExecuteAsync(async (token) => await Task.Run(() => LoadSalesOrderCommonOrderStatusSearchAsync(filter, token)), LoadSalesOrderSearchSuccess, ShowWindowHelper.ShowError, null, SalesOrderCommonSuccessFinal,
                true, true, Resources.WPF_Shared_Task_InProgress, false, Model.Model);
                }
                else if (!string.IsNullOrEmpty(filter) && AppSettings.WebReporter.CurrentVertical.IsRestaurantVertical)
                {
                    ExecuteAsync(async (token) => await Task.Run(() => LoadSalesOrderCommonAsync(filter, customerId, isCustomerSearch, token, isOnlineOrders, isOrderSearch, isSerach, isInvoiceSearch)), LoadSalesOrderSearchSuccess, ShowWindowHelper.ShowError, null, SalesOrderCommonSuccessFinal,
                true, true, Resources.WPF_Shared_Task_InProgress, false, Model.Model);
                }
                else
                {
                    ExecuteAsync(async (token) => await Task.Run(() => LoadSalesOrderCommonAsync(filter, customerId, isCustomerSearch, token, isOnlineOrders, isOrderSearch, isSerach, isInvoiceSearch)), LoadSalesOrderCommonSuccess, ShowWindowHelper.ShowError, null, SalesOrderCommonSuccessFinal,
                true, true, Resources.WPF_Shared_Task_InProgress, false, Model.Model);
                }
            }
            catch (Exception ex)
            {
                // Catches only exceptions thrown while starting ExecuteAsync. They are wrapped as
                // a UI warning with the SalesOrderCommonDetail code, logged with the current
                // method, and shown to the user.
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.UIException, ErrorCode.SalesOrderCommonDetail, ExceptionType.WARNING,
                    true, false, false, false, false);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                ClientException.ShowError(internalException);
            }
        }

        #endregion

        #region playsound

        /// <summary>
        /// Plays order alerts through the single SoundPlayer kept in AppSettings.WebReporter, so
        /// any other code that stops alerts works on this same shared instance.
        /// </summary>
        public async Task PlayAudioAsync(bool isNewOrder = false)
        {
            string path = "\\Sound\\OnlineOrdersSound.wav";
            string voicePath = "\\Sound\\NotificationVoice.wav";
            // CodeBase is a URI, so it is turned into a local path through Uri.LocalPath before
            // taking its directory. For an assembly in folder D, the loop sound resolves to
            // D\Sound\OnlineOrdersSound.wav.
            string assemblyPath = Assembly.GetExecutingAssembly().GetName().CodeBase;
            path = Path.GetDirectoryName(Path.GetFullPath(new Uri(assemblyPath).LocalPath)) + path;
            voicePath = Path.GetDirectoryName(Path.GetFullPath(new Uri(assemblyPath).LocalPath)) + voicePath;
            // For a new order, any running sound is stopped and the spoken notice plays once.
            // SoundPlayer.Play returns immediately, so the two-second delay gives the voice time
            // to play before the player is dropped.
            if (isNewOrder)
            {
                if (AppSettings.WebReporter.SoundPlayer != null)
                {
                    AppSettings.WebReporter.SoundPlayer.Stop();
                    AppSettings.WebReporter.SoundPlayer = null;
                }

                AppSettings.WebReporter.SoundPlayer = new SoundPlayer(voicePath);
                AppSettings.WebReporter.SoundPlayer.Play();
                await Task.Delay(2000);
                AppSettings.WebReporter.SoundPlayer = null;
            }
            // After the new-order branch the player is always null, so the looping alert starts.
            // On other calls, a player whose sound has already loaded is left running rather than
            // restarted.
            if (AppSettings.WebReporter.SoundPlayer == null || !AppSettings.WebReporter.SoundPlayer.IsLoadCompleted)
            {
                AppSettings.WebReporter.SoundPlayer = new SoundPlayer(path);
                AppSettings.WebReporter.SoundPlayer.PlayLooping();
            }
        }


        #endregion

        /// <summary>
        /// Returns true in exactly three cases: a print screen with a reprint model present, a
        /// save-sales segment whose content is SaveSales, or a sales-return cart with a return
        /// model and no product available. Any other state returns false.
        /// </summary>
        public bool IsClearScreensApplicable()
        {
            if (Model.Model.SalesViewModel.CartSegment.IsPrintScreen && Model.Model.SalesViewModel.ReprintViewModel != null)
                return true;

            else if (Model.Model.SalesViewModel.CartSegment.IsSaveSalesScreen && Model.Model.Content is SaveSales)
                return true;

            else if (Model.Model.SalesViewModel.CartSegment.CartType == CartType.SalesReturn &&
                Model.Model.SalesViewModel.SalesReturnViewModel != null && !Model.Model.SalesViewModel.IsProductAvailable)
                return true;
            else
                return false;
        }
        /// <summary>
        /// Rebuilds the tab list for the selected order. Overview is always first, and an invoice
        /// tab is added only when there are no online orders and ThirdPartyLoginAccess is set.
        /// </summary>
        public void SalesOrderTabMenu()
        {
            List<TabControlDetail> menuDetail = new List<TabControlDetail>();
            menuDetail.Add(new TabControlDetail() { ButtonName = Resources.OverView, ClickAction = OverViewClickCommand });
            if (!AppSettings.WebReporter.ConfigurationFactory.HasOnlineOrders && AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
                menuDetail.Add(new TabControlDetail()
                {
                    ButtonName = SOSelectionViewModel.SalesOrder.Invoices != null && SOSelectionViewModel.SalesOrder.Invoices.Count() > 0 ?
                    Resources.Menu_SaleInvoice + " (" + SOSelectionViewModel.SalesOrder.Invoices.Count() + ")" : Resources.Menu_SaleInvoice,
                    ClickAction = InvoicesClickCommand
                });
            
            // Assigning the property rather than the field raises the change notice. The selection
            // is then reset to the first tab, which is overview, so a rebuilt menu never keeps a
            // stale selection.
            SalesOrderMenus = menuDetail;

            SelectedSalesOrderMenus = SalesOrderMenus.FirstOrDefault();
        }
        /// <summary>
        /// Runs the cancel flow with false before closing the dialog, so the dialog stays open
        /// until CancelSalesOrderClick returns.
        /// </summary>
        public async void RejectOnlineOrder()
        {
            CancelSalesOrderClick(false);
            ShowWindowHelper.DialogWindow.Close();
        }
    }
}
