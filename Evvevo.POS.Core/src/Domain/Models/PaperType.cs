/*
 * Paper kinds with fixed numbers, from Plain (0) to DynamicDotNoMatrix (6).
 */
namespace Evvevo.POS.Core.Domain.Models
{
    public enum PaperType
    {
        Plain = 0,

        Preprint = 1,

        Roll = 2,
        Continuous = 3,
        Roll56Mm = 4,
        Roll80Mm = 5,
        DynamicDotNoMatrix = 6
    }
}
