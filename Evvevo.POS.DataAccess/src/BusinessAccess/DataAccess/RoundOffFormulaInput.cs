/*
 * Carries the amount, the step in hundredths and the rounding type into CalculateRoundOff, and
 * carries the rounded amount and adjustment back out.
 */
namespace Evvevo.POS.BusinessAccess.DataAccess
{
    public class RoundOffFormulaInput
    {
        public double Amount { get; set; }
        public long RoundOffValue { get; set; }
        public string RoundOffType { get; set; }
    }

    public class RoundedResult
    {
        public double RoundedAmount { get; set; }
        public double RoundedOffAmount { get; set; }
    }
}
