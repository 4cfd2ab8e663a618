/*
 * Turns a stored shortcut definition into a WPF KeyGesture wrapped in an OperationResult. Errors
 * are logged and returned in the result's InternalException instead of being thrown, so callers
 * check that field. A null shortcut returns a result with neither a gesture nor an error.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain;
using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.Core.Exceptions;
using System;
using System.Reflection;
using System.Windows.Input;

namespace Evvevo.POS.Core.Helpers
{
    public static class ShortCutHelper
    {
        /// <summary>
        /// Get the instance of KeyGesture
        /// default value of key is None
        /// if the shortcut object has wrong key then it will not proceed
        /// </summary>
        /// <param name="shortcut"></param>
        /// <returns></returns>
        public static OperationResult<KeyGesture> GetKeyGesture(IShortcut shortcut)
        {
            OperationResult<KeyGesture> result = new();
            try
            {
                if (shortcut != null)
                {
                    // The key name is matched without regard to case, and the TryParse result is
                    // not checked, so a failed parse goes on to build the gesture from the default
                    // key.
                    Enum.TryParse(shortcut.Key, true, out Key key);
                    ModifierKeys modifierKeys = ModifierKeys.None;
                    // Modifiers are combined with bitwise OR, so Alt, Ctrl and Shift can all be
                    // set together; for example, Ctrl plus Shift gives Control | Shift.
                    if (shortcut.Alt)
                    {
                        modifierKeys = ModifierKeys.Alt;
                    }

                    if (shortcut.Ctrl)
                    {
                        modifierKeys = modifierKeys | ModifierKeys.Control;
                    }

                    if (shortcut.Shift)
                    {
                        modifierKeys = modifierKeys | ModifierKeys.Shift;
                    }

                    // KeyGesture throws NotSupportedException for key and modifier combinations it
                    // does not accept, and the catch below turns that into the result's error.
                    KeyGesture keyGesture = new KeyGesture(key, modifierKeys);
                    result.Result = keyGesture;
                }

                return result;
            }
            catch (Exception exp)
            {
                InternalException internalException = ExceptionHandler.Exception(exp, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.ClientLogic, ErrorCode.CL_ShortcutProcessError, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }
    }
}
