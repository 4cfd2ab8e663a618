namespace Evvevo.POS.DomainHelper.DataEngine.DataAccess
{
    /// <summary>
    /// The name callers use for ChannelRepositry; every member comes from the base unchanged.
    /// </summary>
    public class ChannelRepositryAccess : Evvevo.POS.DataAccess.DBAccess.DataAccess.ChannelRepositry
    {
    }
}
