/*
 * Lists outlet kinds, each tagged with an uppercase text label through a Description attribute.
 */
using System.ComponentModel;

namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    public enum OutletType
    {
        [Description("BRANCH")]
        Branch,
        [Description("WARHOUSE")]
        Warhouse,
        [Description("LAB")]
        Lab
    }
}
