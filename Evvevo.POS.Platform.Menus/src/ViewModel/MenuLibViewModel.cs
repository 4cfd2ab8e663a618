/*
 * Builds the state behind the point-of-sale side menu: three observable lists of menu entries,
 * visibility flags for the session and customer-display controls, and the open session's id and
 * start time. All of it is read once in the constructor from AppSettings.WebReporter and the
 * parent model. Main menu entries come from the app type's menu values, pruned by GetFilteredMenus
 * using vertical, base product, installation type and configuration flags. Each click arrives
 * through a cached relay command carrying a string, which the handler parses back to its enum.
 * Session, Configuration, Dashboard, Widget, About and the customer display are handled here;
 * every other entry is passed to the client bridge, and the three click handlers catch, log and
 * post every exception.
 */
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.LibraryHelper;
using Evvevo.POS.Core.Settings;
using static Evvevo.POS.Core.Settings.AppSettings;
using Evvevo.POS.Platform.Configurations.View;
using Evvevo.POS.Platform.Configurations.ViewModel;
using Evvevo.POS.Platform.Menus.View;
using Evvevo.POS.Platform.Menus.ViewModel;
using Evvevo.POS.Platform.Session.View;
using Evvevo.POS.Platform.Session.ViewModel;
using Evvevo.POS.Platform.SyncEngine.ViewModel;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Platform.Menus.Properties;
using System.IO;
using System.Globalization;

namespace Evvevo.POS.Platform.Menus.ViewModel
{
    /// <summary>
    /// View model for the menu panel; it exposes menus, commands and visibility flags to the view
    /// and acts through Model and its MenusToClientBridge.
    /// </summary>
    public class MenuLibViewModel : ViewModelBase<MainMenusLibViewModel>
    {

        #region Public externals

        /// <summary>
        /// Used here to read IsSessionAvialble and handed to each new SessionViewModel in
        /// Session(); every other outward call goes through Model.MenusToClientBridge instead.
        /// </summary>
        internal IMenusToChilderenBridge MenusToChilderenBridge { get; set; }

        #endregion

        #region Public Properties




        /// <summary>
        /// Set once in the constructor by GetExecutablePath. It raises no change notification, so a
        /// later assignment does not reach views that are already bound.
        /// </summary>
        public string ImagePath { get; set; }

        /// <summary>
        /// When ShowCashInSession is set this is the session view model's CashInOutContent, which
        /// is null if there is no session model; otherwise it is the CashOut resource string. Like
        /// ImagePath, it raises no change notification.
        /// </summary>
        public string CashoutButtonContent { get; set; }

        #endregion

        /// <summary>
        /// Path fragment read from the Menus settings; GetExecutablePath also falls back to it when
        /// called with null.
        /// </summary>
        private readonly string customerFacingImagePath;

        private ObservableCollection<MenuItem> menu;

        private ObservableCollection<GeneralMenuItem> generalMenu;

        private ObservableCollection<HelpMenuItem> helpMenu;

        private ICommand menuAction;

        private ICommand closeSessionCommand;

        private ICommand generalMenuAction;

        private ICommand cashOutCommand;

        private ICommand createSessionCommand;

        private ICommand helpMenuAction;

        private ICommand customerDisplayAction;

        private ICommand sessionViewCommand;

        private Visibility showCustomerfacingDisplay = Visibility.Collapsed;

        private Visibility showSessionDetails = Visibility.Collapsed;

        private Visibility showCreateSession = Visibility.Collapsed;

        private string sessionId;

        private string startTime;

        private Visibility showCloseSession = Visibility.Collapsed;

        /// <summary>
        /// Gate checked first by CashOut; when false, the cash dialog never opens.
        /// </summary>
        private bool allowCashInOut;

        public bool AllowCashInOut
        {
            get
            {
                return allowCashInOut;
            }
            set
            {
                allowCashInOut = value;
                OnPropertyChanged("AllowCashInOut");
            }
        }

        /// <summary>
        /// Each command is created on the first read of its property and cached in the backing
        /// field, so bindings always get the same instance.
        /// </summary>
        public ICommand MenuAction
        {
            get { return menuAction ?? (menuAction = new RelayCommand<string>(MenuClick)); }
        }

        public ICommand CloseSessionCommand
        {
            get { return closeSessionCommand ?? (closeSessionCommand = new RelayCommand(CloseSession)); }
        }

        public ICommand CreateSessionCommand
        {
            get { return createSessionCommand ?? (createSessionCommand = new RelayCommand(CreateSession)); }
        }

        public ICommand GeneralMenuAction
        {
            get { return generalMenuAction ?? (generalMenuAction = new RelayCommand<string>(GeneralMenuClick)); }
        }

        public ICommand HelpMenuAction
        {
            get { return helpMenuAction ?? (helpMenuAction = new RelayCommand<string>(HelpMenuClick)); }
        }

        /// <summary>
        /// The command parameter becomes CashOut's selectedOption; when the command is used without
        /// a parameter, the default "cashIn" is not applied because the relay passes its own value.
        /// </summary>
        public ICommand CashOutCommand
        {
            get { return cashOutCommand ?? (cashOutCommand = new RelayCommand<string>(CashOut)); }
        }
        /// <summary>
        /// Shows the customer display directly, without the CheckPOSAccess or tag-clearing steps
        /// that the menu click handlers run.
        /// </summary>
        public ICommand CustomerDisplayCommand
        {
            get { return customerDisplayAction ?? (customerDisplayAction = new RelayCommand(CustomerFacinfDisplayClick)); }
        }

        public ICommand SessionViewCommand
        {
            get { return sessionViewCommand ?? (sessionViewCommand = new RelayCommand(ViewCurrentSession)); }
        }



        /// <summary>
        /// Set together with ShowSessionDetails from the vertical's ShowCustomerFacingDisplay flag;
        /// both stay Collapsed when there is no current vertical.
        /// </summary>
        public Visibility ShowCustomerfacingDisplay
        {
            get
            {
                return showCustomerfacingDisplay;
            }
            set
            {
                showCustomerfacingDisplay = value;
                OnPropertyChanged("ShowCustomerfacingDisplay");
            }
        }

        public Visibility ShowSessionDetails
        {
            get
            {
                return showSessionDetails;
            }
            set
            {
                showSessionDetails = value;
                OnPropertyChanged("ShowSessionDetails");
            }
        }

        public Visibility ShowCreateSession
        {
            get
            {
                return showCreateSession;
            }
            set
            {
                showCreateSession = value;
                OnPropertyChanged("ShowCreateSession");
            }
        }

        /// <summary>
        /// Either the session number or the numeric Id as text, depending on ThirdPartyLoginAccess;
        /// it stays null when no session is active at construction.
        /// </summary>
        public string SessionId
        {
            get
            {
                return sessionId;
            }
            set
            {
                sessionId = value;
                OnPropertyChanged("SessionId");
            }
        }

        /// <summary>
        /// Either the raw start-time string or a reformatted version of it; see the constructor.
        /// </summary>
        public string StartTime
        {
            get
            {
                return startTime;
            }
            set
            {
                startTime = value;
                OnPropertyChanged("StartTime");
            }
        }

        public Visibility ShowCloseSession
        {
            get
            {
                return showCloseSession;
            }
            set
            {
                showCloseSession = value;
                OnPropertyChanged("ShowCloseSession");
            }
        }

        public ObservableCollection<MenuItem> Menus
        {
            get
            {
                return menu;
            }
            set
            {
                menu = value;
                OnPropertyChanged("Menus");
            }
        }

        public ObservableCollection<GeneralMenuItem> GeneralMenus
        {
            get
            {
                return generalMenu;
            }
            set
            {
                generalMenu = value;
                OnPropertyChanged("GeneralMenus");
            }
        }

        public ObservableCollection<HelpMenuItem> HelpMenus
        {
            get
            {
                return helpMenu;
            }
            set
            {
                helpMenu = value;
                OnPropertyChanged("HelpMenus");
            }
        }

        /// <summary>
        /// The order matters: the lists exist before anything is added, the visibility flags are
        /// set before menus are built, and the main menu values are filtered before they fill
        /// Menus.
        /// </summary>
        public MenuLibViewModel(MainMenusLibViewModel model, IMenusToChilderenBridge menusToChilderenBridge) : base(model)
        {
            customerFacingImagePath = Evvevo.POS.Platform.Menus.Properties.Settings.Default.CustomerFacingDisplay;
            MenusToChilderenBridge = menusToChilderenBridge;
            Menus = new ObservableCollection<MenuItem>();
            GeneralMenus = new ObservableCollection<GeneralMenuItem>();
            CashoutButtonContent = AppSettings.WebReporter.AppType.ShowCashInSession ? Model?.SessionViewModel?.CashInOutContent : Evvevo.POS.Core.Properties.Resources.CashOut;
            // With ShowCashInSession set, cash in/out is allowed when either AllowUserCashIn or
            // AllowUserCashOut is 1. A null factory makes both comparisons null == 1, which is
            // false, so the result is false. Without ShowCashInSession it is always true.
            AllowCashInOut = AppSettings.WebReporter.AppType.ShowCashInSession ? AppSettings.WebReporter.ConfigurationFactory?.AllowUserCashIn == 1 || AppSettings.WebReporter.ConfigurationFactory?.AllowUserCashOut == 1 : true;
            // Session fields are filled only when both a session view model and an active session
            // exist; otherwise SessionId and StartTime remain null.
            if (Model.SessionViewModel != null && Model.SessionViewModel.ActiveSession != null)
            {
                SessionId = AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? Model.SessionViewModel.ActiveSession.SessionNo: Model.SessionViewModel.ActiveSession.Id.ToString();
                // With no DateFormat configured, the stored StartTime string is shown as is.
                // Otherwise the string is parsed twice through DateHelper.ToDate, and the date
                // part in DateFormat is joined by one space to the time in 24-hour "HH:mm:ss". The
                // invariant culture keeps the result from depending on the machine's locale.
                StartTime =string.IsNullOrEmpty(AppSettings.WebReporter.ConfigurationFactory?.DateFormat)?Model.SessionViewModel.ActiveSession.StartTime: DateHelper.ToDate(Model.SessionViewModel.ActiveSession.StartTime).Date.ToString(AppSettings.WebReporter.ConfigurationFactory.DateFormat,CultureInfo.InvariantCulture) + " " + DateHelper.ToDate(Model.SessionViewModel.ActiveSession.StartTime).ToString("HH:mm:ss",CultureInfo.InvariantCulture);

            }
            HelpMenus = new ObservableCollection<HelpMenuItem>();
            var menuValues = AppSettings.WebReporter.AppType.GetMenuValues();
            var generalMenuValues = AppSettings.MenuSettings.GeneralMenuValues.ToList();
            var helpeMenuValues = AppSettings.WebReporter.AppType.HelpMenuValues();
            ImagePath = GetExecutablePath(customerFacingImagePath);
            // The lifted comparison is false when CurrentVertical is null, so both flags keep
            // their Collapsed defaults.
            if (AppSettings.WebReporter.CurrentVertical?.ShowCustomerFacingDisplay != null)
            {
                ShowCustomerfacingDisplay = AppSettings.WebReporter.CurrentVertical.ShowCustomerFacingDisplay ? Visibility.Visible : Visibility.Collapsed;
                ShowSessionDetails = AppSettings.WebReporter.CurrentVertical.ShowCustomerFacingDisplay ? Visibility.Visible : Visibility.Collapsed;
            }

            // With session tracking on, exactly one of Create and Close is visible: Create when
            // IsSessionAvialble is true, Close when it is false. A null factory or tracking turned
            // off collapses both.
            ShowCreateSession = MenusToChilderenBridge.MenusToClientBridge.IsSessionAvialble && AppSettings.WebReporter.ConfigurationFactory != null && AppSettings.WebReporter.ConfigurationFactory.HasSessionTrackingEnabled ? Visibility.Visible : Visibility.Collapsed;
            ShowCloseSession = !MenusToChilderenBridge.MenusToClientBridge.IsSessionAvialble && AppSettings.WebReporter.ConfigurationFactory != null && AppSettings.WebReporter.ConfigurationFactory.HasSessionTrackingEnabled ? Visibility.Visible : Visibility.Collapsed;
            menuValues = GetFilteredMenus(menuValues);
            foreach (var menu in menuValues)
            {
                // Name holds the enum member's name, the form that MenuClick's case-insensitive
                // Enum.Parse turns back into a MenuList.
                Menus.Add(new MenuItem { Name = menu.ToString(), Description = menu.GetResourceDescription() });
            }
            foreach (var menu in generalMenuValues)
            {
                // With a current vertical, the customer display entry is added with its icon only
                // when the vertical allows it. With a null vertical the condition is false, so the
                // entry falls to the else branch and is added without an icon.
                if (menu == GeneralMenuList.CustomerFacingDisplay && AppSettings.WebReporter.CurrentVertical != null)
                {
                    if (AppSettings.WebReporter.CurrentVertical.ShowCustomerFacingDisplay)
                    {

                        GeneralMenus.Add(new GeneralMenuItem { Name = menu.ToString(), Icon = "CustomerDisplay", Description = menu.GetResourceDescription() });
                    }
                }
                else
                {
                    GeneralMenus.Add(new GeneralMenuItem { Name = menu.ToString(), Description = menu.GetResourceDescription() });
                }
            }
            foreach (var menu in helpeMenuValues)
            {
                // Help items other than EMail and ContactNumber carry a single space as their value,
                // not null.
                var value = " ";
                if (menu == HelpMenuList.EMail)
                {
                    // Values for EMail and ContactNumber come from the host's branding constants.
                    value = Model.MenusToClientBridge.GetBrandingConstants("MailUsUrlContent");
                }
                else if (menu == HelpMenuList.ContactNumber)
                {
                    value = Model.MenusToClientBridge.GetBrandingConstants("CompanyContactNumber");
                }
                // Values carries the branding constant for EMail and ContactNumber and the single
                // space for every other help item.
                HelpMenus.Add(new HelpMenuItem { Name = menu.ToString(), Description = menu.GetResourceDescription(), Values = value });
            }
        }


        /// <summary>
        /// Opens About as a modal dialog; the single-space title and the fixed width and height
        /// pairs are passed straight to ShowWindowHelper.
        /// </summary>
        internal void About()
        {
            var viewModel = new AboutViewModel(Model);
            var aboutView = new AboutView(viewModel);
            ShowWindowHelper.ShowDialogWithoutTitle(" ", aboutView, 550, 490, 550, 490);
        }

        /// <summary>
        /// Applies a chain of Where filters, each removing entries for one flag. Most of the chain
        /// is lazy and runs when the constructor enumerates the result; the DashBoard branch
        /// materialises it with ToList. A flag that reads null through ?. never removes anything.
        /// </summary>
        private IEnumerable<MenuList> GetFilteredMenus(IEnumerable<MenuList> menuValues)
        {
            // BasicSettings is removed unconditionally, so it never reaches the menu.
            menuValues = menuValues.Where(i => i != MenuList.BasicSettings);

            // Both job order entries are removed only when a vertical exists and explicitly
            // disallows job orders.
            if (AppSettings.WebReporter.CurrentVertical?.IsAvailableJobOrderOption != null && !AppSettings.WebReporter.CurrentVertical.IsAvailableJobOrderOption)
            {
                menuValues = menuValues.Where(i => i != MenuList.JobOrderConvertion && i != MenuList.JobOrderReceipt);
            }
            // Demo installations always keep DashBoard, even if the base product hides
            // reports.
            if (AppSettings.WebReporter.InstallationType == null || !AppSettings.WebReporter.InstallationType.Equals("demo", StringComparison.OrdinalIgnoreCase))
            {
                // Outside demo installs, a base product that hides the report menu drops
                // DashBoard; MenuClick checks the same flag again before opening it.
                if (AppSettings.WebReporter.CurrentBaseProduct?.DontShowReportMenu != null && AppSettings.WebReporter.CurrentBaseProduct.DontShowReportMenu)
                {
                    menuValues = menuValues.Where(i => i != MenuList.DashBoard ).ToList();
                }
            }
            // BulkOrder is dropped only when the factory exists and turns bulk order conversion
            // off.
            if (AppSettings.WebReporter.ConfigurationFactory?.AllowBulkOrderConversionOption != null && !AppSettings.WebReporter.ConfigurationFactory.AllowBulkOrderConversionOption)
            {
                menuValues = menuValues.Where(i => i != MenuList.BulkOrder);
            }

            // Only the value 0 removes OnlineOrders and SalesOrder (the sales cancel and unsettled sale
            // entries). A null factory keeps them.
            if (AppSettings.WebReporter.ConfigurationFactory?.AllowSalesOrderCreate != null && AppSettings.WebReporter.ConfigurationFactory.AllowSalesOrderCreate == 0)
            {
                menuValues = menuValues.Where(i => i != MenuList.OnlineOrders);

                menuValues = menuValues.Where(i => i != MenuList.SalesOrder);

                menuValues = menuValues.Where(i => i != MenuList.SalesOrder);
            }
            // Restaurant verticals never show OnlineOrders, even when sales order creation is allowed.
            if (AppSettings.WebReporter.CurrentVertical != null && AppSettings.WebReporter.CurrentVertical.IsRestaurantVertical)
            {
                menuValues = menuValues.Where(i => i != MenuList.OnlineOrders);
            }

            if (AppSettings.WebReporter.CurrentVertical != null && !AppSettings.WebReporter.CurrentBaseProduct.IsRestaurantVerticalAvailable)
            {
                
            }


            // SalesReturn is removed only when the base product asks for server-side menu rights
            // and the factory explicitly disallows sales returns; a null product flag or a null
            // factory keeps it.
            if (AppSettings.WebReporter.CurrentBaseProduct?.ValidateSaleReturnFromServerMenuRights != null && AppSettings.WebReporter.CurrentBaseProduct.ValidateSaleReturnFromServerMenuRights && AppSettings.WebReporter.ConfigurationFactory?.AllowSalesReturnOption != null && !AppSettings.WebReporter.ConfigurationFactory.AllowSalesReturnOption)
            {
                menuValues = menuValues.Where(i => i != MenuList.SalesReturn);
            }

            // These three filters apply only when a ConfigurationFactory exists. With none,
            // Receipts, CollectionEntry and Session all stay.
            if (AppSettings.WebReporter.ConfigurationFactory != null  && !AppSettings.WebReporter.ConfigurationFactory.AllowReceiptOption)
            {
                menuValues = menuValues.Where(i => i != MenuList.Receipts);
            }
            if (AppSettings.WebReporter.ConfigurationFactory != null && !AppSettings.WebReporter.ConfigurationFactory.AllowCollectionEntry)
            {
                menuValues = menuValues.Where(i => i != MenuList.CollectionEntry);
            }
            if (AppSettings.WebReporter.ConfigurationFactory != null && !AppSettings.WebReporter.ConfigurationFactory.AllowSession)
            {
                menuValues = menuValues.Where(i => i != MenuList.Session);
            }


            // Widget needs the add-on licence, and is removed when the factory
            // exists but the dealer code is empty. With an add-on licence and a null factory it
            // stays.
            if (AppSettings.WebReporter.AppType.IsAddonLicenseApplicable)
            {
                if (AppSettings.WebReporter.ConfigurationFactory != null && string.IsNullOrEmpty(AppSettings.WebReporter.ConfigurationFactory.Location.DealerCode))
                {
                    menuValues = menuValues.Where(i => i != MenuList.Widget);
                }
            }
            else
            {
                menuValues = menuValues.Where(i => i != MenuList.Widget);
            }

            // The caller enumerates this once to fill Menus.
            return menuValues;
        }

        /// <summary>
        /// The POS access check is awaited before anything else; when it fails, the method returns
        /// without clearing tagged items. An unknown name makes Enum.Parse throw, and that
        /// exception lands in the catch below.
        /// </summary>
        private async void MenuClick(string parameter)
        {
            try
            {
                if (!await Model.MenusToClientBridge.CheckPOSAccess())
                    return;
                Model.MenusToClientBridge.TriggerClearTagItem();
                var selectedMenu = (MenuList)Enum.Parse(typeof(MenuList), parameter, true);
                switch (selectedMenu)
                {
                    case MenuList.Session:
                        // Session opens locally only when the vertical requires sessions,
                        // TriggerExitValidations passes and session tracking is on; any failed
                        // condition just runs FlyoutSetting.
                        if (AppSettings.WebReporter.CurrentVertical != null && AppSettings.WebReporter.CurrentVertical.HasSessionRequired)
                        {
                            if (Model.MenusToClientBridge.TriggerExitValidations())
                            {
                                if (AppSettings.WebReporter.ConfigurationFactory != null && AppSettings.WebReporter.ConfigurationFactory.HasSessionTrackingEnabled)
                                {
                                    Session();
                                }
                                else
                                {
                                    FlyoutSetting();
                                }
                            }
                            else
                            {
                                FlyoutSetting();
                            }
                        }
                        else
                        {
                            FlyoutSetting();
                        }
                        break;

                    case MenuList.Configuration:
                        // The configuration screen opens only when exit validations pass;
                        // otherwise only the flyout runs.
                        if (Model.MenusToClientBridge.TriggerExitValidations())
                        {
                            Configuration();
                        }
                        else
                        {
                            FlyoutSetting();
                        }
                        break;

                    // The flyout runs whether or not the dashboard opened.
                    case MenuList.DashBoard:
                        if (!AppSettings.WebReporter.CurrentBaseProduct.DontShowReportMenu)
                        {

                            Dashboard();
                          

                        }
                        FlyoutSetting();
                        break;

                    case MenuList.Widget:
                        WidgetClick();
                        FlyoutSetting();
                        break;

                    // Entries not handled here go to the client bridge, and no flyout call is made
                    // on this path.
                    default:

                        Model.MenusToClientBridge.TriggerClientMenus(selectedMenu);
                        break;
                }
            }
            catch (Exception exception)
            {
                // The caught exception is wrapped with an application type and the
                // RetailScreenLoadError code, logged, and then posted to the client; the two other
                // click handlers do the same.
                var internalException = ExceptionHandler.Exception(
                            exception,
                            string.Empty, string.Empty, string.Empty, string.Empty,
                            InternalExceptionType.Application, ErrorCode.RetailScreenLoadError, ExceptionType.ERROR,
                            true, false);
                Evvevo.POS.Core.Exceptions.Log.Error(internalException, MethodBase.GetCurrentMethod());
                Model.MenusToClientBridge.PostClientException(internalException);
            }
           
        }

        /// <summary>
        /// Unlike MenuClick, this handler skips the POS access check and goes straight to clearing
        /// tagged items.
        /// </summary>
        private async void GeneralMenuClick(string parameter)
        {
            try
            {
                Model.MenusToClientBridge.TriggerClearTagItem();
                var selectedMenu = (GeneralMenuList)Enum.Parse(typeof(GeneralMenuList), parameter, true);

                switch (selectedMenu)
                {
                    case GeneralMenuList.CustomerFacingDisplay:
                        Model.MenusToClientBridge.TriggerCustomerFacingDisplay();
                        break;

                    default:
                        Model.MenusToClientBridge.TriggerClientGeneralMenus(selectedMenu);
                        break;
                }
            }
        
        catch (Exception exception)
        {
            var internalException = ExceptionHandler.Exception(
                        exception,
                        string.Empty, string.Empty, string.Empty, string.Empty,
                        InternalExceptionType.Application, ErrorCode.RetailScreenLoadError, ExceptionType.ERROR,
                        true, false);
            Evvevo.POS.Core.Exceptions.Log.Error(internalException, MethodBase.GetCurrentMethod());
            Model.MenusToClientBridge.PostClientException(internalException);
        }
    }

        /// <summary>
        /// Each guard, checked in order, silently returns: cash in/out is not allowed, the awaited
        /// year-end check fails, a factory exists with session tracking off, or the session model
        /// is still in create mode. Because &amp;&amp; binds tighter than ||, a null factory passes
        /// the tracking test.
        /// </summary>
        public async void CashOut(string selectedOption = "cashIn")
        {
            if (!AllowCashInOut || !await Model.MenusToClientBridge.ValidateYearEndProcessCheck() || AppSettings.WebReporter.ConfigurationFactory != null && !AppSettings.WebReporter.ConfigurationFactory.HasSessionTrackingEnabled || Model.SessionViewModel.IsCreateSession)
                return;
            FlyoutSetting();

            var cashoutViewModel = new Evvevo.POS.Platform.Session.ViewModel.CashOutViewModel(Model.SessionViewModel);
            // The mode is chosen before the view is built, so the dialog opens already on the
            // requested cash in or cash out side.
            cashoutViewModel.CashOutSwitchCommand(selectedOption);
            var cashoutView = new Evvevo.POS.Platform.Session.View.CashOutView(cashoutViewModel);
            // The virtual keyboard is turned off while the modal dialog is open and turned back on
            // after it closes, whatever the result.
            Model.MenusToClientBridge.DisableVirtualKeyBoard();
            if (ShowWindowHelper.ShowDialog(Model.SessionViewModel.CashInOutContent , cashoutView, 550, 490, 460, 410, SizeToContent.WidthAndHeight, ResizeMode.NoResize, true) == Evvevo.POS.WPF.Shared.Helpers.DialogResult.OK)
            {
                // The cash movement runs only when the dialog returns OK; any other result leaves
                // nothing recorded.
                cashoutViewModel.CashOut();
            }
            Model.MenusToClientBridge.EnableVirtualKeyBoard();
        }

        /// <summary>
        /// The session is closed only when exit validations pass, tracking is on and a session is
        /// open (not in create mode); the flyout call runs in every case.
        /// </summary>
        public async void CloseSession()
        {
            if (Model.MenusToClientBridge.PerformExitValidations() && AppSettings.WebReporter.ConfigurationFactory != null && AppSettings.WebReporter.ConfigurationFactory.HasSessionTrackingEnabled && !Model.SessionViewModel.IsCreateSession)
            {
                var cashoutViewModel = new CashOutViewModel(Model.SessionViewModel);
                cashoutViewModel.CloseSession();
            }
            FlyoutSetting();


        }

       

        /// <summary>
        /// About closes the flyout before opening its dialog; every other help item goes to the
        /// client bridge.
        /// </summary>
        private async void HelpMenuClick(string parameter)
        {
            try
            {
                Model.MenusToClientBridge.TriggerClearTagItem();
                var selectedMenu = (HelpMenuList)Enum.Parse(typeof(HelpMenuList), parameter, true);

                switch (selectedMenu)
                {
                    case HelpMenuList.About:
                        FlyoutSetting();
                        About();
                        break;

                    default:
                        Model.MenusToClientBridge.TriggerClientHelpMenus(selectedMenu);
                        break;
                }
            }
            catch (Exception exception)
            {
                var internalException = ExceptionHandler.Exception(
                            exception,
                            string.Empty, string.Empty, string.Empty, string.Empty,
                            InternalExceptionType.Application, ErrorCode.RetailScreenLoadError, ExceptionType.ERROR,
                            true, false);
                Evvevo.POS.Core.Exceptions.Log.Error(internalException, MethodBase.GetCurrentMethod());
                Model.MenusToClientBridge.PostClientException(internalException);
            }
        }

        public void CustomerFacinfDisplayClick()
        {
            Model.MenusToClientBridge.TriggerCustomerFacingDisplay();
        }

        #region Menu Events

        #region Session

        /// <summary>
        /// Replaces Model.SessionViewModel with a fresh instance and then picks a view from it;
        /// AssignMenuContent runs after Content is set.
        /// </summary>
        public void Session()
        {
            ClearScreens();
            Model.SessionViewModel = new SessionViewModel(MenusToChilderenBridge);

            // History is loaded only when a session is open, that is when the model is not in
            // create mode.
            if (!Model.SessionViewModel.IsCreateSession)
            {
                Model.SessionViewModel.ActiveSessionHistory();
            }

            // The initial screen appears only in create mode with an empty item list. A null
            // SessionItems makes the lifted comparison false, so SessionView is shown.
            if (Model.SessionViewModel.IsCreateSession && Model.SessionViewModel.SessionItems?.Count() <= 0)
            {
                var initialViewModel = new InitialSessionViewModel(Model.SessionViewModel);
                Model.Content = new InitialSession(initialViewModel);

            }
            else
            {
                Model.Content = new SessionView(Model.SessionViewModel);

            }

            Model.MenusToClientBridge.AssignMenuContent();
            FlyoutSetting();
        }

        #endregion

        #region Dashboard

        private void Dashboard()
        {
            Model.Dashboard();
        }
        #endregion

        #region Widget

        private void WidgetClick()
        {
            Model.Widget();
        }

        #endregion

        #region Configuration

        public void Configuration()
        {
            ClearScreens();
            // Selects the first category, or null when the list is empty or null, before the view
            // is built.
            Model.ConfigurationViewModel.SelectedCategory = Model.ConfigurationViewModel.ConfigurationCategories?.FirstOrDefault();
            Model.Content = new ConfigView(Model.ConfigurationViewModel);
            Model.MenusToClientBridge.AssignMenuContent();
            FlyoutSetting();
        }

        /// <summary>
        /// Routes through the bridge's Session menu path rather than calling Session() directly.
        /// </summary>
        private void ViewCurrentSession()
        {
            Model.MenusToClientBridge.TriggerClientMenus(MenuList.Session);
        }

        #endregion




        private void FlyoutSetting()
        {
            Model.MenusToClientBridge.TriggerFlyOutSettings();
        }

        private void ClearScreens()
        {
            Model.MenusToClientBridge.TriggerClearScreen();
        }

        /// <summary>
        /// Runs only in the state that CashOut and CloseSession reject: tracking on with the
        /// session model in create mode.
        /// </summary>
        public async void CreateSession()
        {
            if (AppSettings.WebReporter.ConfigurationFactory != null && AppSettings.WebReporter.ConfigurationFactory.HasSessionTrackingEnabled && Model.SessionViewModel.IsCreateSession)
            {
                FlyoutSetting();
                Model.SessionViewModel.Session();
            }
        }

        #endregion

        /// <summary>
        /// Joins the executing assembly's folder and the given fragment by plain string
        /// concatenation, so the fragment needs a leading separator. For example, folder C:\App and
        /// "\img\d.png" give C:\App\img\d.png.
        /// </summary>
        private string GetExecutablePath(string path = null)
        {

            if (path == null)
            {
                path = customerFacingImagePath;
            }
            // CodeBase is a file URI; Uri.LocalPath converts it to a file-system path before the
            // directory is taken.
            var codeBase = Assembly.GetExecutingAssembly().GetName().CodeBase;

            return Path.GetDirectoryName(Path.GetFullPath(new System.Uri(codeBase).LocalPath)) + path;

        }
    }
}
