namespace Evvevo.POS.DomainHelper.DataEngine.DataAccess
{
    /// <summary>
    /// The name callers use for ConfigurationRepositry; every member comes from the base unchanged.
    /// </summary>
    public class ConfigurationRepositryAccess : Evvevo.POS.DataAccess.DBAccess.DataAccess.ConfigurationRepositry
    {
    }
}
