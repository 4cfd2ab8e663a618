namespace Evvevo.POS.Core.Common
{
    /// <summary>
    /// POSHelpLinkKeyConstants
    /// </summary>
    public static class POSHelpLinkKeyConstants
    {
        /// <summary>
        /// POSHelpLinkKeyConstants UnableToConnectServerWarning
        /// </summary>
        public const string UnableToConnectServerWarning = "UnableToConnectServerWarning";

        /// <summary>
        /// POSHelpLinkKeyConstants UnableToConnectServerViaLAN
        /// </summary>
        public const string UnableToConnectServerViaLAN = "UnableToConnectServerViaLAN";

        /// <summary>
        /// POSHelpLinkKeyConstants ActiveReigsterNotAvailWarning
        /// </summary>
        public const string ActiveReigsterNotAvailWarning = "ActiveReigsterNotAvailWarning";

        /// <summary>
        /// POSHelpLinkKeyConstants LicenseCountExceeded
        /// </summary>
        public const string LicenseCountExceeded = "LicenseCountExceeded";

        /// <summary>
        /// POSHelpLinkKeyConstants UserHasActiveSession
        /// </summary>
        public const string UserHasActiveSession = "UserHasActiveSession";

        /// <summary>
        /// POSHelpLinkKeyConstants LicenceExpireHelp
        /// </summary>
        public const string LicenceExpireHelp = "LicenceExpireHelp";

        /// <summary>
        /// POSHelpLinkKeyConstants EnableMenuHelp
        /// </summary>
        public const string EnableMenuHelp = "EnableMenuHelp";
    }
}
