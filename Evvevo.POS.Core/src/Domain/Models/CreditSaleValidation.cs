/*
 * Outcomes of a credit sale check, from Success (0) to AllowAfterWarning (5).
 */
namespace Evvevo.POS.Core.Domain.Models
{
    public enum CreditSaleValidation
    {
        Success = 0,
        Fail = 1,
        Exceed = 2,
        NotAllowed = 3,
        LiveFetchFail = 4,
        AllowAfterWarning = 5
    }
}
