namespace Evvevo.POS.DomainHelper.DataEngine.DataAccess
{
    /// <summary>
    /// The name callers use for SettingsProcessor; every member comes from the base unchanged.
    /// </summary>
    public class SettingAccess : Evvevo.POS.DataAccess.DBAccess.DataAccess.Settings.SettingsProcessor
    {
    }
}
