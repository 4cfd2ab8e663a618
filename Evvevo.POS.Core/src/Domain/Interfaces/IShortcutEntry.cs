/*
 * Declares a settable shortcut entry with an int Id, a ClassNameSpace string, IsGlobal and
 * IsExtension flags, and extension names.
 */
namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface IShortcutEntry
    {
        int Id { get; set; }
        string Name { get; set; }
        string ClassNameSpace { get; set; }
        bool IsGlobal { get; set; }
        bool IsExtension { get; set; }
        string ExtensionName { get; set; }
        string ExtensionModuleName { get; set; }

    }
}
