namespace Evvevo.POS.Core.Domain.Interfaces
{
    /// <summary>
    /// Implemented by the CouponMaster model; callers use it to pass the model without naming the
    /// model type.
    /// </summary>
    public interface ICouponMaster<T>
    {
    }
}
