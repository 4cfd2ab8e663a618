namespace Evvevo.POS.Platform.Sales.ViewModel
{
    /// <summary>
    /// Value of the user's AIDISC setting that allows the item discount column.
    /// </summary>
    public enum DiscountItemType
    {
        Item = 1
    }
}
