namespace Evvevo.POS.Core.Domain.Interfaces
{
    /// <summary>
    /// Implemented by the Product model; callers use it to pass the model without naming the model
    /// type.
    /// </summary>
    public interface IProduct<T1, T2, T3, T4, T5, T6>
    {
    }
}
