namespace Evvevo.POS.DomainHelper.DataEngine.DataAccess
{
    /// <summary>
    /// The name callers use for PriceLevelRepositry; every member comes from the base unchanged.
    /// </summary>
    public class PriceLevelAccess : Evvevo.POS.DataAccess.DBAccess.DataAccess.PriceLevelRepositry
    {
    }
}
