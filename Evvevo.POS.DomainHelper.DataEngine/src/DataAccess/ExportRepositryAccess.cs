namespace Evvevo.POS.DomainHelper.DataEngine.DataAccess
{
    /// <summary>
    /// The name callers use for ExportRepositry; every member comes from the base unchanged.
    /// </summary>
    public class ExportRepositryAccess : Evvevo.POS.DataAccess.DBAccess.DataAccess.ExportRepositry
    {
    }
}
