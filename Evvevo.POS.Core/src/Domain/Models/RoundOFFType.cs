/*
 * Round off types: None, Lower, Near and Upper, valued 0 to 3.
 */
namespace Evvevo.POS.Core.Domain.Models
{
    public enum RoundOFFType
    {
        None = 0,
        Lower = 1,
        Near = 2,
        Upper = 3
    }
}
