namespace Evvevo.POS.DomainHelper.DataEngine.DataAccess.Insurance
{
    /// <summary>
    /// The name callers use for DiseaseRepository; every member comes from the base unchanged.
    /// </summary>
    public class DiseaseRepositoryAccess : Evvevo.POS.DataAccess.DBAccess.DataAccess.Insurance.DiseaseRepository
    {
    }
}
