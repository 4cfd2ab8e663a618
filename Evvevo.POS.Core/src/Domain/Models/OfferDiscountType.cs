/*
 * Discount kinds for an offer, from Manual (0) to Flat (3).
 */
namespace Evvevo.POS.Core.Domain.Models
{
    public enum OfferDiscountType
    {
        Manual = 0,
        Special = 1,
        Scheme = 2,
        Flat = 3
    }
}
