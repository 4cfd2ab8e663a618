namespace Evvevo.POS.DomainHelper.DataEngine.DataAccess
{
    /// <summary>
    /// The name callers use for AuditRepositry; every member comes from the base unchanged.
    /// </summary>
    public class AuditRepositryAccess : Evvevo.POS.DataAccess.DBAccess.DataAccess.AuditRepositry
    {
    }
}
