namespace Evvevo.POS.DomainHelper.DataEngine.DataAccess
{
    /// <summary>
    /// The name callers use for OfferRepositry; every member comes from the base unchanged.
    /// </summary>
    public class OfferAccess : Evvevo.POS.DataAccess.DBAccess.DataAccess.OfferRepositry
    {
    }
}
