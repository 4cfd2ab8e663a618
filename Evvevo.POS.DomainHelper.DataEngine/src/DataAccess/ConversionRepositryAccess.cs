namespace Evvevo.POS.DomainHelper.DataEngine.DataAccess
{
    /// <summary>
    /// The name callers use for ConversionRepositry; every member comes from the base unchanged.
    /// </summary>
    public class ConversionRepositryAccess : Evvevo.POS.DataAccess.DBAccess.DataAccess.ConversionRepositry
    {
    }
}
