/*
 * Identifies a sold combo item row by a numeric primary key and a client UID.
 */
namespace Evvevo.POS.Core.Domain.Interfaces.RestaurantSale
{
    public interface IRestaurantSaleComboItem
    {
        long PrimaryKey { get; set; }

        string ClientUID { get; set; }
    }
}
