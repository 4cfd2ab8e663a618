namespace Evvevo.POS.DomainHelper.DataEngine.DataAccess
{
    /// <summary>
    /// The name callers use for BankRepository; every member comes from the base unchanged.
    /// </summary>
    public class BanksAccess : Evvevo.POS.DataAccess.DBAccess.DataAccess.BankRepository
    {
    }
}
