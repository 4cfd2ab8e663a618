/*
 * Registration types with fixed numbers. The values 3 and 6 name no member.
 */
namespace Evvevo.POS.Core.Domain.Models
{
    public enum RegType
    {
        Regular = 0,
        Composite = 1,
        UnRegistered = 2,
        Exempted = 4,
        GST = 5,
        Sez = 7
    }
}
