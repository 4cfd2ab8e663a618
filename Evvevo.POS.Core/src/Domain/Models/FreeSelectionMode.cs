/*
 * Free item selection modes: Any (0), AnyWithOffer (1) and FreeOnly (2).
 */
namespace Evvevo.POS.Core.Domain.Models
{
    public enum FreeSelectionMode
    {
        Any = 0,
        AnyWithOffer = 1,
        FreeOnly = 2
    }
}
