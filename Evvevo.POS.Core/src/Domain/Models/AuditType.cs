/*
 * Audit event kinds Clear, Delete and Hold, implicitly numbered 0, 1 and 2.
 */
namespace Evvevo.POS.Core.Domain.Models
{
    public enum AuditType
    {
        Clear,
        Delete,
        Hold
    }
}
