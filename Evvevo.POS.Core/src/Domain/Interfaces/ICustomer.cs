namespace Evvevo.POS.Core.Domain.Interfaces
{
    /// <summary>
    /// Implemented by the Customer model; callers use it to pass the model without naming the model
    /// type.
    /// </summary>
    public interface ICustomer
    {
        string DlExpiryDate { get; set; }
    }
}
