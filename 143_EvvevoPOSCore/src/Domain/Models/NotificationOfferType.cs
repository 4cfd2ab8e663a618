namespace Evvevo.POS.Core.Domain.Models
{
    /// <summary>
    /// NearByOffer is 0 and is the default.
    /// </summary>
    public enum NotificationOfferType
    {
        NearByOffer = 0,
        NotifyWhenAmountReach = 1,
        Bill = 2,
        Message = 3,
        NearByItem = 4,
        None = 5,
        ScanToBill = 6,
        SchemeOnMinValue = 7
    }
}
