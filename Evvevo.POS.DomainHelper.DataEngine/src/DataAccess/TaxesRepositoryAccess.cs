namespace Evvevo.POS.DomainHelper.DataEngine.DataAccess
{
    /// <summary>
    /// The name callers use for TaxesRepository; every member comes from the base unchanged.
    /// </summary>
    public class TaxesRepositoryAccess : Evvevo.POS.DataAccess.DBAccess.DataAccess.TaxesRepository
    {
    }
}
