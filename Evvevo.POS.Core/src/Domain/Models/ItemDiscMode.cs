/*
 * Item discount sources Default, ManualDiscount and PriceListDiscount, numbered 0 to 2.
 */
namespace Evvevo.POS.Core.Domain.Models
{
    public enum ItemDiscMode
    {
        Default = 0,
        ManualDiscount = 1,
        PriceListDiscount = 2
    }
}
