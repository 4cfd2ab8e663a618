namespace Evvevo.POS.DomainHelper.DataEngine.DataAccess
{
    /// <summary>
    /// The name callers use for SalesServiceRepositry; every member comes from the base unchanged.
    /// </summary>
    public class SalesServiceRepositryAccess : Evvevo.POS.DataAccess.DBAccess.DataAccess.SalesServiceRepositry
    {
    }
}
