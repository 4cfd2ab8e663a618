/*
 * Declares a settable triple of string Label, Value and ColumnName.
 */
namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface ISelectedBatchDetails
    {
        string Label { get; set; }
        string Value { get; set; }
        string ColumnName { get; set; }
    }
}
