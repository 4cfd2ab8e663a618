namespace Evvevo.POS.Core.Domain.Interfaces
{
    /// <summary>
    /// Implemented by the Hold model; callers use it to pass the model without naming the model
    /// type.
    /// </summary>
    public interface IHold<T1, T2, T3, T4, T5>
    {
    }
}
