/*
 * One tax line for a modifier, located by row, item, group and modifier ids, with its tax type,
 * amount and goods amount. Unlike the item tax line, it also stores a percentage.
 */
namespace Evvevo.POS.Core.Domain.Interfaces.RestaurantSale
{
    public interface IRestaurantModifierTax
    {
        int RowNo { get; set; }

        int ItemId { get; set; }

        int GroupId { get; set; }

        int ModifierId { get; set; }

        double Amount { get; set; }

        string TaxType { get; set; }

        double GoodsAmount { get; set; }

        long Id { get; set; }

        double Percentage { get; set; }
    }
}
