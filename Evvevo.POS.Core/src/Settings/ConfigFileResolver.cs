/*
 * Maps the POSConfiguration.xml settings document onto ConfigFileClass with XmlSerializer, and
 * ConfigFileResolver keeps one lazily loaded instance of it. The first read of ConfigInfo calls
 * LoadConfigurationFile, which deserializes Settings/POSConfiguration.xml under the app data path.
 * When that fails for most reasons, it restores the file from Settings/Copy and reads it again;
 * later reads return the cached object. WriteConfigurationFile serializes that same instance back
 * to the original path. Many flags are held as XmlIgnore bools and reach the XML through string
 * properties, so Convert.ToBoolean parses their text instead of XmlSerializer.
 */
using System;
using System.Xml.Serialization;
using Evvevo.POS.Core.Exceptions;
using System.Linq;
using System.IO;
using System.Xml;
using Evvevo.POS.Core.Helpers;

namespace Evvevo.POS.Core.Settings
{
    /// <summary>
    /// XmlSerializer uses the implicit parameterless constructor and reads or writes every public
    /// read/write property; element names come from the attributes, so renaming a property is
    /// harmless but changing an ElementName stops existing files from filling that property.
    /// </summary>
    [Serializable]
    [XmlRoot(ElementName = "ConfigurationSettings")]
    public class ConfigFileClass
    {
        [XmlElement(ElementName = "ExtensionFolderPath")]
        public string ExtensionFolderPath { get; set; }

        [XmlElement(ElementName = "ExportFolderPath")]
        public string ExportFolderPath { get; set; }

        [XmlElement(ElementName = "Currency")]
        public string Currency { get; set; }
        [XmlElement(ElementName = "DecimalDigit")]
        public string DecimalDigit { get; set; }
        
        [XmlIgnore]

        public bool FullSync { get; set; }
        /// <summary>
        /// The getter writes bool.ToString text, "True" or "False"; Convert.ToBoolean accepts those
        /// in any case with spaces trimmed, but "1", "yes" or an empty element throws
        /// FormatException, which the deserializer wraps and LoadConfigurationFile treats as
        /// damage; an absent element leaves FullSync false.
        /// </summary>
        [XmlElement(ElementName = "HasFullSync")]
        public string HasFullSync
        {
            get { return FullSync.ToString(); }
            set { FullSync = Convert.ToBoolean(value); }
        }

        [XmlElement(ElementName = "ProductCode")]
        public string ProductCode { get; set; }

        [XmlElement(ElementName = "Organization")]
        public string Organization { get; set; }

        [XmlElement(ElementName = "SolutionName")]
        public string SolutionName { get; set; }

        [XmlElement(ElementName = "AppName")]
        public string AppName { get; set; }

        /// <summary>
        /// XmlSerializer matches enum elements such as this, Language, Theme and TargetPrinter
        /// exactly against member names; unknown text makes deserialization throw and sends loading
        /// to the backup copy, unlike the TryParse-based string wrappers further down.
        /// </summary>
        [XmlElement(ElementName = "AppType")]
        public AppType AppType { get; set; }

        [XmlElement(ElementName = "ProductOverview")]
        public string ProductOverview { get; set; }

        [XmlElement(ElementName = "CopyRightInformation")]
        public string CopyRightInformation { get; set; }

        [XmlElement(ElementName = "Language")]
        public Language Language { get; set; }

        [XmlElement(ElementName = "Theme")]
        public Theme Theme { get; set; }

        [XmlIgnore]
        public bool WeighingScale { get; set; }

        [XmlIgnore]
        public bool SessionDenominationStatus { get; set; }

        /// <summary>
        /// Plain bool properties use XmlSerializer's own boolean parsing, which takes "true",
        /// "false", "1" or "0" and writes lowercase, whereas the Convert.ToBoolean wrappers write
        /// "True"/"False" and reject "1"/"0", so text cannot be moved between the two styles
        /// unchanged.
        /// </summary>
        [XmlElement(ElementName = "IsCategorySearchCollapseManually")]
        public bool IsCategorySearchCollapseManually { get; set; }

        [XmlElement(ElementName = "IsTouchSaleSummaryCollapse")]
        public bool IsTouchSaleSummaryCollapse { get; set; }

        [XmlElement(ElementName = "IsStandardsalesSummaryCollapse")]
        public bool IsStandardsalesSummaryCollapse { get; set; }

        [XmlElement(ElementName = "AccessWeighingScale")]
        public string AccessWeighingScale
        {
            get { return WeighingScale.ToString(); }
            set { WeighingScale = Convert.ToBoolean(value); }
        }

        /// <summary>
        /// The element name EnableSessionDenomination differs from the property name, and only the
        /// element name has to match existing files; the text follows the same Convert.ToBoolean
        /// rules as HasFullSync.
        /// </summary>
        [XmlElement(ElementName = "EnableSessionDenomination")]
        public string AccessSessionDenominationStatus
        {
            get { return SessionDenominationStatus.ToString(); }
            set { SessionDenominationStatus = Convert.ToBoolean(value); }
        }

        [XmlElement(ElementName = "ProductName")]
        public string ProductName { get; set; }

        [XmlElement(ElementName = "CompanyUrl")]
        public string CompanyUrl { get; set; }

        [XmlElement(ElementName = "OnlineHelpUrl")]
        public string OnlineHelpUrl { get; set; }

        [XmlElement(ElementName = "OrganizationLogo")]
        public string OrganizationLogo { get; set; }

        [XmlIgnore]
        public bool HasProductInputField { get; set; }

        /// <summary>
        /// Same string-to-bool bridge as HasFullSync, here over HasProductInputField; FirstLaunch
        /// and HasRegistration below follow the identical pattern.
        /// </summary>
        [XmlElement(ElementName = "HasProductInput")]
        public string HasProductInput
        {
            get
            {
                return HasProductInputField.ToString();
            }
            set
            {
                HasProductInputField = System.Convert.ToBoolean(value);
            }
        }

        [XmlIgnore]
        public bool HasFirstLaunch { get; set; }

        [XmlElement(ElementName = "FirstLaunch")]
        public string FirstLaunch
        {
            get
            {
                return HasFirstLaunch.ToString();
            }
            set
            {
                HasFirstLaunch = System.Convert.ToBoolean(value);
            }
        }

        [XmlElement(ElementName = "ProductInputType")]
        public string ProductInputType { get; set; }

        [XmlElement(ElementName = "SaleCartType")]
        public string SaleCartType { get; set; }


        [XmlIgnore]
        public bool Registration { get; set; }

        [XmlElement(ElementName = "HasRegistration")]
        public string HasRegistration
        {
            get { return Registration.ToString(); }
            set { Registration = System.Convert.ToBoolean(value); }
        }

        [XmlElement(ElementName = "SamUrl")]
        public string SamUrl { get; set; }

        [XmlElement(ElementName = "AlertUrl")]
        public string AlertUrl { get; set; }

        [XmlElement(ElementName = "LiveChatUrl")]
        public string LiveChatUrl { get; set; }

        [XmlElement(ElementName = "ResourcesUrl")]
        public string ResourcesUrl { get; set; }

        /// <summary>
        /// Element and property names cross here: the IntegrationServerUrl element fills
        /// ServiceSaleUrl, while the IntegrationServerUrl property below is filled from the
        /// IntegrationServerLink element.
        /// </summary>
        [XmlElement(ElementName = "IntegrationServerUrl")]
        public string ServiceSaleUrl { get; set; }

        [XmlElement(ElementName = "IntegrationServerLink")]
        public string IntegrationServerUrl { get; set; }

        [XmlElement(ElementName = "IntegratedPaymentsUrl")]
        public string IntegratedPaymentsUrl { get; set; }

        [XmlIgnore]
        public View View { get; set; }

        [XmlElement(ElementName = "View")]
        public string ViewEnumValue
        {
            get
            {
                return this.View.ToString();
            }
            set
            {
                // Parsing ignores case, so "standard" and "Standard" both work. Enum.TryParse
                // overwrites currentValue in every case, with the parsed member or, when the text
                // does not parse, with the enum's zero value. A bad View element therefore never
                // throws and never triggers the backup restore.
                View currentValue = View.Standard;
                Enum.TryParse(value, true, out currentValue);
                this.View = currentValue;
            }
        }

        [XmlElement(ElementName = "Printer")]
        public string Printer { get; set; }

        [XmlElement(ElementName = "TargetPrinter")]
        public TargetPrinter TargetPrinter { get; set; }

        [XmlElement(ElementName = "PaymentTerminal")]
        public string PaymentTerminal { get; set; }

        [XmlElement(ElementName = "DefaultExport")]
        public string DefaultExport { get; set; }

        /// <summary>
        /// Parsed as an unsigned 64-bit number; negative or non-numeric text throws during
        /// deserialization and triggers the backup restore.
        /// </summary>
        [XmlElement(ElementName = "DataBaseVersion")]
        public UInt64 DataBaseVersion { get; set; }

        [XmlElement(ElementName = "ThirdPartyAdapterServiceURL")]
        public string ThirdPartyAdapterServiceURL { get; set; }

        [XmlIgnore]
        public bool IsAuthTokenExpired { get; set; }

        [XmlElement(ElementName = "AuthTokenExpired")]
        public string AuthTokenExpired
        {
            get { return IsAuthTokenExpired.ToString(); }
            set { IsAuthTokenExpired = Convert.ToBoolean(value); }
        }

        [XmlElement(ElementName = "InBuiltKeyboardRequired")]
        public bool InBuiltKeyboardRequired { get; set; }

        [XmlElement(ElementName = "EnableFavoriteOption")]
        public bool EnableFavoriteOption { get; set; }
        /// <summary>
        /// Enbles the right hand side favourutie button.
        /// </summary>
        [XmlElement(ElementName = "EnableRightHandOption")]
        public bool EnableRightHandOption { get; set; }

        [XmlElement(ElementName = "RestrictTransactionPage")]
        public bool RestrictTransactionPage { get; set; }

        [XmlIgnore]
        public bool AvailablePoleDisplyOption { get; set; }

        [XmlElement(ElementName = "IsAvailablePoleDisplyOption")]
        public string IsAvailablePoleDisplyOption
        {
            get { return AvailablePoleDisplyOption.ToString(); }
            set { AvailablePoleDisplyOption = Convert.ToBoolean(value); }
        }

        [XmlElement(ElementName = "DisableItemGrouping")]
        public bool DisableItemGrouping { get; set; }

        [XmlIgnore]
        public bool IsCashDrawerAvailable { get; set; }

        /// <summary>
        /// Although it has no XmlElement attribute, XmlSerializer still serializes this public
        /// read/write property under an element named CashDrawerAvailable, using the
        /// Convert.ToBoolean rules described at HasFullSync.
        /// </summary>
        public string CashDrawerAvailable
        {
            get { return IsCashDrawerAvailable.ToString(); }
            set { IsCashDrawerAvailable = Convert.ToBoolean(value); }
        }
        /// <summary>
        /// Read as a double; an absent element leaves 0, while empty or non-numeric text throws and
        /// sends loading to the backup copy.
        /// </summary>
        [XmlElement(ElementName = "APIRequestTimeOut")]
        public double APIRequestTimeOut { get; set; }

        /// <summary>
        /// Enables user interface and system to support multiple languages
        /// Two Letter ISO language code as in https://msdn.microsoft.com/en-us/library/ee825488(v=cs.20).aspx 
        /// </summary>
        [XmlElement(ElementName = "CountryCode")]
        public string CountryCode { get; set; }

        [XmlIgnore]
        public AppSettings.ItemTileSizeType ItemTileSizeType { get; set; }

        [XmlElement(ElementName = "ItemTileSizeType")]
        public string ItemTileSizeTypeEnumValue
        {
            get
            {
                return ItemTileSizeType.ToString();
            }
            set
            {
                // Case is ignored. Enum.TryParse replaces currentValue whether or not it succeeds,
                // so unparsable text yields the enum's zero member instead of an exception.
                // Numeric text such as "5" parses even when no member has that value.
                AppSettings.ItemTileSizeType currentValue = AppSettings.ItemTileSizeType.Medium;
                Enum.TryParse(value, true, out currentValue);
                ItemTileSizeType = currentValue;
            }
        }

        [XmlIgnore]
        public AppSettings.CartDensitySizeType CartDensitySizeType { get; set; }

        [XmlElement(ElementName = "CartDensitySizeType")]
        public string CartDensitySizeTypeEnumValue
        {
            get
            {
                return CartDensitySizeType.ToString();
            }
            set
            {
                // Same TryParse behaviour as ItemTileSizeTypeEnumValue: text that does not parse
                // yields the enum's zero member, not an exception.
                AppSettings.CartDensitySizeType currentValue = AppSettings.CartDensitySizeType.Default;
                Enum.TryParse(value, true, out currentValue);
                CartDensitySizeType = currentValue;
            }
        }

        [XmlIgnore]
        public SnapViewFontType SnapViewFontType { get; set; }

        [XmlElement(ElementName = "SnapViewFontType")]
        public string SnapViewFontTypeEnumValue
        {
            get
            {
                return this.SnapViewFontType.ToString();
            }

            set
            {
                // Same TryParse rules as above, so a bad SnapViewFontType element never causes a
                // restore from backup.
                SnapViewFontType currentValue = SnapViewFontType.Regular;
                Enum.TryParse(value, true, out currentValue);
                this.SnapViewFontType = currentValue;
            }
        }
        /// <summary>
        /// Enables Focus Search Option to Show for All Operations
        /// </summary>
        [XmlElement(ElementName = "FocusSearchAvailableForAllOperations")]
        public bool FocusSearchAvailableForAllOperations { get; set; }

        [XmlElement(ElementName = "TouchRetainSearchText")]
        public bool TouchRetainSearchText { get; set; }

        /// <summary>
        /// Focus Search checks the value Item Added on Sequence order based on the value it's enabled
        /// </summary>
        [XmlElement(ElementName = "ItemAdditionOnSequenceOrder")]
        public int ItemAdditionOnSequenceOrder { get; set; }


        /// <summary>
        /// Enables hide the Session Summary
        /// </summary>
        [XmlElement(ElementName = "HideSessionSummary")]
        public bool HideSessionSummary { get; set; }
        /// <summary>
        /// State Code will be treat as Information path
        /// </summary>
        [XmlElement(ElementName = "TreatStateCodeAsInformation")]
        public bool TreatStateCodeAsInformation { get; set; }
        /// <summary>
        /// Transaction getting from offline for enbling this attribute 
        /// </summary>
        [XmlElement(ElementName = "TransactionFetchFromOffline")]
        public bool TransactionFetchFromOffline { get; set; }

        /// <summary>
        /// Tax Caculation Parallelism to enable parallel caculation for tax formula evaluation
        /// </summary>
        [XmlElement(ElementName = "TaxCaculationParallelism")]
        public int TaxCalculationParallelism { get; set; }

        /// <summary>
        ///     Database BackUp Path to store Database Backup file
        /// </summary>
        [XmlElement(ElementName = "DatabaseBackUpPath")]
        public string DatabaseBackUpPath { get; set; }

        /// <summary>
        /// Do Not Group Batches  to enable not to group by Batches 
        /// </summary>
        [XmlElement(ElementName = "DoNotGroupBatches")]
        public bool DoNotGroupBatches { get; set; }
        /// <summary>
        /// Currency Name file 
        /// </summary>
        [XmlElement(ElementName = "CurrencyName")]
        public string CurrencyName { get; set; }
        /// <summary>
        /// Coin Name file 
        /// </summary>
        [XmlElement(ElementName = "CoinName")]
        public string CoinName { get; set; }

        /// <summary>
        /// IsTextBased print  to enable bill printing from text based data
        /// </summary>
        [XmlElement(ElementName = "IsTextBasedPrint")]
        public bool IsTextBasedPrint { get; set; }
        /// <summary>
        /// Api Migrattion Version
        /// </summary>
        [XmlElement(ElementName = "ApiMigrationVersion")]
        public UInt64 ApiMigrationVersion { get; set; }

        /// <summary>
        /// IsXPSExportRequired print  to enable export report to XPS
        /// </summary>
        [XmlElement(ElementName = "IsXPSExportRequired")]
        public bool IsXPSExportRequired { get; set; }

        /// <summary>
        /// Disable Session Denomination 
        /// </summary>
        [XmlElement(ElementName = "DisableSessionDenomination")]
        public bool DisableSessionDenomination { get; set; }

        /// <summary>
        /// Get/Sets whether to execute tax formula of jint version
        /// </summary>
        [XmlElement(ElementName = "ExecuteJSTaxFormula")]
        public bool ExecuteJSTaxFormula { get; set; }

        /// <summary>
        /// Get/Sets Remaining Seconds to Login
        /// </summary>
        [XmlElement(ElementName = "RemainingSecondsToLogin")]
        public long RemainingSecondsToLogin { get; set; }

        /// <summary>
        /// Get/Sets whether to execute Log Tax Formula
        /// </summary>
        [XmlElement(ElementName = "LogTaxFormulaInputOutput")]
        public bool LogTaxFormulaInputOutput { get; set; }

        /// <summary>
        /// Get/Sets Brand Reference
        /// </summary>
        [XmlElement(ElementName = "BrandReference")]
        public String BrandReference { get; set; }

        /// <summary>
        /// Get/Sets Don't Sync Customer Master
        /// </summary>
        [XmlElement(ElementName = "DontSyncCustomerMaster")]
        public bool DontSyncCustomerMaster { get; set; }

        /// <summary>
        /// Get/Sets Always On Scroll Bar
        /// </summary>
        [XmlElement(ElementName = "AlwaysOnScrollBar")]
        public bool AlwaysOnScrollBar { get; set; }

        /// <summary>
        /// Get/Sets Display Minimal Item Information
        /// </summary>
        [XmlElement(ElementName = "DisplayMinimalItemInformation")]
        public bool DisplayMinimalItemInformation { get; set; }

        /// <summary>
        /// Get/Sets Consider System Name As Device Uuid
        /// </summary>
        [XmlElement(ElementName = "ConsiderSystemNameAsDeviceUuid")]
        public bool ConsiderSystemNameAsDeviceUuid { get; set; }

        /// <summary>
        /// Get/Sets Landing Screen Value. To set the landing screen as what user wanted in advance settings.
        /// </summary>
        [XmlElement(ElementName = "LandingScreenValue")]
        public string LandingScreenValue { get; set; }

        /// <summary>
        /// Get/Sets Right To Left Numeric Keyboard. To show the numeric keyboard from right to left.
        /// </summary>
        [XmlElement(ElementName = "RightToLeftNumericKeyboard")]
        public bool RightToLeftNumericKeyboard { get; set; }

        /// <summary>
        /// Kept as raw text with no URL check here, so callers get whatever the file holds, or null
        /// when the element is absent.
        /// </summary>
        [XmlElement(ElementName = "BFLServerURL")]
        public string BFLServerURL { get; set; }

        /// <summary>
        /// CartDensitySize Migarted
        /// </summary>
        [XmlElement(ElementName = "IsCartDensitySizeMigrated")]
        public bool IsCartDensitySizeMigrated { get; set; }

        /// <summary>
        /// BarcodeScannerTimeDelay to control the scanning speed from the barcode scanner device
        /// </summary>
        [XmlElement(ElementName = "BarcodeScannerTimeDelay")]
        public double BarcodeScannerTimeDelay { get; set; }
    }

    public static class ConfigFileResolver
    {
        private static ConfigFileClass configInfo;
        /// <summary>
        /// Loads on the first read and caches the result in configInfo; later reads skip the file.
        /// When LoadConfigurationFile throws, nothing is cached and the next read tries again.
        /// Assigning null through the setter makes the next read reload from disk.
        /// </summary>
        public static ConfigFileClass ConfigInfo
        {
            get
            {
                return configInfo ?? (configInfo = LoadConfigurationFile());
            }

            set
            {
                configInfo = value;
            }
        }

        public static string Environment { get; set; }

        /// <summary>
        /// Reading ConfigInfo loads the file first if nothing is cached yet. File.Create overwrites
        /// an existing file, and a missing Settings folder makes it throw. Only the main file is
        /// written, so the Settings/Copy file used for recovery keeps its earlier content.
        /// </summary>
        public static void WriteConfigurationFile()
        {
            string filePath = ConfigCreater.AppDataPath;
            string path = Path.Combine(filePath, "Settings", "POSConfiguration.xml");

            // A single empty qualified name keeps the serializer from adding xmlns:xsi and
            // xmlns:xsd declarations to the ConfigurationSettings root.
            var namespaces = new XmlSerializerNamespaces(new[] { XmlQualifiedName.Empty });
            XmlSerializer serializer = new XmlSerializer(typeof(ConfigFileClass));

            using (FileStream stream = File.Create(path))
            {
                serializer.Serialize(stream, ConfigInfo, namespaces);
            }
        }

        /// <summary>
        /// Reads Settings/POSConfiguration.xml; on a failure other than a locked or access-denied
        /// file, including a missing file or bad boolean text, replaces it with
        /// Settings/Copy/POSConfiguration.xml and reads that.
        /// </summary>
        private static ConfigFileClass LoadConfigurationFile()
        {
            string filePath = Path.Combine(ConfigCreater.AppDataPath, "Settings");
            string filePathOriginal = Path.Combine(filePath, "POSConfiguration.xml");
            string filePathBackup = Path.Combine(filePath, "Copy", "POSConfiguration.xml");
            try
            {
                XmlSerializer deserializer = new XmlSerializer(typeof(ConfigFileClass));

                // The default share mode allows other readers but fails when another handle holds
                // the file for writing; that sharing-violation IOException is not caught below and
                // reaches the ConfigInfo caller.
                using (FileStream stream = new FileStream(filePathOriginal, FileMode.Open, FileAccess.Read))
                {
                    return (ConfigFileClass)deserializer.Deserialize(stream);
                }
            }
            catch (Exception ex) when (ex is FileNotFoundException || ex is DirectoryNotFoundException
                || !(ex is IOException || ex is UnauthorizedAccessException))
            {
                // The filter catches a missing file or folder and any exception that is neither
                // IOException nor UnauthorizedAccessException; XmlSerializer reports malformed
                // XML, unknown enum text and bad numbers as InvalidOperationException, so those
                // land here. Trace: a sharing violation is an IOException of neither not-found
                // kind, so the filter is false and it propagates; a truncated document throws
                // InvalidOperationException, so the filter is true and recovery runs.
                Log.Info("POSconfig file get corrupted, replacing the file from backup", null, "");
                File.Delete(filePathOriginal);
                // When the backup does not exist, Copy throws FileNotFoundException after Delete
                // has already removed the original, and that exception leaves
                // LoadConfigurationFile.
                File.Copy(filePathBackup, filePathOriginal, true);

                // The restored file is read once with no further fallback: if the backup is itself
                // unreadable, this Deserialize call throws to the caller and ConfigInfo stays
                // uncached.
                XmlSerializer deserializer = new XmlSerializer(typeof(ConfigFileClass));
                using (FileStream stream = new FileStream(filePathOriginal, FileMode.Open, FileAccess.Read))
                {
                    return (ConfigFileClass)deserializer.Deserialize(stream);
                }
            }
        }
    }
}
