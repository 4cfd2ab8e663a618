/*
 * Declares a settable key binding: Ctrl, Alt and Shift flags with a string Key and DisplayKey,
 * tied to an entry by the int ShortcutEntryId and described by group, operation and an IsActive
 * flag.
 */
namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface IShortcut
    {
        bool Ctrl { get; set; }
        bool Alt { get; set; }
        bool Shift { get; set; }
        string Key { get; set; }
        string DisplayKey { get; set; }
        int ShortcutEntryId { get; set; }
        long Id { get; set; }
        string Name { get; set; }
        string UniqueKey { get; set; }
        string ClassNameSpace { get; set; }
        string ShortcutGroup { get; set; }
        string Opearation { get; set; }
        bool IsActive { get; set; }
    }
}
