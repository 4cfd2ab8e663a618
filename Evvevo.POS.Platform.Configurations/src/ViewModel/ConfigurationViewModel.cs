/*
 * Backs the POS configuration screen. The constructor fills the choice lists (languages, themes,
 * views, font sizes, tile sizes, cart densities, printers and categories) and selects the values
 * held in the POS container or the configuration file. Most setters write their value into
 * ConfigFileResolver.ConfigInfo, save the file at once and tell the client through
 * Model.MenusToClientBridge. Theme, view and scroll bar changes also swap merged resource
 * dictionaries in the running application. Picking a category builds the matching settings view
 * and puts it in Content. The server toggle moves the web reporter between its intranet and
 * internet links, probes the new server and rolls back if it does not answer.
 */
#region NameSpaces

using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.LibraryHelper;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using static Evvevo.POS.Core.Settings.AppSettings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DataAccess.BusinessAccess;
using Evvevo.POS.DomainHelper.BusinessEngine.DataAccess;
using Evvevo.POS.Platform.Configurations.View;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Evvevo.POS.WPF.Shared.ExtensionHelper;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using AppSettings = Evvevo.POS.Core.Settings.AppSettings;


#endregion NameSpaces

namespace Evvevo.POS.Platform.Configurations.ViewModel
{
    using View = Evvevo.POS.Core.Settings.View;

    /// <summary>
    /// Model supplies the POS container values read at start, the session library and every client
    /// callback used below, so it must be set before any setter runs.
    /// </summary>
    public class ConfigurationViewModel : ViewModelBase<IMenusToChilderenBridge>
    {
        public bool DontCheckInternet { get; set; } = false;

        public ConfigurationViewModel(IMenusToChilderenBridge model) : base(model)
        {
            // initializeCall is true only while the constructor fills the lists and selections; it
            // is cleared further down and is the flag ViewSelection later hands to
            // ViewSelectionChanges.
            initializeCall = true;
            Languages = LanguageSettings.Values;
            Themes = new ObservableCollection<ThemeItem>();
            SnapViewFontSizes = new ObservableCollection<SnapViewFontTypeItem>();

            // Each theme item carries an icon resource: Light gets the light icon, and every other
            // theme gets the dark one.
            foreach (var value in ThemeSettings.Values)
            {
                Themes.Add(new ThemeItem()
                {
                    Name = value,
                    Description = EnumHelper.GetResourceDescription(value),
                    Content = GetItemThemeContent(value)
                });
            }

            // Each font size item carries a sample resource: Medium and Large have their own, and
            // any other value falls back to the regular size resource.
            foreach (var value in SnapViewFontTypeValues.Values)
            {
                SnapViewFontSizes.Add(new SnapViewFontTypeItem()
                {
                    Name = value,
                    Description = EnumHelper.GetResourceDescription(value),
                    Content = GetCustomerFacingDisplayFontContent(value)
                });
            }

            // The tile and cart density lists are built here from the theme already in the
            // configuration file, so the selections below can find their items; the SelectedTheme
            // assignment further down rebuilds both lists.
            SetItemTile();
            SetCartDensity();

            // Views come from the current vertical when one is set; otherwise every value in
            // ViewSettings is offered.
            IEnumerable<View> views = AppSettings.WebReporter.CurrentVertical?.GetViews() ?? ViewSettings.Values;

            Views = new ObservableCollection<ViewItem>();

            foreach (var view in views)
            {
                Views.Add(new ViewItem()
                {
                    Name = view,
                    Description = EnumHelper.GetResourceDescription(view)
                });
            }
            TargetPrinters = TargetPrinterSettings.Values;

            // RefershPrinters also selects a printer through the SelectedPrinter setter, which
            // saves it, so opening the screen already rewrites the configuration file.
            RefershPrinters();

            // Views was created just above, so this block always runs. Assigning SelectedView here
            // runs the whole view setter: resource swap, saved view, touch option visibility and
            // IsConfigChanged.
            if (Views != null)
            {
                // Falls back to the first view when the container's view is not in the list, for
                // example a view the current vertical does not offer.
                SelectedView = Views?.FirstOrDefault(i => i.Name == model.POSContainer.View) ?? Views?.FirstOrDefault();

                // These setters save the configuration file and call the client on every
                // assignment, including this first one. EnableRightHandOption also sets
                // IsConfigChanged, so the first Exit always pushes view changes to the client.
                InBuiltKeyBoardRequired = model.POSContainer.InBuiltKeyBoard;

                EnableFavoriteOption = model.POSContainer.EnableFavoriteOption;

                EnableRightHandOption = model.POSContainer.EnableRightHandOption;
            }
            // RestrictTransactionPage holds the opposite of the stored flag. A stored true shows
            // as false here, and the setter stores the negation back, so the file keeps its
            // original meaning.
            RestrictTransactionPage = model.POSContainer.RestrictTransactionPage ? false : true;

            // Both values are inverted from the stored flags in the same way, and their setters
            // negate them again before saving.
            TouchRetainSearchText = ConfigFileResolver.ConfigInfo.TouchRetainSearchText ? false : true;
            RestrictSessionSummary = ConfigFileResolver.ConfigInfo.HideSessionSummary ? false : true;
            // Lets the SelectdLanguage assignment below save without showing the language change
            // warning. That setter clears the flag, so every later change asks first.
            ToDisabelLanguageConfirmation = true;
            SelectdLanguage = model.POSContainer.Language;
            // The previous theme is still null, so the setter looks for the Dark brushes
            // dictionary to replace. If that dictionary is not loaded, the index is -1 and no
            // dictionary is swapped, but the theme is still saved and the lists are rebuilt.
            SelectedTheme = Themes?.FirstOrDefault(i => i.Name == model.POSContainer.Theme) ?? Themes?.FirstOrDefault();
            SelectedTargetPrinter = model.POSContainer.TargetPrinter;
            SelectedSnapViewFontSize = SnapViewFontSizes?.FirstOrDefault(i => i.Name == model.POSContainer.SnapViewFontType) ?? SnapViewFontSizes?.FirstOrDefault();
            // Uses the tile list just rebuilt by the SelectedTheme setter; if the container's
            // value has no item, the first size is taken.
            SelectedItemTileSize = ItemTileSizes?.FirstOrDefault(i => i.Name == model.POSContainer.ItemTileSizeType) ?? ItemTileSizes?.FirstOrDefault();
            // Unlike the other selections, cart density falls back to the item whose Name is the
            // enum's zero value, not to the first item in the list.
            SelectedCartDensityeSize = CartDensitySizes?.FirstOrDefault(i => i.Name == model.POSContainer.CartDensitySizeType) ?? CartDensitySizes?.FirstOrDefault(i => i.Name == 0);
            sessiontime = DateTime.Now.ToString(System.Globalization.CultureInfo.InvariantCulture);

            // The toggle is enabled or disabled to match the client's main toggle status, and it
            // always starts unchecked.
            if (Model.MenusToClientBridge.MainToggleButtonStatus)
            {
                IsToggleButtonEnabled = true;
            }
            else
            {
                IsToggleButtonEnabled = false;
            }

            // A default export is only preselected when the configuration names one. If no
            // available type matches that name, the lookup gives null and the setter leaves the
            // file alone.
            AvailableTypes = PaymentAvailableTypes.SetExportAvaialbleTypes();
            if (AvailableTypes != null && AvailableTypes.Any() && !string.IsNullOrEmpty(ConfigFileResolver.ConfigInfo?.DefaultExport))
            { SelectedDefaultExport = AvailableTypes.FirstOrDefault(i => i.UniqueName == ConfigFileResolver.ConfigInfo.DefaultExport); }

            IsToggleButtonChecked = false;

            ConfigurationCategories = GetConfigurationCategories();

            // Selecting the first category (Appearance, category 1) builds its view at once
            // through GeneralSettings, before the sub view models created below exist.
            SelectedCategory = ConfigurationCategories?.FirstOrDefault();
            // Each sub view model gets this instance as its parent. GeneralSettings later replaces
            // the weighing scale, pole display and cash drawer view models with new instances each
            // time their category is opened.
            PrintProfileSettingsViewModel = new PrintProfileSettingsViewModel(this);
            WeighingScaleViewModel = new WeighingScaleViewModel(this);
            PoleDisplayViewModel = new PoleDisplayViewModel(this);
            SettingsProcessorAccess = new SettingsProcessorAccess();
            // The LAN option needs both the app type and the base product to allow it; a null app
            // type or base product hides it.
            ShowEnableLANOption = AppSettings.WebReporter.AppType?.ShowEnableLANOption == true && AppSettings.WebReporter.CurrentBaseProduct?.ShowEnableLANOption == true;
            ShowEnableLANOptionVisibility = ShowEnableLANOption.ToVisibility();
            ShowTargetPrinting = AppSettings.WebReporter.AppType?.ShowTargetPrinting == true && AppSettings.WebReporter.CurrentBaseProduct?.ShowTargetPrinting == true;
            ShowTargetPrintingVisibility = ShowTargetPrinting.ToVisibility();
            CashDrawerViewModel = new CashDrawerViewModel(this);
            initializeCall = false;
            // Session closure is shown only when the app type allows it and a configuration
            // factory exists with session tracking enabled.
            ShowSessionClosure = AppSettings.WebReporter.AppType.ShowSessionClosure && AppSettings.WebReporter.ConfigurationFactory != null && AppSettings.WebReporter.ConfigurationFactory.HasSessionTrackingEnabled ? Visibility.Visible : Visibility.Collapsed;

            ConfigurationLibrary = new ConfigurationLibraryAccess(this);

            // A width of 0 collapses the back button when the app type does not show one;
            // otherwise it is 40.
            BackButtonWidth = (AppSettings.WebReporter.AppType.ShowBackButton) ? 40 : 0;

            // Exactly one of the pair is true, and only the setter that receives true swaps the
            // scroll style dictionary and rewrites the file.
            AlwaysOnScrollBarChecked = ConfigFileResolver.ConfigInfo.AlwaysOnScrollBar;
            AutomaticScrollBarChecked = !ConfigFileResolver.ConfigInfo.AlwaysOnScrollBar;

            // ShowRightToLeftNumpad and ShowRightToLeftNumPad are two separate properties that
            // differ only in the case of one letter. The first follows the app type's option, and
            // the second is visible unless third party login access is on.
            ShowRightToLeftNumpad = AppSettings.WebReporter.AppType.RightToLeftNumpadOption ? Visibility.Visible : Visibility.Collapsed;

            RightToLeftNumPad = ConfigFileResolver.ConfigInfo.RightToLeftNumericKeyboard;
            ShowRightToLeftNumPad = !AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? Visibility.Visible : Visibility.Collapsed;
        }

        #region Private Variable

        private string sessiontime;
        private ThemeItem selectedTheme;
        private ViewItem selectedView;
        private TargetPrinter selectedTargetPrinter;
        private bool enableRightHandOption = false;

        #endregion Private Variable

        #region ICommands

        /// <summary>
        /// Command objects are created on first read and then cached in their backing fields, so
        /// bindings always get the same instance.
        /// </summary>
        public ICommand EnterClickCommand => enterClickCommand ?? (enterClickCommand = new RelayCommand(ExecuteEnterCommand));

        /// <summary>
        /// Holds the full category list built by GetConfigurationCategories, after any filtering.
        /// </summary>
        public List<ConfigurationCategory> ConfigValues { get; set; }

        /// <summary>
        /// Set by the right hand option, cart density and view setters. ViewSelection pushes the
        /// changes to the client on Exit and then clears the flag.
        /// </summary>
        public bool IsConfigChanged { get; set; } = false;

        #endregion ICommands

        #region Public Properties

        /// <summary>
        /// The settings view shown for the selected category; a notification is raised only when a
        /// different object is assigned.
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
        /// Every assignment, even of the same value, saves the configuration file and tells the
        /// client whether to use its on-screen keypad.
        /// </summary>
        public bool InBuiltKeyBoardRequired
        {
            get
            {
                return inBuiltKeyBoardRequired;
            }
            set
            {
                inBuiltKeyBoardRequired = value;
                OnPropertyChanged("InBuiltKeyBoardRequired");
                ConfigFileResolver.ConfigInfo.InBuiltKeyboardRequired = value;
                ConfigFileResolver.WriteConfigurationFile();
                Model.MenusToClientBridge.HasVirtualKeypad = value;
            }
        }
        /// <summary>
        /// Every assignment saves the file and asks the client to rebuild its favourite items.
        /// </summary>
        public bool EnableFavoriteOption
        {
            get
            {
                return enableFavoriteOption;
            }
            set
            {
                enableFavoriteOption = value;
                OnPropertyChanged("EnableFavoriteOption");
                ConfigFileResolver.ConfigInfo.EnableFavoriteOption = value;
                ConfigFileResolver.WriteConfigurationFile();
                Model.MenusToClientBridge.TriggerAddFavItems();
            }
        }

        public bool EnableRightHandOption
        {
            get
            {
                return enableRightHandOption;
            }
            set
            {
                enableRightHandOption = value;
                OnPropertyChanged("EnableRightHandOption");
                // The stored value is compared before it is overwritten below. If this check moved
                // after the write, the values would always match and the stored UI layout would
                // never be cleared when the hand side changes.
                if (ConfigFileResolver.ConfigInfo.EnableRightHandOption != value)
                {
                    DeleteGridSplitterWidth();
                }
                ConfigFileResolver.ConfigInfo.EnableRightHandOption = value;
                ConfigFileResolver.WriteConfigurationFile();
                // The client re-lays out for the chosen hand side and updates its collapse icon;
                // IsConfigChanged makes Exit push the view changes as well.
                Model.MenusToClientBridge.SetRightHandUserExperience();
                Model.MenusToClientBridge.SetCollapseIconPath();
                IsConfigChanged = true;
            }
        }

        public double BackButtonWidth
        {
            get
            {
                return backButtonWidth;
            }

            set
            {
                backButtonWidth = value;
                OnPropertyChanged("BackButtonWidth");
            }
        }

        public bool RestrictTransactionPage
        {
            get
            {
                return restrictTransactionPage;
            }
            set
            {
                restrictTransactionPage = value;
                OnPropertyChanged("RestrictTransactionPage");
                // Example: checking the option (value true) stores RestrictTransactionPage =
                // false, and unchecking it stores true.
                ConfigFileResolver.ConfigInfo.RestrictTransactionPage = value ? false : true;
                ConfigFileResolver.WriteConfigurationFile();
            }
        }

        public bool RestrictSessionSummary
        {
            get
            {
                return restrictSessionSummary;
            }
            set
            {
                restrictSessionSummary = value;
                // When no session library exists, only the file is updated; otherwise the
                // library's report restriction follows the value at once.
                if (Model.SessionLibrary != null)
                {
                    Model.SessionLibrary.RestrictSessionReport = value;
                }
                OnPropertyChanged("RestrictSessionSummary");
                // As with the transaction page, the stored HideSessionSummary is the negation of
                // this property.
                ConfigFileResolver.ConfigInfo.HideSessionSummary = value ? false : true;
                ConfigFileResolver.WriteConfigurationFile();
            }
        }

        public bool RightToLeftNumPad
        {
            get
            {
                return rightToLeftNumPad;
            }
            set
            {
                rightToLeftNumPad = value;
                OnPropertyChanged("RightToLeftNumPad");
                // Unlike the neighbouring flags, this value is stored as given, not negated.
                ConfigFileResolver.ConfigInfo.RightToLeftNumericKeyboard = value;
                ConfigFileResolver.WriteConfigurationFile();
            }
        }
        public bool TouchRetainSearchText
        {
            get
            {
                return touchRetainSearchText;
            }
            set
            {
                touchRetainSearchText = value;
                OnPropertyChanged("TouchRetainSearchText");
                // Stored negated: a true property saves TouchRetainSearchText = false.
                ConfigFileResolver.ConfigInfo.TouchRetainSearchText = value ? false : true;
                ConfigFileResolver.WriteConfigurationFile();
            }
        }

        /// <summary>
        /// SelectedView makes this visible only when the Touch view is chosen.
        /// </summary>
        public Visibility ShowInBuildKeyboardConfig
        {
            get
            {
                return showInBuildKeyboardConfig;
            }
            set
            {
                showInBuildKeyboardConfig = value;
                OnPropertyChanged("ShowInBuildKeyboardConfig");
            }
        }
        /// <summary>
        /// SelectedView makes this visible for the Touch view when favourites are allowed, and
        /// collapses it for every other view.
        /// </summary>
        public Visibility ShowFavOptionBasedConfig
        {
            get
            {
                return showFavOptionBasedConfig;
            }
            set
            {
                showFavOptionBasedConfig = value;
                OnPropertyChanged("ShowFavOptionBasedConfig");
            }
        }
        public Visibility ShowRightToLeftNumpad
        {
            get
            {
                return showRightToLeftNumpad;
            }
            set
            {
                showRightToLeftNumpad = value;
                OnPropertyChanged("ShowRightToLeftNumpad");
            }
        }

        /// <summary>
        /// Shown only for the Touch view; SelectedView sets it on each view change.
        /// </summary>
        public Visibility TouchOptionsVisibility { get { return touchOptionsVisibiilty; } set { touchOptionsVisibiilty = value; OnPropertyChanged("TouchOptionsVisibility"); } }

        public Visibility ShowRightToLeftNumPad { get { return showRightToLeftNumPad; } set { showRightToLeftNumPad = value; OnPropertyChanged("ShowRightToLeftNumPad"); } }

        public PrintProfileSettings PrintProfileSettings
        {
            get
            {
                return printProfileSettings;
            }
            set
            {
                printProfileSettings = value;
                OnPropertyChanged("PrintProfileSettings");
            }
        }

        /// <summary>
        /// Read-only, filled once by the constructor with the export types from
        /// PaymentAvailableTypes.
        /// </summary>
        public IEnumerable<ExtensionViewModel> AvailableTypes { get; }

        /// <summary>
        /// When this is true and OtherView is set, Exit returns to OtherView; Exit clears the flag
        /// afterwards.
        /// </summary>
        public bool RedirectFromOtherView { get; set; }
        public bool ShowEnableLANOption { get; set; }

        /// <summary>
        /// This setter and the next one raise no change notification, so only values set before the
        /// view binds are shown; the constructor sets both.
        /// </summary>
        public Visibility ShowEnableLANOptionVisibility
        {
            get { return showEnableLANOptionVisibility; }
            set { showEnableLANOptionVisibility = value; }
        }
        public Visibility ShowTargetPrintingVisibility
        {
            get { return showTargetPrintingVisibility; }
            set { showTargetPrintingVisibility = value; }
        }
        public bool ShowTargetPrinting { get; set; }

        public object Icon { get; set; }

        public Visibility ShowSessionClosure { get; set; }
        public bool ToDisabelLanguageConfirmation { get; set; }

        /// <summary>
        /// The view Exit hands back to the client when RedirectFromOtherView is set.
        /// </summary>
        public object OtherView { get; set; }


        #endregion Public Properties

        #region ViewModel

        /// <summary>
        /// The settings views below are rebuilt by GeneralSettings each time their category is
        /// selected.
        /// </summary>
        public AppearanceSettingsView AppearanceSettingsView { get; set; }
        public GeneralSettingsView GeneralSettingsView { get; set; }
        public PrinterSettingsView PrinterSettingsView { get; set; }
        public PrintProfileSettingsView PrintProfileSettingsView { get; set; }
        public WeighingScaleSettingsView WeighingScaleSettingsView { get; set; }
        public PaymentTerminalView PaymentTerminalView { get; set; }

        public PoleDisplaySettingsView PoleDisplaySettingsView { get; set; }

        public WeighingScaleViewModel WeighingScaleViewModel { get; set; }

        public PaymentTerminalViewModel PaymentTerminalViewModel { get; set; }

        public PoleDisplayViewModel PoleDisplayViewModel { get; set; }

        public CashDrawerViewModel CashDrawerViewModel { get; set; }

        public PrintProfileSettingsViewModel PrintProfileSettingsViewModel { get; set; }
        public SettingsProcessorAccess SettingsProcessorAccess { get; set; }

        #endregion ViewModel

        #region ICommands

        public ICommand ExitCommand => exitCommand ?? (exitCommand = new RelayCommand(Exit));

        public ICommand ToggleCommand => toggleCommand ?? (toggleCommand = new RelayCommand(ToggleCommandAction));

        public ICommand RestrictTransactionToggleCommand => restrictTransactionToggleCommand ?? (restrictTransactionToggleCommand = new RelayCommand(RestrictTransactionToggle));

        #endregion ICommands

        #region Private Variable

        private ICommand exitCommand;
        private bool isToggleButtonChecked;
        private bool isToggleButtonEnabled;
        private IEnumerable<Language> languages;

        private ObservableCollection<ThemeItem> themes;
        private ObservableCollection<SnapViewFontTypeItem> snapViewFontSizes;
        private ObservableCollection<ItemTileSizeTypeItem> itemTileSizes;

        private ObservableCollection<CartDensitySizeTypeItem> cartDensitySizes;
        private ObservableCollection<ViewItem> views;
        private IEnumerable<TargetPrinter> targetPrinters;

        private Language selectedLanguage;
        private string selectedPrinter;
        private ExtensionViewModel selectedDefaultExport;
        private ObservableCollection<string> printers;
        private object content;
        private List<ConfigurationCategory> configurationCategories;
        private ConfigurationCategory selectedCategory;

        private ICommand toggleCommand;
        private ICommand restrictTransactionToggleCommand;
        private PrintProfileSettings printProfileSettings;
        private bool inBuiltKeyBoardRequired;
        private double backButtonWidth;
        private bool enableFavoriteOption;
        private bool restrictTransactionPage;

        private SnapViewFontTypeItem selectedSnapViewFontSize;
        private ItemTileSizeTypeItem selectedItemTileSize;
        private bool isChecked;
        private CartDensitySizeTypeItem selectedCartDensityeSize;
        private bool touchRetainSearchText;
        private bool restrictSessionSummary;
        /// <summary>
        /// True only during construction; ViewSelection passes it to the client with the selected
        /// view.
        /// </summary>
        private bool initializeCall;
        private ICommand menuAction;
        private ICommand helpMenuAction;
        private ICommand settingsClickCommand;
        private ICommand incrementalSyncClickCommand;
        private ICommand menusettingsClickCommand;
        private ICommand appExitCommand;
        private ICommand enterClickCommand;
        private ICommand cartActionCommand;
        private ICommand closeSessionCommand;
        private ICommand cashOutCommand;
        private ICommand createSessionCommand;
        private ICommand triggerCreatenewAction;

        private System.Windows.Input.Key keyPressed;
        private ModifierKeys modifiers;
        private bool alwaysOnScrollBarChecked;
        private bool automaticScrollBarChecked;
        private bool rightToLeftNumPad;

        private Visibility showEnableLANOptionVisibility = Visibility.Collapsed;
        private Visibility showInBuildKeyboardConfig = Visibility.Collapsed;
        private Visibility showFavOptionBasedConfig = Visibility.Collapsed;
        private Visibility showRightToLeftNumpad = Visibility.Collapsed;
        private Visibility showRightToLeftNumPad;
        private Visibility touchOptionsVisibiilty = Visibility.Collapsed;
        private Visibility showTargetPrintingVisibility = Visibility.Collapsed;

        #endregion Private Variable

        #region Public Variable

        /// <summary>
        /// Languages, target printers, themes, font sizes and views are set once in the
        /// constructor, so their setters raise no notification.
        /// </summary>
        public IEnumerable<Language> Languages
        {
            get
            {
                return languages;
            }

            set
            {
                languages = value;
            }
        }

        public IEnumerable<TargetPrinter> TargetPrinters
        {
            get
            {
                return targetPrinters;
            }

            set
            {
                targetPrinters = value;
            }
        }

        public ObservableCollection<ThemeItem> Themes
        {
            get
            {
                return themes;
            }

            set
            {
                themes = value;
            }
        }

        public ObservableCollection<SnapViewFontTypeItem> SnapViewFontSizes
        {
            get
            {
                return snapViewFontSizes;
            }

            set
            {
                snapViewFontSizes = value;
            }
        }

        /// <summary>
        /// This list and CartDensitySizes raise notifications because the SelectedTheme setter
        /// replaces them with new collections whose sample resources match the new theme.
        /// </summary>
        public ObservableCollection<ItemTileSizeTypeItem> ItemTileSizes
        {
            get
            {
                return itemTileSizes;
            }

            set
            {
                itemTileSizes = value; OnPropertyChanged("ItemTileSizes");
            }
        }

        public ObservableCollection<CartDensitySizeTypeItem> CartDensitySizes
        {
            get
            {
                return cartDensitySizes;
            }

            set
            {
                cartDensitySizes = value; OnPropertyChanged("CartDensitySizes");
            }
        }

        public ObservableCollection<ViewItem> Views
        {
            get
            {
                return views;
            }

            set
            {
                views = value;
            }
        }

        /// <summary>
        /// Replaced as a whole by RefershPrinters, which is why its setter notifies.
        /// </summary>
        public ObservableCollection<string> Printers
        {
            get
            {
                return printers;
            }

            set
            {
                printers = value;
                OnPropertyChanged("Printers");
            }
        }

        /// <summary>
        /// To Get the Session Start Time
        /// </summary>
        public string SessionStartTime
        {
            get
            {
                // The test is true only when a session library exists and reports IsCreateSession
                // as false. A null library gives null, which is not equal to false, so an empty
                // string is returned, as it is when IsCreateSession is true.
                if (Model.SessionLibrary?.IsCreateSession == false)
                {
                    return "Started @ " + (Model.SessionLibrary.ActiveSession as Session).StartTime;
                }

                return string.Empty;
            }
        }

        public Language SelectdLanguage
        {
            get
            {
                return selectedLanguage;
            }
            set
            {
                // After the first assignment every change asks the user. On Yes the language is
                // saved, and the application restarts only if the client's exit validations pass;
                // otherwise the new language stays saved and the application keeps running.
                if (!ToDisabelLanguageConfirmation)
                {
                    if (AlertHelper.LanguageChangeWarning(value.ToString()) == WPF.Shared.Helpers.DialogResult.Yes)
                    {
                        selectedLanguage = value;
                        ConfigFileResolver.ConfigInfo.Language = selectedLanguage;
                        ConfigFileResolver.WriteConfigurationFile();

                        if (Model.MenusToClientBridge.TriggerExitValidations(false, false, false))
                        {
                            Model.MenusToClientBridge.RestartApplication();
                        }
                    }
                    else
                    {
                        Language oldValue = selectedLanguage;
                        // On No the old value is put back later, at ContextIdle priority. The
                        // notification then runs after the current binding update has finished, so
                        // the language selector reads the old value again.
                        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            selectedLanguage = oldValue;
                            OnPropertyChanged("SelectdLanguage");
                        }), DispatcherPriority.ContextIdle);
                        // The early return skips the notification at the end; the deferred action
                        // raises it instead.
                        return;
                    }
                }
                else
                {
                    // The first assignment, made by the constructor, saves without asking and
                    // turns confirmation on for later changes.
                    ToDisabelLanguageConfirmation = false;
                    selectedLanguage = value;
                    ConfigFileResolver.ConfigInfo.Language = selectedLanguage;
                    ConfigFileResolver.WriteConfigurationFile();
                }
                OnPropertyChanged("SelectdLanguage");
            }
        }

        public string SelectedPrinter
        {
            get
            {
                return selectedPrinter;
            }
            set
            {
                // No change notification is raised; the "None" entry is saved as a plain printer
                // name like any other entry.
                selectedPrinter = value;
                ConfigFileResolver.ConfigInfo.Printer = selectedPrinter;
                ConfigFileResolver.WriteConfigurationFile();
            }
        }

        public ExtensionViewModel SelectedDefaultExport
        {
            get
            {
                return selectedDefaultExport;
            }
            set
            {
                selectedDefaultExport = value;
                // A null selection leaves the saved default export unchanged.
                if (selectedDefaultExport != null)
                {
                    ConfigFileResolver.ConfigInfo.DefaultExport = selectedDefaultExport.UniqueName;
                    ConfigFileResolver.WriteConfigurationFile();
                }
            }
        }

        public ThemeItem SelectedTheme
        {
            get
            {
                return selectedTheme;
            }
            set
            {
                // Re-selecting the current theme, or passing null, changes nothing and only raises
                // the notification.
                if (selectedTheme != value && value != null)
                {
                    // The index comes from the old theme's name before selectedTheme is replaced.
                    // Example: switching Dark to Light finds Themes/Brushes/Dark.xaml, removes it
                    // and appends Themes/Brushes/Light.xaml.
                    int resourceIndex = GetResourceIndex(selectedTheme?.Name.ToString() ?? Theme.Dark.ToString(), "Brushes");

                    selectedTheme = value;
                    ChangeTheme(resourceIndex, selectedTheme.Name.ToString(), "Brushes");

                    // The main window keeps the brush object it was given, so its background is
                    // reassigned from the newly merged dictionary.
                    if (Application.Current?.MainWindow != null)
                        Application.Current.MainWindow.Background = Application.Current.Resources["BackgroundBrush"] as SolidColorBrush;

                    // The theme is saved before the lists are rebuilt because the sample content
                    // for tiles and cart densities reads ConfigInfo.Theme to choose light or dark
                    // resources.
                    ConfigFileResolver.ConfigInfo.Theme = value.Name;
                    ConfigFileResolver.WriteConfigurationFile();
                    SetCartDensity();
                    SetItemTile();
                    Model.MenusToClientBridge.SetCollapseBackground();
                    // The rebuilt lists hold new item objects, so both selections are pointed
                    // again by name from the saved configuration. The tile size has no fallback:
                    // if nothing matches it becomes null and nothing is saved.
                    SelectedCartDensityeSize = CartDensitySizes?.FirstOrDefault(i => i.Name == ConfigFileResolver.ConfigInfo.CartDensitySizeType) ?? CartDensitySizes?.FirstOrDefault(i => i.Name == 0);
                    SelectedItemTileSize = ItemTileSizes?.FirstOrDefault(i => i.Name == ConfigFileResolver.ConfigInfo.ItemTileSizeType);
                }

                OnPropertyChanged("SelectedTheme");
            }
        }

        public TargetPrinter SelectedTargetPrinter
        {
            get => selectedTargetPrinter;
            set
            {
                selectedTargetPrinter = value;
                // Saved on every assignment, including the constructor's initial one.
                ConfigFileResolver.ConfigInfo.TargetPrinter = value;
                ConfigFileResolver.WriteConfigurationFile();
                OnPropertyChanged("SelectedTargetPrinter");
            }
        }

        public bool AlwaysOnScrollBarChecked
        {
            get
            {
                return alwaysOnScrollBarChecked;
            }
            set
            {
                alwaysOnScrollBarChecked = value;

                // Only a true value acts; setting false only stores the field and raises no
                // notification.
                if (value == true)
                {
                    // Example: turning always-on on finds Styles/Controls/ScrollBarAutomatic.xaml,
                    // removes it and appends Styles/Controls/ScrollBarAlwaysOn.xaml. If the
                    // automatic dictionary is not loaded, the index is -1 and nothing is swapped,
                    // but the file is still written and the client margin still updated.
                    int index = GetScrollResourceIndex("ScrollBarAutomatic", "Controls");
                    ChangeScrollStyle(index, "ScrollBarAlwaysOn", "Controls");
                    WriteScrollBarConfigFile(true);
                    Model.MenusToClientBridge.SetMarginBasedOnScroll();
                }
            }
        }

        public bool AutomaticScrollBarChecked
        {
            get
            {
                return automaticScrollBarChecked;
            }
            set
            {
                automaticScrollBarChecked = value;

                if (value == true)
                {
                    // The mirror of the always-on case: ScrollBarAlwaysOn.xaml is replaced by
                    // ScrollBarAutomatic.xaml, and the file stores AlwaysOnScrollBar = false.
                    int index = GetScrollResourceIndex("ScrollBarAlwaysOn", "Controls");
                    ChangeScrollStyle(index, "ScrollBarAutomatic", "Controls");
                    WriteScrollBarConfigFile(false);
                    Model.MenusToClientBridge.SetMarginBasedOnScroll();
                }
            }
        }
        /// <summary>
        /// Deletes the stored user UI configuration table through the sync engine. Setters call it
        /// without waiting, and the returned write result is not inspected.
        /// </summary>
        public async void DeleteGridSplitterWidth()
        {
            SettingsProcessorAccess settingsProcessorAccess = new SettingsProcessorAccess();
            var writeResult = await settingsProcessorAccess.DeleteUserUIConfigurationsTable(this.SyncEngine, CancellationToken.None);
        }

        public void WriteScrollBarConfigFile(bool alwaysOnScrollBar)
        {
            ConfigFileResolver.ConfigInfo.AlwaysOnScrollBar = alwaysOnScrollBar;
            ConfigFileResolver.WriteConfigurationFile();
        }

        /// <summary>
        /// Builds the pack URI of a style dictionary (directory first, then name) and returns its
        /// position among the application's merged dictionaries, or -1 when none has that Source.
        /// </summary>
        private int GetScrollResourceIndex(string scrollStyleName, string directoryName)
        {
            string source = string.Format(System.Globalization.CultureInfo.InvariantCulture, "pack://application:,,,/Evvevo.POS.WPF.Shared;component/Styles/{1}/{0}.xaml", scrollStyleName, @directoryName);

            ResourceDictionary resourceDictionary = Application.Current.Resources.MergedDictionaries.FirstOrDefault(x => x.Source.Equals(source));
            if (resourceDictionary != null)
            {
                return Application.Current.Resources.MergedDictionaries.IndexOf(resourceDictionary);
            }
            return -1;
        }

        /// <summary>
        /// A negative index does nothing, so the new style is added only in place of a dictionary
        /// that was found. The replacement is appended at the end, not put back at the old index.
        /// </summary>
        private void ChangeScrollStyle(int dictionaryIndex, string scrollStyleName, string directoryName)
        {
            if (dictionaryIndex >= 0)
            {
                string source = string.Format(System.Globalization.CultureInfo.InvariantCulture, "pack://application:,,,/Evvevo.POS.WPF.Shared;component/Styles/{1}/{0}.xaml", scrollStyleName, @directoryName);
                Application.Current.Resources.MergedDictionaries.RemoveAt(dictionaryIndex);
                Application.Current.Resources.MergedDictionaries.Add(new ResourceDictionary() { Source = new Uri(source, UriKind.RelativeOrAbsolute) });
            }
        }

        /// <summary>
        /// Replaces the whole collection, so any earlier selection no longer points into it;
        /// callers reselect by name, as SelectedTheme does.
        /// </summary>
        public void SetCartDensity()
        {
            CartDensitySizes = new ObservableCollection<CartDensitySizeTypeItem>();
            foreach (var value in CartDensitySize.Values)
            {
                CartDensitySizes.Add(new CartDensitySizeTypeItem()
                {
                    Name = value,
                    Description = EnumHelper.GetResourceDescription(value),
                    Content = GetCartDensitySizeContent(value)
                });
            }
        }

        public void SetItemTile()
        {
            ItemTileSizes = new ObservableCollection<ItemTileSizeTypeItem>();
            foreach (var value in ItemTileSize.Values)
            {
                ItemTileSizes.Add(new ItemTileSizeTypeItem()
                {
                    Name = value,
                    Description = EnumHelper.GetResourceDescription(value),
                    Content = GetItemTileSizeContent(value)
                });
            }
        }

        /// <summary>
        /// Light theme picks the light sample and any other theme the dark sample. Large and Small
        /// have their own samples, and every other size, Medium included, uses the medium one.
        /// </summary>
        public object GetItemTileSizeContent(ItemTileSizeType itemTileSizeType)
        {
            switch (itemTileSizeType)
            {
                case ItemTileSizeType.Large:
                    return (ConfigFileResolver.ConfigInfo.Theme == Theme.Light) ? Application.Current.Resources["LargeTileSize"] : Application.Current.Resources["LargeTileSizeDark"];
                case ItemTileSizeType.Small:
                    return (ConfigFileResolver.ConfigInfo.Theme == Theme.Light) ? Application.Current.Resources["SmallTileSize"] : Application.Current.Resources["SmallTileSizeDark"];
                default:
                    return (ConfigFileResolver.ConfigInfo.Theme == Theme.Light) ? Application.Current.Resources["MediumTileSize"] : Application.Current.Resources["MediumTileSizeDark"];
            }
        }

        public object GetItemThemeContent(Theme theme)
        {
            switch (theme)
            {
                case Theme.Light:
                    return Application.Current.Resources["LightThemeIcon"];

                default:
                    return Application.Current.Resources["DarkThemeIcon"];
            }
        }

        /// <summary>
        /// Despite the parameter name, this maps a font size type to its sample resource.
        /// </summary>
        public object GetCustomerFacingDisplayFontContent(SnapViewFontType theme)
        {
            switch (theme)
            {
                case SnapViewFontType.Medium:
                    return Application.Current.Resources["MediumFontSize"];
                case SnapViewFontType.Large:
                    return Application.Current.Resources["LargeFontSize"];
                default:

                    return Application.Current.Resources["RegularFontSize"];
            }
        }

        /// <summary>
        /// Same pattern as the tile sizes: Compact and SuperCompact have their own samples, every
        /// other value uses the default one, each in a light or dark variant.
        /// </summary>
        public object GetCartDensitySizeContent(CartDensitySizeType cartDensitySizeType)
        {
            switch (cartDensitySizeType)
            {
                case CartDensitySizeType.Compact:
                    return (ConfigFileResolver.ConfigInfo.Theme == Theme.Light) ? Application.Current.Resources["CompactCartDensity"] : Application.Current.Resources["CompactCartDensityDark"];
                case CartDensitySizeType.SuperCompact:
                    return (ConfigFileResolver.ConfigInfo.Theme == Theme.Light) ? Application.Current.Resources["SuperCompactCartDensity"] : Application.Current.Resources["SuperCompactCartDensityDark"];
                default:
                    return (ConfigFileResolver.ConfigInfo.Theme == Theme.Light) ? Application.Current.Resources["DefaultCartDensity"] : Application.Current.Resources["DefaultCartDensityDark"];
            }
        }

        public SnapViewFontTypeItem SelectedSnapViewFontSize
        {
            get
            {
                return selectedSnapViewFontSize;
            }
            set
            {
                // A null value keeps the previous size and only raises the notification.
                if (value != null)
                {
                    selectedSnapViewFontSize = value;
                    ConfigFileResolver.ConfigInfo.SnapViewFontType = value.Name;
                    ConfigFileResolver.WriteConfigurationFile();
                    // SnapViewFontChanges reads the size back from ConfigInfo, so it must run
                    // after the value is saved; the client then redraws the snap view bill.
                    SnapViewFontChanges();
                    Model.MenusToClientBridge.TriggerSnapViewBillChanges();
                }
                OnPropertyChanged("SelectedSnapViewFontSize");
            }
        }

        public bool IsChecked
        {
            get
            {
                return isChecked;
            }
            set
            {
                isChecked = value;
                OnPropertyChanged("IsChecked");
            }
        }

        public ItemTileSizeTypeItem SelectedItemTileSize
        {
            get
            {
                return selectedItemTileSize;
            }
            set
            {
                // The field takes null too, but only a non-null size is saved and sent to the
                // client.
                selectedItemTileSize = value;
                if (value != null)
                {
                    ConfigFileResolver.ConfigInfo.ItemTileSizeType = value.Name;
                    ConfigFileResolver.WriteConfigurationFile();
                    Model.MenusToClientBridge.TriggerItemTileSize();
                }
                OnPropertyChanged("SelectedItemTileSize");
            }
        }

        public CartDensitySizeTypeItem SelectedCartDensityeSize
        {
            get
            {
                return selectedCartDensityeSize;
            }
            set
            {
                selectedCartDensityeSize = value;
                if (value != null)
                {
                    // Saving also sets IsConfigChanged, so the client gets the new density when
                    // the screen is left through Exit.
                    ConfigFileResolver.ConfigInfo.CartDensitySizeType = value.Name;
                    ConfigFileResolver.WriteConfigurationFile();
                    IsConfigChanged = true;
                }
                OnPropertyChanged("SelectedCartDensityeSize");
            }
        }

        public ViewItem SelectedView
        {
            get
            {
                return selectedView;
            }
            set
            {
                // Assigning the current view again only raises the notification.
                if (selectedView != value)
                {
                    if (value != null && value.Name == View.Touch)
                    {
                        // The touch view model is prepared before the view dictionary is swapped.
                        Model.MenusToClientBridge.InitializeTouchViewModel();
                    }
                    // The index comes from the old view name, or Standard when none was set.
                    // Example: Standard to Touch removes Themes/View/Standard.xaml and appends
                    // Themes/View/Touch.xaml.
                    int resourceIndex = GetResourceIndex(selectedView?.Name.ToString() ?? View.Standard.ToString(), "View");
                    selectedView = value;
                    ChangeTheme(resourceIndex, selectedView?.Name.ToString(), "View");

                    // The stored UI layout is cleared only when the new view differs from the one
                    // already saved.
                    if (value != null && ConfigFileResolver.ConfigInfo.View != value.Name)
                    {
                        DeleteGridSplitterWidth();
                    }

                    ConfigFileResolver.ConfigInfo.View = value.Name;
                    ConfigFileResolver.WriteConfigurationFile();
                    ShowInBuildKeyboardConfig = value.Name == View.Touch ? Visibility.Visible : Visibility.Collapsed;
                    if (value.Name == View.Touch)
                    {
                        TouchOptionsVisibility = Visibility.Visible;
                        // Favourites are offered only when the app type allows them and the base
                        // product is absent or shows favourites; otherwise this visibility is left
                        // as it was.
                        if (AppSettings.WebReporter.AppType.ShowFavoriteOption && (AppSettings.WebReporter.CurrentBaseProduct == null || (AppSettings.WebReporter.CurrentBaseProduct != null && AppSettings.WebReporter.CurrentBaseProduct.ShowFavorites)))
                        {
                            ShowFavOptionBasedConfig = Visibility.Visible;
                        }
                    }
                    else
                    {
                        TouchOptionsVisibility = Visibility.Collapsed;
                        ShowFavOptionBasedConfig = Visibility.Collapsed;
                    }
                    IsConfigChanged = true;
                }
                OnPropertyChanged("SelectedView");
            }
        }

        public bool IsToggleButtonChecked
        {
            get
            {
                return isToggleButtonChecked;
            }
            set
            {
                isToggleButtonChecked = value;
                OnPropertyChanged("IsToggleButtonChecked");
            }
        }

        public bool IsToggleButtonEnabled
        {
            get
            {
                return isToggleButtonEnabled;
            }
            set
            {
                isToggleButtonEnabled = value;
                OnPropertyChanged("IsToggleButtonEnabled");
            }
        }

        public List<ConfigurationCategory> ConfigurationCategories
        {
            get
            {
                return configurationCategories;
            }
            set
            {
                configurationCategories = value;
                OnPropertyChanged("ConfigurationCategories");
            }
        }

        public ConfigurationCategory SelectedCategory
        {
            get
            {
                return selectedCategory;
            }
            set
            {
                // Every assignment, even of the same category, rebuilds that category's view
                // through GeneralSettings.
                selectedCategory = value;
                GeneralSettings();
                OnPropertyChanged("SelectedCategory");
            }
        }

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

        #endregion Public Variable

        #region Interface

        public IConfigurationLibrary ConfigurationLibrary { get; set; }

        #endregion Interface

        /// <summary>
        /// Null when the bridge is missing or returns another type; DeleteGridSplitterWidth and
        /// AssignDefaultPrintProfiles pass it to SettingsProcessorAccess.
        /// </summary>
        internal Platform.SyncEngine.Helpers.SyncEngine SyncEngine
        {
            get
            {
                return Model.MenusToClientBridge?.GetSyncEngine() as Platform.SyncEngine.Helpers.SyncEngine;
            }
        }

        #region Shortcut Commands

        // The sales view's shortcuts pressed on the configuration screen are passed on to the client.
        public ICommand MenuAction => menuAction ?? (menuAction = new RelayCommand<object>(parameter => { if (parameter is AppSettings.MenuList menu) Model.MenusToClientBridge.TriggerClientMenus(menu); }));

        /// <summary>
        /// Like MenuAction, but for help menus; a parameter that is not a HelpMenuList is ignored.
        /// </summary>
        public ICommand HelpMenuAction => helpMenuAction ?? (helpMenuAction = new RelayCommand<object>(parameter => { if (parameter is AppSettings.HelpMenuList menu) Model.MenusToClientBridge.TriggerClientHelpMenus(menu); }));

        /// <summary>
        /// The commands below forward straight to the client bridge and add no logic of their own.
        /// </summary>
        public ICommand SettingsClickCommand => settingsClickCommand ?? (settingsClickCommand = new RelayCommand(() => Model.MenusToClientBridge.TriggerFlyoutSettingOpenAction()));

        public ICommand IncrementalSyncClickCommand => incrementalSyncClickCommand ?? (incrementalSyncClickCommand = new RelayCommand(() => Model.MenusToClientBridge.TriggerIncrementalSyncAction()));

        public ICommand MenusettingsClickCommand => menusettingsClickCommand ?? (menusettingsClickCommand = new RelayCommand(() => Model.MenusToClientBridge.TriggerFlyoutMenuSettingOpenAction()));

        public ICommand AppExitCommand => appExitCommand ?? (appExitCommand = new RelayCommand(() => Model.MenusToClientBridge.TriggerExitWithValidations()));

        public ICommand CreateSessionCommand => createSessionCommand ?? (createSessionCommand = new RelayCommand(() => Model.MenusToClientBridge.CreateSession()));

        public ICommand CloseSessionCommand => closeSessionCommand ?? (closeSessionCommand = new RelayCommand(() => Model.MenusToClientBridge.CloseSession()));

        /// <summary>
        /// The option string from the command parameter is passed to CashOut unchanged.
        /// </summary>
        public ICommand CashOutCommand => cashOutCommand ?? (cashOutCommand = new RelayCommand<string>(option => Model.MenusToClientBridge.CashOut(option)));

        public ICommand TriggerCreatenewAction => triggerCreatenewAction ?? (triggerCreatenewAction = new RelayCommand(() => Model.MenusToClientBridge.TriggerCreatenewCommand()));

        #endregion Shortcut Commands

        #region Library Methods

        /// <summary>
        /// Opens the category with the given number (see GetConfigurationCategories).
        /// </summary>
        public void SetSelectedCategory(int current)
        {
            // An unknown number keeps the current category, but the setter still runs and rebuilds
            // its view. Example: 4 when Payment Terminal was filtered out finds nothing and
            // reloads the current page.
            SelectedCategory = ConfigurationCategories?.FirstOrDefault(i => i.Category == current) ?? SelectedCategory;
        }

        public void SetSelectedTheme(Theme theme)
        {
            // If the theme is already selected, the setter only raises its notification; an
            // unknown theme re-assigns the current one.
            SelectedTheme = Themes?.FirstOrDefault(i => i.Name == theme) ?? SelectedTheme;
        }

        public void SetSelectedView(View view)
        {
            SelectedView = Views?.FirstOrDefault(i => i.Name == view) ?? SelectedView;
        }

        /// <summary>
        /// Loads the print profiles of each document type and selects the saved ones, which also
        /// puts their details into AppSettings.WebReporter.PrintSettings.
        /// </summary>
        public void AssignPrintConfiguration()
        {
            // The same profile list object is shared by the seven document types below; receipts
            // get their own list, fetched with the true flag.
            var profiles = PrintProfileSettingsViewModel.GetPrintProfileDetails();
            PrintProfileSettingsViewModel.PrintProfileItems = profiles;
            PrintProfileSettingsViewModel.SalesOrderPrintProfileItems = profiles;
            PrintProfileSettingsViewModel.JobOrderPrintProfileItems = profiles;
            PrintProfileSettingsViewModel.SalesReturnPrintProfileItems = profiles;
            PrintProfileSettingsViewModel.KitchenOrdersPrintProfileItems = profiles;
            PrintProfileSettingsViewModel.CollectionEntryPrintProfileItems = profiles;
            PrintProfileSettingsViewModel.DueInvoicePrintProfileItems = profiles;
            PrintProfileSettingsViewModel.ReceiptsPrintProfileItems = PrintProfileSettingsViewModel.GetPrintProfileDetails(true);
            PrintProfileSettingsViewModel.AssignSelectedPrintProfile();
        }

        /// <summary>
        /// Reads the saved print profile codes, or the defaults when none were saved.
        /// </summary>
        public void AssignDefaultPrintProfiles()
        {
            // Blocks on the asynchronous read. On error or a null result, PrintProfileSettings
            // keeps its previous value, which may be null.
            var readResult = SettingsProcessorAccess.ReadPrintProfileSettingsAsync(SyncEngine, CancellationToken.None).Result;
            if (!readResult.HasError && readResult.Result != null)
            {
                PrintProfileSettings = readResult.Result;
            }
        }

        /// <summary>
        /// The print profile code saved for the document type; "0" means none.
        /// </summary>
        public string GetProfileCode(CartType cartType, bool isDueReprint = false)
        {
            // Profiles are loaded on first use. If the load fails they stay null, every case
            // returns null, and the next call tries again.
            if (PrintProfileSettings == null)
            {
                AssignDefaultPrintProfiles();
            }
            switch (cartType)
            {
                case CartType.SalesReturn:
                case CartType.ItemWiseSalesReturn:
                    return PrintProfileSettings?.SalesReturnPrintProfileCode;
                case CartType.SalesOrder:
                    return PrintProfileSettings?.SalesOrderPrintProfileCode;
                case CartType.JobOrder:
                    return PrintProfileSettings?.JobOrderPrintProfileCode;
                case CartType.Receipt:
                    return PrintProfileSettings?.ReceiptsPrintProfileCode;
                case CartType.KitchenOrderTicket:
                    return PrintProfileSettings?.KitchenOrdersPrintProfileCode;
                case CartType.CollectionEntry:
                    return PrintProfileSettings?.CollectionEntryPrintProfileCode;
                // Any cart type not listed above gets the sales profile, or the due invoice
                // profile when reprinting a due invoice.
                default:
                    return isDueReprint ? PrintProfileSettings?.DueInvoicePrintProfileCode : PrintProfileSettings?.SalesPrintProfileCode;
            }
        }

        #endregion Library Methods

        #region Public Method

        public async void ToggleCommandAction()
        {
            IsBusy = false;
            // Toggle runs on a thread pool thread with the toggle's current value. ExecuteAsync
            // shows the server check message, passes the bool result to OnToggleActionComplete and
            // sends any exception to ShowError.
            Func<CancellationToken, Task<bool>> func = async (token) => await Task.Run(() => Toggle(IsToggleButtonChecked, token));
            Action<Exception> onError = ShowWindowHelper.ShowError;
            ExecuteAsync(func, OnToggleActionComplete, onError, null, message: Resources.Checking_Server_Connection);
        }

        public async void RestrictTransactionToggle()
        {
            // The client decides whether the change is allowed. When it refuses, the user may jump
            // to category 2, and the toggle is flipped back through its setter, which saves the
            // reverted value.
            var isAlerValid = await Model.MenusToClientBridge.RestrictTransactionToggle(RestrictTransactionPage);
            if (!isAlerValid)
            {
                if (AlertHelper.ConfigurePrinterSettings() == WPF.Shared.Helpers.DialogResult.Yes)
                {
                    SelectedCategory = ConfigurationCategories.FirstOrDefault(i => i.Category == 2);
                }
                RestrictTransactionPage = !RestrictTransactionPage;
            }
        }

        public void OnToggleActionComplete(bool result)
        {
            if (!result)
            {
                // A failed switch flips the toggle back so it matches the server still in use.
                IsToggleButtonChecked = !IsToggleButtonChecked;
            }
        }

        public async Task<bool> SwitchToInternet()
        {
            bool isSuccess = false;
            string webRepoterLink = null;
            string webReporterlinkExtension = null;
            // The current settings are kept so RestoreServer can put them back if the new server
            // does not answer. The links are kept only when a link is set; otherwise both stay
            // null.
            var isIntranet = AppSettings.WebReporter.IsIntranet;
            var isLiveStockEnabled = AppSettings.WebReporter.IsLiveStockEnabled;
            if (!string.IsNullOrEmpty(AppSettings.WebReporter.WebReporterLink))
            {
                webRepoterLink = AppSettings.WebReporter.WebReporterLink;
                webReporterlinkExtension = AppSettings.WebReporter.WebReporterURlWithoutExtension;
            }

            // Without a registered internet URL nothing changes and false is returned.
            if (!string.IsNullOrEmpty((Model.MenusToClientBridge.RegistrationData as RegistrationData)?.StoreUrl?.InternetUrl))
            {
                // The new link is the internet URL directly followed by the web reporter
                // extension, with no separator added; the probe then adds
                // /webreporter/ProductVersionList to that link.
                AppSettings.WebReporter.WebReporterLink = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}",
                    (Model.MenusToClientBridge.RegistrationData as RegistrationData).StoreUrl.InternetUrl,
                    (Model.MenusToClientBridge.RegistrationData as RegistrationData).WebReporterExtension);

                AppSettings.WebReporter.WebReporterURlWithoutExtension = (Model.MenusToClientBridge.RegistrationData as RegistrationData).StoreUrl.InternetUrl;
                // IsIntranet and IsLiveStockEnabled are set before the connection check and are
                // restored on failure along with the two links.
                AppSettings.WebReporter.IsIntranet = false;
                string intranetUrl = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}", AppSettings.WebReporter.WebReporterLink, "/webreporter/ProductVersionList");
                // Live stock is read again after the link has switched; RestoreServer puts the old
                // value back on failure.
                AppSettings.WebReporter.IsLiveStockEnabled = LiveStockStatus();
                if (await CheckConnectionHelper.CheckConnection(webReporterLink: intranetUrl))
                {
                    isSuccess = true;
                }
                else
                {
                    RestoreServer(isIntranet, isLiveStockEnabled, webRepoterLink, webReporterlinkExtension);
                }
            }
            return isSuccess;
        }

        public async Task<bool> SwitchToIntranet()
        {
            bool isSuccess = false;
            string webRepoterLink = null;
            string webReporterlinkExtension = null;
            var isIntranet = AppSettings.WebReporter.IsIntranet;
            var isLiveStockEnabled = AppSettings.WebReporter.IsLiveStockEnabled;
            if (!string.IsNullOrEmpty(AppSettings.WebReporter.WebReporterLink))
            {
                webRepoterLink = AppSettings.WebReporter.WebReporterLink;
                webReporterlinkExtension = AppSettings.WebReporter.WebReporterURlWithoutExtension;
            }
            // Same steps as SwitchToInternet, but with the intranet URL and IsIntranet set to
            // true.
            if (!string.IsNullOrEmpty((Model.MenusToClientBridge.RegistrationData as RegistrationData)?.StoreUrl?.IntranetUrl))
            {
                AppSettings.WebReporter.WebReporterLink = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}", (Model.MenusToClientBridge.RegistrationData as RegistrationData)?.StoreUrl.IntranetUrl, (Model.MenusToClientBridge.RegistrationData as RegistrationData)?.WebReporterExtension);

                AppSettings.WebReporter.WebReporterURlWithoutExtension = (Model.MenusToClientBridge.RegistrationData as RegistrationData).StoreUrl.IntranetUrl;
                AppSettings.WebReporter.IsIntranet = true;

                string intranetUrl = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}", AppSettings.WebReporter.WebReporterLink, "/webreporter/ProductVersionList");
                AppSettings.WebReporter.IsLiveStockEnabled = LiveStockStatus();
                if (await CheckConnectionHelper.CheckConnection(webReporterLink: intranetUrl))
                {
                    isSuccess = true;
                }
                else
                {
                    RestoreServer(isIntranet, isLiveStockEnabled, webRepoterLink, webReporterlinkExtension);
                }
            }
            // The API URL is appended on every call, whether or not a switch was made or
            // succeeded; SwitchToInternet makes no such call.
            ConnectionHelper.AppendApiUrl();
            return isSuccess;
        }

        /// <summary>
        /// Puts back the server settings kept before a switch whose server did not answer; the
        /// links only when there were links before.
        /// </summary>
        private static void RestoreServer(bool isIntranet, bool isLiveStockEnabled, string webRepoterLink, string webReporterlinkExtension)
        {
            AppSettings.WebReporter.IsIntranet = isIntranet;
            AppSettings.WebReporter.IsLiveStockEnabled = isLiveStockEnabled;
            if (!string.IsNullOrEmpty(webRepoterLink))
            {
                AppSettings.WebReporter.WebReporterLink = webRepoterLink;
                AppSettings.WebReporter.WebReporterURlWithoutExtension = webReporterlinkExtension;
            }
        }

        public bool LiveStockStatus()
        {
            try
            {
                // Blocks on the register configuration load. A ConfigValue of "1" gives true, and
                // any other number gives false. A null or non-numeric value throws; the exception
                // is logged and false is returned.
                if (Model.MenusToClientBridge.RegisterLibraryAccess.GetRegisterConfigurationData().Result)
                {
                    if (int.Parse(Model.MenusToClientBridge.RegisterLibraryAccess.RegisterConfiguration?.ConfigValue, System.Globalization.CultureInfo.InvariantCulture) == 1)
                    {
                        return true;
                    }
                    return false;
                }
                return false;
            }
            catch (System.Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, ex.Message,
              string.Empty, string.Empty, string.Empty, InternalExceptionType.BusinessLogic,
              ErrorCode.GetRegisterConfiguration, ExceptionType.ERROR, true);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                return false;
            }
        }

        /// <summary>
        /// Maps the category number to its view and puts it in Content; a category outside 1 to 7
        /// leaves Content as it was. Nothing is awaited, so the whole method runs synchronously.
        /// </summary>
        public async void GeneralSettings()
        {
            if (SelectedCategory != null)
            {
                switch (SelectedCategory.Category)
                {
                    case 1:
                        // Both flags are re-read from the file. Automatic is set first and
                        // always-on second, and only the one set to true swaps its dictionary.
                        AutomaticScrollBarChecked = !ConfigFileResolver.ConfigInfo.AlwaysOnScrollBar;
                        AlwaysOnScrollBarChecked = ConfigFileResolver.ConfigInfo.AlwaysOnScrollBar;
                        AppearanceSettingsView = new AppearanceSettingsView(this);
                        Content = AppearanceSettingsView;
                        break;

                    case 2:
                        GeneralSettingsView = new GeneralSettingsView(this);
                        Content = GeneralSettingsView;
                        break;

                    case 3:

                        PrinterSettingsView = new PrinterSettingsView(this);
                        Content = PrinterSettingsView;
                        break;

                    case 4:
                        // A new view model is made on each visit, so state held in the one from an
                        // earlier visit is dropped.
                        PaymentTerminalViewModel = new PaymentTerminalViewModel(this);
                        PaymentTerminalView = new PaymentTerminalView(PaymentTerminalViewModel);
                        Content = PaymentTerminalView;
                        break;

                    case 5:
                        WeighingScaleViewModel = new WeighingScaleViewModel(this);
                        WeighingScaleSettingsView = new WeighingScaleSettingsView(WeighingScaleViewModel);
                        // The new view model loads its settings before the view is shown; pole
                        // display and cash drawer follow the same order.
                        WeighingScaleViewModel.AssignWeighingScaleSettingsView(false);
                        Content = WeighingScaleSettingsView;
                        break;

                    case 6:
                        PoleDisplayViewModel = new PoleDisplayViewModel(this);
                        PoleDisplaySettingsView = new PoleDisplaySettingsView(PoleDisplayViewModel);
                        PoleDisplayViewModel.AssignPoleDisplaySettingsView(false);
                        Content = PoleDisplaySettingsView;
                        break;

                        case 7:
                        CashDrawerViewModel = new CashDrawerViewModel(this);
                        CashDrawerViewModel.AssignCashDrawerSettings(false);
                        Content = new CashDrawerView(CashDrawerViewModel); 
                        break;
                }
            }
        }

        /// <summary>
        /// Same lookup as GetScrollResourceIndex, but under Themes instead of Styles. Example:
        /// ("Dark", "Brushes") looks for Themes/Brushes/Dark.xaml.
        /// </summary>
        private int GetResourceIndex(string themeName, string directoryName)
        {
            string source = string.Format(System.Globalization.CultureInfo.InvariantCulture, "pack://application:,,,/Evvevo.POS.WPF.Shared;component/Themes/{1}/{0}.xaml", themeName, @directoryName);

            ResourceDictionary resourceDictionary = Application.Current.Resources.MergedDictionaries.FirstOrDefault(x => x.Source.Equals(source));
            if (resourceDictionary != null)
            {
                return Application.Current.Resources.MergedDictionaries.IndexOf(resourceDictionary);
            }
            return -1;
        }

        /// <summary>
        /// As with ChangeScrollStyle, nothing is added when the old dictionary was not found, and
        /// the new one is appended at the end.
        /// </summary>
        private void ChangeTheme(int dictionaryIndex, string themeName, string directoryName)
        {
            if (dictionaryIndex >= 0)
            {
                string source = string.Format(System.Globalization.CultureInfo.InvariantCulture, "pack://application:,,,/Evvevo.POS.WPF.Shared;component/Themes/{1}/{0}.xaml", themeName, @directoryName);
                Application.Current.Resources.MergedDictionaries.RemoveAt(dictionaryIndex);
                Application.Current.Resources.MergedDictionaries.Add(new ResourceDictionary() { Source = new Uri(source, UriKind.RelativeOrAbsolute) });
            }
        }

        public void Exit()
        {
            // Pending view changes are pushed before the client is redirected and the flyout is
            // closed.
            ViewSelection();
            if (RedirectFromOtherView && OtherView != null)
            {
                Model.MenusToClientBridge.CancelRedircting(OtherView);
            }
            else
            {
                Model.MenusToClientBridge.CancelRedircting(null);
            }
            Model.MenusToClientBridge.TriggerFlyOutSettings();
            RedirectFromOtherView = false;
            OtherView = false;
        }

        public void ViewSelection()
        {
            // Runs only when a tracked setting changed since the last push, and clears the flag
            // afterwards so a second Exit sends nothing.
            if (IsConfigChanged)
            {
                Model.MenusToClientBridge.TriggerSnapViewBillChanges();
                // initializeCall is false by now because the constructor cleared it, unless
                // ViewSelection were called during construction.
                Model.MenusToClientBridge.ViewSelectionChanges(initializeCall, selectedView);
                IsConfigChanged = false;
            }
        }

        #endregion Public Method

        #region Private Method

        /// <summary>
        /// True means switch to the intranet and false to the internet. Each outcome sets the
        /// toggle and IsIntranet to match, or logs and posts a connection error for the URL that
        /// failed.
        /// </summary>
        private async Task<bool> ValidateToggleButton(bool value)
        {
            if (value)
            {

                if (await SwitchToIntranet())
                {
                    AppSettings.WebReporter.IsIntranet = true;

                    IsToggleButtonChecked = true;
                    return true;
                }
                else
                {
                    // The URL in the error is the intranet one, or an empty string when none is
                    // registered. Returning false makes OnToggleActionComplete flip the toggle
                    // back.
                    var ex = ExceptionHelper.ConnectionException((Model.MenusToClientBridge.RegistrationData as RegistrationData)?.StoreUrl?.IntranetUrl ?? string.Empty);
                    var iEx = ExceptionHandler.Exception(ex, ex.Message,
                            string.Empty, string.Empty, string.Empty, InternalExceptionType.BusinessLogic,
                            ErrorCode.ToggleButton, ExceptionType.ERROR, false);
                    Log.Error(iEx, MethodBase.GetCurrentMethod());
                    Model.MenusToClientBridge.PostClientException(iEx);
                    return false;
                }
            }
            else
            {
                if (await SwitchToInternet())
                {
                    AppSettings.WebReporter.IsIntranet = false;
                    IsToggleButtonChecked = false;
                    return true;
                }
                else
                {
                    var ex = ExceptionHelper.ConnectionException((Model.MenusToClientBridge.RegistrationData as RegistrationData)?.StoreUrl?.InternetUrl ?? string.Empty);
                        var iEx = ExceptionHandler.Exception(ex, ex.Message,
                            string.Empty, string.Empty, string.Empty, InternalExceptionType.BusinessLogic,
                            ErrorCode.ToggleButton, ExceptionType.ERROR, false);
                    Log.Error(iEx, MethodBase.GetCurrentMethod());
                    Model.MenusToClientBridge.PostClientException(iEx);
                    return false;
                }
            }
        }

        #endregion Private Method

        private async
Task<bool>
        Toggle(bool value, CancellationToken token)
        {
            // When the sales view is open, switching is refused while the cart has products or
            // while held bills exist. Each case shows its own alert and returns false, which
            // reverts the toggle.
            if (Model.MenusToClientBridge.CheckSalesViewAvilable())
            {
                if (!Model.MenusToClientBridge.IsProductAvailable)
                {
                    if (Model.MenusToClientBridge.HoldItemCount == 0)
                    {
                        return await ValidateToggleButton(value);
                    }
                    AlertHelper.RecallBillWarningToClear();
                    return false;
                }
                AlertHelper.InfoMessageToClearCartAndProceed();
                return false;
            }
            return await ValidateToggleButton(value);
        }

        public void RefershPrinters()
        {
            Printers = new ObservableCollection<string>();
            // "None" is always the first entry, so the list is never empty.
            Printers.Add("None");

            // With no known printers the list holds only "None" and SelectedPrinter is not
            // assigned, so nothing is saved.
            if (AppSettings.WebReporter.Printers != null && AppSettings.WebReporter.Printers.Any())
            {
                Printers.AddRange(AppSettings.WebReporter.Printers.ToList());
                // The saved printer is kept only if it is still in the list; otherwise "None" is
                // selected and saved.
                SelectedPrinter = !string.IsNullOrEmpty(Model.POSContainer.Printer) && Printers.Any(i => i == Model.POSContainer.Printer) ? Model.POSContainer.Printer : "None";
            }
        }

        private List<ConfigurationCategory> GetConfigurationCategories()
        {
            ConfigValues = new List<ConfigurationCategory>()
            {
                new ConfigurationCategory(){Category=1,DisplayName=Resources.Appearance },
                new ConfigurationCategory(){Category= 2,DisplayName=Resources.Preferences },
                new ConfigurationCategory(){Category= 3,DisplayName=Resources.Printer },
                new ConfigurationCategory(){Category= 4,DisplayName=Resources.Payment_Terminal },
                new ConfigurationCategory(){Category= 5,DisplayName=Resources.WeighingScale },
                new ConfigurationCategory(){Category= 6,DisplayName=Resources.PoleDisplay },
                new ConfigurationCategory(){Category= 7,DisplayName=Resources.CashDrawer },
            };

            // The Payment Terminal entry is removed, by display name, only when a base product
            // exists and turns it off; the other categories keep their numbers, leaving a gap at
            // 4.
            if (AppSettings.WebReporter.CurrentBaseProduct != null && AppSettings.WebReporter.CurrentBaseProduct.ShowPaymentTerminal == false)
            {
                ConfigValues = ConfigValues.Where(i => i.DisplayName != Resources.Payment_Terminal).ToList();
            }

            return ConfigValues;
        }

        private void SnapViewFontChanges()
        {
            // The sizes are read back from the saved configuration. Example: Large gives header
            // 22, inline 20, large header 36, secondary header 25 and sub header 21, and any value
            // other than Medium or Large gets the smallest set, starting at header 14.
            SnapViewFontType fontType = ConfigFileResolver.ConfigInfo.SnapViewFontType;
            SnapViewFont snapViewFont = new SnapViewFont();
            switch (fontType)
            {
                case SnapViewFontType.Medium:

                    snapViewFont.HeaderFontSize = 18;
                    snapViewFont.InLineFontSize = 16;
                    snapViewFont.LargeHeaderFontSize = 32;
                    snapViewFont.SecondaryHeaderFontSize = 21;
                    snapViewFont.SubHeaderFontSize = 17;
                    break;

                case SnapViewFontType.Large:

                    snapViewFont.HeaderFontSize = 22;
                    snapViewFont.InLineFontSize = 20;
                    snapViewFont.LargeHeaderFontSize = 36;
                    snapViewFont.SecondaryHeaderFontSize = 25;
                    snapViewFont.SubHeaderFontSize = 21;
                    break;

                default:

                    snapViewFont.HeaderFontSize = 14;
                    snapViewFont.InLineFontSize = 12;
                    snapViewFont.LargeHeaderFontSize = 26;
                    snapViewFont.SecondaryHeaderFontSize = 17;
                    snapViewFont.SubHeaderFontSize = 13;
                    break;
            }
            // A new font object is handed to the client on every change.
            Model.MenusToClientBridge.SnapViewFont = snapViewFont;
        }

        private async void ExecuteEnterCommand()
        {
            // Enter on a focused category list item opens that category; the item's Content must
            // be a ConfigurationCategory for the cast to succeed.
            if (Keyboard.FocusedElement != null && Keyboard.FocusedElement is ListViewItem)
            {
                ListViewItem focusedControl = (ListViewItem)Keyboard.FocusedElement;
                SelectedCategory = (ConfigurationCategory)focusedControl.Content;
            }
        }
    }
}
