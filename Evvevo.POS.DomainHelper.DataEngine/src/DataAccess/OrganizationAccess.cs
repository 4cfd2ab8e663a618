namespace Evvevo.POS.DomainHelper.DataEngine.DataAccess
{
    /// <summary>
    /// The name callers use for OrganizationRepositry; every member comes from the base unchanged.
    /// </summary>
    public class OrganizationAccess : Evvevo.POS.DataAccess.DBAccess.DataAccess.OrganizationRepositry
    {
    }
}
