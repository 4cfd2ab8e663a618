/*
 * Rate policies: batch master, price master, or whichever rate is lower or higher, valued 0 to 3.
 */
namespace Evvevo.POS.Core.Domain.Models
{
    public enum PricePolicy
    {
        BatchMaster = 0,
        PriceMaster = 1,
        PickWhichEverRateIsLow = 2,
        PickWhichEverRateIsHigh = 3
    }
}
