/*
 * Holds one register configuration code, PHARM_CTR, under the name Pharmacy.
 */
namespace Evvevo.POS.Core.Common
{
    public static class POSRegisterConfiguration
    {
        public const string Pharmacy = "PHARM_CTR";
    }
}
