namespace Evvevo.POS.DomainHelper.DataEngine.DataAccess
{
    /// <summary>
    /// The name callers use for BaseProductDetailRepository; every member comes from the base unchanged.
    /// </summary>
    public class BaseProductDetailRepositoryAccess : Evvevo.POS.DataAccess.DBAccess.DataAccess.BaseProductDetailRepository
    {
    }
}
