/*
 * Identifies a restaurant discount row by both a numeric primary key and a client UID.
 */
namespace Evvevo.POS.Core.Domain.Interfaces.RestaurantSale
{
    public interface IRestaurantDiscount
    {
        long PrimaryKey { get; set; }

        string ClientUID { get; set; }
    }
}
