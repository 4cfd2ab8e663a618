/*
 * Reprint modes, from Sale (0) to FromMailbox (4).
 */
namespace Evvevo.POS.Core.Domain.Models
{
    public enum ReprintMode
    {
        Sale = 0,
        SaleOrder = 1,
        SaleReturn = 2,
        Receipts = 3,
        FromMailbox = 4
    }
}
