/*
 * A modifier attached to a sold item, linked by item row number and reference id. It holds its
 * variant and group, preparation status and quantities, and splits its money into price, cost,
 * amount, tax, bill discount, service charge and GST parts.
 */
namespace Evvevo.POS.Core.Domain.Interfaces.RestaurantSale
{
    public interface IRestaurantSaleModifier
    {
        long Id { get; set; }

        string ClientUID { get; set; }

        string Name { get; set; }

        long ItemRowNo { get; set; }

        long ItemRefId { get; set; }

        string PreparationStatus { get; set; }

        long VariantId { get; set; }

        double ConfigQuantity { get; set; }

        long GroupId { get; set; }

        long ItemId { get; set; }

        double Cost { get; set; }

        double Price { get; set; }

        double Quantity { get; set; }

        double Amount { get; set; }

        double OriginalPrice { get; set; }

        double TaxAmount { get; set; }

        double BillDiscountAmount { get; set; }

        double BillDiscountPercentage { get; set; }

        double ServiceChargeAmount { get; set; }

        double CgstAmount { get; set; }

        double SgstAmount { get; set; }

        /// <summary>
        /// IgstAmount and CessAmount are strings, unlike the double CgstAmount and SgstAmount
        /// beside them, so arithmetic on them needs a parse first.
        /// </summary>
        string IgstAmount { get; set; }

        string CessAmount { get; set; }

        double FreeQuantity { get; set; }
    }
}
