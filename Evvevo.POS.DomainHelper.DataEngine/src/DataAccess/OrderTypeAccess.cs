namespace Evvevo.POS.DomainHelper.DataEngine.DataAccess
{
    /// <summary>
    /// The name callers use for OrderTypeRepository; every member comes from the base unchanged.
    /// </summary>
    public class OrderTypeAccess : Evvevo.POS.DataAccess.DBAccess.DataAccess.OrderTypeRepository
    {
    }
}
