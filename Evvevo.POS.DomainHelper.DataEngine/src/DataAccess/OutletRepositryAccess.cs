namespace Evvevo.POS.DomainHelper.DataEngine.DataAccess
{
    /// <summary>
    /// The name callers use for OutletRepositry; every member comes from the base unchanged.
    /// </summary>
    public class OutletRepositryAccess : Evvevo.POS.DataAccess.DBAccess.DataAccess.OutletRepositry
    {
    }
}
