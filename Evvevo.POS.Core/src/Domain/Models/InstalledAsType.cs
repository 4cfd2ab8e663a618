/*
 * Install roles with fixed numbers. MultiSignage jumps to 6, and the trailing comma adds nothing.
 */
namespace Evvevo.POS.Core.Domain.Models
{
    public enum InstalledAsType
    {
        SERVER = 0,
        CLIENT = 1,
        WEBSITE = 2,
        NORMAL = 3,
        MultiSignage = 6,
    }
}
