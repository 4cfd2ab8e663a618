/*
 * Identifies a packing item row by a numeric primary key and a client UID.
 */
namespace Evvevo.POS.Core.Domain.Interfaces.RestaurantSale
{
    public interface IRestaurantPackingItem
    {
        long PrimaryKey { get; set; }

        string ClientUID { get; set; }
    }
}
