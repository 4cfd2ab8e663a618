/*
 * Declares one function field of a print profile: a field name and an arithmetic symbol, ordered
 * by FunctionFieldId.
 */
namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface IPrintFunctionField
    {
        long Id { get; set; }
        long ProfileCode { get; set; }
        int FunctionFieldId { get; set; }
        string ArithmeticSymbol { get; set; }
        string FieldName { get; set; }
    }
}
