namespace Evvevo.POS.Platform.SalesCustomization.ViewModel
{
    /// <summary>
    /// Bill discount modes allowed by the organisation and user configuration
    /// (ConfigurationFactory.AllowedBillDiscountMode / AllowedUserBillDiscountMode): 0 both, 1
    /// percentage, 2 amount.
    /// </summary>
    public enum BillDiscountMode
    {
        Both = 0,
        Percentage = 1,
        Amount = 2
    }

    /// <summary>
    /// Values of ConfigurationFactory.AllowSalesOrderCreate; 0 turns sales orders off in sales.
    /// </summary>
    public enum AllowSalesOrderInSales
    {
        Disable = 0
    }
}
