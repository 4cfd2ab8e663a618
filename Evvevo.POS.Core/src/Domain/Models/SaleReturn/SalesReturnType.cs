/*
 * A sales return is either BillWise (0) or ItemWise (1).
 */
namespace Evvevo.POS.Core.Domain.Models.SaleReturn
{
    public enum SalesReturnType
    {
        BillWise,
        ItemWise
    }
}
