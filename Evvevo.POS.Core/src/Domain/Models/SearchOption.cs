/*
 * Search targets with fixed numbers. After Doctor (9) the values jump to 12 and 17, so a member's
 * position does not give its value.
 */
namespace Evvevo.POS.Core.Domain.Models
{
    public enum SearchOption
    {
        ItemName = 0,
        ItemCode = 1,
        Customer = 2,
        DeliveryAddress = 3,
        EditCustomer = 4,
        SalesPerson = 5,
        Favorite = 6,
        Category = 7,
        None = 8,
        Doctor = 9,
        CustomerMobile = 12,
        Verticals = 17
    }
}
