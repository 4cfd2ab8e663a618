namespace Evvevo.POS.DomainHelper.DataEngine.DataAccess
{
    /// <summary>
    /// The name callers use for EasyBarCodeRepositry; every member comes from the base unchanged.
    /// </summary>
    public class EasyBarcodeRepositryAccess : Evvevo.POS.DataAccess.DBAccess.DataAccess.EasyBarCodeRepositry
    {
    }
}
