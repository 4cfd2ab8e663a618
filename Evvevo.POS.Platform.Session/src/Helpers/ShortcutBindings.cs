/*
 * Builds WPF key bindings for one view from stored shortcut records, wiring each recognised
 * shortcut name to a command on either the session view model or the cash-out view model.
 * GetBindingCollection takes the sync engine from whichever view model is supplied and asks
 * GetShortcutEntries for the records whose ClassNameSpace equals the given string. It then walks
 * those records through one if/else chain keyed on the entry name, which view model is present,
 * the cash-in/out permission flags and the filters list. Both the repository call and every
 * gesture lookup are waited on synchronously through Result. Any exception returns whatever
 * bindings were added up to that point.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.DomainHelper;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.Platform.Session.ViewModel;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Input;


namespace Evvevo.POS.Platform.Session.Helpers
{
    public static class ShortcutBindings
    {
        /// <summary>
        /// Get Binding Collection 
        /// </summary>
        /// <param name="classNameSpace">Namespace of the view to which the shortcuts has to be binded</param>
        /// <param name="sessionViewModel">Session view model</param>
        /// <param name="cashOutViewModel">Cash Out view model</param>
        /// <returns>Input binding collection for the input bindings of window</returns>
        public static InputBindingCollection GetBindingCollection(string classNameSpace, List<string> filters,
            SessionViewModel sessionViewModel = null, CashOutViewModel cashOutViewModel = null)
        {
            // Created outside the try so the catch can still return the partly filled collection.
            InputBindingCollection shortcutBindings = new InputBindingCollection();
            try
            {
                // The session view model takes precedence when both are given; when both are null
                // this dereference throws and the catch returns the empty collection.
                SyncEngine.Helpers.SyncEngine syncEngine = sessionViewModel != null ? sessionViewModel.SyncEngine : ((CashOutViewModel)cashOutViewModel).Content.SyncEngine;
                List<Shortcut> shortcutEntries = GetShortcutEntries(syncEngine, classNameSpace);
                // A null list means the repository gave nothing back, so the empty collection is
                // returned.
                if (shortcutEntries != null)
                {
                    // Each entry goes into at most one branch, the first whose condition holds;
                    // unknown names are skipped, and two entries with the same name both produce
                    // bindings.
                    foreach (Shortcut entry in shortcutEntries)
                    {
                        // Menu shortcuts all share MenuAction and differ only in CommandParameter,
                        // which is the name of the MenuList value the command should open.
                        if (entry.Name == "sales" && sessionViewModel != null)
                        {
                            // GetKeyGesture is asynchronous; Result blocks here until the gesture
                            // is available.
                            KeyBinding salesKeyBinding = new KeyBinding(sessionViewModel.MenuAction, ShortCutHelper.GetKeyGesture(entry).Result) { CommandParameter = AppSettings.MenuList.Sales.ToString() };
                            shortcutBindings.Add(salesKeyBinding);
                        }
                        else if (entry.Name == "transactions" && sessionViewModel != null)
                        {
                            KeyBinding transactionKeyBinding = new KeyBinding(sessionViewModel.MenuAction, ShortCutHelper.GetKeyGesture(entry).Result) { CommandParameter = AppSettings.MenuList.Transactions.ToString() };
                            shortcutBindings.Add(transactionKeyBinding);
                        }
                        else if (entry.Name == "settings" && sessionViewModel != null)
                        {
                            KeyBinding settingsKeyBinding = new KeyBinding(sessionViewModel.MenuAction, ShortCutHelper.GetKeyGesture(entry).Result) { CommandParameter = AppSettings.MenuList.Configuration.ToString() };
                            shortcutBindings.Add(settingsKeyBinding);
                        }
                        else if (entry.Name == "openSession" && sessionViewModel != null)
                        {
                            // Session commands such as this one take no parameter.
                            KeyBinding openSessionBinding = new KeyBinding(sessionViewModel.SessionCommand, ShortCutHelper.GetKeyGesture(entry).Result);
                            shortcutBindings.Add(openSessionBinding);

                        }
                        else if (entry.Name == "closeSession" && sessionViewModel != null)
                        {
                            KeyBinding closeSessionBinding = new KeyBinding(sessionViewModel?.CloseSessionCommand, ShortCutHelper.GetKeyGesture(entry).Result);
                            shortcutBindings.Add(closeSessionBinding);

                        }
                        else if (entry.Name == "cashIn" && AppSettings.WebReporter.ConfigurationFactory?.AllowUserCashIn == 1 && sessionViewModel != null)
                        {
                            // Added only when AllowUserCashIn equals 1; a null
                            // ConfigurationFactory makes the comparison false, so no binding is
                            // created. Cash-in and cash-out share CashOutCommand and are told
                            // apart by the string parameter.
                            KeyBinding cashInBinding = new KeyBinding(sessionViewModel.CashOutCommand, ShortCutHelper.GetKeyGesture(entry).Result) { CommandParameter = "cashIn" };
                            shortcutBindings.Add(cashInBinding);
                        }
                        else if (entry.Name == "cashOut" && AppSettings.WebReporter.ConfigurationFactory?.AllowUserCashOut == 1 && sessionViewModel != null)
                        {
                            KeyBinding cashOutBinding = new KeyBinding(sessionViewModel.CashOutCommand, ShortCutHelper.GetKeyGesture(entry).Result) { CommandParameter = "cashOut" };
                            shortcutBindings.Add(cashOutBinding);
                        }
                        else if (entry.Name == "cashIn" && AppSettings.WebReporter.ConfigurationFactory?.AllowUserCashIn == 1 && cashOutViewModel != null)
                        {
                            // Reached only when the session branch above did not match, that is,
                            // when the flag is 1 and no session view model was passed, so the
                            // binding targets CashOutSwitch instead.
                            KeyBinding cashInBinding = new KeyBinding(cashOutViewModel.CashOutSwitch, ShortCutHelper.GetKeyGesture(entry).Result) { CommandParameter = "cashIn" };
                            shortcutBindings.Add(cashInBinding);
                        }
                        else if (entry.Name == "cashOut" && AppSettings.WebReporter.ConfigurationFactory?.AllowUserCashOut == 1 && cashOutViewModel != null)
                        {
                            KeyBinding cashOutBinding = new KeyBinding(cashOutViewModel.CashOutSwitch, ShortCutHelper.GetKeyGesture(entry).Result) { CommandParameter = "cashOut" };
                            shortcutBindings.Add(cashOutBinding);
                        }
                        else if (entry.Name == "sessionCashActivity" && sessionViewModel != null)
                        {
                            // sessionCashActivity and sessionSummary bind their own click commands
                            // with no parameter.
                            KeyBinding quickViewActivityBinding = new KeyBinding(sessionViewModel.CashActivityClickCommand, ShortCutHelper.GetKeyGesture(entry).Result);
                            shortcutBindings.Add(quickViewActivityBinding);
                        }
                        else if (entry.Name == "sessionSummary" && sessionViewModel != null)
                        {
                            KeyBinding summaryActivityBinding = new KeyBinding(sessionViewModel.OverViewClickCommand, ShortCutHelper.GetKeyGesture(entry).Result);
                            shortcutBindings.Add(summaryActivityBinding);
                        }
                        else if (entry.Name == "viewShortcuts" && sessionViewModel != null)
                        {
                            // Goes through HelpMenuAction rather than MenuAction, with the
                            // ShortcutHelp entry name as the parameter.
                            KeyBinding viewShortcut = new KeyBinding(sessionViewModel.HelpMenuAction, ShortCutHelper.GetKeyGesture(entry).Result) { CommandParameter = AppSettings.HelpMenuList.ShortcutHelp.ToString() };
                            shortcutBindings.Add(viewShortcut);
                        }
                         else if (entry.Name == "createOrder" && sessionViewModel != null)
                        {

                            // createOrder and salesOrder both open the SalesOrder menu item, so
                            // either stored name gives the same result.
                            KeyBinding orderKeyBinding = new KeyBinding(sessionViewModel.MenuAction, ShortCutHelper.GetKeyGesture(entry).Result) { CommandParameter = AppSettings.MenuList.SalesOrder.ToString() };
                            shortcutBindings.Add(orderKeyBinding);
                        }
                        else if (entry.Name == "salesOrder" && sessionViewModel != null)
                        {
                            KeyBinding salesOrderKeyBinding = new KeyBinding(sessionViewModel.MenuAction, ShortCutHelper.GetKeyGesture(entry).Result) { CommandParameter = AppSettings.MenuList.SalesOrder.ToString() };
                            shortcutBindings.Add(salesOrderKeyBinding);
                        }
                        else if (entry.Name == "generateInvoice" && sessionViewModel != null)
                        {
                            // generateInvoice opens Invoice, while invoices below opens
                            // SaleInvoice.
                            KeyBinding generateInvoiceKeyBinding = new KeyBinding(sessionViewModel.MenuAction, ShortCutHelper.GetKeyGesture(entry).Result) { CommandParameter = AppSettings.MenuList.Invoice.ToString() };
                            shortcutBindings.Add(generateInvoiceKeyBinding);
                        }
                        else if (entry.Name == "invoices" && sessionViewModel != null)
                        {
                            KeyBinding InvoicesKeyBinding = new KeyBinding(sessionViewModel.MenuAction, ShortCutHelper.GetKeyGesture(entry).Result) { CommandParameter = AppSettings.MenuList.SaleInvoice.ToString() };
                            shortcutBindings.Add(InvoicesKeyBinding);
                        }
                        else if (entry.Name.Equals("createNew", System.StringComparison.OrdinalIgnoreCase) && sessionViewModel != null)
                        {
                            // Unlike the other names, this one is matched case-insensitively, so
                            // "CreateNew" or "CREATENEW" also bind. The parameter is the enum
                            // value itself, not its string name.
                            KeyBinding openAccessCode = new KeyBinding(sessionViewModel?.CreateNewCommand, ShortCutHelper.GetKeyGesture(entry).Result)
                            {
                                CommandParameter = AppSettings.HelpMenuList.ShortcutHelp
                            };
                            shortcutBindings.Add(openAccessCode);
                        }
                        else if (entry.Name == "sessionCashTxnPrinting" && filters.Contains("sessionPrint") && sessionViewModel != null)
                        {
                            // Applies only when the caller's filters contain "sessionPrint". Name
                            // equality is checked first, so a null filters list throws only for a
                            // sessionCashTxnPrinting entry, and the catch then returns the
                            // bindings built so far.
                            KeyBinding PrintTxt = new KeyBinding(sessionViewModel.PrintClickCommand, ShortCutHelper.GetKeyGesture(entry).Result);
                            shortcutBindings.Add(PrintTxt);
                        }
                        else if (entry.Name == "sessionCashTxnPrinting" && cashOutViewModel != null)
                        {
                            // Reached when no session binding was made for this entry and a
                            // cash-out view model exists. The gesture comes from the view model's
                            // PrintShortcut, not from the entry, and the parameter is whatever
                            // SelectedCashoutActivity holds when the binding is built.
                            KeyBinding CashOutPrintTxt = new KeyBinding(cashOutViewModel.CashOutPrintCommand, ShortCutHelper.GetKeyGesture(cashOutViewModel.PrintShortcut).Result) { CommandParameter = cashOutViewModel.SelectedCashoutActivity };
                            shortcutBindings.Add(CashOutPrintTxt);
                        }
                    }
                }
                // The returned collection may be empty when nothing matched or no records were
                // found.
                return shortcutBindings;
            }
            catch
            {
                // Every exception is swallowed, so callers cannot tell a failure from a view that
                // has no shortcuts.
                return shortcutBindings;
            }
        }

        /// <summary>
        /// Get Shortcut Entries
        /// </summary>
        /// <param name="syncEngine"> SyncEngine object</param>
        /// <param name="classNameSpace">Namespace of the view to which the shortcuts has to be binded</param>
        /// <returns>Shortcut Entries</returns>
        private static List<Shortcut> GetShortcutEntries(SyncEngine.Helpers.SyncEngine syncEngine, string classNameSpace)
        {
            // A new repository instance is made on each call.
            ShortcutRepositry shortcutRepository = new ShortcutRepositryAccess();
            // The outer Result blocks on the task; the inner Result reads the list from the
            // returned wrapper, giving null when the wrapper itself is null.
            IEnumerable<Shortcut> shortcutList = shortcutRepository.GetAllDynamicShortcutsAsync(syncEngine, CancellationToken.None).Result?.Result;
            if (shortcutList != null)
            {
                // Matching is exact and case-sensitive, and no match gives an empty list rather
                // than null.
                return shortcutList.ToList().FindAll(i => i.ClassNameSpace == classNameSpace);
            }
            // Null here tells the caller that no shortcut list was obtained.
            return null;
        }
    }
}
