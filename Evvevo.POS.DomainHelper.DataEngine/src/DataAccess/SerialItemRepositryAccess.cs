namespace Evvevo.POS.DomainHelper.DataEngine.DataAccess
{
    /// <summary>
    /// The name callers use for SerialItemRepositry; every member comes from the base unchanged.
    /// </summary>
    public class SerialItemRepositryAccess : Evvevo.POS.DataAccess.DBAccess.DataAccess.SerialItemRepositry
    {
    }
}
