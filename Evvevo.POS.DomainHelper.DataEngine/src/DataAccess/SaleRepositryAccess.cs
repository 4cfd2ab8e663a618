namespace Evvevo.POS.DomainHelper.DataEngine.DataAccess
{
    /// <summary>
    /// The name callers use for SaleRepositry; every member comes from the base unchanged.
    /// </summary>
    public class SaleRepositryAccess : Evvevo.POS.DataAccess.DBAccess.DataAccess.SaleRepositry
    {
    }
}
