namespace Evvevo.POS.Core.Common
{
    /// <summary>
    /// POSFilePathConstants
    /// </summary>
    public static class POSFilePathConstants
    {
        #region Path

        /// <summary>
        /// SettingsPath
        /// </summary>
        public const string Settings = "Settings";

        /// <summary>
        /// SettingsCopyPath
        /// </summary>
        public const string SettingsCopy = "Copy";

        /// <summary>
        /// POSConfigurationXmlPath
        /// </summary>
        public const string POSConfigurationXml = "POSConfiguration.xml";

        /// <summary>
        /// BrandingConfigurationPath
        /// </summary>
        public const string BrandingConfiguration = "brandingconfig.ini";

        /// <summary>
        /// EnvironmentConfigPath
        /// </summary>
        public const string EnvironmentConfig = "environment.json";

        /// <summary>
        /// SyncMetaJsonPath
        /// </summary>
        public const string SyncMetaJson = "syncmeta.json";

        /// <summary>
        /// SyncHelpers
        /// </summary>
        public const string SyncHelpersDirName = "SyncHelpers";

        /// <summary>
        /// AssetsPath
        /// </summary>
        public const string AssetsDirName = "Assets";

        /// <summary>
        /// ZouthLibPath
        /// </summary>
        public const string ZouthLibs = "zouthLib";

        /// <summary>
        /// LogsPath
        /// </summary>
        public const string Logs = "logs";

        /// <summary>
        /// LogFileExtension
        /// </summary>
        public const string LogFileExtension = ".log";
        #endregion
    }
}
