/*
 * Declares a settable pairing of a long VendorCode with an int ProductCode, plus an int Id.
 */
namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface ISupportedAddons
    {
        long VendorCode { get; set; }
        int ProductCode { get; set; }
        int Id { get; set; }
    }
}
