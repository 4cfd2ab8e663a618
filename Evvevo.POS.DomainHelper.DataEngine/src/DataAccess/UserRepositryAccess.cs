namespace Evvevo.POS.DomainHelper.DataEngine.DataAccess
{
    /// <summary>
    /// The name callers use for UserRepositry; every member comes from the base unchanged.
    /// </summary>
    public class UserRepositryAccess : Evvevo.POS.DataAccess.DBAccess.DataAccess.UserRepositry
    {
    }
}
