namespace Evvevo.POS.DomainHelper.DataEngine.DataAccess
{
    /// <summary>
    /// The name callers use for AnalyticsProcessor; every member comes from the base unchanged.
    /// </summary>
    public class AnalyticsProcessorAccess : Evvevo.POS.DataAccess.DBAccess.DataAccess.AnalyticsProcessor
    {
    }
}
