/*
 * Scheme offer kinds HQ (0) and Flat (1).
 */
namespace Evvevo.POS.Core.Domain.Models
{
    public enum SchemeOfferType
    {
        HQ = 0,
        Flat = 1
    }
}
