/*
 * Offer notification kinds: a nearby offer (0) or NotifyWhenAmountReach (1).
 */
namespace Evvevo.POS.Core.Domain.Models
{
    public enum NotificationOfferType
    {
        NearByOffer = 0,
        NotifyWhenAmountReach = 1
    }
}
