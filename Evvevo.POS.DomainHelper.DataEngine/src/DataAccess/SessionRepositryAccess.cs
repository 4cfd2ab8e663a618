namespace Evvevo.POS.DomainHelper.DataEngine.DataAccess
{
    /// <summary>
    /// The name callers use for SessionRepositry; every member comes from the base unchanged.
    /// </summary>
    public class SessionRepositryAccess : Evvevo.POS.DataAccess.DBAccess.DataAccess.SessionRepositry
    {
    }
}
