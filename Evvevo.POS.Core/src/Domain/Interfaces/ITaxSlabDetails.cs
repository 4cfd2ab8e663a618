/*
 * Declares a settable FromAmount-to-ToAmount range mapped to a long TaxId; TaxSlabId is long here
 * but int in ITaxSlab.
 */
namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface ITaxSlabDetails
    {
        long TaxSlabId { get; set; }
        double FromAmount { get; set; }
        double ToAmount { get; set; }
        long TaxId { get; set; }
        int Id { get; set; }
    }
}
