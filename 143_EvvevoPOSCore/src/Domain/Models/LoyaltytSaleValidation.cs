namespace Evvevo.POS.Core.Domain.Models
{
    /// <summary>
    /// Success is 0. The failure reasons are numbered apart from those in CreditSaleValidation.
    /// </summary>
    public enum LoyaltytSaleValidation
    {
        Success = 0,
        Fail = 1,
        NotAllowed = 2,
        LiveFetchFail = 3,
        NoActive = 4,
        NoPoints = 5,
        Complete = 6,
        CustomerFetchingException = 7,
        Error = 8,
        LoyaltyPointsNotAvailable = 9,
        LoyaltySchemeNotAssociated = 10,
        LoyaltySchemeNotLinked = 11,
        NoActiveLoyalty = 12,
        NoInternet = 13,
        None = 14,
        NoPointsOrAmountForLoyalty = 15,
        NotLinkedWithLoyalty = 16,
        RestrictCreditSaleOption = 17,
        WithinLimit = 18
    }
}
