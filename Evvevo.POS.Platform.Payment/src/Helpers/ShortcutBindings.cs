/*
 * Turns shortcut records, loaded through ShortcutRepositryAccess with the sync engine, into WPF
 * key bindings and display text for the payment screens. GetExtensionKey builds text such as "Ctrl
 * + Alt + P" for one extension's shortcut. GetBindingCollection takes the records that
 * GetShortcutEntries filters by class namespace and binds three known unique keys to commands on
 * the QR payment view model. Each binding is made only when the caller's filter list names that
 * key. Repository tasks are waited on synchronously through Result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Input;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Evvevo.POS.Platform.Payment.ViewModel;
using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;

namespace Evvevo.POS.Platform.Payment.Helpers
{
    public static class ShortcutBindings
    {
        /// <summary>
        /// Hands the lookup straight to the repository's GetKey for the named shortcut.
        /// </summary>
        public static string GetKey(SyncEngine.Helpers.SyncEngine syncEngine, string name)
        {
            ShortcutRepositry shortcutRepositry = new ShortcutRepositryAccess();
            return shortcutRepositry.GetKey(syncEngine, name);
        }

        /// <summary>
        /// Returns an empty string when there is no shortcut list or when no record matches all
        /// three tests: the extension name, the IsExtension flag, and the module name compared
        /// without regard to case.
        /// </summary>
        public static string GetExtensionKey(SyncEngine.Helpers.SyncEngine syncEngine, string extensionName, string moduleName)
        {
            var key = string.Empty;
            var extensionShortcutList = new ShortcutRepositryAccess().GetAllDynamicShortcutsAsync(syncEngine, CancellationToken.None).Result?.Result;
            if (extensionShortcutList != null)
            {
                var shortcut = extensionShortcutList.ToList()?.FirstOrDefault(i => i.ExtensionName == extensionName && i.IsExtension &&
                  i.UniqueKey.Equals(moduleName, StringComparison.OrdinalIgnoreCase));
                if (shortcut != null)
                {
                    // Modifiers are appended in the fixed order Shift, Ctrl, Alt, each followed by
                    // " + ". For example, Ctrl and Alt set with key "P" give "Ctrl + Alt + P".
                    if (shortcut.Shift) { key = key + "Shift" + " + "; }
                    if (shortcut.Ctrl) { key = key + "Ctrl" + " + "; }
                    if (shortcut.Alt) { key = key + "Alt" + " + "; }
                    // The same record is searched for again to read its Key. Because + binds
                    // tighter than ??, the fallback only guards the joined string. A null Key
                    // therefore adds nothing and leaves just the modifier text.
                    key = key + extensionShortcutList.ToList()?.FirstOrDefault(i => i.ExtensionName == extensionName && i.IsExtension &&
                      i.UniqueKey.Equals(moduleName, StringComparison.OrdinalIgnoreCase))?.Key ?? string.Empty;
                }
            }
            return key;
        }

        /// <summary>
        /// Any exception while loading or binding is swallowed, and the bindings added up to that
        /// point are returned. The caller always gets a collection, possibly empty, and never an
        /// error.
        /// </summary>
        public static InputBindingCollection GetBindingCollection(PaymentLibViewModel paymentLibViewModel, string classNameSpace, bool isGlobal, List<string> filters)
        {
            var inputBindingCollection = new InputBindingCollection();
            try
            {
                var shortcutEntries = GetShortcutEntries(paymentLibViewModel.SyncEngine, classNameSpace, isGlobal);
                if (shortcutEntries != null)
                {
                    foreach (var shortcut in shortcutEntries)
                    {
                        // "checkStatus" must match exactly, both on the record and in the filter
                        // list. It binds to the QR view model's CheckStatusCommand.
                        if (shortcut.UniqueKey == "checkStatus" && filters.Contains("checkStatus") && paymentLibViewModel.IntegratedPaymentQRViewModel != null)
                        {
                            var keyBinding = new KeyBinding(paymentLibViewModel.IntegratedPaymentQRViewModel?.CheckStatusCommand, ShortCutHelper.GetKeyGesture(shortcut).Result);
                            inputBindingCollection.Add(keyBinding);
                        }
                        else if (shortcut.UniqueKey == "CancelTransaction" && filters.Contains("CancelTransaction") && paymentLibViewModel.IntegratedPaymentQRViewModel != null
                            && paymentLibViewModel.PaymentBase.PaymentWrapper.Payment.ProcessingType == "payment_link"
                            && paymentLibViewModel.IntegratedPaymentQRViewModel.PayuIntegrationViewModel != null)
                        {
                            // This binding also needs a ProcessingType of "payment_link" and a
                            // Payu integration view model. Its command comes from that nested view
                            // model, not from the QR view model itself.
                            var keyBinding = new KeyBinding(paymentLibViewModel.IntegratedPaymentQRViewModel?.PayuIntegrationViewModel.CancelTransactionCommand, ShortCutHelper.GetKeyGesture(shortcut).Result);
                            inputBindingCollection.Add(keyBinding);
                        }
                        else if (shortcut.UniqueKey.Equals("cancelTask", StringComparison.OrdinalIgnoreCase) && filters.Contains("cancelTask") && paymentLibViewModel.IntegratedPaymentQRViewModel != null)
                        {
                            // The record's unique key is compared without regard to case, but the
                            // filters must contain "cancelTask" exactly. A stored "ESC" is
                            // rewritten to "Escape" before the gesture is built, which changes the
                            // shortcut record object itself.
                            if (shortcut.Key.Equals("ESC", StringComparison.OrdinalIgnoreCase)) { shortcut.Key = "Escape"; }
                            var keyBinding = new KeyBinding(paymentLibViewModel.IntegratedPaymentQRViewModel?.CancelTransactionCommand, ShortCutHelper.GetKeyGesture(shortcut).Result);
                            inputBindingCollection.Add(keyBinding);
                        }
                    }
                }
                return inputBindingCollection;
            }
            catch
            {
                return inputBindingCollection;
            }
        }

        /// <summary>
        /// Returns null when the repository yields no result. Otherwise it returns the records
        /// whose ClassNameSpace equals the given namespace exactly, which may be an empty list.
        /// </summary>
        private static List<CoreHelper.DataBase.Models.Shortcut> GetShortcutEntries(SyncEngine.Helpers.SyncEngine syncEngine, string classNameSpace, bool isGlobal)
        {
            var operationResult = new ShortcutRepositryAccess().GetAllDynamicShortcutsAsync(syncEngine, CancellationToken.None).Result;
            if (operationResult?.Result != null)
            {
                var shortcuts = (operationResult.Result.ToList()).FindAll(i => i.ClassNameSpace == classNameSpace);
                return shortcuts;
            }
            else
            {
                return null;
            }
        }
    }
}
