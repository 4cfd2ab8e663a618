namespace Evvevo.POS.Core.Domain.Interfaces
{
    /// <summary>
    /// Implemented by the IndentGenerateItems model; callers use it to pass the model without
    /// naming the model type.
    /// </summary>
    public interface IIndentList
    {
    }
}
