/*
 * Declares one price slab of an item within a price level, covering StartValue to EndValue, with a
 * calculation value, a discount and round-off details.
 */
namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface IPriceSlabs
    {
        long Id { get; set; }
        long PriceLevelId { get; set; }
        long ItemId { get; set; }
        double StartValue { get; set; }
        double EndValue { get; set; }
        double CalculationValue { get; set; }
        string CalculationBasedOn { get; set; }
        string BasedOn { get; set; }
        double Discount { get; set; }
        string Type { get; set; }
        string RoundOff { get; set; }
        double RounfOffValue { get; set; }
    }
}
