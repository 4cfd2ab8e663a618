namespace Evvevo.POS.BillGridCustomizations.LineItemEdit.WPF
{
    /// <summary>
    /// Values of the AllowedItemDiscountMode and AllowedUserItemDiscountMode settings: 0 allows
    /// both modes, 1 only percentage, 2 only amount.
    /// </summary>
    public enum ItemDiscountMode
    {
        Both = 0,
        Percentage = 1,
        Amount = 2
    }
}
