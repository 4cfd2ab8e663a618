namespace Evvevo.POS.Core.Domain.Interfaces
{
    /// <summary>
    /// Implemented by the InsuranceClaimRequest model; callers use it to pass the model without
    /// naming the model type.
    /// </summary>
    public interface IInsuranceClaimRequest<T1, T2>
    {
    }
}
