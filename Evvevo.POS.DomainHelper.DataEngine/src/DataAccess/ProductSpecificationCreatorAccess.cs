namespace Evvevo.POS.DomainHelper.DataEngine.DataAccess
{
    /// <summary>
    /// The name callers use for ProductSpecificationCreator; every member comes from the base unchanged.
    /// </summary>
    public class ProductSpecificationCreatorAccess : Evvevo.POS.DataAccess.BusinessAccess.ProductSpecificationCreator
    {
    }
}
