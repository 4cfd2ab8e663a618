namespace Evvevo.POS.DomainHelper.DataEngine.DataAccess
{
    /// <summary>
    /// The name callers use for EyePowerRepositry; every member comes from the base unchanged.
    /// </summary>
    public class EyePowerRepositryAccess : Evvevo.POS.DataAccess.DBAccess.DataAccess.EyePowerRepositry
    {
    }
}
