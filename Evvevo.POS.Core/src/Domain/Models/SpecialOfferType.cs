/*
 * A special offer is either Manual (0) or System (1).
 */
namespace Evvevo.POS.Core.Domain.Models
{
    public enum SpecialOfferType
    {
        Manual,
        System
    }
}
