/*
 * Declares a settable list of shortcut items whose element type must implement IShortcut.
 */
using System.Collections.Generic;

namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface IShortcut<T> where T : IShortcut
    {
        List<T> Shortcuts { get; set; }
    }
}
