/*
 * Offer restriction levels; AllowAll is zero, so an unassigned value means AllowAll.
 */
namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public enum OfferControl
    {
        AllowAll = 0,
        BlockFree = 1,
        BlockPdisc = 2,
        BlockAll = 3
    }
}
