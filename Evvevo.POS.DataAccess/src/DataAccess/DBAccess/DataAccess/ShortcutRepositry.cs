/*
 * Reads and writes keyboard shortcut rows through the sync engine's SQLite connection and turns
 * them into display text or key and modifier pairs. A write replaces the whole table in one
 * transaction. Each read returns an OperationResult that carries either data or a logged
 * InternalException. The dynamic list joins active database shortcuts with the ShortcutEntries
 * from application settings. The name-based lookups call it synchronously, so each lookup re-reads
 * the table and builds fresh objects.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using SQLiteNetExtensions.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Evvevo.POS.DataAccess.DBAccess.DataAccess
{
    public class ShortcutRepositry
    {
        /// <summary>
        /// Replaces every stored shortcut with the given list. The table is emptied and each entry
        /// inserted inside one transaction, so a failure part-way rolls back to the previous rows
        /// and the error comes back in the result.
        /// </summary>
        public virtual async Task<OperationResult<bool>> CommitShortcutsDetailsAsync(SyncEngine syncEngine, List<Shortcut> entries, CancellationToken token)
        {
            OperationResult<bool> result = new OperationResult<bool>();
            try
            {
                // Locking the connection object keeps other code that locks the same object from
                // running between the delete and the inserts.
                lock (syncEngine.SQLiteConnection)
                {
                    syncEngine.SQLiteConnection.RunInTransaction(() =>
                    {
                        // Truncate shortcuts table
                        syncEngine.SQLiteConnection.DeleteAll<Shortcut>();

                        // Insert shortcuts with their children
                        foreach (var i in entries)
                        {
                            // The recursive flag makes the extension also write each shortcut's
                            // related child objects, replacing rows with matching keys.
                            syncEngine.SQLiteConnection.InsertOrReplaceWithChildren(i, true);
                        }
                    });
                    syncEngine.SQLiteConnection.Commit();
                }
                result.Result = true;
                return result;
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.Data, ErrorCode.DB_CommitShortcutsError, ExceptionType.ERROR);
                Log.Error(internalException, MethodInfo.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }

        public virtual async Task<OperationResult<IEnumerable<ShortcutEntry>>> GetAllShortcutsAsync(SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<IEnumerable<ShortcutEntry>> result = new OperationResult<IEnumerable<ShortcutEntry>>();
            try
            {
                // Returns every ShortcutEntry row with its children, active or not. ToList runs
                // the read inside the try, so database errors become an error result.
                result.Result = syncEngine.SQLiteConnection.GetAllWithChildren<ShortcutEntry>(null).ToList();
                return result;
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.Data, ErrorCode.DB_ShortcutsAccessError, ExceptionType.ERROR);
                Log.Error(internalException, MethodInfo.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }

        public virtual async Task<OperationResult<IEnumerable<Shortcut>>> GetShortcutsAsync(SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<IEnumerable<Shortcut>> result = new OperationResult<IEnumerable<Shortcut>>();
            try
            {
                // GetAllWithChildren loads all rows and children first. The IsActive filter is
                // lazy and is applied when the caller enumerates the result.
                result.Result = syncEngine.SQLiteConnection.GetAllWithChildren<Shortcut>(null).Where(i => i.IsActive);
                return result;
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.Data, ErrorCode.DB_ShortcutsAccessError, ExceptionType.ERROR);
                Log.Error(internalException, MethodInfo.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }

        /// <summary>
        /// Keeps only active shortcuts that match a settings entry and copies display and extension
        /// fields from that entry onto the shortcut. When ShortcutEntries is null, Result stays at
        /// its default and no error is set.
        /// </summary>
        public virtual async Task<OperationResult<IEnumerable<Shortcut>>> GetAllDynamicShortcutsAsync(SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<IEnumerable<Shortcut>> result = new OperationResult<IEnumerable<Shortcut>>();
            try
            {
                if (AppSettings.WebReporter.ShortcutEntries != null)
                {
                    // OfType drops any element that is not a ShortcutEntry, including nulls.
                    List<ShortcutEntry> list = AppSettings.WebReporter.ShortcutEntries.OfType<ShortcutEntry>()?.ToList();

                    List<Shortcut> shortcuts = syncEngine.SQLiteConnection.Table<Shortcut>().Where(i => i.IsActive).ToList();

                    List<Shortcut> mergedList = new List<Shortcut>();

                    foreach (var s in shortcuts)
                    {
                        // The first entry in settings order wins, and the comparison ignores case.
                        // For example, an entry named "Sales" matches a shortcut whose UniqueKey
                        // is "sales" or whose ShortcutGroup is "SALES". Shortcuts with no match
                        // are left out.
                        var matchingGroup = list.FirstOrDefault(g =>
                            g.Name.Equals(s.UniqueKey, StringComparison.OrdinalIgnoreCase)
                            || g.Name.Equals(s.ShortcutGroup, StringComparison.OrdinalIgnoreCase));

                        if (matchingGroup != null)
                        {
                            // These assignments change only the objects just read. Nothing is
                            // written back to the database.
                            s.Name = matchingGroup.Name;
                            s.ClassNameSpace = matchingGroup.ClassNameSpace;
                            s.IsExtension = matchingGroup.IsExtension;
                            s.ExtensionName = matchingGroup.ExtensionName;
                            s.ExtensionModuleName = matchingGroup.ExtensionModuleName;
                            mergedList.Add(s); // match found using Name == UniqueKey || Name == ShortcutGroup
                        }
                    }

                    result.Result = mergedList;
                }

                return result;
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.Data, ErrorCode.DB_ShortcutsAccessError, ExceptionType.ERROR);
                Log.Error(internalException, MethodInfo.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }

        /// <summary>
        /// Below lines used to fetch the key name and supports the filteration
        /// </summary>
        /// <param name="syncEngine"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public virtual string GetKey(SyncEngine syncEngine, string name)
        {
            // Builds display text in the fixed order Shift, Ctrl, Alt, then the key. For example,
            // Ctrl and Alt with key S give "Ctrl + Alt + S". An unknown name or an empty key gives
            // an empty string.
            string shortcutkey = string.Empty;
            // Blocking on Result returns at once because the called method has no await and
            // completes synchronously. A null inner Result means the settings held no shortcut
            // entries.
            var Shortcuts = GetAllDynamicShortcutsAsync(syncEngine, CancellationToken.None).Result?.Result;
            // This match is exact and case-sensitive, unlike the join done while merging.
            Shortcut shortcut = Shortcuts?.ToList()?.FirstOrDefault(i => i.UniqueKey == name);
            if (shortcut != null && !string.IsNullOrEmpty(shortcut?.Key))
            {
                if (shortcut.Shift)
                    shortcutkey = shortcutkey + "Shift + ";

                if (shortcut.Ctrl)
                    shortcutkey = shortcutkey + "Ctrl + ";

                if (shortcut.Alt)
                    shortcutkey = shortcutkey + "Alt + ";

                //For some keys, we have to change the display to the actual key pressed
                if (shortcut?.Key == "OemQuestion")
                    shortcut.Key = "?";
                else if (shortcut?.Key == "OemPlus")
                    shortcut.Key = "+";
                else if (shortcut?.Key == "OemMinus")
                    shortcut.Key = "-";

                shortcutkey = shortcutkey + (shortcut?.Key ?? string.Empty);
            }
            return shortcutkey;
        }

        /// <summary>
        /// This method is used to get teh shortcut value based on the name
        /// </summary>
        /// <param name="syncEngine"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public virtual Shortcut GetShortcutBasedonName(SyncEngine syncEngine, string name)
        {
            // Returns null when the settings hold no shortcut entries, when the lookup failed, or
            // when no shortcut has exactly this UniqueKey.
            var Shortcuts = GetAllDynamicShortcutsAsync(syncEngine, CancellationToken.None).Result?.Result;
            if (Shortcuts != null)
            {
                return Shortcuts.FirstOrDefault(i => i.UniqueKey == name);
            }
            else
            {
                return null;
            }
            
        }

        /// <summary>
        /// Below lines used to interchage the shortcut key type
        /// </summary>
        /// <param name="syncEngine"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public ShortcutKey GetShortcutKey(SyncEngine syncEngine, string name)
        {
            // Modifiers are collected only when the stored key parses as a Key enum name such as
            // "OemPlus"; otherwise they stay None. ModifierKeys is a flags enum, so Shift with
            // Ctrl prints as "Control, Shift" and no modifiers prints as "None".
            ShortcutKey shortcutKey = new ShortcutKey();
            var Shortcut = GetShortcutBasedonName(syncEngine, name);
            Key key = Key.None;
            ModifierKeys modifierKeys = ModifierKeys.None;
            var parseResult = Shortcut != null && Enum.TryParse(Shortcut.Key, out key);
            if (parseResult)
            {
                if (Shortcut.Shift)
                {
                    modifierKeys |= ModifierKeys.Shift;
                }
                if (Shortcut.Ctrl)
                {
                    modifierKeys |= ModifierKeys.Control;
                }
                if (Shortcut.Alt)
                {
                    modifierKeys |= ModifierKeys.Alt;
                }
            }
            // The raw stored key is returned even when parsing failed, and without the character
            // swap that GetKey does.
            shortcutKey.Key = Shortcut != null ? Shortcut.Key : String.Empty;
            shortcutKey.Modifiers = modifierKeys.ToString();
            return shortcutKey;
        }
    }
}
