/*
 * Outcomes of a loyalty sale check, from Success (0) to NoPoints (5).
 */
namespace Evvevo.POS.Core.Domain.Models
{
    public enum LoyaltytSaleValidation
    {
        Success = 0,
        Fail = 1,
        NotAllowed = 2,
        LiveFetchFail = 3,
        NoActive = 4,
        NoPoints = 5
    }
}
