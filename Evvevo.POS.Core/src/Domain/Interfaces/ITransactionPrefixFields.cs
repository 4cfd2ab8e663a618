/*
 * Declares a settable piece of a transaction prefix: its Value, Name and Format, an int Position
 * and Length, and a Delimiter, scoped by company code and location.
 */
namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface ITransactionPrefixFields
    {
        long AutoId { get; set; }
        long Id { get; set; }
        long TransPrefixId { get; set; }
        string Value { get; set; }
        string Name { get; set; }
        string Format { get; set; }
        int Position { get; set; }
        int Length { get; set; }
        string Delimiter { get; set; }
        string CompanyCode { get; set; }
        long LocationId { get; set; }
        long SyncTS { get; set; }
    }
}
