namespace Evvevo.POS.DomainHelper.DataEngine.DataAccess
{
    /// <summary>
    /// The name callers use for CategoryRepositry; every member comes from the base unchanged.
    /// </summary>
    public class CategoryRepositryAccess : Evvevo.POS.DataAccess.DBAccess.DataAccess.CategoryRepositry
    {
    }
}
