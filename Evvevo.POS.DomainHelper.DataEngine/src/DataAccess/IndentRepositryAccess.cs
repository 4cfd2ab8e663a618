namespace Evvevo.POS.DomainHelper.DataEngine.DataAccess
{
    /// <summary>
    /// The name callers use for Indent; every member comes from the base unchanged.
    /// </summary>
    public class IndentRepositryAccess : Evvevo.POS.BusinessAccess.Indent
    {
    }
}
