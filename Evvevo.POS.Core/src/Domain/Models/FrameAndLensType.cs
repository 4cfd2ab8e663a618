/*
 * Frame and lens part kinds, implicitly 0 to 6, with None at 4.
 */
namespace Evvevo.POS.Core.Domain.Models
{
    public enum FrameAndLensType
    {
        Frame,
        RightLens,
        LeftLens,
        Lens,
        None,
        Original,
        RightLeft
    }
}
