namespace Evvevo.POS.DomainHelper.DataEngine.DataAccess
{
    /// <summary>
    /// The name callers use for DeliveryTypeRepositry; every member comes from the base unchanged.
    /// </summary>
    public class DeliveryTypeRepositryAccess : Evvevo.POS.DataAccess.DBAccess.DataAccess.DeliveryTypeRepositry
    {
    }
}
