namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    /// <summary>
    /// Values of ConfigurationFactory.AllowSalesOrderCreate: 0 turns sales orders off; the others
    /// say where a sales order may be started.
    /// </summary>
    public enum AllowSOCreate
    {
        None = 0,
        NoRestriction = 1,
        OnlyFromHome = 2
    }
}
