namespace Evvevo.POS.DomainHelper.DataEngine.DataAccess
{
    /// <summary>
    /// The name callers use for ProductRepositry; every member comes from the base unchanged.
    /// </summary>
    public class ProductRepositryAccess : Evvevo.POS.DataAccess.DBAccess.DataAccess.ProductRepositry
    {
    }
}
