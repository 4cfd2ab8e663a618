/*
 * Outcomes of a gift voucher check, from Success (0) to NoSoldVouchers (4).
 */
namespace Evvevo.POS.Core.Domain.Models
{
    public enum GiftVoucherValidation
    {
        Success = 0,
        Fail = 1,
        NoVouchers = 2,
        Block = 3,
        NoSoldVouchers = 4
    }
}
