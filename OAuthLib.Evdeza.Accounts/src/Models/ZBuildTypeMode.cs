/*
 * Maps a build type to the accounts host of that environment, and for some types a contacts host;
 * the hosts carry no scheme.
 */
namespace OAuthLib.Evdeza.Accounts.Models
{
    internal class ZBuildTypeMode
    {
        /// <summary>
        /// Stays null when the build type matches no branch; ZOAuthKit.Init copies it straight into
        /// UrlUtil.BaseUrl.
        /// </summary>
        internal string BaseUrl;
        /// <summary>
        /// Set only for the two Local types that use accounts.local.example and for the two Live
        /// types; every other build type leaves it null.
        /// </summary>
        internal string ContactsUrl;

        /// <summary>
        /// Each environment appears as a pair of build types that get identical hosts, such as
        /// Local_IAMDevelopment and Local_IAMMdm, or PRE_IAMDev and PRE_IAMMDM. Only the
        /// environment prefix changes the result.
        /// </summary>
        internal ZBuildTypeMode(ZBuildType buildType)
        {
            if (buildType == ZBuildType.Local_IAMDevelopment)
            {
                BaseUrl = "accounts.local.example";
                ContactsUrl = "contacts.local.example";
            }
            else if (buildType == ZBuildType.Local_IAMMdm)
            {
                BaseUrl = "accounts.local.example";
                ContactsUrl = "contacts.local.example";
            }
            else if (buildType == ZBuildType.LocalDev_IAMDevelopment)
            {
                // LocalDev has its own accounts host but, unlike the other local types, no
                // contacts host.
                BaseUrl = "accounts-dev.local.example";
            }
            else if (buildType == ZBuildType.Live_SSO)
            {
                BaseUrl = "accounts.example";
                ContactsUrl = "contacts.example";
            }
            else if (buildType == ZBuildType.Live_IAMMdm)
            {
                BaseUrl = "accounts.example";
                ContactsUrl = "contacts.example";
            }
            else if (buildType == ZBuildType.CSEZ_IAMDev)
            {
                BaseUrl = "accounts.csez.corp.example";
            }
            else if (buildType == ZBuildType.CSEZ_IAMMDM)
            {
                BaseUrl = "accounts.csez.corp.example";
            }
            else if (buildType == ZBuildType.PRE_IAMDev)
            {
                BaseUrl = "preaccounts.example";
            }
            else if (buildType == ZBuildType.PRE_IAMMDM)
            {
                BaseUrl = "preaccounts.example";
            }
            else if (buildType == ZBuildType.iAccounts_IAMDev)
            {
                BaseUrl = "iaccounts.example";
            }
            else if (buildType == ZBuildType.iAccounts_IAMMDM)
            {
                BaseUrl = "iaccounts.example";
            }
            else if (buildType == ZBuildType.custom_build)
            {
                // custom_build points at a separate local host and also gets no contacts host.
                BaseUrl = "af.local.example";
            }
        }
    }
}
