/*
 * Declares one menu audit entry: menu id and name, date string, user, register, session and
 * remarks.
 */
namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface IMenuAudits
    {
        int Id { get; set; }
        string MenuId { get; set; }
        string MenuName { get; set; }
        string AuditDate { get; set; }
        string UserName { get; set; }
        string RegisterName { get; set; }
        string SessionId { get; set; }
        string Remarks { get; set; }
    }
}
