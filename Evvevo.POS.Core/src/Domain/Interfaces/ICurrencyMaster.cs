namespace Evvevo.POS.Core.Domain.Interfaces
{
    /// <summary>
    /// Implemented by the CurrencyMaster model; callers use it to pass the model without naming the
    /// model type.
    /// </summary>
    public interface ICurrencyMaster<T1, T2>
    {
    }
}
