/*
 * Declares one loyalty slab, a StartValue to EndValue range with the points and value amounts it
 * yields.
 */
namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface ILoyaltySlabDetail
    {        
        long Id { get; set; }
        long LoyaltyId { get; set; }        
        long SlabNo { get; set; }
        double StartValue { get; set; }
        double EndValue { get; set; }
        double Points { get; set; }
        double PointsAmount { get; set; }
        double Value { get; set; }
        double ValueAmount { get; set; }
        long SyncTS { get; set; }
        /// <summary>
        /// UISlabValue has only a getter, so implementations compute or fix its text.
        /// </summary>
        string UISlabValue { get; }
    }
}
