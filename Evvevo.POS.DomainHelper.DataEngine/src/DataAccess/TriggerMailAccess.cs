namespace Evvevo.POS.DomainHelper.DataEngine.DataAccess
{
    /// <summary>
    /// The name callers use for TriggerMail; every member comes from the base unchanged.
    /// </summary>
    public class TriggerMailAccess : Evvevo.POS.DataAccess.BusinessAccess.Mail.TriggerMail
    {
    }
}
