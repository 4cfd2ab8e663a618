namespace Evvevo.POS.Core.Domain.Models
{
    /// <summary>
    /// Issue is 0 and is the default.
    /// </summary>
    public enum MultipleOffertype
    {
        Issue = 0,
        Next = 1,
        Bill = 2,
        ActualPriceWithBillDisc = 3,
        FlatOffer = 4,
        None = 5,
        PriceBreakUp = 6,
        QuadvaOffer = 7,
        Quantity = 8,
        SalesOrder = 9,
        VoucherOffer = 10
    }
}
