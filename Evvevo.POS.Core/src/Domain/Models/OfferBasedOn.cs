/*
 * What an offer is based on: quantity, amount, count or volume, valued 0 to 3.
 */
namespace Evvevo.POS.Core.Domain.Models
{
    public enum OfferBasedOn
    {
        QUANTITY = 0,
        AMOUNT = 1,
        COUNT = 2,
        VOLUME = 3
    }
}
