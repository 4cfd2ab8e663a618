/*
 * Bill cancel reason options None, Manual, Master and Both, implicitly 0 to 3.
 */
namespace Evvevo.POS.Core.Domain.Models
{
    public enum BillCancelReasonType
    {
        None,
        Manual,
        Master,
        Both
    }
}
