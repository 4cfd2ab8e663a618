/*
 * Offer kinds with fixed numbers. The values 9 and 13 to 21 name no member, and Happy_Purchase is
 * 22, so values must be matched by number, not by position.
 */
namespace Evvevo.POS.Core.Domain.Models
{
    public enum OfferType
    {
        None = 0,

        DiscountPercentage = 1,

        DiscountAmount = 2,

        Free = 3,

        SpecialRate = 4,

        BillDiscountPercentage = 5,

        BillDiscountAmount = 6,

        VolumeDiscount = 7,

        UnitDiscount = 8,
        CashBack = 10,
        Combo = 11,
        ConversionMapping = 12,
        Happy_Purchase = 22
    }
}
