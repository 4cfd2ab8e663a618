/*
 * Builds WPF key bindings for the retail sales screen from stored shortcut records.
 * GetShortcutEntries blocks on the repository's asynchronous load, keeps the records whose
 * ClassNameSpace matches the caller's, and appends a fixed Shift+Down entry. GetBindingCollection
 * then turns recognised record names into KeyBindings on the matrix, dynamic assembly or serial
 * view models, but only for names the caller lists in filters. Any exception ends the loop and
 * returns the bindings added so far.
 */
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.Platform.SalesRetail.Helper;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Evvevo.POS.Core;
using System.Linq;
using System.Windows.Input;
using System.Collections.Generic;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;
using System.Threading;

namespace Evvevo.POS.Platform.SalesRetail.Helpers
{
    public static class ShortcutBindings
    {
        public static InputBindingCollection GetBindingCollection(RetailSalesMediater reailSalesViewModel, string classNameSpace, bool isGlobal,List<string> filters)
        {

            InputBindingCollection bindingCollection = new InputBindingCollection();

            try
            {
                // A null result here means the repository produced no shortcut list, and an empty
                // collection is returned.
                var entries = GetShortcutEntries(reailSalesViewModel.Model.Model.SyncEngine, classNameSpace, isGlobal);

                if (entries != null)
                {

                    foreach (var item in entries)
                    {
                        // A record needs both a matching name and that name in filters. A record
                        // whose name is in filters but matches no branch adds nothing.
                        if (item.Name == "MatrixSearch" && filters.Contains("MatrixSearch"))
                        {
                            // GetKeyGesture is awaited synchronously through Result. If
                            // MatrixViewModel is null, the null-conditional chain passes a null
                            // command into the binding instead of throwing.
                            var bind = new KeyBinding(reailSalesViewModel?.MatrixViewModel?.SearchCommand, ShortCutHelper.GetKeyGesture(item).Result);
                            bindingCollection.Add(bind);
                        }
                        else if (item.Name == "MatrixCartFocus" && filters.Contains("MatrixCartFocus"))
                        {
                            var bind = new KeyBinding(reailSalesViewModel?.MatrixViewModel?.MatrixCartFocus, ShortCutHelper.GetKeyGesture(item).Result);
                            bindingCollection.Add(bind);
                        }
                        else if (item.Name == "DynamicAssemblySpaceSelection" && filters.Contains("DynamicAssemblySpaceSelection"))
                        {
                            var bind = new KeyBinding(reailSalesViewModel?.DynamicAssemblyViewModel?.TabCheckCommand, ShortCutHelper.GetKeyGesture(item).Result);
                            bindingCollection.Add(bind);
                        }
                        else if (item.Name == "SerialViewSearch" && filters.Contains("SerialViewSearch"))
                        {
                            var bind = new KeyBinding(reailSalesViewModel?.SerialViewModel?.SearchCommand, ShortCutHelper.GetKeyGesture(item).Result);
                            bindingCollection.Add(bind);
                        }
                        else if (item.Name == "SerialViewFocus" && filters.Contains("SerialViewFocus"))
                        {
                            var bind = new KeyBinding(reailSalesViewModel?.SerialViewModel?.SerialCartFocus, ShortCutHelper.GetKeyGesture(item).Result);
                            bindingCollection.Add(bind);
                        }
                    }
                }


                // Bindings are returned in the order their records appear in entries.
                return bindingCollection;
            }

            catch
            {
                // On any failure, including one thrown by a gesture lookup, the partially filled
                // collection is still returned.
                return bindingCollection;
            }

        }

        static List<Shortcut> GetShortcutEntries(SyncEngine.Helpers.SyncEngine syncEngine,string classNameSpace, bool isGlobal)
        {
            // The first Result blocks on the task and the second reads the returned wrapper's
            // payload. A null wrapper yields null.
            var ShortcutEntries = new ShortcutRepositryAccess().GetAllDynamicShortcutsAsync(syncEngine, CancellationToken.None).Result?.Result;
            if (ShortcutEntries != null)
            {
                var shortcutEntries = ShortcutEntries.ToList().FindAll(i => i.ClassNameSpace == classNameSpace);
                // The appended record skips the namespace filter, so it is added for every caller.
                shortcutEntries.Add(new Shortcut() { ShortcutEntryId = 5, Key = Key.Down.ToString(), Shift = true, UniqueKey = "SalesCart", Name = "SalesCart" });
                return shortcutEntries;
            }
            else return null;
        }
    }
}
