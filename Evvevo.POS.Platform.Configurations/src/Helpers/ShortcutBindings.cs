/*
 * Turns stored shortcut records into WPF key bindings for one view. GetBindingCollection asks
 * GetShortcutEntries for the records whose ClassNameSpace matches, then maps each record's Name to
 * a command on the ConfigurationViewModel. The key gesture comes from
 * ShortCutHelper.GetKeyGesture, and menu commands also get a CommandParameter naming the menu to
 * open. Both methods block on async calls through .Result, so the whole build runs on the calling
 * thread. The class holds no fields, so each call starts from its arguments and returns a fresh
 * collection.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.Platform.Configurations.ViewModel;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Input;

namespace Evvevo.POS.Platform.Configurations.Helpers
{
    /// <summary>
    /// Stateless, so calls for different views or repeated calls for the same view do not affect
    /// each other.
    /// </summary>
    public static class ShortcutBindings
    {
        /// <summary>
        /// Builds key bindings from the stored shortcuts whose ClassNameSpace equals
        /// classNameSpace. Any exception ends the build early and returns the bindings added so
        /// far, so a bad entry drops itself and every entry after it.
        /// </summary>
        public static InputBindingCollection GetBindingCollection(ConfigurationViewModel configurationViewModel, string classNameSpace)
        {
            // Created outside the try so the catch can still return whatever bindings were added
            // before a failure.
            InputBindingCollection inputBindings = new InputBindingCollection();
            // Failures from the repository call, from any GetKeyGesture(...).Result, or from a
            // null entry in the list all land in the bare catch below.
            try
            {
                // configurationViewModel is dereferenced here before the null check below, so a
                // null view model throws and the catch returns an empty collection.
                var dynamicShortcuts = GetShortcutEntries(configurationViewModel.SyncEngine, classNameSpace);
                // A null list means the repository returned no collection; the loop is skipped and
                // the empty collection is returned.
                if (dynamicShortcuts != null && configurationViewModel != null)
                {
                    // Names are matched case-sensitively except "createNew" and "checkout", which
                    // ignore case. An unrecognised name is skipped without a binding.
                    foreach (var item in dynamicShortcuts)
                    {
                        // Only one branch can match a given entry. Two entries with the same name
                        // each add their own binding, because nothing checks for duplicates. The
                        // list order from GetShortcutEntries is the order the bindings are added.
                        if (item.Name == "sales")
                        {
                            // Menu shortcuts share MenuAction and differ only in CommandParameter,
                            // which tells the command which menu to open.
                            KeyBinding saleClicktoCreateInvoiceModel = new KeyBinding(
                            configurationViewModel?.MenuAction,
                            ShortCutHelper.GetKeyGesture(item).Result
                            )
                            {
                                CommandParameter = AppSettings.MenuList.Sales
                            };
                            // The gesture's .Result is read before the KeyBinding exists, so a
                            // faulted gesture task throws before anything is added for this entry.
                            inputBindings.Add(saleClicktoCreateInvoiceModel);
                        }
                        else if (item.Name == "transactions")
                        {
                            // Variable names in these branches do not match what they bind. Only
                            // the Name test and the CommandParameter decide which menu the key
                            // opens.
                            KeyBinding createQuickCustomer = new KeyBinding(
                                configurationViewModel?.MenuAction,
                                ShortCutHelper.GetKeyGesture(item).Result)
                            {
                                CommandParameter = AppSettings.MenuList.Transactions
                            };
                            inputBindings.Add(createQuickCustomer);
                        }
                        else if (item.Name == "sessions")
                        {
                            // "sessions" maps to MenuList.Session, the singular member.
                            KeyBinding showCreateCustomerScreen = new KeyBinding(
                                configurationViewModel?.MenuAction,
                                ShortCutHelper.GetKeyGesture(item).Result)
                            {
                                CommandParameter = AppSettings.MenuList.Session
                            };
                            inputBindings.Add(showCreateCustomerScreen);
                        }
                        else if (item.Name == "openProfilePanel")
                        {
                            // No CommandParameter is set, so the command receives null as its
                            // parameter.
                            KeyBinding settingsViewModelBinding = new KeyBinding(
                            configurationViewModel?.SettingsClickCommand,
                            ShortCutHelper.GetKeyGesture(item).Result
                            );
                            // A faulting GetKeyGesture here, as in every branch, stops the loop.
                            // Entries later in the list get no binding.
                            inputBindings.Add(settingsViewModelBinding);
                        }
                        else if (item.Name == "incrementalSync")
                        {
                            // Binds a parameterless command; the gesture is the only data taken
                            // from the entry.
                            KeyBinding executeIncrementalSync = new KeyBinding(
                                 configurationViewModel?.IncrementalSyncClickCommand,
                                 ShortCutHelper.GetKeyGesture(item).Result
                                 );
                            inputBindings.Add(executeIncrementalSync);
                        }
                        else if (item.Name == "openSidePanel")
                        {
                            // "openSidePanel" goes to MenusettingsClickCommand, not to MenuAction.
                            KeyBinding openMenuClickCommand = new KeyBinding(
                                configurationViewModel?.MenusettingsClickCommand,
                                ShortCutHelper.GetKeyGesture(item).Result
                                );
                            inputBindings.Add(openMenuClickCommand);
                        }
                        else if (item.Name == "exitApp")
                        {
                            // "exitApp" binds AppExitCommand, whatever the variable name says.
                            KeyBinding minimizeApp = new KeyBinding(
                                configurationViewModel?.AppExitCommand,
                                ShortCutHelper.GetKeyGesture(item).Result
                                );
                            inputBindings.Add(minimizeApp);
                        }
                        else if (item.Name == "viewShortcuts")
                        {
                            // This is the only binding that uses HelpMenuAction; its parameter
                            // comes from HelpMenuList rather than MenuList.
                            KeyBinding viewShortcutsMenu = new KeyBinding(
                                configurationViewModel?.HelpMenuAction,
                                ShortCutHelper.GetKeyGesture(item).Result)
                            {
                                CommandParameter = AppSettings.HelpMenuList.ShortcutHelp
                            };
                            inputBindings.Add(viewShortcutsMenu);
                        }
                        else if (item.Name == "openSession")
                        {
                            // This branch and the cash branches use configurationViewModel without
                            // the null-conditional operator; it is already known to be non-null
                            // inside this block.
                            KeyBinding openSessionCommand = new KeyBinding(
                                configurationViewModel.CreateSessionCommand,
                                ShortCutHelper.GetKeyGesture(item).Result
                                );
                            inputBindings.Add(openSessionCommand);
                        }
                        else if (item.Name == "closeSession")
                        {
                            // Opening and closing a session use two separate commands, unlike cash
                            // in and cash out.
                            KeyBinding closeSessionCommand = new KeyBinding(
                                configurationViewModel.CloseSessionCommand,
                                ShortCutHelper.GetKeyGesture(item).Result
                                );
                            inputBindings.Add(closeSessionCommand);
                        }
                        else if (item.Name == "cashIn")
                        {
                            // Both cash in and cash out go through CashOutCommand; the "cashIn" or
                            // "cashOut" parameter is the only thing that separates them.
                            KeyBinding cashInCommand = new KeyBinding(
                                configurationViewModel.CashOutCommand,
                                ShortCutHelper.GetKeyGesture(item).Result)
                            {
                                CommandParameter = "cashIn"
                            };
                            inputBindings.Add(cashInCommand);
                        }
                        else if (item.Name == "cashOut")
                        {
                            // The string parameter here must match what CashOutCommand checks;
                            // changing either text changes which action runs.
                            KeyBinding cashOutCommand = new KeyBinding(
                                configurationViewModel.CashOutCommand,
                                ShortCutHelper.GetKeyGesture(item).Result)
                            {
                                CommandParameter = "cashOut"
                            };
                            inputBindings.Add(cashOutCommand);
                        }
                        else if (item.Name.Equals("createNew", System.StringComparison.OrdinalIgnoreCase))
                        {
                            // Matched ignoring case, so "CreateNew" or "CREATENEW" both reach this
                            // branch. A null Name passes every == test above without throwing. It
                            // then throws at the Equals call just before this branch, which ends
                            // the whole build.
                            KeyBinding created = new KeyBinding(
                                configurationViewModel?.TriggerCreatenewAction,
                                ShortCutHelper.GetKeyGesture(item).Result
                                );
                            inputBindings.Add(created);
                        }
                        else if (item.Name == "createOrder")
                        {
                            // "createOrder" and "salesOrder" both pass MenuList.SalesOrder, so two
                            // different gestures can open the same menu.
                            KeyBinding createOrder = new KeyBinding(
                                configurationViewModel?.MenuAction,
                                ShortCutHelper.GetKeyGesture(item).Result)
                            {
                                CommandParameter = AppSettings.MenuList.SalesOrder
                            };
                            inputBindings.Add(createOrder);
                        }
                        else if (item.Name == "salesOrder")
                        {
                            KeyBinding salesOrder = new KeyBinding(
                                configurationViewModel?.MenuAction,
                                ShortCutHelper.GetKeyGesture(item).Result)
                            {
                                CommandParameter = AppSettings.MenuList.SalesOrder
                            };
                            inputBindings.Add(salesOrder);
                        }
                        else if (item.Name == "generateInvoice")
                        {
                            // "generateInvoice" opens MenuList.Invoice, while "invoices" below
                            // opens MenuList.SaleInvoice; the two are different menus.
                            KeyBinding generateInvoice = new KeyBinding(
                                configurationViewModel?.MenuAction,
                                ShortCutHelper.GetKeyGesture(item).Result)
                            {
                                CommandParameter = AppSettings.MenuList.Invoice
                            };
                            inputBindings.Add(generateInvoice);
                        }
                        else if (item.Name == "createCollectionEntry")
                        {
                            KeyBinding createCollectionEntry = new KeyBinding(
                                configurationViewModel?.MenuAction,
                                ShortCutHelper.GetKeyGesture(item).Result)
                            {
                                CommandParameter = AppSettings.MenuList.CollectionEntry
                            };
                            inputBindings.Add(createCollectionEntry);
                        }
                        else if (item.Name == "invoices")
                        {
                            // The variable name mentions creating an invoice, but the binding only
                            // opens the SaleInvoice menu through MenuAction.
                            KeyBinding invoiceClicktoCreateInvoiceModel = new KeyBinding(
                                configurationViewModel?.MenuAction,
                                ShortCutHelper.GetKeyGesture(item).Result)
                            {
                                CommandParameter = AppSettings.MenuList.SaleInvoice
                            };
                            inputBindings.Add(invoiceClicktoCreateInvoiceModel);
                        }
                        else if (item.Name.Equals("checkout", System.StringComparison.OrdinalIgnoreCase))
                        {
                            // MenuAction is bound with no CommandParameter, unlike the other
                            // MenuAction bindings, so the command receives null.
                            KeyBinding checkoutCommand = new KeyBinding(
                                 configurationViewModel?.MenuAction,
                                 ShortCutHelper.GetKeyGesture(item).Result
                                 );
                            // Entries matching none of the names above fall through here without a
                            // binding and without any error.
                            inputBindings.Add(checkoutCommand);
                        }
                    }
                }
                // Also reached when the list was null or empty, giving an empty collection.
                return inputBindings;
            }
            catch
            {
                // The caller gets the same type back on failure. It cannot tell a partial
                // collection from a complete one.
                return inputBindings;
            }

        }

        /// <summary>
        /// Returns the stored shortcuts whose ClassNameSpace equals classNameSpace exactly, or null
        /// when the repository yields no collection. An empty list means nothing matched.
        /// </summary>
        private static List<Shortcut> GetShortcutEntries(SyncEngine.Helpers.SyncEngine syncEngine, string classNameSpace)
        {
            // Blocks on the async call through .Result. The second .Result is taken on the value
            // the task returned; the null-conditional operator turns a null value into a null
            // sequence instead of throwing.
            IEnumerable<Shortcut> shortcuts = new ShortcutRepositryAccess().GetAllDynamicShortcutsAsync(syncEngine, CancellationToken.None).Result?.Result;
            // Null here means either the outer or the inner result was null. Both cases return
            // null, which the caller treats as "no shortcuts".
            if (shortcuts != null)
            {
                // ToList keeps the repository's order and FindAll filters it with ordinal,
                // case-sensitive ==. For example, "A.B" does not match "a.b". A null
                // classNameSpace matches only entries whose ClassNameSpace is also null.
                return shortcuts.ToList().FindAll(i => i.ClassNameSpace == classNameSpace);
            }
            else
                return null;
        }
    }
}
