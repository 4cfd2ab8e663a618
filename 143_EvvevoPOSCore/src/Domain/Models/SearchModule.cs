namespace Evvevo.POS.Core.Domain.Models
{
    /// <summary>
    /// Value 15 is not used; OrderStatus is 16. New members must not take it without care.
    /// </summary>
    public enum SearchModule
    {
        None = 0,
        ItemName = 1,
        ItemCode = 2,
        Customer = 3,
        AddCustomer = 4,
        Shortcut = 5,
        EanCode = 6,
        VerticalBase = 7,
        EmptyArray = 8,
        InvoiceNo = 9,
        AddVerticalItem = 10,
        EditCustomer = 11,
        SalesPerson = 12,
        Favorite = 13,
        Category = 14,
        OrderStatus = 16,
        OrderNo = 17
    }
}
