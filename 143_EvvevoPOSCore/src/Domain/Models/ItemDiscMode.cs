namespace Evvevo.POS.Core.Domain.Models
{
    /// <summary>
    /// Default is 0, which means no manual or price-list discount.
    /// </summary>
    public enum ItemDiscMode
    {
        Default = 0,
        ManualDiscount = 1,
        PriceListDiscount = 2,
        Bill = 3,
        Discount = 4,
        Item = 5,
        ItemAmount = 6,
        Manual = 7,
        None = 8,
        Percentage = 9,
        PlAmount = 10,
        PlPercentage = 11,
        PriceList = 12
    }
}
