/*
 * Declares a settable denomination count for one session; TotalValue is stored as its own field
 * rather than computed from DenominationValue and Count.
 */
namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface ISessionDenomination
    {
        long Id { get; set; }
        long SessionId { get; set; }
        long DenominationId { get; set; }
        string DenominationName { get; set; }
        double DenominationValue { get; set; }
        long Count { get; set; }
        double TotalValue { get; set; }
    }
}
