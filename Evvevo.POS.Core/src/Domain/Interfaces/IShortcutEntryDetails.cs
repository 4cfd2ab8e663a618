/*
 * Declares a settable list named ShortcutEntry whose elements must implement IShortcutEntry.
 */
using System.Collections.Generic;
 
namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface IShortcutEntryDetails<T> where T : IShortcutEntry
    {
        List<T> ShortcutEntry { get; set; }

    }
}
