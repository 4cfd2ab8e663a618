/*
 * Declares one payment summary line of a session: transaction type, payment type and name, and
 * amount.
 */
namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface IPaymentSummary
    {
        long AutoId { get; set; }
        long Id { get; set; }
        string TransactionType { get; set; }
        long SessionPaymentSummaryId { get; set; }
        string Type { get; set; }
        string Name { get; set; }
        double Amount { get; set; }
    }
}
