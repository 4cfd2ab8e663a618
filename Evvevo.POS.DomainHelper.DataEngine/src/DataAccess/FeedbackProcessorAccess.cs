namespace Evvevo.POS.DomainHelper.DataEngine.DataAccess
{
    /// <summary>
    /// The name callers use for FeedbackProcessor; every member comes from the base unchanged.
    /// </summary>
    public class FeedbackProcessorAccess : Evvevo.POS.DataAccess.BusinessAccess.FeedbackProcessor
    {
    }
}
