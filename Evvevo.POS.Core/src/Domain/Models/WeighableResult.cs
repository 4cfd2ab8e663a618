/*
 * Weighable barcode check outcomes. Success comes last, so its value is 4.
 */
namespace Evvevo.POS.Core.Domain.Models
{
    public enum WeighableResult
    {
        RateMissMatch,
        InvalidQuantity,
        InvalidRate,
        Invalidbarcode,
        Success
    }
}
