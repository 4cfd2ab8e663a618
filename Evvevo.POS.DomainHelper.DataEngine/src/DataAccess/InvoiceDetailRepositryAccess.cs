namespace Evvevo.POS.DomainHelper.DataEngine.DataAccess
{
    /// <summary>
    /// The name callers use for InvoiceDetailRepositry; every member comes from the base unchanged.
    /// </summary>
    public class InvoiceDetailRepositryAccess : Evvevo.POS.DataAccess.DBAccess.DataAccess.InvoiceDetailRepositry
    {
    }
}
