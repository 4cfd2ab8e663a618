/*
 * Discrepancy kinds; None is zero, so a default-initialised value reports no discrepancy.
 */
namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public enum SODiscrepancyDetails
    {
        None = 0,
        SODiscrepancyDuetoSerialItem = 1,
        SODiscrepancyDuetoBatchItem = 2,
        SODiscrepancyInsufficientStock = 3,
        Higher = 4,
        MissedProduct = 5,
    }
}
