/*
 * Enumerates twelve named build targets; none has an explicit value, so they count from zero,
 * ending with custom_build at 11.
 */
namespace OAuthLib.Evdeza.Accounts.Models
{
    public enum ZBuildType
    {
        Local_IAMDevelopment,
        Local_IAMMdm,
        LocalDev_IAMDevelopment,
        Live_SSO,
        Live_IAMMdm,
        CSEZ_IAMDev,
        CSEZ_IAMMDM,
        PRE_IAMDev,
        PRE_IAMMDM,
        iAccounts_IAMDev,
        iAccounts_IAMMDM,
        custom_build,
    }
}
