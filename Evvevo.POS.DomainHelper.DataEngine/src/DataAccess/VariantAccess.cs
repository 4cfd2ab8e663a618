namespace Evvevo.POS.DomainHelper.DataEngine.DataAccess
{
    /// <summary>
    /// The name callers use for VariantRepository; every member comes from the base unchanged.
    /// </summary>
    public class VariantAccess : Evvevo.POS.DataAccess.DBAccess.DataAccess.VariantRepository
    {
    }
}
