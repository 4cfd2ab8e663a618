/*
 * Links a delivery record to its sale by client UIDs and carries the kitchen status, user and
 * register.
 */
namespace Evvevo.POS.Core.Domain.Interfaces.RestaurantSale
{
    public interface IRestaurantDeliveryDetail
    {
        string ClientUID { get; set; }

        string SaleClientUID { get; set; }

        string KitchenStatus { get; set; }

        string UserId { get; set; }

        long RegisterId { get; set; }
    }
}
