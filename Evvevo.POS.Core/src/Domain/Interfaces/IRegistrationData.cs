namespace Evvevo.POS.Core.Domain.Interfaces
{
    /// <summary>
    /// Implemented by the RegistrationData model; callers use it to pass the model without naming
    /// the model type.
    /// </summary>
    public interface IRegistrationData<T1, T2, T3, T4>
    {
    }
}
