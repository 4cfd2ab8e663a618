/*
 * Lists business verticals with explicit values that run from 0 to 16 with no gaps.
 */
namespace Evvevo.POS.Core.Domain.Models
{
    /// <summary>
    /// None is 0. Pharamacy is spelled as declared.
    /// </summary>
    public enum VerticalType
    {
        None = 0,
        Pharamacy = 1,
        Retail = 2,
        LubricantsDistribution = 3,
        PharmacyHonestDistribution = 4,
        Optical = 5,
        /// <summary>
        /// Default is 6, not 0. default(VerticalType) is None, not Default.
        /// </summary>
        Default = 6,
        Restaurant = 7,
        AhmdnDistribution = 8,
        BookAndStationery = 9,
        EyeClinic = 10,
        GarmentDistribution = 11,
        GunDistribution = 12,
        KmpDistribution = 13,
        LensDistribution = 14,
        MeenchilDistribution = 15,
        MysoreDistribution = 16
    }
}
