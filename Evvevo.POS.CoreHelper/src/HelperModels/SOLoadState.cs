/*
 * Result codes for an SO load; Success is zero, so a default or unassigned value reads as Success
 * rather than as any failure code.
 */
namespace Evvevo.POS.CoreHelper.HelperModels
{
    public enum SOLoadState
    {
        Success=0,
        Fail=1,
        SoFetchingFail =2,
        SoToSalesStockMisMatch=3,
        SoToSalesVoidProducts=4,
        SoToSalesStockValidationFailed=5,
        ServerConnectionFailed=6,
        SoAlreadyLoadedInHold=7,
        InActiveCustomer=8,
        WarehouseRestriction=9,
        YetToSyncProduct = 10
    }
}
