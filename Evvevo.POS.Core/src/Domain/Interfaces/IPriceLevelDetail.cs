/*
 * Declares one calculation rule of a price level: what it is based on, its value, and how it
 * rounds off.
 */
namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface IPriceLevelDetail
    {
        long Id { get; set; }
        long PriceLevelId { get; set; }
        string Type { get; set; }
        string BasedOn { get; set; }
        string CalculationBasedOn { get; set; }
        double CalculationValue { get; set; }
        string RoundOff { get; set; }
        double RoundOffValue { get; set; }
        long PrimaryKey { get; set; }
        int ConversionId { get; set; }
    }
}
