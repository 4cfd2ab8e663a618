/*
 * Startup sequence for the WPF point-of-sale client. The constructor runs before any window exists
 * and fills shared static state in a fixed order: the desktop-bridge flag, the operating system
 * name, the environment and settings file, branding overrides, log4net, the runtime extension
 * configuration, the thread culture and the business implementation. OnStartup then merges the
 * theme dictionaries, shows a splash window and swaps in the main window after a one-second delay.
 * Two event handlers try to save pending sales data before the process ends, on an unhandled UI
 * exception or when the Windows session ends.
 */
using Evvevo.POS.Core.Settings;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.WPF.Shared.ExtensionHelper;
using Evvevo.POS.Platform.CommonClient;
using Evvevo.POS.Platform.CommonClient.Helpers;
using log4net;
using System.IO;
using Evvevo.POS.Client.ViewModel;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Domain.Interfaces;
using System.Reflection;
using Evvevo.POS.Core.Helpers;
using System.Globalization;
using System.Diagnostics;
using Newtonsoft.Json.Linq;
using Evvevo.POS.WPF.Shared;

namespace Evvevo.POS.Client
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : System.Windows.Application
    {      
        /// <summary>
        /// Each step writes to static settings that later steps read, so the order matters. For
        /// example, LoadConfigFile checks the operating system name captured just before it, and
        /// the log file name depends on the product name that BrandingConfigFile may replace. Any
        /// exception shows a message box and exits with code 0 before OnStartup runs.
        /// </summary>
        public App()
        {
            try
            {
                // A second instance must not start while the update process is running; the exit
                // happens before any settings file is read or written.
                if (CheckPatchProcessRunning())
                {
                    System.Environment.Exit(0);
                }

                // The desktop-bridge flag is stored on ConfigCreater first, before the app-data
                // root path is requested by the settings loaders.
                DesktopBridgeChecking();

                // This has to run before LoadConfigFile, which uses this string for its Windows 7
                // check and for the user agent. Both null-conditional operators leave it null if
                // the information or its result is missing.
                Core.Settings.AppSettings.WebReporter.OperatingSystem = ProcessorHelper.GetSystemInformation()?.Result?.OperatingSystem;

                // This loads or creates the settings file and normalises it. BrandingConfigFile
                // must run after it, because branding overwrites the product fields on the loaded
                // settings and saves them again.
                LoadConfigFile();

                // A non-empty ProductName from the branding file replaces ProductName before the
                // log path below is built, so the log file takes the branded name.
                BrandingConfigFile();

                // log4net reads these global properties when XmlConfigurator.Configure runs, so
                // they must be set first. Example: ProductName "RalnedexPOS" gives
                // "<AppDataPath>\logs\RalnedexPOS.log".
                log4net.GlobalContext.Properties["LogName"] = System.IO.Path.Combine(ConfigCreater.AppDataPath, "logs", ConfigFileResolver.ConfigInfo.ProductName + ".log");

                // The executing assembly's version is exposed to the log4net layout as a global
                // property, in the same way as LogName.
                log4net.GlobalContext.Properties["AppVersion"] = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();

                // Logging is configured from the application configuration file only at this
                // point, once both global properties exist.
                log4net.Config.XmlConfigurator.Configure();

                // An empty extension path falls back to an "Extensions" folder beside the
                // executing assembly. It is set after the last settings write in this constructor,
                // so this constructor never saves it.
                if (String.IsNullOrEmpty(ConfigFileResolver.ConfigInfo.ExtensionFolderPath))
                    ConfigFileResolver.ConfigInfo.ExtensionFolderPath = Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), "Extensions");

                // An empty export path falls back to the user's Personal (Documents) folder, again
                // only in memory here.
                if (String.IsNullOrEmpty(ConfigFileResolver.ConfigInfo.ExportFolderPath))
                    ConfigFileResolver.ConfigInfo.ExportFolderPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);

                // The runtime configuration is created with all eight WPF extension slots passed
                // as null.
                CoreConfiguration.Instance = new RuntimeConfiguration<IPaymentWPFExtension, IProductSearchWPFExtension, IBillGridCustomizationWPFExtension, IExportWPFExtension, IProductInputWPFExtension, ISaleCartWPFExtension, ICustomerWPFExtension, IIntegrationWPFExtension>(null, null, null, null, null, null, null, null);

                // This sets the culture of the thread running the constructor, which is the UI
                // thread, so the windows created later through the dispatcher format with it.
                ApplyCultureChanges();

                // The AppType read from the settings file picks the business implementation stored
                // on the web reporter.
                AppTypeAssigning(ConfigFileResolver.ConfigInfo.AppType);
            }
            catch (Exception ex)
            {
                // DefaultDesktopOnly lets the message appear although no application window exists
                // yet.
                MessageBox.Show(ex.Message, "RalnedexPOS", MessageBoxButton.OK, MessageBoxImage.Asterisk, MessageBoxResult.OK, MessageBoxOptions.DefaultDesktopOnly);
                Log.Error(ExceptionHandler.Exception(ex,ex.Message,string.Empty,string.Empty,string.Empty,InternalExceptionType.Application, ErrorCode.PosException_172, ExceptionType.ERROR), MethodBase.GetCurrentMethod());
                System.Environment.Exit(0);
            }
        }

        /// <summary>
        /// The resource dictionaries must be merged before any window is created, so the splash and
        /// main windows resolve their brushes and styles from them.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            // The configured theme, view and scroll bar dictionaries are merged under the pack
            // URIs that the settings screens look for when they swap them at run time.
            foreach (string dictionary in new[] { "Themes/Brushes/" + ConfigFileResolver.ConfigInfo.Theme, "Themes/View/" + ConfigFileResolver.ConfigInfo.View, "Styles/Controls/" + (ConfigFileResolver.ConfigInfo.AlwaysOnScrollBar ? "ScrollBarAlwaysOn" : "ScrollBarAutomatic") })
            {
                // For example, Theme Light, View Standard and AlwaysOnScrollBar false give
                // ".../component/Themes/Brushes/Light.xaml", ".../Themes/View/Standard.xaml" and
                // ".../Styles/Controls/ScrollBarAutomatic.xaml" in the shared WPF assembly.
                Resources.MergedDictionaries.Add(new ResourceDictionary() { Source = new Uri("pack://application:,,,/Evvevo.POS.WPF.Shared;component/" + dictionary + ".xaml", UriKind.Absolute) });
            }

            // The splash window is made MainWindow first, so MainWindow is never null while the
            // real main window is pending.
            var splashScreenVM = new SplashScreenViewModel();
            var splashScreen = new View.SplashScreenView(splashScreenVM);
            MainWindow = splashScreen;
            splashScreen.Show();

            // The wait runs on a pool thread so the UI thread stays free to render the splash
            // window. Window creation is then marshalled back with Dispatcher.Invoke, because WPF
            // windows must be created on the dispatcher thread.
            Task.Factory.StartNew(() =>
            {
                System.Threading.Thread.Sleep(1000);
                this.Dispatcher.Invoke(() =>
                {
                    // The new window is shown before the splash is closed. Under the default
                    // OnLastWindowClose shutdown mode, closing the splash first would leave no
                    // open window and end the application.
                    MainWindow = new MainWindow();
                    MainWindow.Show();
                    splashScreen.Close();
                });
            });
        }
        /// <summary>
        /// Returns true when at least one process with the given name (without an ".exe" suffix) is
        /// running for the current user session's visible process list.
        /// </summary>
        private bool CheckPatchProcessRunning()
        {
            if (System.Diagnostics.Process.GetProcessesByName("gobill_update").Length > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Maps the configured language to a neutral culture and sets both CurrentCulture (numbers,
        /// dates) and CurrentUICulture (resource lookup) on the current thread.
        /// </summary>
        private static void ApplyCultureChanges()
        {
            Language selectedLanguage = ConfigFileResolver.ConfigInfo.Language;
            switch (selectedLanguage)
            {
                case Language.Tamil:
                    System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("ta");
                    System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("ta");
                    break;
                case Language.Hindi:
                    System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("hi");
                    System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("hi");
                    break;
                case Language.Arabic:
                    // For Arabic, the culture's calendar is replaced with the Gregorian one, so
                    // dates follow Gregorian years and months. Setting the calendar is allowed
                    // here because a culture built with the constructor is writable.
                    var arCulture = new CultureInfo("ar");
                    arCulture.DateTimeFormat.Calendar = new GregorianCalendar();
                    System.Threading.Thread.CurrentThread.CurrentCulture = arCulture;
                    System.Threading.Thread.CurrentThread.CurrentUICulture = arCulture;
                    break;
                case Language.Malayalam:
                    System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("ml");
                    System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("ml");
                    break;
                case Language.Telugu:
                    System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("te");
                    System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("te");
                    break;
                case Language.Portuguese:
                    System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("pt");
                    System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("pt");
                    // Only the decimal separator is forced to ".", and only on CurrentCulture; the
                    // group separator and UI culture keep the culture's own values. The same
                    // override applies to French, Spanish, Azerbaijani and Russian.
                    System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator = ".";
                    break;
                case Language.Bengali:
                    System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("bn");
                    System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("bn");
                    break;
                case Language.Urdu:
                    System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("ur");
                    System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("ur");
                    break;
                case Language.Kannada:
                    System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("kn");
                    System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("kn");
                    break;
                case Language.Gujarati:
                    System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("gu");
                    System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("gu");
                    break;
                case Language.Marathi:
                    System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("mr");
                    System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("mr");
                    break;
                case Language.Punjabi:
                    System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("pa");
                    System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("pa");
                    break;
                case Language.French:
                    System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("fr");
                    System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("fr");
                    System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator = ".";
                    break;
                case Language.Spanish:
                    System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("es");
                    System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("es");
                    System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator = ".";
                    break;
                case Language.Azerbaijani:
                    System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("az");
                    System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("az");
                    System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator = ".";
                    break;
                case Language.Russian:
                    System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("ru");
                    System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("ru");
                    System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator = ".";
                    break;
                default:
                    // English and any language without a case here use en-US. Culture names are
                    // case-insensitive, so both spellings resolve to the same culture.
                    System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-Us");
                    System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("En-Us");
                    break;
            }
        }

        private void DesktopBridgeChecking()
        {
            DesktopBridge.Helpers desktopBridgeHelper = new DesktopBridge.Helpers();
            // The helper's result is compared with true and stored as a plain bool in the shared
            // flag.
            ConfigCreater.IsRunWithDesktopBridge = desktopBridgeHelper.IsRunningAsUwp() == true;
        }

        /// <summary>
        /// Overrides product naming from an optional INI file in the Settings folder under the
        /// app-data path. Nothing changes when the file is absent.
        /// </summary>
        private void BrandingConfigFile()
        {
            ConfigCreater.AppDataPath = Path.Combine(ConfigCreater.GetAppDataRootPath(), "Evdeza", "RalnedexPOS");
            string configFileInfo = Path.Combine(ConfigCreater.AppDataPath, "Settings", "brandingconfig.ini");
            if (File.Exists(configFileInfo))
            {
                string productName = IniFileResolver.ReadIniValue(configFileInfo, "BRAND", "ProductName");
                string productOverview = IniFileResolver.ReadIniValue(configFileInfo, "BRAND", "ProductOverview");
                // A non-empty ProductName replaces both AppName and ProductName; an empty one
                // keeps the current values.
                ConfigFileResolver.ConfigInfo.AppName = !String.IsNullOrEmpty(productName) ? productName : ConfigFileResolver.ConfigInfo.AppName;
                ConfigFileResolver.ConfigInfo.ProductName = !String.IsNullOrEmpty(productName) ? productName : ConfigFileResolver.ConfigInfo.ProductName;
                // The fallback reads ProductName after it was updated just above. So an INI with
                // ProductName "Shop" and no ProductOverview sets the overview to "Shop".
                ConfigFileResolver.ConfigInfo.ProductOverview = !String.IsNullOrEmpty(productOverview) ? productOverview : ConfigFileResolver.ConfigInfo.ProductName;
                // The settings file is rewritten every time the INI exists, even when the values
                // are the same.
                ConfigFileResolver.WriteConfigurationFile();

            }
        }

        /// <summary>
        /// Either creates a settings file with defaults or fills in missing values on the existing
        /// one, then saves it. Both paths end by setting the user agent.
        /// </summary>
        private void LoadConfigFile()
        {
            ConfigCreater.AppDataPath = System.IO.Path.Combine(ConfigCreater.GetAppDataRootPath(), "Evdeza", "RalnedexPOS");
            string configFileInfo = System.IO.Path.Combine(ConfigCreater.AppDataPath, "Settings", "POSConfiguration.xml");
            // The environment string is read before any default URL is chosen, because the cp_qa
            // value selects the QA hosts below.
            ConfigFileResolver.Environment = LoadEnvironment();
            // The check is a case-insensitive substring match on the operating system name, so it
            // depends on that name having been captured first.
            var isWindows7 = StringHelper.Contains(Core.Settings.AppSettings.WebReporter.OperatingSystem, "Windows 7", StringComparison.OrdinalIgnoreCase);

            // A missing settings file means a first run: the Settings folder is created if needed,
            // a fresh configuration is stored and written.
            if (!System.IO.File.Exists(configFileInfo))
            {
                if (!System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(configFileInfo)))
                    System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(configFileInfo));

                ConfigFileResolver.ConfigInfo = GetFreshConfiguration(isWindows7);
                ConfigFileResolver.WriteConfigurationFile();
            }
            else
            {
                // Each of these checks fills only an empty field, so values the user or an earlier
                // run saved are kept.
                if (string.IsNullOrEmpty(ConfigFileResolver.ConfigInfo.ThirdPartyAdapterServiceURL))
                    ConfigFileResolver.ConfigInfo.ThirdPartyAdapterServiceURL = "https://app.pos-vendor.example";

                if (string.IsNullOrEmpty(ConfigFileResolver.ConfigInfo.LiveChatUrl))
                    ConfigFileResolver.ConfigInfo.LiveChatUrl = "https://help.vendor.example/";

                if (string.IsNullOrEmpty(ConfigFileResolver.ConfigInfo.ResourcesUrl))
                    ConfigFileResolver.ConfigInfo.ResourcesUrl = "https://help.pos-vendor.example/portal/en/kb/pos/sales/pos-application";

                if (string.IsNullOrEmpty(ConfigFileResolver.ConfigInfo.ServiceSaleUrl))
                    ConfigFileResolver.ConfigInfo.ServiceSaleUrl = Core.Properties.Resources.SAMBaseUrl;

                // A timeout of 0 is treated as unset and replaced with the branding constant.
                if (ConfigFileResolver.ConfigInfo.APIRequestTimeOut == 0)
                    ConfigFileResolver.ConfigInfo.APIRequestTimeOut = Settings.BrandingConstants.APIRequestTimeOut;

                // Both version fields are only raised to the branding constants, never lowered.
                // For example, a stored version 3 with a constant 5 becomes 5, while a stored 7
                // stays 7.
                if (ConfigFileResolver.ConfigInfo.DataBaseVersion < Settings.BrandingConstants.DataBaseVersion)
                    ConfigFileResolver.ConfigInfo.DataBaseVersion = Settings.BrandingConstants.DataBaseVersion;
                
                if (string.IsNullOrEmpty(ConfigFileResolver.ConfigInfo.DatabaseBackUpPath))
                    ConfigFileResolver.ConfigInfo.DatabaseBackUpPath = Path.Combine(ConfigCreater.AppDataPath, "Backup");

                if (string.IsNullOrEmpty(ConfigFileResolver.ConfigInfo.CurrencyName))
                    ConfigFileResolver.ConfigInfo.CurrencyName = "Rupees";

                if (string.IsNullOrEmpty(ConfigFileResolver.ConfigInfo.CoinName))
                    ConfigFileResolver.ConfigInfo.CoinName = "Paise";

                if (ConfigFileResolver.ConfigInfo.ApiMigrationVersion < Settings.BrandingConstants.ApiMigrationVersion)
                    ConfigFileResolver.ConfigInfo.ApiMigrationVersion = Settings.BrandingConstants.ApiMigrationVersion;

                // A default export of "Xps" in any letter case forces XPS export to be enabled.
                if ("Xps".Equals(ConfigFileResolver.ConfigInfo.DefaultExport, StringComparison.OrdinalIgnoreCase) && !ConfigFileResolver.ConfigInfo.IsXPSExportRequired)
                    ConfigFileResolver.ConfigInfo.IsXPSExportRequired = true;

                // This flag is forced on at every start, whatever the file holds.
                ConfigFileResolver.ConfigInfo.ExecuteJSTaxFormula = true;

                if (string.IsNullOrEmpty(ConfigFileResolver.ConfigInfo.IntegrationServerUrl))
                    ConfigFileResolver.ConfigInfo.IntegrationServerUrl = ConfigFileResolver.Environment.Equals("cp_qa") ? "https://integration-qa.vendor.example" : "https://integration.vendor.example";

                // A null reference here becomes an empty string, so later code sees "" rather than
                // null.
                if (string.IsNullOrEmpty(ConfigFileResolver.ConfigInfo.BrandReference))
                    ConfigFileResolver.ConfigInfo.BrandReference = "";

                // The migration runs once. It sets IsCartDensitySizeMigrated, and the save below
                // persists that flag.
                if (!ConfigFileResolver.ConfigInfo.IsCartDensitySizeMigrated)
                {
                    MigrateCartSegmentConfig();
                }

                if (string.IsNullOrEmpty(ConfigFileResolver.ConfigInfo.BFLServerURL))
                    ConfigFileResolver.ConfigInfo.BFLServerURL = ConfigFileResolver.Environment.Equals("cp_qa") ? "https://finance-qa.retail-vendor.example/?" : "https://finance-widget.retail-vendor.example/?";
                
                if (string.IsNullOrEmpty(ConfigFileResolver.ConfigInfo.IntegratedPaymentsUrl))
                    ConfigFileResolver.ConfigInfo.IntegratedPaymentsUrl = ConfigFileResolver.Environment.Equals("cp_qa") ? Core.Properties.Resources.CPQaIntegratedPaymentsUrl : Core.Properties.Resources.CPLiveIntegratedPaymentsUrl;

                if (string.IsNullOrEmpty(ConfigFileResolver.ConfigInfo.LandingScreenValue))
                {
                    ConfigFileResolver.ConfigInfo.LandingScreenValue = "Invoice";
                }

                if (ConfigFileResolver.ConfigInfo.BarcodeScannerTimeDelay == 0)
                {
                    ConfigFileResolver.ConfigInfo.BarcodeScannerTimeDelay = 25;
                }

                // The service hosts follow the operating system: a non–Windows 7 machine still on
                // the first host is moved to the second, and a Windows 7 machine on the second is
                // moved back. Any other stored host is left alone.
                if (ConfigFileResolver.ConfigInfo.ThirdPartyAdapterServiceURL == "https://pos.vendor.example" && !isWindows7)
                {
                    ConfigFileResolver.ConfigInfo.CompanyUrl = "https://app.pos-vendor.example/";
                    ConfigFileResolver.ConfigInfo.ThirdPartyAdapterServiceURL = "https://app.pos-vendor.example";
                    ConfigFileResolver.ConfigInfo.SamUrl = "https://app.pos-vendor.example";
                }
                else if (ConfigFileResolver.ConfigInfo.ThirdPartyAdapterServiceURL == "https://app.pos-vendor.example" && isWindows7)
                {
                    ConfigFileResolver.ConfigInfo.CompanyUrl = "https://pos.vendor.example";
                    ConfigFileResolver.ConfigInfo.ThirdPartyAdapterServiceURL = "https://pos.vendor.example";
                    ConfigFileResolver.ConfigInfo.SamUrl = "https://pos.vendor.example";
                }
                ConfigFileResolver.ConfigInfo.CopyRightInformation = "Ralnedex is a division of Evdeza Corporation. © 2022, Evdeza Corporation Pvt. Ltd. All Rights Reserved.";
                // All the defaults and migrations above reach disk only through this single write.
                ConfigFileResolver.WriteConfigurationFile();
            }

            // The user agent is built last, after AppName is final for this method. The branding
            // step that follows can still change AppName without rebuilding it.
            Core.Settings.AppSettings.WebReporter.UserAgent = GetUserAgent();
        }

        /// <summary>
        /// Decides the cart density for settings files written before that setting existed, then
        /// marks the migration as done.
        /// </summary>
        private void MigrateCartSegmentConfig()
        {
            
            string posConfigFileInfo = System.IO.Path.Combine(System.IO.Path.Combine(ConfigCreater.AppDataPath, "Settings"), "POSConfiguration.xml");
            // The raw XML text is checked because it shows whether the element was ever saved,
            // which a default value on the loaded object cannot show.
            string fileContent = File.ReadAllText(posConfigFileInfo);

            // Nothing changes when the element is already present or the file is empty. Only the
            // flag below is set.
            if(!string.IsNullOrEmpty(fileContent) && !fileContent.Contains("CartDensitySizeType"))
            {
                // Both branches set the Default density; the minimal-information option is also
                // cleared when it was on.
                if (ConfigFileResolver.ConfigInfo.DisplayMinimalItemInformation == true)
                {
                    ConfigFileResolver.ConfigInfo.DisplayMinimalItemInformation = false;
                    ConfigFileResolver.ConfigInfo.CartDensitySizeType = AppSettings.CartDensitySizeType.Default;
                }
                else
                {
                    ConfigFileResolver.ConfigInfo.CartDensitySizeType = AppSettings.CartDensitySizeType.Default;
                }
            }

            // The flag is set in every case, so the check is not repeated on later starts.
            ConfigFileResolver.ConfigInfo.IsCartDensitySizeMigrated = true;
        }

        private string GetUserAgent()
        {
            var userAgent = String.Empty;

            try
            {
                // A null operating system name is formatted as an empty string, which leaves the
                // last segment empty.
                userAgent = string.Format(CultureInfo.CurrentCulture,
                                    "{0}/{1}/{2}/{3}", ConfigFileResolver.ConfigInfo.AppName,
                                    Assembly.GetExecutingAssembly().GetName().Version.ToString(),
                                    "Windows",
                                    Core.Settings.AppSettings.WebReporter.OperatingSystem);
            }
            catch (Exception ex)
            {
                // On failure the error is logged and an empty user agent is returned.
                Log.Error(ex, MethodBase.GetCurrentMethod());
            }
            return userAgent;
        }

        /// <summary>
        /// Default settings for a first run. For SamUrl and ThirdPartyAdapterServiceURL, the cp_qa
        /// environment takes precedence over the Windows 7 choice.
        /// </summary>
        private Core.Settings.ConfigFileClass GetFreshConfiguration(bool isWindows7 = false)
        {
            return new Core.Settings.ConfigFileClass
            {
                AlertUrl = ConfigFileResolver.Environment.Equals("cp_qa") ? "https://sites1.vendor-qa.example:7171" : "https://alert.vendor.example",
                SamUrl = ConfigFileResolver.Environment.Equals("cp_qa") ? "https://pos.vendor-qa.example" : isWindows7 ? "https://pos.vendor.example" : "https://app.pos-vendor.example",
                Currency = "₹",
                AppName = "Ralnedex POS",
                CompanyUrl = isWindows7 ? "https://pos.vendor.example" : "https://app.pos-vendor.example/",
                CopyRightInformation = "Ralnedex is a division of Evdeza Corporation. © 2022, Evdeza Corporation Pvt. Ltd. All Rights Reserved.",
                DataBaseVersion = Settings.BrandingConstants.DataBaseVersion,
                DecimalDigit = "F2",
                DefaultExport = "Print",
                ExportFolderPath = string.Empty,
                ExtensionFolderPath = string.Empty,
                FullSync = true,
                HasFirstLaunch = false,
                Language = Language.English,
                OnlineHelpUrl = "https://www.vendor.example/",
                Organization = "Evdeza",
                OrganizationLogo = "Branding/Windows-AppLogo-16x16.ico",
                Printer = "None",
                PaymentTerminal = "None",
                ProductCode = "539",
                ProductName = "RalnedexPOS",
                ProductInputType = "Default",
                Registration = false,
                ProductOverview = "A comprehensive billing application that enables you to sell better with a simple and easy-to-use interface.",
                SaleCartType = "Default",
                SolutionName = "Ralnedex POS",
                TargetPrinter = TargetPrinter.Local,
                View = Evvevo.POS.Core.Settings.View.Standard,
                Theme = Theme.Light,
                WeighingScale = false,
                AppType = GetAppType(),
                ThirdPartyAdapterServiceURL = ConfigFileResolver.Environment.Equals("cp_qa") ? "https://pos.vendor-qa.example" : isWindows7 ? "https://pos.vendor.example" : "https://app.pos-vendor.example",
                LiveChatUrl = "https://help.vendor.example/",
                ServiceSaleUrl = ConfigFileResolver.Environment.Equals("cp_qa") ? Evvevo.POS.Core.Properties.Resources.SAMBaseUrl : Evvevo.POS.Core.Properties.Resources.SAMBaseUrl,
                IntegrationServerUrl = ConfigFileResolver.Environment.Equals("cp_qa") ? "https://integration-qa.vendor.example" : "https://integration.vendor.example",
                BFLServerURL = ConfigFileResolver.Environment.Equals("cp_qa") ? "https://finance-qa.retail-vendor.example/?" : "https://finance-widget.retail-vendor.example/?",
                IsAuthTokenExpired = false,
                InBuiltKeyboardRequired = false,
                AvailablePoleDisplyOption = false,
                DisableItemGrouping = false,
                IsCashDrawerAvailable = false,
                RestrictTransactionPage = false,
                APIRequestTimeOut = Settings.BrandingConstants.APIRequestTimeOut,
                CountryCode = "IN",
                FocusSearchAvailableForAllOperations = false,
                HideSessionSummary = false,
                TreatStateCodeAsInformation = false,
                EnableFavoriteOption = false,
                RightToLeftNumericKeyboard = false,
                TransactionFetchFromOffline = false,
                TaxCalculationParallelism = 0,
                DatabaseBackUpPath = Path.Combine(ConfigCreater.AppDataPath, "Backup"),
                DoNotGroupBatches = false,
                CurrencyName = "Rupees",
                CoinName = "Paise",
                ResourcesUrl = "https://help.pos-vendor.example/portal/en/kb/pos/sales/pos-application",
                SessionDenominationStatus = false,
                ApiMigrationVersion = Settings.BrandingConstants.ApiMigrationVersion,
                IsXPSExportRequired = false,
                DisableSessionDenomination = false,
                ExecuteJSTaxFormula = true,
                BrandReference = String.Empty,
                ItemTileSizeType = AppSettings.ItemTileSizeType.Medium,
                CartDensitySizeType = AppSettings.CartDensitySizeType.Default,
                EnableRightHandOption = false,
                AlwaysOnScrollBar = false,
                ConsiderSystemNameAsDeviceUuid = false,
                IsCategorySearchCollapseManually = false,
                IntegratedPaymentsUrl = ConfigFileResolver.Environment.Equals("cp_qa") ? Evvevo.POS.Core.Properties.Resources.CPQaIntegratedPaymentsUrl : Evvevo.POS.Core.Properties.Resources.CPLiveIntegratedPaymentsUrl,
                LandingScreenValue = "Invoice",
                BarcodeScannerTimeDelay = 25
            };
        }

        /// <summary>
        /// Always returns the same fixed app type for new settings files.
        /// </summary>
        private Evvevo.POS.Core.Settings.AppType GetAppType()
        {
            return Core.Settings.AppType.EVDEZA;
        }

        /// <summary>
        /// Selects the business implementation for the configured app type. Unknown values get the
        /// EVVEVO implementation.
        /// </summary>
        private void AppTypeAssigning(Core.Settings.AppType appType)
        {
            // The first two cases each pick their own implementation. Any other enum value gets
            // the same one as the first case.
            IAppType appTypeActual;

            switch (appType)
            {
                case Evvevo.POS.Core.Settings.AppType.EVVEVO:
                    appTypeActual = new Evvevo.POS.DataAccess.BusinessAccess.EVVEVOApp();
                    break;
                case Evvevo.POS.Core.Settings.AppType.EVDEZA:
                    appTypeActual = new Evvevo.POS.DataAccess.BusinessAccess.EVDEZAApp();
                    break;
                default:
                    appTypeActual = new Evvevo.POS.DataAccess.BusinessAccess.EVVEVOApp();
                    break;
            }

            // The chosen implementation is stored globally on the web reporter.
            Core.Settings.AppSettings.WebReporter.AppType = appTypeActual;
        }
        
        /// <summary>
        /// Reads the environment name from the "env" property of a JSON file shipped beside the
        /// executable. For example, {"env":"cp_qa"} returns "cp_qa".
        /// </summary>
        private string LoadEnvironment()
        {
            
            string envFallBack = "cp_live";
            try
            {               
                // CodeBase is a file URI, and LocalPath turns it into a normal file-system path
                // before the directory is taken.
                string appPath = (System.IO.Path.GetDirectoryName((new Uri(System.Reflection.Assembly.GetExecutingAssembly().CodeBase)).LocalPath));
                string envFilePath = Path.Combine(appPath, "SyncHelpers", "Assets", "environment.json");
                

                if (File.Exists(envFilePath))
                {
                    using (StreamReader reader = new StreamReader(envFilePath))
                    {
                        string json = reader.ReadToEnd();

                        // Invalid JSON, a non-object root or a missing "env" property throws, and
                        // the catch block returns the fallback.
                        return JObject.Parse(json)["env"].ToString();
                    }
                }
                
                // Without the file, the environment is "cp_live", which selects the live hosts.
                return envFallBack;
            }
            catch (Exception exc)
            {
                // Errors are logged with their own error code, and startup continues in the live
                // environment.
                Log.Error(ExceptionHandler.Exception(exc, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.Application, ErrorCode.PosException_162, ExceptionType.ERROR), MethodBase.GetCurrentMethod());               

                return envFallBack;
            }
        }

        /// <summary>
        /// Tries to save pending sales and close the database connection before the process exits
        /// after an unhandled UI exception.
        /// </summary>
        private async void Application_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs args)
        {
            try
            {
                // The "is" test already rules out a null DataContext. Saving only happens when the
                // main window holds the main view model, not the splash window.
                if (Application.Current != null && Application.Current.MainWindow != null && Application.Current.MainWindow.DataContext != null && Application.Current.MainWindow.DataContext is Evvevo.POS.Client.ViewModel.BaseMainViewModel)
                {
                    BaseMainViewModel mainViewModel = Application.Current.MainWindow.DataContext as Evvevo.POS.Client.ViewModel.BaseMainViewModel;
                    if (mainViewModel != null && mainViewModel.MainViewModel != null)
                    {
                        // Sales are saved before the connection is closed, so the save can still
                        // use it.
                        await mainViewModel.MainViewModel.SaveSalesData();
                    }
                    mainViewModel.MainViewModel.SyncHelper.SyncEngine.SQLiteConnection.Close();
                }

                // The error is wrapped with the unhandled-exception message and an error code
                // before it is logged and shown.
                InternalException exception = ExceptionHandler.Exception(args.Exception, Core.Properties.Resources.UnhandledException_Message, string.Empty, string.Empty, string.Empty, InternalExceptionType.Common, ErrorCode.PosException_192, ExceptionType.ERROR);
                Log.Error(exception);
                ClientException.ShowError(exception);
                args.Handled = true;

                // The process always exits with code 0 after the error is shown, instead of
                // continuing.
                System.Environment.Exit(0);

            }
            catch (Exception ex)
            {             
                // If saving or reporting fails, a generic alert is shown and the process still
                // exits.
                Log.Error(ex);
                AlertHelper.UnExpectedException();
                System.Environment.Exit(0);
            }
        }

        /// <summary>
        /// When Windows logs off or shuts down, pending sales are saved. The session end is not
        /// cancelled.
        /// </summary>
        private async void Application_SessionEnding(object sender, SessionEndingCancelEventArgs e)
        {
            try
            {
                // Saving is skipped while the splash window is MainWindow or when no main view
                // model is attached.
                if (Application.Current != null && Application.Current.MainWindow != null && Application.Current.MainWindow.DataContext != null && Application.Current.MainWindow.DataContext is Evvevo.POS.Client.ViewModel.BaseMainViewModel)
                {
                    BaseMainViewModel mainViewModel = Application.Current.MainWindow.DataContext as Evvevo.POS.Client.ViewModel.BaseMainViewModel;
                    if (mainViewModel != null && mainViewModel.MainViewModel != null)
                    {
                        await mainViewModel.MainViewModel.SaveSalesData();
                    }
                }

            }
            catch (Exception ex)
            {
                // Any failure while saving is logged, an alert is shown and the process exits.
                Log.Error(ex);
                AlertHelper.UnExpectedException();
                System.Environment.Exit(0);
            }
        }
    }
}
