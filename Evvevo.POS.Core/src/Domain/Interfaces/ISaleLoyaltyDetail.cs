/*
 * Declares a settable record tying a long bill number and a long loyalty code to total and
 * redeemed points and amounts, all four held as double.
 */
namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface ISaleLoyaltyDetail
    {
        string ClientUID { get; set; }
        int AutoId { get; set; }
        long BillNo { get; set; }
        long LoyaltyCode { get; set; }
        double TotalPoints { get; set; }
        double RedeemedPoints { get; set; }
        double TotalAmount { get; set; }
        double RedeemedAmount { get; set; }
    }
}
