/*
 * Declares a customer's loyalty balance, held both as points and as an amount under one loyalty
 * code.
 */
namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface ILoyaltyPoint
    {
        long LoyaltyCode { get; set; }
        double LoyaltyPoints { get; set; }
        double LoyaltyAmount { get; set; }
        long CustomerId { get; set; }
    }
}
