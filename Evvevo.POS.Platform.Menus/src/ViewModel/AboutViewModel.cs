/*
 * Fills the About dialog and drives its in-app update flow. The constructor reads app settings,
 * config flags and the peripherals processor state into bindable properties, and builds the link
 * list through AssignAboutMenu. It then starts two background tasks: a network probe that replaces
 * the "Checking" status, and a version lookup. The lookup runs VersionCheking, then ExecuteAsync,
 * then VersionCheckingComplete, which calls CheckLatestVersion and CompareVersionParts; when a
 * newer version is found it stores LatestVersionDetails and flips IsUpToDate. A later update click
 * relies on that state: DownloadLatestVersionUpdate reads it, and DownloadLatestVersionComplete
 * starts the installer and exits.
 */
using Evvevo.POS.BusinessEngine.DataAccess;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.DataAccess;
using Evvevo.POS.DataAccess.Helpers;
using Evvevo.POS.DataAccess.BusinessAccess;
using Evvevo.POS.Platform.Configurations;
using Evvevo.POS.Platform.Menus.Alert;
using Evvevo.POS.Platform.SyncEngine;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Evvevo.POS.Core.Exceptions;


namespace Evvevo.POS.Platform.Menus.ViewModel
{
    /// <summary>
    /// View model for the About dialog; the model passed in goes to the base class, and members
    /// below reach the client bridge through Content.MenusToClientBridge.
    /// </summary>
    public class AboutViewModel : OkCancelViewModel<MainMenusLibViewModel>
    {
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="model"></param>
        public AboutViewModel(MainMenusLibViewModel model)
            : base(model, null, null, true)
        {
            // The app type decides which link entries appear; AssignAboutMenu turns each value
            // into one AboutUI row.
            var aboutMenuValues = AppSettings.WebReporter.AppType.GetAboutMenuValues();
            ShowBaseProductDetails = AppSettings.WebReporter.AppType.ShowBaseProductDetails;
            // The two visibilities are always opposites of the same flag, so the view can switch
            // between two layouts with plain bindings.
            this.ShowBaseProductDetailsVisibility = ShowBaseProductDetails.ToVisibility();
            this.HideBaseProductDetailsVisibility = ShowBaseProductDetails.ToInverseVisibility();

            AssignAboutMenu(aboutMenuValues);
            AboutRegisterName = AppSettings.WebReporter.RegisterName;
            ShowCurrentPlan = AppSettings.WebReporter.AppType.ShowCurrentPlan ? Visibility.Visible : Visibility.Collapsed;
            // When the bridge has no base product details, the null-conditional leaves the name
            // null instead of throwing.
            AboutBaseProductName = model.MenusToClientBridge.RegisterLibraryAccess.BaseProductDetails?.ProductName;
            AboutCustomerId = AppSettings.WebReporter.CustomerId;
            // A device reads "Connected" only when three things hold: the peripherals web socket
            // processor exists, it reports ready, and the config enables that device. The null
            // check comes first so IsReady is never read from a missing processor. A device
            // enabled in config with no ready processor shows "Not Connected".
            WeighingContent = PeripheralsAccessHelper.PeripheralsWebSocketProcessor != null && PeripheralsAccessHelper.PeripheralsWebSocketProcessor.IsReady && ConfigFileResolver.ConfigInfo.WeighingScale ? "Connected" : "Not Connected";
            PoleContent = PeripheralsAccessHelper.PeripheralsWebSocketProcessor != null && PeripheralsAccessHelper.PeripheralsWebSocketProcessor.IsReady && ConfigFileResolver.ConfigInfo.AvailablePoleDisplyOption ? "Connected" : "Not Connected";
            CashDrawerContent = PeripheralsAccessHelper.PeripheralsWebSocketProcessor != null && PeripheralsAccessHelper.PeripheralsWebSocketProcessor.IsReady && ConfigFileResolver.ConfigInfo.IsCashDrawerAvailable ? "Connected" : "Not Connected";
            AboutUserId = AppSettings.WebReporter.UserId;
            AboutUserName = AppSettings.WebReporter.UserName;
            ThirdPartyUserId = AppSettings.WebReporter.ThidPartyRegisterUserId;
            ThirdPartyUserIdVisibility = AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? Visibility.Visible : Visibility.Collapsed;
            // No readiness check here, unlike the peripherals above: "None" is shown as is, and
            // any other printer name X becomes "X, Connected".
            PrinterMode = ConfigFileResolver.ConfigInfo.Printer == "None" ? ConfigFileResolver.ConfigInfo.Printer : ConfigFileResolver.ConfigInfo.Printer + ", Connected";
            // Placeholder until SetActiveStatus, started below, writes "Online" or "Offline".
            AboutNetworkStatus = "Checking";
            CopyRightWidth = AppSettings.WebReporter.AppType.ShowBaseProductDetails ? 260 : 280;

            // When either the call or its Result is null, AboutOsVersion stays unset.
            var result = ProcessorHelper.GetSystemInformation()?.Result;
            if (result != null)
            {
                // Shown as "<operating system> - <architecture>".
                AboutOsVersion = result.OperatingSystem + " - " + result.SystemArchitecture;
            }

            AboutBaseProductVersion = model.MenusToClientBridge.RegisterLibraryAccess.BaseProductDetails?.ProductVersion;
            // With third-party login access, the logo is the dark or light image chosen by theme.
            // Otherwise the current base product supplies a theme-specific path, and the fixed
            // default image is used when CurrentBaseProduct is null or returns null.
            var path = AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? ConfigFileResolver.ConfigInfo.Theme == Theme.Dark ? "/Images/AboutLogoDark.png" : "/Images/AboutLogoLight.png" : (AppSettings.WebReporter.CurrentBaseProduct?.GetAboutLogoPath(ConfigFileResolver.ConfigInfo.Theme) ?? "/Images/RetailEasyGobillLogo.png");
            // Turns the relative image path into a file path beside the running assembly.
            AboutCompanyLogoTouch = GetExecutablePath(path);

            // Each device section below sets a bool and a pair of opposite visibilities from one
            // config flag. Both branches assign all three, so the view gets change notifications
            // whichever way the flag goes.
            if (ConfigFileResolver.ConfigInfo.WeighingScale)
            {
                ShowWeighingContent = true;
                ShowWeighingContentVisibility = ShowWeighingContent.ToVisibility();
                HideWeighingContentVisibility = ShowWeighingContent.ToInverseVisibility();
            }
            else
            {
                ShowWeighingContent = false;
                ShowWeighingContentVisibility = ShowWeighingContent.ToVisibility();
                HideWeighingContentVisibility = ShowWeighingContent.ToInverseVisibility();
            }

            if (ConfigFileResolver.ConfigInfo.IsCashDrawerAvailable)
            {
                ShowCashDrawerContent = true;
                ShowCashDrawerContentVisibility = ShowCashDrawerContent.ToVisibility();
                HideCashDrawerContentVisibility = ShowCashDrawerContent.ToInverseVisibility();
            }
            else
            {
                ShowCashDrawerContent = false;
                ShowCashDrawerContentVisibility = ShowCashDrawerContent.ToVisibility();
                HideCashDrawerContentVisibility = ShowCashDrawerContent.ToInverseVisibility();
            }
            if (ConfigFileResolver.ConfigInfo.AvailablePoleDisplyOption)
            {
                ShowPoleContent = true;
                ShowPoleContentVisibility = ShowPoleContent.ToVisibility();
                HidePoleContentVisibility = ShowPoleContent.ToInverseVisibility();
            }
            else
            {
                ShowPoleContent = false;
                ShowPoleContentVisibility = ShowPoleContent.ToVisibility();
                HidePoleContentVisibility = ShowPoleContent.ToInverseVisibility();
            }

            // Start in the up-to-date state: the install button is collapsed and its counterpart
            // shown. VersionCheckingComplete flips all five values when a newer version is found.
            UpdateButtonContent = "Up to date";
            ShowUpdateButton = Visibility.Collapsed;
            HideUpdateButton = Visibility.Visible;
            IsUpdateAvailable = false;
            IsUpToDate = true;
            // The network probe runs on a pool thread so opening the dialog does not wait on it.
            Task.Run(() => SetActiveStatus());
            Task.Run(() =>
            {
                // The version lookup needs either third-party login access or base product
                // details; with neither, the dialog stays "Up to date".
                if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess || model.MenusToClientBridge.RegisterLibraryAccess.BaseProductDetails != null)
                {
                    VersionCheking();
                }
            });
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Both commands are created on first read and cached in these fields, so every binding
        /// gets the same instance.
        /// </summary>
        private ICommand updateClickCommand;
        private ICommand versionClickCommand;

        public object AboutCompanyLogoTouch { get; set; }

        /// <summary>
        /// Runs the whole update sequence in DownloadLatestVersionUpdate.
        /// </summary>
        public ICommand UpdateClickCommand => updateClickCommand ?? (updateClickCommand = new RelayCommand(DownloadLatestVersionUpdate));

        /// <summary>
        /// Opens the release notes page for the running version.
        /// </summary>
        public ICommand VersionClickCommand => versionClickCommand ?? (versionClickCommand = new RelayCommand(VersionClick));

        #endregion Public Properties

        #region Private Properties

        /// <summary>
        /// Set only by VersionCheckingComplete, at the same time IsUpToDate becomes false.
        /// DownloadLatestVersionUpdate reads it for the confirmation text and for the download.
        /// </summary>
        public LatestVersionDetails LatestVersionDetails { get; set; }

        /// <summary>
        /// Set by CanValidate when a non-null window is passed.
        /// </summary>
        public Window Window { get; set; }

        /// <summary>
        /// Cleared at the start of an update click. On paths that start no download it is set back
        /// right away. After a download starts, DownloadLatestVersionComplete re-enables it once
        /// the result has no error.
        /// </summary>
        private bool updateButtonEnable = true;
        public bool UpdateButtonEnable
        {
            get { return updateButtonEnable; }
            set
            {
                updateButtonEnable = value;
                OnPropertyChanged("UpdateButtonEnable");
            }
        }

        private string aboutRegisterName;
        public string AboutRegisterName
        {
            get { return aboutRegisterName; }
            set
            {
                aboutRegisterName = value;
                OnPropertyChanged("AboutRegisterName");
            }
        }

        /// <summary>
        /// Kept as the opposite of IsUpdateAvailable. The constructor sets true and false, and
        /// VersionCheckingComplete flips both. DownloadLatestVersionUpdate branches on this flag.
        /// </summary>
        bool isUpToDate;
        public bool IsUpToDate
        {
            get { return isUpToDate; }
            set
            {
                isUpToDate = value;
                OnPropertyChanged("IsUpToDate");
            }
        }

        bool isUpdateAvailable;
        public bool IsUpdateAvailable
        {
            get { return isUpdateAvailable; }
            set
            {
                isUpdateAvailable = value;
                OnPropertyChanged("IsUpdateAvailable");
            }
        }

        /// <summary>
        /// Assigned once in the constructor from the base product details flag.
        /// </summary>
        private long copyRightWidth;

        public long CopyRightWidth
        {
            get { return copyRightWidth; }
            set
            {
                copyRightWidth = value;
                OnPropertyChanged("CopyRightWidth");
            }
        }

        private string updateButtonContent;
        public string UpdateButtonContent
        {
            get { return updateButtonContent; }
            set
            {
                updateButtonContent = value;
                OnPropertyChanged("UpdateButtonContent");
            }
        }

        /// <summary>
        /// ShowUpdateButton and HideUpdateButton are assigned together as opposites in both the
        /// constructor and VersionCheckingComplete.
        /// </summary>
        private Visibility showUpdateButton;
        public Visibility ShowUpdateButton
        {
            get { return showUpdateButton; }
            set
            {
                showUpdateButton = value;
                OnPropertyChanged("ShowUpdateButton");
            }
        }

        private Visibility hideUpdateButton;
        public Visibility HideUpdateButton
        {
            get { return hideUpdateButton; }
            set
            {
                hideUpdateButton = value;
                OnPropertyChanged("HideUpdateButton");
            }
        }

        private string printerMode;
        public string PrinterMode
        {
            get { return printerMode; }
            set
            {
                printerMode = value;
                OnPropertyChanged("PrinterMode");
            }
        }

        /// <summary>
        /// Written from SetActiveStatus on a pool thread, after the constructor has set "Checking".
        /// </summary>
        private string aboutNetworkStatus;
        public string AboutNetworkStatus
        {
            get { return aboutNetworkStatus; }
            set
            {
                aboutNetworkStatus = value;
                OnPropertyChanged("AboutNetworkStatus");
            }
        }

        /// <summary>
        /// Holds "Connected" or "Not Connected" as computed in the constructor; the pole and cash
        /// drawer texts below follow the same rule.
        /// </summary>
        private string weighingContent;
        public string WeighingContent
        {
            get { return weighingContent; }
            set
            {
                weighingContent = value;
                OnPropertyChanged("WeighingContent");
            }
        }

        private string poleContent;
        public string PoleContent
        {
            get { return poleContent; }
            set
            {
                poleContent = value;
                OnPropertyChanged("PoleContent");
            }
        }

        private string cashDrawerContent;
        public string CashDrawerContent
        {
            get { return cashDrawerContent; }
            set
            {
                cashDrawerContent = value;
                OnPropertyChanged("CashDrawerContent");
            }
        }

        string aboutOsVersion;
        public string AboutOsVersion
        {
            get { return aboutOsVersion; }
            set
            {
                aboutOsVersion = value;
                OnPropertyChanged("AboutOsVersion");
            }
        }

        /// <summary>
        /// Visible only when the app type enables the current plan display.
        /// </summary>
        private Visibility showCurrentPlan;
        public Visibility ShowCurrentPlan
        {
            get { return showCurrentPlan; }
            set
            {
                showCurrentPlan = value;
                OnPropertyChanged("ShowCurrentPlan");
            }
        }

        /// <summary>
        /// Visible only when the app type has third-party login access.
        /// </summary>
        private Visibility thirdPartyUserIdVisibility;
        public Visibility ThirdPartyUserIdVisibility
        {
            get { return thirdPartyUserIdVisibility; }
            set
            {
                thirdPartyUserIdVisibility = value;
                OnPropertyChanged("ThirdPartyUserIdVisibility");
            }
        }

        private bool showWeighingContent;
        public bool ShowWeighingContent
        {
            get { return showWeighingContent; }
            set
            {
                showWeighingContent = value;
                OnPropertyChanged("ShowWeighingContent");
            }
        }

        /// <summary>
        /// The Collapsed initializer is overwritten in the constructor by the weighing scale flag.
        /// The same holds for the pole and cash drawer visibility fields below.
        /// </summary>
        private Visibility showWeighingContentVisibility = Visibility.Collapsed;
        public Visibility ShowWeighingContentVisibility
        {
            get { return showWeighingContentVisibility; }
            set
            {
                showWeighingContentVisibility = value;
                OnPropertyChanged("ShowWeighingContentVisibility");
            }
        }

        private Visibility hideWeighingContentVisibility = Visibility.Collapsed;
        public Visibility HideWeighingContentVisibility
        {
            get { return hideWeighingContentVisibility; }
            set
            {
                hideWeighingContentVisibility = value;
                OnPropertyChanged("HideWeighingContentVisibility");
            }
        }

        private bool showPoleContent;
        public bool ShowPoleContent
        {
            get { return showPoleContent; }
            set
            {
                showPoleContent = value;
                OnPropertyChanged("ShowPoleContent");
            }
        }

        private Visibility showPoleContentVisibility = Visibility.Collapsed;

        public Visibility ShowPoleContentVisibility
        {
            get { return showPoleContentVisibility; }
            set
            {
                showPoleContentVisibility = value;
                OnPropertyChanged("ShowPoleContentVisibility");
            }
        }

        private Visibility hidePoleContentVisibility = Visibility.Collapsed;
        public Visibility HidePoleContentVisibility
        {
            get { return hidePoleContentVisibility; }
            set
            {
                hidePoleContentVisibility = value;
                OnPropertyChanged("HidePoleContentVisibility");
            }
        }

        private bool showCashDrawerContent;
        public bool ShowCashDrawerContent
        {
            get { return showCashDrawerContent; }
            set
            {
                showCashDrawerContent = value;
                OnPropertyChanged("ShowCashDrawerContent");
            }
        }

        private Visibility showCashDrawerContentVisibility = Visibility.Collapsed;
        public Visibility ShowCashDrawerContentVisibility
        {
            get { return showCashDrawerContentVisibility; }
            set
            {
                showCashDrawerContentVisibility = value;
                OnPropertyChanged("ShowCashDrawerContentVisibility");
            }
        }

        private Visibility hideCashDrawerContentVisibility = Visibility.Collapsed;
        public Visibility HideCashDrawerContentVisibility
        {
            get { return hideCashDrawerContentVisibility; }
            set
            {
                hideCashDrawerContentVisibility = value;
                OnPropertyChanged("HideCashDrawerContentVisibility");
            }
        }

        /// <summary>
        /// Read from settings on every access. The null-conditional guards only
        /// ConfigurationFactory, and a null factory yields null.
        /// </summary>
        public string LocationName
        {
            get { return AppSettings.WebReporter.ConfigurationFactory?.Location.Name; }
        }

        public string BranchName
        {
            get { return AppSettings.WebReporter.LocationName; }
        }
        /// <summary>
        /// With no last sync time, a fixed message is returned. When a date format is configured,
        /// the date uses that format with the invariant culture, followed by a space and a 12-hour
        /// time with seconds and AM/PM. Otherwise the date shows the day, full month name (five or
        /// more M's give the full name) and year, then "at" and hours:minutes AM/PM.
        /// </summary>
        public string LastSyncTime
        {
            get { return !AppSettings.WebReporter.LastSyncTime.HasValue ? "Previous sync not completed successfully" :
                    !string.IsNullOrEmpty(AppSettings.WebReporter.ConfigurationFactory.DateFormat) ? AppSettings.WebReporter.LastSyncTime.Value.ToString(AppSettings.WebReporter.ConfigurationFactory.DateFormat, CultureInfo.InvariantCulture) + AppSettings.WebReporter.LastSyncTime.Value.ToString(" hh:mm:ss tt") : AppSettings.WebReporter.LastSyncTime.Value.ToString("dd MMMMMMMMM yyyy 'at' hh:mm tt"); }
        }

        /// <summary>
        /// Read live from settings, unlike AboutCustomerId, which is copied once in the
        /// constructor.
        /// </summary>
        public string CustomerId { get { return AppSettings.WebReporter.CustomerId; } }

        /// <summary>
        /// This and the next four plain properties are set once in the constructor and raise no
        /// change notification, so later assignments are not reflected in a bound view.
        /// </summary>
        string aboutBaseProductName;
        public string AboutBaseProductName
        {
            get { return aboutBaseProductName; }
            set { aboutBaseProductName = value; }
        }

        string aboutBaseProductVersion;
        public string AboutBaseProductVersion
        {
            get
            {
                return aboutBaseProductVersion;
            }
            set
            {
                aboutBaseProductVersion = value;
            }
        }

        string aboutCustomerId;
        public string AboutCustomerId
        {
            get { return aboutCustomerId; }
            set { aboutCustomerId = value; }
        }

        long aboutUserId;
        public long AboutUserId
        {
            get { return aboutUserId; }
            set { aboutUserId = value; }
        }

        string thirdPartyUserId;
        public string ThirdPartyUserId
        {
            get { return thirdPartyUserId; }
            set { thirdPartyUserId = value; }
        }

        string aboutUserName;
        public string AboutUserName
        {
            get { return aboutUserName; }
            set { aboutUserName = value; }
        }

        /// <summary>
        /// Source flag for the two base product visibilities; setting it later does not update
        /// them.
        /// </summary>
        bool showBaseProductDetails;
        public bool ShowBaseProductDetails
        {
            get { return showBaseProductDetails; }
            set
            {
                showBaseProductDetails = value;
                OnPropertyChanged("ShowBaseProductDetails");
            }
        }

        private Visibility showBaseProductDetailsVisibility = Visibility.Collapsed;
        public Visibility ShowBaseProductDetailsVisibility
        {
            get { return showBaseProductDetailsVisibility; }
            set
            {
                showBaseProductDetailsVisibility = value;
                OnPropertyChanged("ShowBaseProductDetailsVisibility");
            }
        }

        private Visibility hideBaseProductDetailsVisibility = Visibility.Collapsed;
        public Visibility HideBaseProductDetailsVisibility
        {
            get { return hideBaseProductDetailsVisibility; }
            set
            {
                hideBaseProductDetailsVisibility = value;
                OnPropertyChanged("HideBaseProductDetailsVisibility");
            }
        }

        /// <summary>
        /// Replaced as a whole list by AssignAboutMenu, and the notification makes the view rebind.
        /// </summary>
        private IEnumerable<AboutUI> aboutMenus;
        public IEnumerable<AboutUI> AboutMenus
        {
            get
            {
                return aboutMenus;
            }
            set
            {
                aboutMenus = value;
                OnPropertyChanged("AboutMenus");
            }
        }
        public string AboutAppName => ConfigFileResolver.ConfigInfo.AppName;

        public string AboutDescription => ConfigFileResolver.ConfigInfo.ProductOverview.Trim();

        public string AboutCopyRight => ConfigFileResolver.ConfigInfo.CopyRightInformation.Trim();

        /// <summary>
        /// Fetched from the bridge's branding constants on each read; the website link in
        /// AssignAboutMenu uses the same key.
        /// </summary>
        public string AboutCompanyUrl => Content.MenusToClientBridge.GetBrandingConstants("CompanyUrl");

        public string AboutTunnelUrl => AppSettings.WebReporter.WebReporterLink;

        public string AboutSamurl => ConfigFileResolver.ConfigInfo.SamUrl;

        /// <summary>
        /// Computed on every read, so each binding refresh looks up the local IP again.
        /// </summary>
        public string AboutLocalIP => string.Format(CultureInfo.InvariantCulture, "Local IP : {0}", ConnectionHelper.GetLocalIPAddress());

        public string AboutLoggedInUser => string.Format(CultureInfo.InvariantCulture, "UserName : {0}", AppSettings.WebReporter.UserName);

        public string AboutLoggedInMode => string.Format(CultureInfo.InvariantCulture, "Installation Type : {0}", AppSettings.WebReporter.InstallationType);

        public string AboutLoggedInCustomerID => string.Format(CultureInfo.InvariantCulture, "Customer ID  : {0}", AppSettings.WebReporter.CustomerId);

        /// <summary>
        /// Uses the same bridge version string that CheckLatestVersion compares against the latest
        /// release.
        /// </summary>
        public string AboutAppVersion =>  string.Format(CultureInfo.InvariantCulture, Content?.MenusToClientBridge?.GetProductVersion());
        #endregion

        #region Private Method

        /// <summary>
        /// Maps each AboutMenu value to one AboutUI row, keeping input order. Values other than the
        /// three cases are skipped, duplicates give duplicate rows, and empty input gives an empty
        /// list. A null sequence throws NullReferenceException when foreach starts.
        /// </summary>
        public void AssignAboutMenu(IEnumerable<AboutMenu> abouts)
        {
            var aboutMenu = new List<AboutUI>();
            foreach (var item in abouts)
            {
                switch (item)
                {
                    case AboutMenu.WebSite:
                        AboutUI websiteMenu = new AboutUI()
                        {
                            Name = Resources.AboutGoToWebsite,
                            HyperLink = AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? AppSettings.WebReporter.WebReporterURlWithoutExtension : Content.MenusToClientBridge.GetBrandingConstants("CompanyUrl"),
                            AboutMenu = AboutMenu.WebSite,
                            ImageName = "Website"
                        };
                        aboutMenu.Add(websiteMenu);
                        break;
                    case AboutMenu.PrivacyPolicy:
                        AboutUI privacyMenu = new AboutUI()
                        {
                            Name = Resources.AboutPrivacyPolicy,
                            HyperLink = Content.MenusToClientBridge.GetBrandingConstants("PrivacyPolicyUrl"),
                            AboutMenu = AboutMenu.PrivacyPolicy,
                            ImageName = "PrivacyPolicy"
                        };
                        aboutMenu.Add(privacyMenu);
                        break;
                    case AboutMenu.TermsOfService:
                        AboutUI termsMenu = new AboutUI()
                        {
                            Name = Resources.AboutTermsOfServices,
                            HyperLink = Content.MenusToClientBridge.GetBrandingConstants("TermsOfServiceUrl"),
                            AboutMenu = AboutMenu.TermsOfService,
                            ImageName = "Terms"
                        };
                        aboutMenu.Add(termsMenu);
                        break;
                }
            }
            // Publishing a new list raises AboutMenus change notification once, after all rows are
            // built.
            AboutMenus = aboutMenu;
        }

        #endregion Private Method

        /// <summary>
        /// Builds the release notes address from the config brand reference and the running app
        /// version, then opens it with Process.Start.
        /// </summary>
        public async void VersionClick()
        {
            string finalVersionUrl = string.Format("https://releasenotes.vendor.example/?preview=1&brand_ref={0}&version={1}",ConfigFileResolver.ConfigInfo.BrandReference,
                 AppSettings.WebReporter.AppVersion,CultureInfo.InvariantCulture);

                Process.Start(finalVersionUrl);
        }

        /// <summary>
        /// Get Exe Path
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public string GetExecutablePath(string path = null)
        {
            // With no argument the result points at the Images folder.
            path = path ?? "/Images";
            // CodeBase is a file URI. Uri.LocalPath turns it into a disk path, and
            // GetDirectoryName keeps its folder. The argument is appended by plain concatenation,
            // which is why callers pass a leading slash: an assembly in C:\App with
            // "/Images/X.png" gives "C:\App/Images/X.png".
            var codeBase = Assembly.GetExecutingAssembly().GetName().CodeBase;
            return Path.GetDirectoryName(Path.GetFullPath(new Uri(codeBase).LocalPath)) + path;
        }

        /// <summary>
        /// Checks internet connection status
        /// </summary>
        public async void SetActiveStatus()
        {
            // Probes the web reporter link; only a true result shows "Online", and anything else
            // shows "Offline".
            var status = await CheckConnectionHelper.CheckConnection(AppSettings.WebReporter.WebReporterLink, 2);
            if (status)
            {
                AboutNetworkStatus = "Online";
            }
            else
            {
                AboutNetworkStatus = "Offline";
            }
        }

        /// <summary>
        /// This method satiesfying when needed to show latest version and after application open.
        /// </summary>
        /// <returns></returns>
        public async Task VersionCheking()
        {

            IsBusy = false;
            try
            {
                // Runs GetLatestVersionInfo on a pool thread through the base ExecuteAsync, with
                // the base product details and the cancellation token ExecuteAsync supplies.
                // VersionCheckingComplete is handed in to receive the OperationResult, and
                // Latest_Version_Msg is passed along as the message.
                ExecuteAsync(async token => await Task.Run(() =>
                                (new LatestVersionDataAccess()).GetLatestVersionInfo(Content.MenusToClientBridge.RegisterLibraryAccess.BaseProductDetails, token, true)),
                                null, null, null, VersionCheckingComplete, false, false, Resources.Latest_Version_Msg);
            }
            catch (System.Exception ex)
            {
                // Logs the failure under the UpdateChecking code before rethrowing.
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty,
                        string.Empty, InternalExceptionType.BusinessLogic, ErrorCode.UpdateChecking, ExceptionType.ERROR);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                throw ex;
            }
        }

        /// <summary>
        /// Splits both versions on dots and compares the parts as integers from left to right,
        /// treating a missing part as 0. "1.2" vs "1.2.0" gives 0. "1.10" vs "1.9" compares 10 with
        /// 9 and is positive. "1.2" vs "1.2.1" compares 0 with 1 and is negative. A non-numeric or
        /// empty part, as in "1..2", makes Int32.Parse throw.
        /// </summary>
        private static int CompareVersionParts(string left, string right)
        {
            var leftParts = left.Split('.');
            var rightParts = right.Split('.');
            for (int i = 0; i < Math.Max(leftParts.Length, rightParts.Length); i++)
            {
                int l = i < leftParts.Length ? Int32.Parse(leftParts[i]) : 0;
                int r = i < rightParts.Length ? Int32.Parse(rightParts[i]) : 0;
                if (l != r)
                {
                    // Only the sign matters to callers; CompareTo gives negative, zero or
                    // positive.
                    return l.CompareTo(r);
                }
            }
            return 0;
        }

        private bool CheckLatestVersion(string version)
        {
            try
            {
                // Needs both the installed version from the bridge and the offered version to be
                // non-null; otherwise there is no update.
                if (Content?.MenusToClientBridge?.GetProductVersion() != null && version != null)
                {
                    // True only when the installed version is strictly lower, so an equal or older
                    // offered version counts as up to date.
                    if (CompareVersionParts(Content?.MenusToClientBridge?.GetProductVersion(), version) < 0)
                    {
                        return true;
                    }
                }

                return false;
            }
            catch (System.Exception ex)
            {
                // Any parse failure in CompareVersionParts ends here: it is logged and treated as
                // "no update".
                InternalException internalException = ExceptionHandler.Exception(ex, ex.Message, string.Empty, string.Empty,
                    string.Empty, InternalExceptionType.BusinessLogic, ErrorCode.UpdateChecking, ExceptionType.ERROR);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                return false;
            }
        }

        /// <summary>
        /// Acts only when the lookup returned details with a newer version. It stores them, flips
        /// IsUpdateAvailable and IsUpToDate, and swaps the button visibilities. In every other case
        /// the up-to-date state from the constructor stays.
        /// </summary>
        private async void VersionCheckingComplete(OperationResult<LatestVersionDetails> result)
        {
            if (result.Result != null && CheckLatestVersion(result?.Result?.Version))
            {
                IsUpdateAvailable = true;
                LatestVersionDetails = result.Result;
                UpdateButtonContent = "Click here to update";

                IsUpToDate = false;
                ShowUpdateButton = Visibility.Visible;
                HideUpdateButton = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Sequence for an update click. The button is disabled first. When up to date, an alert is
        /// shown and the button re-enabled. Otherwise the exit validations must pass and the user
        /// must confirm with Yes before the download starts. A refusal at either step re-enables
        /// the button.
        /// </summary>
        private void DownloadLatestVersionUpdate()
        {
            try
            {
                UpdateButtonEnable = false;

                if (IsUpToDate)
                {
                    AlertHelper.AlreadyVersionUpdateConfirmation();
                    UpdateButtonEnable = true;
                }
                else
                {
                    // The download ends with the application exiting, so the bridge's exit checks
                    // must pass before the user is even asked.
                    if (Content.MenusToClientBridge.PerformExitValidations(true))
                    {
                        // LatestVersionDetails is non-null here, since IsUpToDate only becomes
                        // false in VersionCheckingComplete, which sets both together.
                        DialogResult result = AlertHelper.NewVersionAvailable(LatestVersionDetails.Version);

                        if (result == DialogResult.Yes)
                        {
                            IsBusy = false;
                            // Download runs on a pool thread through ExecuteAsync, and
                            // DownloadLatestVersionComplete receives the OperationResult carrying
                            // a string.
                            ExecuteAsync(async token => await Task.Run(() => (new LatestVersionDataAccess()).DownloadLatestUpdate(LatestVersionDetails, token))
                                        , null, null, null, DownloadLatestVersionComplete, true, true, Resources.Vesion_Update_Msg);
                        }
                        else
                        {
                            UpdateButtonEnable = true;
                        }
                    }
                    else
                    {
                        UpdateButtonEnable = true;
                    }                   
                }
            }
            catch (Exception ex)
            {
                // Re-enables the button, then logs under NotableFailMigrate before rethrowing.
                UpdateButtonEnable = true;
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty,
                        string.Empty, InternalExceptionType.BusinessLogic, ErrorCode.NotableFailMigrate, ExceptionType.ERROR);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                throw ex;
            }
        }

        private void DownloadLatestVersionComplete(OperationResult<string> operationResult)
        {
            try
            {
                // An errored result shows the offline download alert and returns before the button
                // is re-enabled and before any exit.
                if (operationResult != null && operationResult.HasError)
                {
                    AlertHelper.DownloadLatestVersionInOfflineMode();
                    return;
                }

                UpdateButtonEnable = true;

                if (operationResult != null)
                {
                    // The string result is started as a program with the silent install switches
                    // shown.
                    Process.Start(operationResult.Result, $"/VERYSILENT /NORESTART /INSTALL=AUTO /PATCH /STARTGOBILL");
                }

                // Exits after the installer has been launched; a null result skips the installer
                // but still exits.
                Content.MenusToClientBridge.PerformExit();
            }
            catch (Exception ex)
            {
                UpdateButtonEnable = true;
                // Logged under the UpdateDownloadFail code after re-enabling the button, then
                // rethrown.
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty,
                        string.Empty, InternalExceptionType.BusinessLogic, ErrorCode.UpdateDownloadFail, ExceptionType.ERROR);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                throw ex;
            }
        }

        /// <summary>
        /// Stores a non-null window and reports whether one was given; null leaves Window unchanged
        /// and returns false.
        /// </summary>
        protected override bool CanValidate(Window w)
        {
            if (w != null)
            {
                Window = w;
            }
            return w != null;
        }
    }
}
