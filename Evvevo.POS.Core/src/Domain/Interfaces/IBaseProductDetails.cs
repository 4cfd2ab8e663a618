namespace Evvevo.POS.Core.Domain.Interfaces
{
    /// <summary>
    /// Implemented by the BaseProductDetails model; callers use it to pass the model without naming
    /// the model type.
    /// </summary>
    public interface IBaseProductDetails
    {
        string ProductName { get; set; }
        string ProductVersion { get; set; }
    }
}
