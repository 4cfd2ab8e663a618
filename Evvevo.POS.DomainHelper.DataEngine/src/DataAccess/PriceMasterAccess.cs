namespace Evvevo.POS.DomainHelper.DataEngine.DataAccess
{
    /// <summary>
    /// The name callers use for PriceMasterRepositry; every member comes from the base unchanged.
    /// </summary>
    public class PriceMasterAccess : Evvevo.POS.DataAccess.DBAccess.DataAccess.PriceMasterRepositry
    {
    }
}
