namespace Evvevo.POS.DomainHelper.DataEngine.DataAccess
{
    /// <summary>
    /// The name callers use for BillCancelRepositry; every member comes from the base unchanged.
    /// </summary>
    public class BillCancelRepositryAccess : Evvevo.POS.DataAccess.DBAccess.DataAccess.BillCancelRepositry
    {
    }
}
