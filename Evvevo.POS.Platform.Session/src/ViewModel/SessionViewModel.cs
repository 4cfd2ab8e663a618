/*
 * Drives the session screen of a WPF point-of-sale client. It loads the signed-in user's session
 * history, picks one session as the active one, and swaps the bound Content and View between an
 * initial page, an active-session view, a closed-session report, a restriction view and a
 * cash-activity list. The constructor reads app settings and loads history through
 * GetAllSessionHistory, then builds the tab menus and selects the newest session, whose setter
 * calls History to render it. Opening a session, moving cash, closing and printing all go through
 * lazily built commands, and several of them first pass ValidateYearEndProcessCheck, which gates
 * on the stored sale-post error code. The handlers share state through SessionObject (the session
 * on screen), ActiveSession (the open session, or else the newest one), SelectedSessionMenus and
 * many Visibility flags the views bind to.
 */
#region Header Details
#endregion

namespace Evvevo.POS.Platform.Session.ViewModel
{
    #region Using Namespaces ...

    #region System Namespace
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Reflection;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    #endregion

    #region MW Framework Namespace
    using DataAccess.BusinessAccess;
    using DataAccess.DBAccess.DataAccess;
    using Core.Common;
    using Core.Exceptions;
    using Core.LibraryHelper;
    using Core.Settings;
    using Core.Helpers;
    using CoreHelper.DataBase.Models;
    using DomainHelper.BusinessEngine.DataAccess;
    using DomainHelper.DataEngine.DataAccess;
    using Core.Domain.Models;
    using WPF.Shared.Helpers;
    using WPF.Shared.ViewModel;
    using Platform.Session.View.Session;
    using Platform.Session.View;
    using Properties = Core.Properties;
    #endregion

    #region Other Framework Namespace
    using SyncEngine.Helpers;
    #endregion

    #endregion

    /// <summary>
    /// Navigation, shell content, sale resets, auth checks and cash drawer counts are all reached
    /// through Model.MenusToClientBridge, so that bridge must be non-null before any setter or
    /// command here runs; the IsCreateSession setter already touches it during construction.
    /// </summary>
    public class SessionViewModel : ViewModelBase<IMenusToChilderenBridge>
    {
        #region Private Variables


        /// <summary>
        /// The constructor sets endDate to now and currentDate to 90 days earlier, which gives a
        /// 90-day window ending at construction time.
        /// </summary>
        private DateTime endDate;
        private DateTime currentDate;
        /// <summary>
        /// Content holds the main body view and View holds the header view (OpenedSession); both
        /// setters raise change notification only when the reference differs.
        /// </summary>
        private object content = null;
        private object view = null;
        private string fromDate;
        private string toDate;
        private string previousSessionClosureAmount;
        private string toastAlertMessage;
        private string sessionStatus;
        private string sessionProgress;
        private bool isCreateSession;
        private bool restrictSessionReport;
        /// <summary>
        /// ShowView is true while the active-session overview is on screen. When no tab is
        /// selected, CloseSession and CashOut use it to pick the OverView tab (true) or the
        /// CashActivity tab (false).
        /// </summary>
        private bool showView = false;
        private bool allowCashInOut;
        private long sessionId;
        private string sessionNo;
        /// <summary>
        /// The session list, its border and the search bar start visible; every other panel starts
        /// collapsed until a session is rendered.
        /// </summary>
        private Visibility showSessionBorder = Visibility.Visible;
        private Visibility showSessionItems = Visibility.Visible;
        private Visibility emptySearchMsg = Visibility.Collapsed;
        private Visibility isEnableCreateSession = Visibility.Collapsed;
        private Visibility showSessionSearch = Visibility.Visible;
        private Visibility showSessionTabMenus = Visibility.Collapsed;
        private Visibility showSessionFooterMenus = Visibility.Collapsed;
        private Visibility showBorder = Visibility.Collapsed;
        private Visibility showViewVisibility = Visibility.Collapsed;
        private Visibility showActiveView = Visibility.Collapsed;
        private Visibility showClosedView = Visibility.Collapsed;
        private Visibility showSessionStatus = Visibility.Collapsed;
        private Visibility showClosedSessionStatus = Visibility.Collapsed;
        private Visibility showCashOut = Visibility.Collapsed;
        private Visibility showCashIn = Visibility.Collapsed;
        private Visibility showToastMsg = Visibility.Collapsed;
        private Visibility showClearButton = Visibility.Collapsed;
        private Visibility showOverView = Visibility.Collapsed;
        private Visibility showAutoSession = Visibility.Collapsed;
        private Visibility showSessionId = Visibility.Collapsed;
        private Visibility showSessionNo = Visibility.Collapsed;
        /// <summary>
        /// This field has no initializer, so it holds default(Visibility), which is Visible, until
        /// the constructor assigns it.
        /// </summary>
        private Visibility showSessionPrintTime;
        private ICommand cancelCommand;
        private ICommand sessionCommand;
        private ICommand cashOutCommand;
        private ICommand historyClickCommand;
        private ICommand overViewClickCommand;
        private ICommand closeSessionCommand;
        private ICommand clearCommand;
        private ICommand sessionSearchFilterCommand;
        private ICommand sessionSearchCommand;
        private ICommand cashActivityClickCommand;
        private ICommand printClickCommand;
        private ICommand menuAction;
        private ICommand helpMenuAction;
        private ICommand enterClickCommand;
        private ICommand createNewCommand;
        private ICommand tryAgainCommand;
        /// <summary>
        /// sessionMenus holds the two top tabs, sessionFooterMenus the per-status footer buttons,
        /// and the active and closed lists hold the label rows for the open and closed views.
        /// </summary>
        private IEnumerable<TabControlDetail> sessionMenus;
        private IEnumerable<TabControlDetail> sessionFooterMenus;
        private IEnumerable<TabControlDetail> activesessionMenus;
        private IEnumerable<TabControlDetail> closedsessionMenus;
        /// <summary>
        /// This stays null until GetAllSessionHistory succeeds. The constructor's Count() checks
        /// use ?. so a null list skips both of its branches.
        /// </summary>
        private IEnumerable<Session> sessionItems = null;
        private TabControlDetail selectedSessionMenus;
        private Session selectedSession;

        #endregion

        #region Constructor
        /// <summary>
        /// Order matters here: the repositories must exist before GetAllSessionHistory, and
        /// AssignSessionTabMenu must run before SelectedSession is set at the end, because
        /// HistoryAsync reads SessionMenus without a null check.
        /// </summary>
        public SessionViewModel(IMenusToChilderenBridge model) : base(model)
        {
            // This is set before history loads, so the setter sees SessionItems null and collapses
            // IsEnableCreateSession. GetAllSessionHistory then assigns IsCreateSession again with
            // the extra condition that no open session exists.
            IsCreateSession = AppSettings.WebReporter.ConfigurationFactory != null && AppSettings.WebReporter.ConfigurationFactory.HasSessionTrackingEnabled
                    && AppSettings.WebReporter.CurrentVertical?.HasSessionRequired == true;
            // Once true, this makes closed sessions show SessionRestrictionView instead of the
            // SessionReport.
            RestrictSessionReport = ConfigFileResolver.ConfigInfo.HideSessionSummary;
            SessionRepositry = new SessionRepositryAccess();
            SessionBuilder = new SessionBuilderAccess();
            ShowClearButton = Visibility.Collapsed;
            // Exactly one of the id and number columns is visible: the numeric Id for normal
            // logins, and SessionNo when ThirdPartyLoginAccess is true.
            ShowSessionId = AppSettings.WebReporter.AppType.ThirdPartyLoginAccess == false ? Visibility.Visible : Visibility.Collapsed;
            ShowSessionNo = AppSettings.WebReporter.AppType.ThirdPartyLoginAccess == true ? Visibility.Visible : Visibility.Collapsed;
            ShowSessionPrintTime = AppSettings.WebReporter.AppType.ThirdPartyLoginAccess == false ? Visibility.Visible : Visibility.Collapsed;
            // This runs synchronously and may replace the bridge Content with InitialSession when
            // the user has no sessions.
            GetAllSessionHistory();
            AssignSessionTabMenu();
            AssignSessionFooterMenu();

            // In create mode with an empty (non-null) list, search and borders are hidden and
            // InitialSession becomes this view's Content. In create mode with existing sessions,
            // EmptySession is shown instead. When SessionItems is null, neither branch runs.
            if (IsCreateSession && SessionItems?.Count() == 0)
            {
                ShowSessionSearch = Visibility.Collapsed;
                ShowSessionBorder = Visibility.Collapsed;
                ShowViewVisibility = Visibility.Collapsed;
                LoadFirstPage();
            }
            else if (IsCreateSession && SessionItems?.Count() > 0)
            {
                Content = new EmptySession(this);
            }

            EndDate = DateTime.Now;
            CurrentDate = DateTime.Now.AddDays(-90);
            SessionLibrary = new SessionLibraryAccess(this);
            // A null ConfigurationFactory gives null == 1, which is false, so the cash-in control
            // stays collapsed.
            ShowCashIn = AppSettings.WebReporter.ConfigurationFactory?.AllowUserCashIn == 1 ? Visibility.Visible : Visibility.Collapsed;
            // && binds tighter than ||, so this reads (ShowCashInSession && cash-in == 1) ||
            // cash-out == 1. For example, ShowCashInSession false, cash-in 1 and cash-out 0 gives
            // false; cash-out 1 alone gives true.
            AllowCashInOut = (AppSettings.WebReporter.AppType.ShowCashInSession && AppSettings.WebReporter.ConfigurationFactory?.AllowUserCashIn == 1
                || AppSettings.WebReporter.ConfigurationFactory?.AllowUserCashOut == 1);
            BackButtonWidth = AppSettings.WebReporter.AppType.ShowBackButton ? 40 : 0;
            CashHandViewModel = new CashHandViewModel(this);
            // The button label is Cash_In_Out when cash-in and cash-out are both 1, Cash_In when
            // only cash-in is 1, and CashOut otherwise. It is also CashOut whenever
            // ShowCashInSession is off or the factory is null.
            CashInOutContent = AppSettings.WebReporter.AppType.ShowCashInSession && AppSettings.WebReporter.ConfigurationFactory != null ?
                AppSettings.WebReporter.ConfigurationFactory.AllowUserCashIn == 1 && AppSettings.WebReporter.ConfigurationFactory.AllowUserCashOut == 1 ? Properties.Resources.Cash_In_Out :
                AppSettings.WebReporter.ConfigurationFactory.AllowUserCashIn == 1 ? Properties.Resources.Cash_In : Properties.Resources.CashOut
              : Properties.Resources.CashOut;
            // SessionItems is ordered newest first, so this selects the latest session. The
            // SelectedSession setter calls History, which renders it; an empty or null list leaves
            // the selection null and renders nothing.
            SelectedSession = SessionItems?.FirstOrDefault();
        }

        #endregion

        #region Public Properties
        /// <summary>
        /// The command parameter must be a Session; History re-renders the screen for it.
        /// </summary>
        public ICommand HistoryClickCommand
        {
            // Each command is created on first read and cached in its backing field, so bindings
            // always get the same instance.
            get { return historyClickCommand ?? (historyClickCommand = new RelayCommand<Session>(History)); }
        }
        public SessionRepositryAccess SessionRepositry { get; set; }
        public SessionBuilderAccess SessionBuilder { get; set; }
        public CashHandViewModel CashHandViewModel { get; set; }
        /// <summary>
        /// Set by GetAllSessionHistory to the user's open session (for third-party logins, the one
        /// on this register), or otherwise to the newest session in the list.
        /// </summary>
        public Session ActiveSession { get; set; }
        /// <summary>
        /// The session currently rendered. History and ActiveSessionHistory assign it, and the
        /// footer menu, the report rows, printing and cash activity all read it.
        /// </summary>
        public Session SessionObject { get; set; }
        /// <summary>
        /// Set to 40 when the app type shows a back button, otherwise 0 so the button takes no
        /// space.
        /// </summary>
        public double BackButtonWidth { get; set; }
        public string CashInOutContent { get; set; }
        /// <summary>
        /// Swapped by every handler to show the initial page, the active view, the report, the
        /// restriction view or the cash list.
        /// </summary>
        public object Content
        {
            get { return content; }
            set
            {
                if (content != value)
                {
                    content = value;
                    OnPropertyChanged("Content");
                }
            }
        }
        public System.Windows.Input.ICommand CashActivityClickCommand
        {
            get { return cashActivityClickCommand ?? (cashActivityClickCommand = new RelayCommand(CashActivityClick)); }
        }
        /// <summary>
        /// This runs CashOutViewClick, which selects the OverView tab and renders the overview or
        /// report for the current state.
        /// </summary>
        public System.Windows.Input.ICommand OverViewClickCommand
        {
            get { return overViewClickCommand ?? (overViewClickCommand = new RelayCommand(CashOutViewClick)); }
        }
        public System.Windows.Input.ICommand PageCancelCommand
        {
            get { return cancelCommand ?? (cancelCommand = new RelayCommand(Cancel)); }
        }
        public System.Windows.Input.ICommand CloseSessionCommand
        {
            get { return closeSessionCommand ?? (closeSessionCommand = new RelayCommand(CloseSession)); }
        }
        public ICommand CashOutCommand
        {
            get { return cashOutCommand ?? (cashOutCommand = new RelayCommand<string>(CashOut)); }
        }
        public System.Windows.Input.ICommand PrintClickCommand
        {
            get { return printClickCommand ?? (printClickCommand = new RelayCommand(PrintCommand)); }
        }
        public System.Windows.Input.ICommand SessionCommand
        {
            // SessionCommand and TryAgainCommand both end in InvokeSessionCommand, but each caches
            // its own RelayCommand instance.
            get { return sessionCommand ?? (sessionCommand = new RelayCommand(InvokeSessionCommand)); }
        }
        public System.Windows.Input.ICommand ClearCommand
        {
            get { return clearCommand ?? (clearCommand = new RelayCommand(Clear)); }
        }
        public System.Windows.Input.ICommand SessionSearchCommand
        {
            get { return sessionSearchCommand ?? (sessionSearchCommand = new RelayCommand(GetSessionSearch)); }
        }

        public ICommand MenuAction
        {
            get { return menuAction ?? (menuAction = new RelayCommand<string>(MenuClick)); }
        }
        public ICommand HelpMenuAction
        {
            get { return helpMenuAction ?? (helpMenuAction = new RelayCommand<string>(HelpMenuClick)); }
        }
        public ICommand EnterClickCommand
        {
            get { return enterClickCommand ?? (enterClickCommand = new RelayCommand(ExecuteEnterCommand)); }
        }
        public System.Windows.Input.ICommand CreateNewCommand
        {
            get { return createNewCommand ?? (createNewCommand = new RelayCommand(AddNewCommand)); }
        }
        public System.Windows.Input.ICommand TryAgainCommand
        {
            get { return tryAgainCommand ?? (tryAgainCommand = new RelayCommand(InvokeSessionCommand)); }
        }
        /// <summary>
        /// Like most Visibility properties here, this setter raises PropertyChanged on every
        /// assignment, even when the value is unchanged.
        /// </summary>
        public Visibility EmptySearchMsg
        {
            get { return emptySearchMsg; }
            set
            {
                emptySearchMsg = value;
                OnPropertyChanged("EmptySearchMsg");
            }
        }
        public Visibility ShowSessionItems
        {
            get { return showSessionItems; }
            set
            {
                showSessionItems = value;
                OnPropertyChanged("ShowSessionItems");
            }
        }
        public Visibility ShowSessionBorder
        {
            get { return showSessionBorder; }
            set
            {
                showSessionBorder = value;
                OnPropertyChanged("ShowSessionBorder");
            }
        }
        public Visibility ShowSessionSearch
        {
            get { return showSessionSearch; }
            set
            {
                showSessionSearch = value;
                OnPropertyChanged("ShowSessionSearch");
            }
        }
        public Visibility ShowToastMsg
        {
            get { return showToastMsg; }
            set
            {
                showToastMsg = value;
                OnPropertyChanged("ShowToastMsg");
            }
        }
        public Visibility ShowClearButton
        {
            get { return showClearButton; }
            set
            {
                showClearButton = value;
                OnPropertyChanged("ShowClearButton");
            }
        }
        public Visibility ShowSessionId
        {
            get { return showSessionId; }
            set
            {
                showSessionId = value;
                OnPropertyChanged("ShowSessionId");
            }
        }
        public Visibility ShowSessionNo
        {
            get { return showSessionNo; }
            set
            {
                showSessionNo = value;
                OnPropertyChanged("ShowSessionNo");
            }
        }
        /// <summary>
        /// This setter raises no PropertyChanged, so a bound view does not see later assignments;
        /// only the constructor assigns it.
        /// </summary>
        public Visibility ShowSessionPrintTime
        {
            get { return showSessionPrintTime; }
            set
            {
                showSessionPrintTime = value;
            }
        }
        public Visibility ShowSessionTabMenus
        {
            get { return showSessionTabMenus; }
            set
            {
                showSessionTabMenus = value;
                OnPropertyChanged("ShowSessionTabMenus");
            }
        }
        public Visibility ShowCashIn
        {
            get { return showCashIn; }
            set
            {
                showCashIn = value;
                OnPropertyChanged("ShowCashIn");
            }
        }
        /// <summary>
        /// CashOut returns immediately when this is false, and AssignSessionFooterMenu uses it to
        /// decide whether to add the cash button.
        /// </summary>
        public bool AllowCashInOut
        {
            get { return allowCashInOut; }
            set
            {
                allowCashInOut = value;
                OnPropertyChanged("AllowCashInOut");
            }
        }
        public Visibility ShowSessionFooterMenus
        {
            get { return showSessionFooterMenus; }
            set
            {
                showSessionFooterMenus = value;
                OnPropertyChanged("ShowSessionFooterMenus");
            }
        }
        public Visibility ShowViewVisibility
        {
            get { return showViewVisibility; }
            set
            {
                showViewVisibility = value;
                OnPropertyChanged("ShowViewVisibility");
            }
        }
        public Visibility ShowActiveView
        {
            get { return showActiveView; }
            set
            {
                showActiveView = value;
                OnPropertyChanged("ShowActiveView");
            }
        }

        public Visibility ShowClosedView
        {
            get { return showClosedView; }
            set
            {
                showClosedView = value;
                OnPropertyChanged("ShowClosedView");
            }
        }
        public Visibility ShowSessionStatus
        {
            get { return showSessionStatus; }
            set
            {
                showSessionStatus = value;
                OnPropertyChanged("ShowSessionStatus");
            }
        }

        public Visibility ShowClosedSessionStatus
        {
            get { return showClosedSessionStatus; }
            set
            {
                showClosedSessionStatus = value;
                OnPropertyChanged("ShowClosedSessionStatus");
            }
        }

        public Visibility ShowBorder
        {
            get { return showBorder; }
            set
            {
                showBorder = value;
                OnPropertyChanged("ShowBorder");
            }
        }
        public Visibility ShowOverView
        {
            get { return showOverView; }
            set
            {
                showOverView = value;
                OnPropertyChanged("ShowOverView");
            }
        }
        /// <summary>
        /// Visible only when create mode is on and SessionItems already has at least one item; the
        /// IsCreateSession setter recomputes it on every assignment.
        /// </summary>
        public Visibility IsEnableCreateSession
        {
            get { return isEnableCreateSession; }
            set
            {
                isEnableCreateSession = value;
                OnPropertyChanged("IsEnableCreateSession");
            }
        }

        /// <summary>
        /// sync engine object.
        /// </summary>
        internal SyncEngine SyncEngine
        {
            // Read from the bridge on every access; the as-cast gives null when the bridge is null
            // or returns another type, and that null is passed straight into the repository calls.
            get { return Model.MenusToClientBridge?.GetSyncEngine() as SyncEngine; }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Resets the search state to show the full list again, then reloads history from the
        /// repository. That reload can change ActiveSession and IsCreateSession.
        /// </summary>
        public void Clear()
        {
            ShowClearButton = Visibility.Collapsed;
            ShowSessionSearch = Visibility.Visible;
            ShowSessionItems = Visibility.Visible;
            EmptySearchMsg = Visibility.Collapsed;
            GetAllSessionHistory();
        }
        public void MenuClick(string parameter)
        {
            // Enum.Parse is case-insensitive here, but it throws when the parameter is null or is
            // not a member name of MenuList.
            AppSettings.MenuList menulist = (AppSettings.MenuList)Enum.Parse(typeof(AppSettings.MenuList), parameter, true);
            Model.MenusToClientBridge.TriggerClientMenus(menulist);
        }
        public void HelpMenuClick(string parameter)
        {
            // Uses the same parsing rules as MenuClick, against HelpMenuList.
            AppSettings.HelpMenuList menulist = (AppSettings.HelpMenuList)Enum.Parse(typeof(AppSettings.HelpMenuList), parameter, true);
            Model.MenusToClientBridge.TriggerClientHelpMenus(menulist);
        }

        /// <summary>
        /// Lets Enter on a focused list row select that row's session; through the SelectedSession
        /// setter, this renders it just as a click would.
        /// </summary>
        private async void ExecuteEnterCommand()
        {
            ListViewItem focusedControl;
            if ((Keyboard.FocusedElement != null) && (Keyboard.FocusedElement is ListViewItem))
            {
                focusedControl = (ListViewItem)Keyboard.FocusedElement;
                // The row's Content must be a Session, since a direct cast is used.
                this.SelectedSession = (Session)focusedControl.Content;
            }

        }

        private void AddNewCommand()
        {
            Model.MenusToClientBridge.TriggerCreatenewCommand();
        }

        /// <summary>
        /// Opens the search filter as a modal dialog backed by a CashOutViewModel that points back
        /// here; the search runs only when the dialog returns OK.
        /// </summary>
        public void GetSessionSearch()
        {
            CashOutViewModel viewModel = new CashOutViewModel(this);
            SessionSearchView view = new SessionSearchView(viewModel);
            viewModel.IsEnabled = true;
            viewModel.OkCaption = Properties.Resources.Apply;
            viewModel.CancelCaption = Properties.Resources.Cancel;
            if (ShowWindowHelper.ShowDialogWithoutTitle(" ", view, 550, 490, 350, 410, SizeToContent.WidthAndHeight, ResizeMode.NoResize, false, false, true, true, showCloseButton: false) == DialogResult.OK)
            {
                // IsEnabled is switched off after the search, so the search view model is disabled
                // once results are applied.
                viewModel.SearchSessions();
                viewModel.IsEnabled = false;
            }
        }
        #endregion

        #region Public Property     

        public string PreviousSessionClosureAmount
        {
            get { return previousSessionClosureAmount; }
            set
            {
                previousSessionClosureAmount = value;
                OnPropertyChanged("PreviousSessionClosureAmount");
            }
        }
        public string ToDate
        {
            get { return toDate; }
            set
            {
                toDate = value;
                OnPropertyChanged("ToDate");
            }
        }
        public string FromDate
        {
            get { return fromDate; }
            set
            {
                fromDate = value;
                OnPropertyChanged("FromDate");
            }
        }
        public Visibility ShowAutoSession
        {
            get { return showAutoSession; }
            set
            {
                showAutoSession = value;
                OnPropertyChanged("ShowAutoSession");
            }
        }

        public DateTime EndDate
        {
            get { return endDate; }
            set
            {
                endDate = value;
                OnPropertyChanged("EndDate");
            }
        }
        public DateTime CurrentDate
        {
            get { return currentDate; }
            set
            {
                currentDate = value;
                OnPropertyChanged("CurrentDate");
            }
        }
        /// <summary>
        /// History and ActiveSessionHistory set SessionId and SessionNo together. SessionNo holds
        /// the Id as text for normal logins and the server SessionNo for third-party logins.
        /// </summary>
        public long SessionId
        {
            get { return sessionId; }
            set
            {
                sessionId = value;
                OnPropertyChanged("SessionId");
            }
        }
        public string SessionNo
        {
            get { return sessionNo; }
            set
            {
                sessionNo = value;
                OnPropertyChanged("SessionNo");
            }
        }
        public string ToastAlertMessage
        {
            get { return toastAlertMessage; }
            set
            {
                toastAlertMessage = value;
                OnPropertyChanged("ToastAlertMessage");
            }
        }
        public bool ShowView
        {
            get { return showView; }
            set
            {
                showView = value;
                OnPropertyChanged("ShowView");
            }
        }
        public string SessionStatus
        {
            get { return sessionStatus; }
            set
            {
                sessionStatus = value;
                OnPropertyChanged("SessionStatus");
            }
        }
        public string SessionProgress
        {
            get { return sessionProgress; }
            set
            {
                sessionProgress = value;
                OnPropertyChanged("SessionProgress");
            }
        }
        /// <summary>
        /// Header view paired with Content; History and ActiveSessionHistory set it to
        /// OpenedSession before swapping Content.
        /// </summary>
        public object View
        {
            get { return view; }
            set
            {
                if (view != value)
                {
                    view = value;
                    OnPropertyChanged("View");
                }
            }
        }
        /// <summary>
        /// GetAllSessionHistory assigns a deferred OrderByDescending over a list, so each Count()
        /// or Any() on it re-sorts that list.
        /// </summary>
        public IEnumerable<Session> SessionItems
        {
            get { return sessionItems; }
            set
            {
                sessionItems = value;
                OnPropertyChanged("SessionItems");
            }
        }
        public IEnumerable<TabControlDetail> ActiveSessionMenus
        {
            get { return activesessionMenus; }
            set
            {
                activesessionMenus = value;
                OnPropertyChanged("ActiveSessionMenus");
            }
        }
        public IEnumerable<TabControlDetail> ClosedSessionMenus
        {
            get { return closedsessionMenus; }
            set
            {
                closedsessionMenus = value;
                OnPropertyChanged("ClosedSessionMenus");
            }
        }
        public IEnumerable<TabControlDetail> SessionMenus
        {
            get { return sessionMenus; }
            set
            {
                sessionMenus = value;
                OnPropertyChanged("SessionMenus");
            }
        }
        /// <summary>
        /// Tab selection. Handlers set it to the OverView or CashActivity entry by matching
        /// ButtonName against resource strings, so the labels in AssignSessionTabMenu must match
        /// those lookups.
        /// </summary>
        public TabControlDetail SelectedSessionMenus
        {
            get { return selectedSessionMenus; }
            set
            {
                selectedSessionMenus = value;
                OnPropertyChanged("SelectedSessionMenus");
            }
        }
        public IEnumerable<TabControlDetail> SessionFooterMenus
        {
            get { return sessionFooterMenus; }
            set
            {
                sessionFooterMenus = value;
                OnPropertyChanged("SessionFooterMenus");
            }
        }
        #endregion

        #region Public Properties

        private void DefaultValues()
        {

        }

        /// <summary>
        /// The setter has side effects beyond its field: it recomputes IsEnableCreateSession, hides
        /// the bridge's last-sale display in create mode and tells the bridge whether a session is
        /// available.
        /// </summary>
        public bool IsCreateSession
        {
            get { return isCreateSession; }
            set
            {
                isCreateSession = value;

                // Because this reads SessionItems, assigning IsCreateSession after SessionItems
                // (as GetAllSessionHistory does) gives the up-to-date result.
                if (value && SessionItems != null && this.SessionItems.Count() > 0)
                {
                    this.IsEnableCreateSession = Visibility.Visible;
                }
                else
                {
                    this.IsEnableCreateSession = Visibility.Collapsed;
                }

                // true means no usable session yet, so the last-sale display is hidden and
                // IsSessionAvialble is set to true as given.
                Model.MenusToClientBridge.SessionLastSaleVisibility = value ? Visibility.Collapsed : Visibility.Visible;
                Model.MenusToClientBridge.IsSessionAvialble = value;

                OnPropertyChanged("IsCreateSession");
            }
        }

        public bool RestrictSessionReport
        {
            get { return restrictSessionReport; }
            set
            {
                restrictSessionReport = value;
                OnPropertyChanged("RestrictSessionReport");
            }
        }

        /// <summary>
        /// Every non-null assignment, even of the same session, runs History again and rebuilds the
        /// views; a null assignment only clears the selection.
        /// </summary>
        public Session SelectedSession
        {
            get { return selectedSession; }
            set
            {
                selectedSession = value;
                if (value != null)
                {
                    this.History(value);
                }
                OnPropertyChanged("SelectedSession");
            }
        }

        /// <summary>
        /// The constructor creates it as a SessionLibraryAccess wrapped around this view model.
        /// </summary>
        public ISessionLibrary SessionLibrary { get; set; }
        #endregion

        /// <summary>
        /// Builds two tabs, OverView and then CashActivity, and selects OverView. HistoryAsync,
        /// PrintCommand and the tab handlers depend on these entries existing.
        /// </summary>
        public void AssignSessionTabMenu()
        {
            List<TabControlDetail> list = new List<TabControlDetail>();
            list.Add(new TabControlDetail() { ButtonName = Properties.Resources.OverView, ClickAction = OverViewClickCommand });
            list.Add(new TabControlDetail() { ButtonName = Properties.Resources.CashActivity, ClickAction = CashActivityClickCommand });

            SessionMenus = list;
            SelectedSessionMenus = SessionMenus.FirstOrDefault();

        }
        /// <summary>
        /// Builds the footer from SessionObject.Status, compared case-sensitively. "Open" gives an
        /// optional cash button plus Close Session, "Closed" gives Print, and any other status or a
        /// null SessionObject gives an empty footer.
        /// </summary>
        public void AssignSessionFooterMenu()
        {
            List<TabControlDetail> list = new List<TabControlDetail>();
            var thickness = new Thickness(0d, 0d, 0d, 5d);
            if (SessionObject != null && SessionObject.Status == "Open")
            {

                // The cash button is added when ShowCashInSession is off, or when it is on and
                // AllowCashInOut is true; ShowCashInSession on with AllowCashInOut false omits it.
                if (!AppSettings.WebReporter.AppType.ShowCashInSession || AllowCashInOut)
                {
                    // Both open-session buttons start Collapsed in their own Visibility; only the
                    // Print button for closed sessions starts Visible.
                    list.Add(new TabControlDetail()
                    {
                        ButtonName = CashInOutContent,
                        ClickAction = CashOutCommand,
                        Style = (Style)Application.Current.Resources["SessionFooterCashOutButtonStyle"],
                        Visibility = Visibility.Collapsed,
                        Foreground = (SolidColorBrush)Application.Current.Resources["Foreground"],
                        LabelMargin = thickness
                    });
                }

                list.Add(new TabControlDetail()
                {
                    ButtonName = Properties.Resources.Close_Session,
                    ClickAction = CloseSessionCommand,
                    Style = (Style)Application.Current.Resources["SessionFooterEndSessionButtonStyle"],
                    Visibility = Visibility.Collapsed,
                    Foreground = (SolidColorBrush)Application.Current.Resources["CloseSessionForegroundBrush"],
                    LabelMargin = thickness
                });
            }

            if (SessionObject != null && SessionObject.Status == "Closed")
            {

                list.Add(new TabControlDetail()
                {
                    ButtonName = Properties.Resources.Print,
                    ClickAction = PrintClickCommand,
                    Visibility = Visibility.Visible,
                    Style = (Style)Application.Current.Resources["SessionPrintFooterButtonStyle"],
                    Foreground = (SolidColorBrush)Application.Current.Resources["Foreground"],
                    LabelMargin = thickness
                });
            }

            SessionFooterMenus = list;

        }
        /// <summary>
        /// Builds the three label rows for the open-session header. ActiveSession is dereferenced
        /// directly, so the only caller, ActiveSessionHistory, runs this after checking that
        /// ActiveSession is open.
        /// </summary>
        public void AssignActiveSessionValues()
        {
            List<TabControlDetail> list = new List<TabControlDetail>();
            // The opened-on row is created Collapsed, while the opened-by and register rows are
            // Visible.
            list.Add(new TabControlDetail()
            {
                LabelName = Properties.Resources.OPENED_ON,
                LabelValues = ActiveSession.StartTimeUI,
                Visibility = Visibility.Collapsed,
                ShowActiveList = Visibility.Visible,
                ShowClosedList = Visibility.Collapsed
            });
            list.Add(new TabControlDetail()
            {
                LabelName = Properties.Resources.OPENED_BY,
                LabelValues = this.ActiveSession.UserName,
                Visibility = Visibility.Visible,
                ShowActiveList = Visibility.Visible,
                ShowClosedList = Visibility.Collapsed
            });
            list.Add(new TabControlDetail()
            {
                LabelName = Properties.Resources.REGISTER_SESSION,
                LabelValues = ActiveSession.RegisterName,
                Visibility = Visibility.Visible,
                ShowActiveList = Visibility.Visible,
                ShowClosedList = Visibility.Collapsed
            });

            ActiveSessionMenus = list;
        }
        /// <summary>
        /// Builds the summary rows for the report view. A SessionReportViewModel is created only to
        /// reuse its payment, refund and excess/shortage figures.
        /// </summary>
        public void AssignClosedSessionValues()
        {
            var sessionReportModel = new SessionReportViewModel(this, this.SessionObject);
            var left = new Thickness(0d, 0d, 90d, 0d);
            List<TabControlDetail> list = new List<TabControlDetail>();

            // When TotalSalesValue is exactly 0, the payment total from the report model is shown
            // instead. A null SessionObject makes null == 0 false, and the ?. chain then yields a
            // null label.
            list.Add(new TabControlDetail()
            {
                LabelName = Properties.Resources.TotalSales,
                LabelValues = this.SessionObject?.TotalSalesValue == 0 ? sessionReportModel.PaymentUITotal : this.SessionObject?.TotalSalesValue.RoundedStringWithCurrency(),
                Transactions = this.SessionObject?.SalesCount + " " + Properties.Resources.Invoices,
                FillColor = (SolidColorBrush)Application.Current.Resources["Foreground"],
                Visibility = Visibility.Visible,
                ShowClosedList = Visibility.Visible,
                ShowActiveList = Visibility.Collapsed,
                Showtransactions = AppSettings.WebReporter.AppType.ShowCashInSession ? Visibility.Visible : Visibility.Collapsed,
                LabelMargin = left
            });

            // A null OrdersCount concatenates as an empty string, leaving just the space and the
            // Orders text.
            list.Add(new TabControlDetail()
            {
                LabelName = Properties.Resources.Orders_Value,
                LabelValues = this.SessionObject?.TotalOrdersValue.RoundedStringWithCurrency(),
                Transactions = this.SessionObject?.OrdersCount + " " + Properties.Resources.Orders,
                FillColor = (SolidColorBrush)Application.Current.Resources["Foreground"],
                Visibility = Visibility.Visible,
                ShowClosedList = Visibility.Visible,
                ShowActiveList = Visibility.Collapsed,
                Showtransactions = AppSettings.WebReporter.AppType.ShowCashInSession ? Visibility.Visible : Visibility.Collapsed,
                LabelMargin = left
            });

            // ShortageWithCurrency is read without ?. so SessionObject must be set here. The
            // colour is chosen by matching ExcessShortageContent to the excess or shortage
            // resource text, and anything else uses the normal foreground.
            list.Add(new TabControlDetail()
            {
                LabelName = Properties.Resources.SessionDiscrepancy,
                LabelValues = SessionObject.ShortageWithCurrency,
                Transactions = !string.IsNullOrEmpty(sessionReportModel.ExcessShortageContent) ? sessionReportModel.ExcessShortageContent : "No discrepancy",
                FillColor = sessionReportModel.ExcessShortageContent == Properties.Resources.Discrepancy_ExcessAmount ? (SolidColorBrush)Application.Current.Resources["ExcessAmountForegroundBrush"]
                             : sessionReportModel.ExcessShortageContent == Properties.Resources.Discrepancy_ShortageAmount ? (SolidColorBrush)Application.Current.Resources["SessionDiscrepancyForegroundBrush"] : (SolidColorBrush)Application.Current.Resources["Foreground"],
                Visibility = Visibility.Visible,
                ShowClosedList = Visibility.Visible,
                ShowActiveList = Visibility.Collapsed,
                Showtransactions = AppSettings.WebReporter.AppType.ShowCashInSession ? Visibility.Visible : Visibility.Collapsed,
                LabelMargin = left
            });

            // The refunds row is hidden whenever ThirdPartyLoginAccess is true.
            list.Add(new TabControlDetail()
            {
                LabelName = Properties.Resources.TotalRefunds,
                LabelValues = sessionReportModel.RefundUITotal,
                Transactions = Properties.Resources.NoOfRefunds ?? "",
                FillColor = (SolidColorBrush)Application.Current.Resources["Foreground"],
                Visibility = AppSettings.WebReporter.AppType.ThirdPartyLoginAccess == false ? Visibility.Visible : Visibility.Collapsed,
                ShowClosedList = AppSettings.WebReporter.AppType.ThirdPartyLoginAccess == false ? Visibility.Visible : Visibility.Collapsed,
                ShowActiveList = Visibility.Collapsed,
                Showtransactions = AppSettings.WebReporter.AppType.ShowCashInSession ? Visibility.Visible : Visibility.Collapsed,
                LabelMargin = left
            });

            // The discount row exists only when the app type shows cash in session, so the list
            // has five rows in that case and four otherwise.
            if (AppSettings.WebReporter.AppType.ShowCashInSession)
            {
                list.Add(new TabControlDetail()
                {
                    LabelName = Properties.Resources.TotalDiscountOffered,
                    LabelValues = this.SessionObject?.DiscountAmount.RoundedStringWithCurrency(),
                    Transactions = Properties.Resources.NoOfTransactions + ": " + this.SessionObject?.DiscountCount,
                    FillColor = (SolidColorBrush)Application.Current.Resources["Foreground"],
                    Visibility = Visibility.Visible,
                    ShowClosedList = Visibility.Visible,
                    ShowActiveList = Visibility.Collapsed,
                    Showtransactions = AppSettings.WebReporter.AppType.ShowCashInSession ? Visibility.Visible : Visibility.Collapsed,
                    LabelMargin = left
                });
            }
            ClosedSessionMenus = list;
        }
        /// <summary>
        /// Printing applies only to a closed SessionObject. It first selects the OverView tab, then
        /// prints through a fresh SessionReportViewModel for that session.
        /// </summary>
        public async void PrintCommand()
        {

            if (SessionObject != null && SessionObject.Status == "Closed")
            {
                this.SelectedSessionMenus = SessionMenus?.FirstOrDefault(i => i.ButtonName == Properties.Resources.OverView);
                var reportViewModel = new SessionReportViewModel(this, SessionObject);
                reportViewModel.PrintCommand();
            }
        }

        /// <summary>
        /// Reloads the session list and derives SessionItems, ActiveSession and IsCreateSession
        /// from it; all three stay unchanged when the result or InstallationType is null.
        /// </summary>
        public void GetAllSessionHistory()
        {
            try
            {
                // .Result blocks until the repository task finishes, and any failure arrives as an
                // AggregateException caught below.
                var result = SessionRepositry.GetAllSessions(SyncEngine, CancellationToken.None).Result;

                if (result.Result != null && AppSettings.WebReporter.InstallationType != null)
                {
                    // Non-demo installations keep only the user's sessions. The lambda parses as
                    // (UserName != null && !ThirdPartyLoginAccess) ? match UserName : match UserId
                    // against ThidPartyRegisterUserId, so a session with a null UserName is
                    // compared by UserId even for normal logins. Demo installations keep every
                    // session.
                    List<Session> userSessions = !AppSettings.WebReporter.InstallationType.Equals("demo", StringComparison.OrdinalIgnoreCase)
                        ? result.Result?.Where(i => i.UserName != null && !AppSettings.WebReporter.AppType.ThirdPartyLoginAccess
                              ? i.UserName.Equals(AppSettings.WebReporter.UserName, StringComparison.OrdinalIgnoreCase)
                              : i.UserId.ToString().Equals(AppSettings.WebReporter.ThidPartyRegisterUserId, StringComparison.OrdinalIgnoreCase))?.ToList()
                               : result.Result?.ToList();
                    // When the configuration disallows sessions, only open sessions stay in the
                    // list.
                    if (AppSettings.WebReporter.ConfigurationFactory != null && !AppSettings.WebReporter.ConfigurationFactory.AllowSession)
                    {
                        // userSessions is dereferenced here and below without a null check.
                        // The list is only null if result.Result was null, and that is ruled out
                        // above.
                        userSessions = userSessions.Where(i => i.Status == "Open").ToList();
                    }
                    if (userSessions != null && userSessions.Any())
                    {
                        bool isSameDate = false;
                        foreach (var item in userSessions)
                        {
                            // Closed sessions show their closing cash in hand, and any other
                            // status shows the opening cash.
                            item.CashShowcaseText = item.Status == "Closed" ? item.CloseCashInHand.RoundedStringWithCurrency() : item.OpeningCash.RoundedStringWithCurrency();
                            // Without a DateFormat, the raw StartTime text is shown. With one, the
                            // result is the date in that format, a comma and a 12-hour time, such
                            // as a formatted date followed by ", 09:05 PM".
                            item.StartTimeUI = string.IsNullOrEmpty(AppSettings.WebReporter.ConfigurationFactory?.DateFormat) ? item.StartTime : item.StartTime.ToDate("").Date.ToString(AppSettings.WebReporter.ConfigurationFactory.DateFormat, CultureInfo.InvariantCulture) + ", " + item.StartTime.ToDate("").ToString("hh:mm tt", CultureInfo.InvariantCulture);
                            // When start and end fall on the same calendar day, the range later
                            // shows only the end time, not a second full date.
                            if (item.EndTime.ToDate("").Date == item.StartTime.ToDate("").Date)
                            {
                                isSameDate = true;
                                // Without a DateFormat, open sessions get an empty end and others
                                // get the raw EndTime; with a format, only the hh:mm tt part is
                                // kept.
                                item.OtherInfoEndTimeUI = string.IsNullOrEmpty(AppSettings.WebReporter.ConfigurationFactory?.DateFormat) ? (item.Status == "Open" ? string.Empty : item.EndTime) : item.EndTime.ToDate("").ToString("hh:mm tt", CultureInfo.InvariantCulture);
                            }
                            // An open session with no EndTime gets an empty end label. Otherwise
                            // the same rules as StartTimeUI apply, with open sessions still blank
                            // when there is no format.
                            item.EndTimeUI = item.Status == "Open" && string.IsNullOrEmpty(item.EndTime) ? string.Empty : string.IsNullOrEmpty(AppSettings.WebReporter.ConfigurationFactory?.DateFormat) ? (item.Status == "Open" ? string.Empty : item.EndTime) : item.EndTime.ToDate("").Date.ToString(AppSettings.WebReporter.ConfigurationFactory.DateFormat, CultureInfo.InvariantCulture) + ", " + item.EndTime.ToDate("").ToString("hh:mm tt", CultureInfo.InvariantCulture);

                            // For example, a same-day closed session gives "date, 09:00 AM - 05:30
                            // PM", and an open one with an empty end gives just the start text.
                            item.SessionTimeUI = item.StartTimeUI + (!string.IsNullOrEmpty(item.EndTimeUI) ? " - " + (isSameDate ? item.OtherInfoEndTimeUI : item.EndTimeUI) : string.Empty);
                            // Reset for each item so one same-day session does not shorten the
                            // next session's range.
                            isSameDate = false;
                        }
                    }
                    // For third-party logins, an open session counts only when its RegisterId text
                    // equals the configured RegisterId; otherwise any open session counts.
                    var isOpenSessionAvalilable = userSessions.Any(i => i.Status == "Open" && (!AppSettings.WebReporter.AppType.ThirdPartyLoginAccess || i.RegisterId.ToString().Equals(AppSettings.WebReporter.RegisterId)));

                    // Newest first, which is why SelectedSession and ActiveSession fall back to
                    // the first item.
                    SessionItems = userSessions.OrderByDescending(i => i.StartTime);

                    // An empty list replaces the whole bridge Content with the initial session
                    // page, not just this view's Content.
                    if (SessionItems == null || !SessionItems.Any())
                    {
                        InitialSessionViewModel viewModel = new InitialSessionViewModel(this);
                        Model.MenusToClientBridge.Content = new InitialSession(viewModel);
                    }

                    // The matching open session, or the newest session when none is open.
                    this.ActiveSession = isOpenSessionAvalilable ? userSessions.FirstOrDefault(i => i.Status == "Open" && (!AppSettings.WebReporter.AppType.ThirdPartyLoginAccess || i.RegisterId.ToString().Equals(AppSettings.WebReporter.RegisterId)))
                                                               : SessionItems?.FirstOrDefault();
                    // Create mode means no open session exists and the configuration and vertical
                    // both require session tracking.
                    this.IsCreateSession = !isOpenSessionAvalilable && AppSettings.WebReporter.ConfigurationFactory != null && AppSettings.WebReporter.ConfigurationFactory.HasSessionTrackingEnabled
                        && AppSettings.WebReporter.CurrentVertical?.HasSessionRequired == true;
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed, leaving the previous list and session state
                // in place.
                var internalException = ExceptionHandler.Exception(ex, ex.Message, "", "", "", InternalExceptionType.DataAccessProcess, ErrorCode.CL_SessionProcessError,
                    ExceptionType.ERROR, true);
                Log.Error(internalException, MethodBase.GetCurrentMethod());

            }
        }

        /// <summary>
        /// Called after a sale post to check whether the active session is still open on the
        /// server. If it is not, the session is saved locally, history reloads and the screen
        /// switches to create mode. Returns the save result, or false on every other path.
        /// </summary>
        public async Task<bool> RefreshSessionCreationScreen()
        {
            OperationResult<bool> operationResult = new OperationResult<bool>();
            try
            {
                // ConfigurationFactory is dereferenced without ?. here. A SalePostErrorCode of
                // "-1" skips the whole check.
                if (ActiveSession != null && AppSettings.WebReporter.ConfigurationFactory.HasSessionTrackingEnabled && AppSettings.WebReporter.SalePostErrorCode != "-1")
                {
                    var resultSession = await SessionRepositry.GetSessionAsync(ActiveSession.Id, this.SyncEngine, CancellationToken.None);
                    // When the active session cannot be fetched and the stored error code is one
                    // of the listed codes, the first open local session is used instead and marked
                    // Closed in memory, so the branch below saves it as closed.
                    if ((resultSession == null || resultSession?.Result == null) && (AppSettings.WebReporter.SalePostErrorCode == "ZAK-6001" ||
                                AppSettings.WebReporter.SalePostErrorCode == "ZAK-6002" || AppSettings.WebReporter.SalePostErrorCode == "ZAK-3005" ||
                                AppSettings.WebReporter.SalePostErrorCode == "ZAK-3014" || AppSettings.WebReporter.SalePostErrorCode == "ZAK-2011" ||
                                AppSettings.WebReporter.SalePostErrorCode == "ZAK-4003" || AppSettings.WebReporter.SalePostErrorCode == "ZAK-4006" ||
                                AppSettings.WebReporter.SalePostErrorCode == "ZAK-7001"))
                    {
                        resultSession = await SessionRepositry.GetFirstOpenSession(this.SyncEngine, CancellationToken.None);
                        if (resultSession != null && resultSession.Result != null)
                        {
                            resultSession.Result.Status = "Closed";
                        }

                    }
                    if (resultSession.HasError && resultSession.InternalException != null)
                    {
                        operationResult.InternalException = resultSession.InternalException;
                    }
                    else if (resultSession?.Result != null && !resultSession.Result.Status.Equals("Open", StringComparison.OrdinalIgnoreCase))
                    {
                        var saveResult = await SessionRepositry.SaveSessionAsync(resultSession.Result, this.SyncEngine, CancellationToken.None);
                        operationResult.Result = saveResult.Result;
                        // Reloading history recomputes ActiveSession and IsCreateSession; the next
                        // line then forces create mode on regardless of that result.
                        GetAllSessionHistory();
                        this.IsCreateSession = true;
                        // Starts a new sale and clears the cart without an alert, so nothing from
                        // the ended session stays in the cart.
                        Model.MenusToClientBridge.NewSaleTask(triggerIncSyncAfterClear: false, clearCartWithoutAlert: true);
                        ShowSessionFooterMenus = Visibility.Visible;
                        ShowViewVisibility = Visibility.Visible;
                        ShowActiveView = Visibility.Collapsed;
                        ShowClosedView = Visibility.Visible;
                        ShowSessionStatus = Visibility.Collapsed;
                        // Renders ActiveSession as reloaded above (the newest session when none is
                        // open), then rebuilds the footer for that session's status.
                        this.History(ActiveSession);
                        AssignSessionFooterMenu();
                    }
                }
                else if (AppSettings.WebReporter.SalePostErrorCode == "ZAK-7001")
                {
                    Model.MenusToClientBridge.NewSaleTask(triggerIncSyncAfterClear: false, clearCartWithoutAlert: true);
                }
            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex, ex.Message, "", "", "", InternalExceptionType.DataAccessProcess, ErrorCode.CL_SessionProcessError,
                    ExceptionType.ERROR, true);
                Log.Error(internalException, MethodBase.GetCurrentMethod());

            }
            return operationResult.Result;
        }

        /// <summary>
        /// Starts Session() without awaiting it, so the command returns before the dialog flow
        /// finishes.
        /// </summary>
        public void InvokeSessionCommand()
        {
            this.Session();
        }
        /// <summary>
        /// In create mode, this checks auth and the year-end gate, takes the counted opening cash
        /// in a dialog, syncs any offline transactions and posts the new session. Otherwise it
        /// reloads history and shows the active session.
        /// </summary>
        public async Task Session()
        {
            if (IsCreateSession)
            {
                // An invalid auth token ends the action; the app restarts only when the logout
                // succeeds.
                if (!Model.MenusToClientBridge.ValidateAuthTokenStatus())
                {
                    if (await Model.MenusToClientBridge.RegisterLibraryAccess.LogoutWithoutReset())
                    {
                        Model.MenusToClientBridge.RestartApplication();
                    }
                    return;
                }
                if (!(await ValidateYearEndProcessCheck()))
                {
                    return;
                }
                // The drawer is opened before the opening-cash dialog, so the cash can be counted.
                PeripheralsHelper.OpenCashDrawer(CancellationToken.None);
                // A fresh CashHandViewModel replaces the one made in the constructor each time a
                // session is opened.
                CashHandViewModel = new CashHandViewModel(this);
                CashHandViewModel.OkCaption = Properties.Resources.Open_Session;
                var view = new CashHand(CashHandViewModel);
                Model.MenusToClientBridge.DisableVirtualKeyBoard();
                if (ShowWindowHelper.ShowDialog(Properties.Resources.Counted_Opening_Cash, view,
                        250, 250, 550, 490, SizeToContent.WidthAndHeight, ResizeMode.NoResize, true, true, false, true) == DialogResult.OK)
                {
                    // Offline bills or cash transactions are synced before the new session is
                    // posted. A sync failure is logged and the session is not posted, and the
                    // finally block still closes the loading window on that early return.
                    if (AppSettings.WebReporter.OfflineBillCount > 0 || AppSettings.WebReporter.OfflineCashTransactionsCount > 0)
                    {
                        var loadingWindow = WPF.Shared.Helpers.ShowWindowHelper.ShowLoadingWindow("Saving offline transactions", this);
                        try
                        {
                            await new SaleRepositryAccess().SyncUnsyncedSales(SyncEngine, CancellationToken.None, false);
                            Model.MenusToClientBridge.SetOfflineBillsCount();
                        }
                        catch (Exception ex)
                        {
                            var internalException = ExceptionHandler.Exception(ex, ex.Message, "", "", "", InternalExceptionType.DataAccessProcess, ErrorCode.CL_SessionProcessError,
                                ExceptionType.ERROR, true);
                            Log.Error(internalException, MethodBase.GetCurrentMethod());
                            return;
                        }
                        finally
                        {
                            ShowWindowHelper.ShowLoadingClose(loadingWindow);
                        }
                    }
                    // ActiveSession is rendered only when non-null after the post.
                    await CashHandViewModel.PostSessionAction();
                    if (ActiveSession != null)
                    {
                        this.History(ActiveSession);
                    }
                }
            }
            else
            {
                // Clear reloads history first, so ActiveSession is current before the year-end
                // gate and ActiveSessionHistory run.
                Clear();
                if (!(await ValidateYearEndProcessCheck()))
                {
                    return;
                }
                await ActiveSessionHistory();
            }
        }

        /// <summary>
        /// Returns true when no sale-post error code is stored. The one code handled here blocks
        /// with a permission alert, and any other code is checked by the bridge's own year-end
        /// validation.
        /// </summary>
        public async Task<bool> ValidateYearEndProcessCheck()
        {
            if (AppSettings.WebReporter.SalePostErrorCode == null)
            {
                return true;
            }
            if (AppSettings.WebReporter.SalePostErrorCode == "ZAK-7001")
            {
                // The session area is replaced with the unauthorized view before the alert loop
                // starts.
                Model.MenusToClientBridge.Content =  new SessionUnauthorizedAccess(this);
                DialogResult result = DialogResult.OK;
                // Keeps showing the permission alert until the register details fetch succeeds or
                // the error code changes. Every Yes that fails again loops back, and only No or
                // another result leaves the loop.
                while (true)
                {
                    result = AlertHelper.AppPermissionRestrictionAlert();
                    if (result == DialogResult.Yes)
                    {
                        // Runs the live register fetch on the thread pool and blocks on .Result
                        // until it completes.
                        Task<bool> value = Task.Run<bool>(async () => await Model.MenusToClientBridge.RegisterLibraryAccess.GetRegisterDetailsLiveAsync(false, false));
                        if (value.Result == false && AppSettings.WebReporter.SalePostErrorCode == "ZAK-7001")
                        {
                            continue;
                        }
                        // A successful fetch, or an error code that has changed, sends the user to
                        // the cart and lets the caller continue.
                        Model.MenusToClientBridge.TriggerClientMenus(AppSettings.MenuList.Cart);
                        return true;
                    }
                    else
                    {
                        break;
                    }
                }
                // No signs the user out. Any other dialog result returns false without
                // navigating, so the caller aborts its action.
                if (result == DialogResult.No)
                {
                    Model.MenusToClientBridge.TriggerClientMenus(AppSettings.MenuList.Logout);
                    return false;
                }
                else
                {
                    return false;
                }
            }
            return await Model.MenusToClientBridge.ValidateYearEndProcessCheck();
        }

        /// <summary>
        /// Closing works only when no session needs creating and the bridge's exit validations
        /// pass; the close itself is done by a new CashOutViewModel.
        /// </summary>
        public async void CloseSession()
        {
            if (!IsCreateSession)
            {
                if (Model.MenusToClientBridge.PerformExitValidations(false))
                {
                    CashOutViewModel viewModel = new CashOutViewModel(this);
                    viewModel.CloseSession();
                }
            }
            // If no tab is selected afterwards, one is picked again: OverView when the overview
            // was showing, otherwise CashActivity.
            if (SelectedSessionMenus == null)
            {
                if (ShowView)
                {
                    SelectedSessionMenus = SessionMenus?.FirstOrDefault(i => i.ButtonName == Properties.Resources.OverView);
                }
                else
                {
                    SelectedSessionMenus = SessionMenus?.FirstOrDefault(i => i.ButtonName == Properties.Resources.CashActivity);
                }
            }
        }
        /// <summary>
        /// Shows the cash in/out dialog for the open session. It does nothing in create mode or
        /// when cash moves are not allowed, and it runs the year-end gate first.
        /// </summary>
        public async void CashOut(string parameter)
        {
            if (IsCreateSession || !this.AllowCashInOut)
                return;
            if (!(await ValidateYearEndProcessCheck()))
            {
                return;
            }
            CashOutViewModel viewModel = new CashOutViewModel(this);
            // The parameter is passed to the switch command before the view is built, so the
            // dialog opens in the chosen mode.
            viewModel.CashOutSwitchCommand(parameter);
            CashOutView view = new CashOutView(viewModel);
            // The dialog title is the CashInOutContent label computed in the constructor, and the
            // transaction is recorded only on OK.
            if (ShowWindowHelper.ShowDialog(CashInOutContent, view, 550, 490, 460, 410, SizeToContent.WidthAndHeight, ResizeMode.NoResize, true, true, false, true) == DialogResult.OK)
            {
                viewModel.CashOut();
            }
            // This uses the same tab fallback as CloseSession.
            if (SelectedSessionMenus == null)
            {
                if (ShowView)
                {
                    SelectedSessionMenus = SessionMenus?.FirstOrDefault(i => i.ButtonName == Properties.Resources.OverView);
                }
                else
                {
                    SelectedSessionMenus = SessionMenus?.FirstOrDefault(i => i.ButtonName == Properties.Resources.CashActivity);
                }
            }
        }
        /// <summary>
        /// Handles the OverView tab. With an open active session, it shows the live view unless a
        /// closed SessionObject is on screen, in which case it shows that session's report or the
        /// restriction view; with no open active session, it shows the report for SessionObject if
        /// there is one.
        /// </summary>
        public void CashOutViewClick()
        {
            this.SelectedSessionMenus = SessionMenus?.FirstOrDefault(i => i.ButtonName == Properties.Resources.OverView);
            if (this.ActiveSession?.Status == "Open" && this.ActiveSession != null)
            {
                if (SessionObject == null || SessionObject?.Status == "Open" || SessionObject == null)
                {
                    // ActiveSessionHistory is not awaited, so the assignments below may run before
                    // it finishes and sets its Content.
                    ActiveSessionHistory();
                    ShowSessionFooterMenus = Visibility.Visible;
                    ShowActiveView = Visibility.Visible;
                    ShowClosedView = Visibility.Collapsed;
                }
                else
                {
                    if (RestrictSessionReport)
                    {
                        ShowViewVisibility = Visibility.Collapsed;
                        ShowActiveView = Visibility.Collapsed;
                        ShowSessionFooterMenus = Visibility.Collapsed;
                        Content = new SessionRestrictionView(this);
                    }
                    else
                    {
                        var model = new SessionReportViewModel(this, SessionObject);
                        Content = new SessionReport(model);
                        ShowViewVisibility = Visibility.Visible;
                        ShowSessionFooterMenus = Visibility.Visible;
                        ShowActiveView = Visibility.Collapsed;
                        ShowClosedView = Visibility.Visible;
                        ShowView = false;
                    }
                }
            }
            else
            {
                // A restricted report hides the header and footer and shows the restriction view,
                // whatever SessionObject is.
                if (RestrictSessionReport)
                {
                    ShowViewVisibility = Visibility.Collapsed;
                    ShowSessionFooterMenus = Visibility.Collapsed;
                    Content = new SessionRestrictionView(this);
                }
                else
                {
                    // With no SessionObject, nothing changes apart from the tab selection above.
                    if (this.SessionObject != null)
                    {
                        var model = new SessionReportViewModel(this, this.SessionObject);
                        Content = new SessionReport(model);
                        ShowViewVisibility = Visibility.Visible;
                        ShowActiveView = Visibility.Collapsed;
                        ShowClosedView = Visibility.Visible;
                        ShowSessionFooterMenus = Visibility.Visible;
                        ShowView = false;
                    }
                }
            }
        }
        /// <summary>
        /// Hands back-navigation to the bridge, passing null.
        /// </summary>
        private void Cancel()
        {
            Model.MenusToClientBridge.CancelRedircting(null);
        }

        /// <summary>
        /// Sets the tab, header and footer visibility first, even when there is no open active
        /// session. Only an open ActiveSession gets rendered.
        /// </summary>
        public async Task ActiveSessionHistory()
        {
            ShowSessionTabMenus = Visibility.Visible;
            ShowViewVisibility = Visibility.Visible;
            ShowSessionFooterMenus = Visibility.Visible;
            ShowView = true;
            if (ActiveSession != null && ActiveSession.Status == "Open")
            {
                // The active session becomes SessionObject, so the footer, report rows and cash
                // activity all work on it.
                SessionObject = ActiveSession;
                SessionId = SessionObject.Id;
                SessionNo = AppSettings.WebReporter.AppType.ThirdPartyLoginAccess == false ? SessionObject.Id.ToString() : SessionObject.SessionNo;
                AssignSessionFooterMenu();
                SetSessionProperties(true);
                ShowActiveView = Visibility.Visible;
                ShowClosedView = Visibility.Collapsed;
                SessionProgress = Properties.Resources.Session_InProgress;
                // The loop below dereferences Result directly, so the repository result must carry
                // a list.
                OperationResult<IEnumerable<SessionCashTransactions>> cashOutResult = await SessionRepositry.GetAllCashOutAsync(SessionObject.Id, this.SyncEngine, CancellationToken.None);
                foreach (var item in cashOutResult.Result)
                {
                    // Timestamps are formatted the same way as StartTimeUI: the raw text without a
                    // DateFormat, otherwise the formatted date, a comma and hh:mm tt.
                    item.TxnDateTimeUI = string.IsNullOrEmpty(AppSettings.WebReporter.ConfigurationFactory?.DateFormat) ? item.TxnDateTime : item.TxnDateTime.ToDate("").Date.ToString(AppSettings.WebReporter.ConfigurationFactory.DateFormat, CultureInfo.InvariantCulture) + ", " + item.TxnDateTime.ToDate("").ToString("hh:mm tt", CultureInfo.InvariantCulture);
                }
                var viewModel = new CashOutViewModel(this) { CashoutHistory = cashOutResult.Result };
                // Both row sets are built; the closed rows are bound with ShowClosedList and the
                // active rows with ShowActiveList.
                AssignClosedSessionValues();
                AssignActiveSessionValues();
                // The header view is set before the body, and both bind back to this view model.
                View = new OpenedSession(this);
                Content = new ActiveSession(this);
            }
        }
        /// <summary>
        /// Handles the CashActivity tab. It reads the transactions of the closed SessionObject, or
        /// else of ActiveSession, which must then be non-null. It then shows them in CashInView, or
        /// shows the restriction view for a restricted closed session.
        /// </summary>
        async Task CashActivityView()
        {
            bool isSessionClosed = SessionObject != null && SessionObject.Status == "Closed";
            long sessionId = isSessionClosed ? SessionObject.Id : ActiveSession.Id;
            if (!isSessionClosed && ActiveSession != null && ActiveSession.Status == "Open")
            {
                // Refreshing the active session here resets the tab to OverView and swaps Content,
                // so the tab is set to CashActivity after this call and Content is replaced below.
                await this.HistoryAsync(ActiveSession);
                ShowSessionFooterMenus = Visibility.Visible;
            }
            this.SelectedSessionMenus = SessionMenus?.FirstOrDefault(i => i.ButtonName == Properties.Resources.CashActivity);
            var cashActivityResult = await SessionRepositry.GetAllCashOutAsync(sessionId, this.SyncEngine, CancellationToken.None);
            foreach (var item in cashActivityResult.Result)
            {
                item.TxnDateTimeUI = string.IsNullOrEmpty(AppSettings.WebReporter.ConfigurationFactory?.DateFormat) ? item.TxnDateTime : item.TxnDateTime.ToDate("").Date.ToString(AppSettings.WebReporter.ConfigurationFactory.DateFormat, CultureInfo.InvariantCulture) + ", " + item.TxnDateTime.ToDate("").ToString("hh:mm tt", CultureInfo.InvariantCulture);
            }
            // The first transaction is preselected; an empty list leaves no selection.
            var viewModel = new CashOutViewModel(this) { CashoutHistory = cashActivityResult.Result, SelectedCashoutActivity = cashActivityResult.Result.FirstOrDefault() };
            // An empty list shows the no-history panel, and a non-empty one shows the list.
            if (cashActivityResult.Result.Count() == 0 && cashActivityResult.Result != null)
            {
                viewModel.ShowCashOutHistory = Visibility.Collapsed;
                viewModel.NoCashOutHistory = Visibility.Visible;
            }
            else if (cashActivityResult.Result.Count() > 0 && cashActivityResult.Result != null)
            {
                viewModel.ShowCashOutHistory = Visibility.Visible;
                viewModel.NoCashOutHistory = Visibility.Collapsed;
            }
            // Restricted closed sessions return before CashInView is built, so no transaction list
            // is shown.
            if (isSessionClosed && RestrictSessionReport)
            {
                ShowSessionFooterMenus = Visibility.Collapsed;
                ShowViewVisibility = Visibility.Collapsed;
                Content = new SessionRestrictionView(this);
                return;
            }
            this.Content = new CashInView(viewModel);
            // Closed sessions get no footer, since no cash action applies. ShowView false makes
            // the tab fallback pick CashActivity later.
            ShowSessionFooterMenus = isSessionClosed ? Visibility.Collapsed : Visibility.Visible;
            ShowViewVisibility = Visibility.Collapsed;
            ShowView = false;
        }

        /// <summary>
        /// Starts CashActivityView without awaiting it.
        /// </summary>
        public void CashActivityClick()
        {
            CashActivityView();
        }

        /// <summary>
        /// Async void entry point for the history command and the SelectedSession setter; callers
        /// cannot await it.
        /// </summary>
        public async void History(Session session)
        {
            await HistoryAsync(session);
        }

        /// <summary>
        /// Renders one session: it resets the tab to OverView, makes the session the SessionObject,
        /// and then shows the live view for an open session or the report (or restriction view) for
        /// any other status. A null session only resets the tabs.
        /// </summary>
        private async Task HistoryAsync(Session session)
        {

            // SessionMenus is read without ?. so AssignSessionTabMenu must have run first.
            SelectedSessionMenus = SessionMenus.FirstOrDefault();
            ShowSessionTabMenus = Visibility.Visible;
            if (session != null)
            {
                SessionObject = session;
                SessionId = SessionObject.Id;
                SessionNo = AppSettings.WebReporter.AppType.ThirdPartyLoginAccess == false ? SessionObject.Id.ToString() : SessionObject.SessionNo;
                // SetHistoryVisibility reads SessionObject.Status, so SessionObject must be
                // assigned first.
                SetHistoryVisibility();
                AssignSessionFooterMenu();
                // Open sessions go through ActiveSessionHistory, which is awaited here, so this
                // method completes only after it.
                if (SessionObject.Status == "Open")
                {
                    await ActiveSessionHistory();
                }
                else
                {
                    // A restricted non-open session hides the header and footer and shows only the
                    // restriction view.
                    if (RestrictSessionReport)
                    {
                        ShowViewVisibility = Visibility.Collapsed;
                        ShowSessionFooterMenus = Visibility.Collapsed;
                        Content = new SessionRestrictionView(this);
                    }
                    else
                    {
                        ShowClosedView = Visibility.Visible;
                        ShowView = false;
                        // Header, report body and closed-session rows are rebuilt together for the
                        // session just selected.
                        View = new OpenedSession(this);
                        Content = new SessionReport(new SessionReportViewModel(this, SessionObject));
                        AssignClosedSessionValues();
                    }
                }
            }
        }
        /// <summary>
        /// Sets panel visibility from SessionObject.Status. For example, a closed session under
        /// restriction gives footer Visible, ShowActiveView Visible and the header collapsed, while
        /// a closed unrestricted session collapses ShowActiveView.
        /// </summary>
        private void SetHistoryVisibility()
        {
            // Open sessions start with the footer hidden; ActiveSessionHistory shows it again
            // later in the same flow.
            ShowSessionFooterMenus = SessionObject.Status == "Open" ? Visibility.Collapsed : Visibility.Visible;
            ShowActiveView = SessionObject.Status == "Open" ? Visibility.Visible : (!RestrictSessionReport ? Visibility.Collapsed : Visibility.Visible);
            ShowViewVisibility = SessionObject.Status != "Open" && RestrictSessionReport ? Visibility.Collapsed : Visibility.Visible;
            SetSessionProperties(SessionObject.Status == "Open");
        }

        /// <summary>
        /// Sets the status badge and texts. The open text comes from resources, and the closed text
        /// is the literal "Closed".
        /// </summary>
        private void SetSessionProperties(bool isSessionOpen)
        {
            // The auto-session marker follows SessionObject.IsAutoMode, so SessionObject must be
            // set.
            ShowAutoSession = SessionObject.IsAutoMode ? Visibility.Visible : Visibility.Collapsed;
            ShowSessionStatus = isSessionOpen ? Visibility.Visible : Visibility.Collapsed;
            SessionStatus = isSessionOpen ? Properties.Resources.Session_InProgress : "Closed";
            ShowClosedSessionStatus = isSessionOpen ? Visibility.Collapsed : Visibility.Visible;
            // This is the same ShowActiveView rule as SetHistoryVisibility, so calling both gives
            // one consistent value.
            ShowActiveView = isSessionOpen ? Visibility.Visible : (!RestrictSessionReport ? Visibility.Collapsed : Visibility.Visible);
        }

        /// <summary>
        /// Puts the initial session page into this view's Content. GetAllSessionHistory puts the
        /// same page into the bridge Content when the list is empty.
        /// </summary>
        void LoadFirstPage()
        {
            InitialSessionViewModel sessionViewModel = new InitialSessionViewModel(this);
            Content = new InitialSession(sessionViewModel);

        }

    }
}
