namespace Evvevo.POS.DomainHelper.DataEngine.DataAccess
{
    /// <summary>
    /// The name callers use for SalesManRepositry; every member comes from the base unchanged.
    /// </summary>
    public class SalesManRepositryAccess : Evvevo.POS.DataAccess.DBAccess.DataAccess.SalesManRepositry
    {
    }
}
