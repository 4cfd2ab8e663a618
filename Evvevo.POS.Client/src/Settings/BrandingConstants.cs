/*
 * Holds compile-time branding text, service addresses and default settings for the client as
 * public constants, with no code of its own. Other client code reads them directly:
 * SplashScreenViewModel shows SolutionName as its task manager name, and
 * CommonClientBridge.InvokePeripherals passes the two Peripherals constants to PeripheralsHelper.
 * BaseClientHelper.GetBrandingConstants, reached through CommonClientBridge, finds a field by its
 * exact name and returns the value's ToString text, so non-string constants come back in text
 * form.
 */
using Evvevo.POS.Core.Settings;
using System;

namespace Evvevo.POS.Client.Settings
{
    /// <summary>
    /// Compile-time branding and default settings. Const values are copied into any assembly that
    /// uses them, so changing one needs that assembly rebuilt. They can also be read by name
    /// through BaseClientHelper.GetBrandingConstants.
    /// </summary>
    public static class BrandingConstants
    {
        #region Branding

        public const string Organization = "Evdeza";
        /// <summary>
        /// SplashScreenViewModel uses this as TaskManagerDisplayName; AppName is a separate
        /// constant with the same text, so changing one leaves the other as it is.
        /// </summary>
        public const string SolutionName = "Ralnedex POS";
        public const string AppName = "Ralnedex POS";
        public const string ProductName = "RalnedexPOS";
        public const string ProductOverview = "A comprehensive billing application that enables you to sell better with a simple and easy-to-use interface.";
        public const string RegistrationProductDescription = "Give your customers an exceptional billing experience with Ralnedex's powerful features for billing";
        public const string CopyRightInformation = "Ralnedex is a division of Evdeza Corporation. © 2022, Evdeza Corporation Pvt. Ltd. All Rights Reserved.";
        public const string CompanyContactNumber = "1800 000 0000";

        public const string MailUsUrlContent = "support@vendor.example";
        public const string MailUsUrl = "";
        public const string CompanyUrl = "https://app.vendor.example/";
        public const string EvdezaUrl = "https://portal.corp.example";
        public const string RalnedexUrl = "https://app.vendor.example";
        public const string PrivacyPolicyUrl = "https://www.corp.example/privacy.html";
        public const string TermsOfServiceUrl = "https://www.vendor.example/in/terms.html";
        public const string OnlineHelpUrl =  "https://www.corp.example/";
        public const string LiveChatUrl = "https://help.corp.example/";
        public const string ResourcesUrl = "https://help.vendor.example/portal/en/kb/app/sales/pos-application";
        public const string AdapterService = "https://app.vendor.example";
        public const string PeripheralsDownloadUrl = "https://download.supplier.example/Peripherals/Release/Peripherals.exe";
        /// <summary>
        /// Both backslashes are kept because this is passed with the application name to
        /// PeripheralsHelper.InvokePeripherals.
        /// </summary>
        public const string PeripheralsInstallationPath = @"\peripherals\";
        /// <summary>
        /// CommonClientBridge.InvokePeripherals passes this as the first argument to
        /// PeripheralsHelper.InvokePeripherals, with PeripheralsInstallationPath second and true
        /// third.
        /// </summary>
        public const string PeripheralsApplicationName = "RalnedexPOS_peripherals";

        #endregion Branding

        #region Application

        #region Application-URLS

        /// <summary>
        /// Default service addresses. The QA_ entries below are the matching alternates.
        /// </summary>
        public const string SAMURL = "https://app.vendor.example";
        public const string ALERTURL = "https://alert.corp.example";
        /// <summary>
        /// This holds the same text as QA_IntegrationServerURL, so choosing between the default and
        /// QA addresses leaves the integration server the same.
        /// </summary>
        public const string IntegrationServerURL = "https://integration-qa.corp.example";

        public const string QA_SAMURL = "https://qa.corp-local.example";
        public const string QA_ALERTURL = "https://sites1.corp.example:7171";
        public const string QA_IntegrationServerURL = "https://integration-qa.corp.example";
        /// <summary>
        /// The default this pairs with is AdapterService in the Branding region, not among the URLs
        /// above.
        /// </summary>
        public const string QA_AdapterService = "https://qa.corp-local.example";

        public const string IntegratedQAPaymentUrl = "";
        public const string IntegratedPaymentUrl = "";
        /// <summary>
        /// The trailing question mark starts a query string, so any text appended to this value is
        /// read as query text; the QA_ entry below ends the same way.
        /// </summary>
        public const string BFLServerURL = "https://finance-widget.supplier.example/?";
        public const string QA_BFLServerURL = "https://finance-qa.supplier-retail.example/?";
        public const string ServiceSaleUrl = "";
        public const string QA_ServiceSaleURL = "";
        public const string BrandReferenceNumber = "";

        #endregion Application-URLS

        /// <summary>
        /// A by-name lookup returns the symbol character itself; CurrencyName and CoinName further
        /// down hold the spoken names for the whole and fractional units.
        /// </summary>
        public const string Currency = "₹";
        /// <summary>
        /// .NET standard numeric format string: fixed point with two decimals, e.g. 12.5 gives
        /// "12.50".
        /// </summary>
        public const string DecimalDigit = "F2";
        public const bool FullSync = true;

        /// <summary>
        /// This is kept as a string, so direct use and a by-name lookup give the same text.
        /// </summary>
        public const String ProductCode = "539";
        /// <summary>
        /// Enum constants come back from a by-name lookup as their member name; for example,
        /// DefaultLanguage gives "English" and DefaultTheme gives "Dark".
        /// </summary>
        public const Language DefaultLanguage = Language.English;
        /// <summary>
        /// This relative path uses forward slashes, unlike the backslash-led paths that
        /// SplashScreenViewModel appends to the executable directory.
        /// </summary>
        public const string OrganizationLogo = @"Branding/Windows-AppLogo-16x16.ico";
        public const bool HasProductInput = false;
        public const bool FirstLaunch = false;
        public const string ProductInputType = "Default";
        public const string SaleCartType = "Default";
        /// <summary>
        /// A by-name lookup turns bool constants into capitalised text, so Registration gives
        /// "False" and FullSync gives "True".
        /// </summary>
        public const bool Registration = false;
        public const Core.Settings.View DefaultView = Core.Settings.View.Standard;
        /// <summary>
        /// This is a string rather than a number, so a by-name lookup returns exactly "0" with no
        /// number formatting.
        /// </summary>
        public const string PrintProfile = "0";
        public const TargetPrinter DefaultTargetPrinter = TargetPrinter.Local;
        public const string DefaultExport = "Print";
        public const Theme DefaultTheme = Theme.Dark;
        public const bool WeighingScale = false;
        public const bool AuthTokenExpired = false;
        public const bool InBuiltKeyboardRequired = false;
        public const bool EnableFavoriteScreen = false;
        public const bool EnableRightToLeftNumpad = false;
        public const bool IsAvailablePoleDisplyOption = false;
        public const bool DisableItemGrouping = false;
        public const bool IsCashDrawerAvailable = false;
        public const bool RestrictTransactionPage = false;
        /// <summary>
        /// This is a double, and its ToString drops the fractional zeros, so a by-name lookup gives
        /// "2", not "2.0".
        /// </summary>
        public const double APIRequestTimeOut = 2;
        public const string CountryCode = "IN";
        public const SnapViewFontType DefaultSnapViewFontType = SnapViewFontType.Regular;
        public const bool FocusSearchAfterOperations = true;
        public const bool FocusSearchAvailableForAllOperations = false;
        public const bool TouchRetainSearchText = false;
        public const int ItemAdditionOnSequenceOrder = 0;
        public const bool HideSessionSummary = false;
        public const bool TreatStateCodeAsInformation = false;
        public const bool TransactionFetchFromOffline = false;
        public const int TaxCaculationParallelism = 0;
        public const bool EnableSalesOrder = false;
        public const bool DoNotGroupBatches = false;
        /// <summary>
        /// Zero-valued numeric defaults, like this and TaxCaculationParallelism, are treated by
        /// their readers; nothing here gives zero a meaning.
        /// </summary>
        public const int AutoSyncTime = 0;
        public const string CurrencyName = "Rupees";
        public const string CoinName = "Paise";
        public const bool SessionDenominationStatus = false;
        public const bool IsXPSExportRequired = false;
        public const bool DisableSessionDenomination = false;
        /// <summary>
        /// ExecuteJsTaxFormula and ExecuteNativeTaxFormula are two independent flags rather than
        /// one choice, so nothing here stops both being true or both false.
        /// </summary>
        public const bool ExecuteJsTaxFormula = true;
        public const bool ExecuteNativeTaxFormula = false;
        /// <summary>
        /// These use enum types nested in AppSettings, so a by-name lookup gives only the member
        /// name, such as "Large", without the type name.
        /// </summary>
        public const AppSettings.ItemTileSizeType ItemTileSizeTypeSettings = AppSettings.ItemTileSizeType.Large;
        public const AppSettings.CartDensitySizeType CartDensitySizeTypeSetting = AppSettings.CartDensitySizeType.Default;
        public const bool RightHandUserExperience = false;
        public const bool AlwaysOnScrollBar = false;
        public const bool ConsiderSystemNameAsDeviceUuid = false;
        public const bool IsCategorySearchCollapseManually = false;
        public const bool IsTouchSaleSummaryCollapse = true;
        public const bool IsStandardsalesSummaryCollapse = false;
        /// <summary>
        /// This is plain text rather than an enum, so its readers must match it against the exact
        /// spelling "Invoice".
        /// </summary>
        public const string LandingScreenValue = "Invoice";

        #endregion Application

        #region DBVersions

        /// <summary>
        /// Schema and API migration levels, kept as ulong.
        /// </summary>
        public const ulong DataBaseVersion = 19;
        /// <summary>
        /// This is independent of DataBaseVersion; a by-name lookup gives "4", with no ulong
        /// suffix.
        /// </summary>
        public const ulong ApiMigrationVersion = 4;

        #endregion DBVersions
    }
}
