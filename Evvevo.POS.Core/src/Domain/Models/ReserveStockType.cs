/*
 * Reserve stock actions None, UPDATE, DELETE and CLEAR, implicitly 0 to 3.
 */
namespace Evvevo.POS.Core.Domain.Models
{
    public enum ReserveStockType
    {
        None,
        UPDATE,
        DELETE,
        CLEAR
    }
}
