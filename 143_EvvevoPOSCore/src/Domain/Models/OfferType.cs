namespace Evvevo.POS.Core.Domain.Models
{
    /// <summary>
    /// Values are explicit. Bill-level discounts are 5 and 6, apart from the item-level ones.
    /// </summary>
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
        Bogo = 9,
        CashBack = 10,
        Combo = 11,
        ConversionMapping = 12,
        DiscountOnAmount = 13,
        DiscountOnBill = 14,
        DiscountOnBillAmount = 15,
        DiscountOnPercentage = 16,
        DiscountOnQuantity = 17,
        Flat = 18,
        FlatPriceOffer = 19,
        FreeHardOffer = 20,
        FreeOffer = 21,
        Happy_Purchase = 22,
        ITFREE = 23,
        Manual = 24,
        NetPriceOffer = 25,
        Nil = 26,
        OfferFree = 27,
        OFFERPRICE = 28,
        Promotion = 29,
        Quantity = 30,
        SetOffer = 31,
        SpecialPrice = 32
    }
}
