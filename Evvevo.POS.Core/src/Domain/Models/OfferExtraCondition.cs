/*
 * Extra offer conditions. None is listed last but holds 0, the enum default.
 */
namespace Evvevo.POS.Core.Domain.Models
{
    public enum OfferExtraCondition
    {
        AllItems = 1,
        First = 2,
        Next = 3,
        None = 0
    }
}
