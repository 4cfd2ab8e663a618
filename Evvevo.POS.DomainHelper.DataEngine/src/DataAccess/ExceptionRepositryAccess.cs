namespace Evvevo.POS.DomainHelper.DataEngine.DataAccess
{
    /// <summary>
    /// The name callers use for ExceptionRepositry; every member comes from the base unchanged.
    /// </summary>
    public class ExceptionRepositryAccess : Evvevo.POS.DataAccess.DBAccess.DataAccess.ExceptionRepositry
    {
    }
}
