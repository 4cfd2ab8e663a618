/*
 * One tax line for a sale item, keyed by item id and row number, with its tax type, tax amount and
 * goods amount.
 */
namespace Evvevo.POS.Core.Domain.Interfaces.RestaurantSale
{
    public interface IRestaurantItemTax
    {
        long Id { get; set; }

        int ItemId { get; set; }

        int RowNo { get; set; }

        double Amount { get; set; }

        string TaxType { get; set; }

        double GoodsAmount { get; set; }
    }
}
