/*
 * What an offer applies to, from CATEGORY (0) to BILL (4).
 */
namespace Evvevo.POS.Core.Domain.Models
{
    public enum OfferOn
    {
        CATEGORY = 0,
        GROUP = 1,
        THISORTHAT = 2,
        ITEM = 3,
        BILL = 4
    }
}
