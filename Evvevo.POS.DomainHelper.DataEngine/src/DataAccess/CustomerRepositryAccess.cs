namespace Evvevo.POS.DomainHelper.DataEngine.DataAccess
{
    /// <summary>
    /// The name callers use for CustomerRepositry; every member comes from the base unchanged.
    /// </summary>
    public class CustomerRepositryAccess : Evvevo.POS.DataAccess.DBAccess.DataAccess.CustomerRepositry
    {
    }
}
