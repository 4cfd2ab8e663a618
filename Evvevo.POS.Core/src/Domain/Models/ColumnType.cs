/*
 * Column kinds. Most members carry explicit numbers, with gaps between several of them.
 */
namespace Evvevo.POS.Core.Domain.Models
{
    public enum ColumnType
    {
        Autono = 0,
        Image = 1,
        Line = 2,
        Label = 3,
        /// <summary>
        /// Value, Shape and PageTitle take the values 4, 5 and 6 implicitly.
        /// </summary>
        Value,
        Shape,
        PageTitle,
        ADDITIONAL = 7,
        Decimal = 9,
        DecimalPlaces = 10,
        Integer = 12,
        LINKED = 13,
        PageNumber = 14,
        PLU = 15,
        Text = 18
    }
}
