/*
 * Numbering starts at 1, so a default value of zero matches no member.
 */
namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public enum SalesOrderStaus
    {
        Pending = 1,
        Completed = 2,
        PartiallyCompleted = 3,
        New = 4,
        ORDERED = 5,
        OUTLETRECEIVED = 6,
        ReadyForDelivery = 7,
        Sales = 8
    }
}
