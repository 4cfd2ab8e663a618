/*
 * Identifies a sale's customer loyalty row by a numeric primary key and a client UID.
 */
namespace Evvevo.POS.Core.Domain.Interfaces.RestaurantSale
{
    public interface IRestaurantSaleCustomerLoyalty
    {
        long PrimaryKey { get; set; }

        string ClientUID { get; set; }
    }
}
