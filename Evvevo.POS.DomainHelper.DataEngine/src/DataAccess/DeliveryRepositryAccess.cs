namespace Evvevo.POS.DomainHelper.DataEngine.DataAccess
{
    /// <summary>
    /// The name callers use for DeliveryRepositry; every member comes from the base unchanged.
    /// </summary>
    public class DeliveryRepositryAccess : Evvevo.POS.DataAccess.DBAccess.DataAccess.DeliveryRepositry
    {
    }
}
