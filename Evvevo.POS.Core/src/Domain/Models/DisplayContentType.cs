/*
 * Display content kinds, from Welcome (0) to Thankyou (4).
 */
namespace Evvevo.POS.Core.Domain.Models
{
    public enum DisplayContentType
    {
        Welcome = 0,
        CustomerDisply = 1,
        ProductDisplay = 2,
        CartSummaryDisplay = 3,
        Thankyou = 4
    }
}
