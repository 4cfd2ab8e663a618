namespace Evvevo.POS.DomainHelper.DataEngine.DataAccess
{
    /// <summary>
    /// The name callers use for CartIdRepositry; every member comes from the base unchanged.
    /// </summary>
    public class CartIDRepositryAccess : Evvevo.POS.DataAccess.DBAccess.DataAccess.CartIdRepositry
    {
    }
}
