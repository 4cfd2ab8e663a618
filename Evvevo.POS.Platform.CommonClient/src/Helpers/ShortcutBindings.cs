/*
 * Turns the shortcut rows stored for a view into WPF key bindings wired to commands held by the
 * main view model and its child view models. GetBindingCollection gets the rows of one view class
 * from GetShortcutEntries, which reads every shortcut through the repository, keeps the rows whose
 * ClassNameSpace matches and appends a fixed Shift+Down SalesCart row. Each row is then matched to
 * one command, and sometimes a command parameter, by its name, extension data, the caller's filter
 * strings, the cart type and app settings. Its gesture comes from ShortCutHelper. GetKey reads one
 * key text from the same repository. The class keeps no state, so every call rereads the database
 * and builds new bindings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.Platform.CommonClient.ViewModel;
using Evvevo.POS.Platform.Payment.Helpers;

namespace Evvevo.POS.Platform.CommonClient.Helpers
{
    /// <summary>
    /// Static and stateless, with nothing cached between calls. A returned collection reflects the
    /// rows, filters, settings and view-model objects only as they were when it was built.
    /// </summary>
    public static class ShortcutBindings
    {
        /// <summary>
        /// Builds the key bindings for one screen from its stored shortcut rows. Each row is tested
        /// against the branches below in order, and the first branch that matches binds it and
        /// moves on with continue. A row can therefore produce at most one binding, and reordering
        /// the branches changes which command wins when several could match the same name. For
        /// example, "search" goes to sales search, shortcut-screen search, collection entry, sale
        /// return, reprint or invoice search, depending on which branch matches first. Rows that
        /// match no branch are dropped without notice. When considerFilters is false, the branches
        /// guarded by "!considerFilters ||" bind whatever the filters contain. Branches that call
        /// filters.Contains without that guard always read filters, so a null list throws there.
        /// </summary>
        public static InputBindingCollection GetBindingCollection(MainViewModel mainViewModel, string classNameSpace, bool isGlobal, List<string> filters, bool considerFilters = false, bool isShortcutPage = false)
        {
            // Created before the try so that the catch can return whatever was added before a
            // failure. A new collection is made on every call and handed to the caller.
            var inputBindingCollection = new InputBindingCollection();

            // Any exception, including a null filters list, a missing view model in a chain
            // without null checks, or a failed database read, ends the loop early. The caller then
            // gets only the bindings added before the failure, with no error raised.
            try
            {
                // Blocks on the database read. A null result means no rows could be read, and the
                // method then returns an empty collection.
                var shortcutEntries = GetShortcutEntries(mainViewModel.SyncHelper.SyncEngine, classNameSpace, isGlobal);
                // When the read succeeds, GetShortcutEntries appends the SalesCart row after
                // filtering, so a non-null list here always holds at least one row.
                if (shortcutEntries != null)
                {
                    // Rows are visited in list order: the matching database rows first and the
                    // appended SalesCart row last. The first branch calls entry.Name.Equals on
                    // every row, so a row with a null Name throws there and ends the loop,
                    // dropping it and every row after it. Two rows with the same gesture both
                    // produce bindings, because nothing here removes duplicates.
                    foreach (var entry in shortcutEntries)
                    {
                        // Sales search focus is tried before the shortcut-screen search. On the
                        // sales view, when both filters are present, "search" always focuses the
                        // sales search box.
                        if (entry.Name.Equals("search") && filters.Contains("search")
                            && classNameSpace == "Evvevo.POS.Client.View.SalesView"
                            && mainViewModel?.SalesViewModel?.SearchViewModel != null)
                        {
                            // The gesture comes from an awaited Task read synchronously through
                            // Result, and the same pattern is used in every branch below.
                            var inputBinding = new KeyBinding(mainViewModel.SalesViewModel.SearchViewModel?.SearchFocusCommand,
                                ShortCutHelper.GetKeyGesture(entry)?.Result);
                            inputBindingCollection.Add(inputBinding);
                            // The continue is what limits each row to one binding. Without it, a
                            // sales-view search row bound here would also reach the
                            // shortcut-screen search branch and the later search branches.
                            continue;
                        }

                        // Reached for a sales-view search row only when the branch above did not
                        // take it, that is, when the "search" filter is absent or the sales search
                        // view model is null.
                        if (entry.Name.Equals("search") && filters.Contains("shortcutScreenSearch")
                            && classNameSpace == "Evvevo.POS.Client.View.SalesView"
                            && mainViewModel?.SettingsBasicViewModel?.MenuViewModel?.ShortcutViewModel != null)
                        {
                            // The ?. before Result only turns a null task into a null gesture.
                            // WPF's KeyBinding constructor rejects a null command or a null
                            // gesture with ArgumentNullException, and the catch turns that into an
                            // early return of the partial collection.
                            var inputBinding = new KeyBinding(mainViewModel.SettingsBasicViewModel?.MenuViewModel?.ShortcutViewModel?.ShortcutscreenSearchCommand,
                                 ShortCutHelper.GetKeyGesture(entry)?.Result);
                            inputBindingCollection.Add(inputBinding);
                            continue;
                        }

                        // Exit is bound on every screen that has an exitApp row, regardless of
                        // filters.
                        if (entry.Name == "exitApp")
                        {
                            // The conditions tested before this one read filters only for rows
                            // named search, so an exitApp row binds even when the filters list is
                            // null.
                            var inputBinding = new KeyBinding(
                                mainViewModel.SettingsBasicViewModel.ExitCommand,
                                ShortCutHelper.GetKeyGesture(entry).Result
                            );
                            inputBindingCollection.Add(inputBinding);
                            continue;
                        }

                        // Pay is bound only on sales and sales-order carts, and never on the
                        // shortcut page. It is also skipped while a percentage discount or sales
                        // return proceed is in the filters, so those screens keep the key for
                        // their own use. Order carts bind Pay through saveOrder further down
                        // instead.
                        if (entry.Name == "otherPayments" && !filters.Contains("percentageDiscount") && !filters.Contains("salesReturnProceed")
                            && mainViewModel?.SalesViewModel?.PaymentViewModel != null
                            && ((mainViewModel?.SalesViewModel?.CartSegment?.CartType == CartType.Invoice
                            || mainViewModel?.SalesViewModel?.CartSegment?.CartType == CartType.SalesOrder) && !isShortcutPage)
                            )
                        {
                            // Example: an otherPayments row on an Invoice cart, with
                            // isShortcutPage false and neither blocking filter present, binds
                            // here. The same row with "salesReturnProceed" in the filters, or with
                            // isShortcutPage true, goes on to the later branches instead.
                            var inputBinding = new KeyBinding(mainViewModel.SalesViewModel.PaymentViewModel.PaymentLibraryInstance.PaymentLibViewModel.PayCommand,
                                ShortCutHelper.GetKeyGesture(entry).Result);
                            inputBindingCollection.Add(inputBinding);
                            continue;
                        }

                        // This row is the Shift+Down entry that GetShortcutEntries appends to
                        // every screen's list. It binds only where the caller asks for
                        // "SalesCart", and is dropped everywhere else.
                        if (entry.Name == "SalesCart" && filters.Contains("SalesCart"))
                        {
                            // Because GetShortcutEntries always appends the SalesCart row,
                            // Shift+Down focuses the bill grid on any screen whose filters include
                            // SalesCart, even when the database holds no SalesCart row.
                            var inputBinding = new KeyBinding(mainViewModel.SalesViewModel.BillGridViewModel.AssignFocusCommand,
                                ShortCutHelper.GetKeyGesture(entry).Result);
                            inputBindingCollection.Add(inputBinding);
                            continue;
                        }

                        // Payment extension rows become one binding per configured payment type.
                        // "Collection Due" is excluded on sales-order carts. This branch needs
                        // PaymentAvailableTypes to be loaded, because otherwise no payment type
                        // could be resolved for the row.
                        if (entry.ExtensionName != null && (!considerFilters || filters.Contains("Payments")) && !filters.Contains("salesReturnProceed")
                            && entry.ExtensionName.Equals("Payments", StringComparison.OrdinalIgnoreCase) && entry.IsExtension && PaymentHelper.PaymentAvailableTypes != null && (mainViewModel?.SalesViewModel?.CartSegment?.CartType != CartType.SalesOrder || entry.UniqueKey != "Collection Due"))
                        {
                            // Holds the matched payment type. It stays null when no entry in
                            // PaymentAvailableTypes matches the row's UniqueKey.
                            Evvevo.POS.WPF.Shared.ViewModel.ExtensionViewModel paymentType = null;
                            // The row's UniqueKey is matched against a different field depending
                            // on the login mode: CustomTypeName under third-party login access,
                            // UniqueName otherwise. Both comparisons ignore case.
                            if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
                            {
                                // FirstOrDefault takes the first match in list order, so two types
                                // whose CustomTypeName differs only by case resolve to whichever
                                // comes first. Calling Equals on a null CustomTypeName that is
                                // checked before the match throws and ends the loop.
                                paymentType = PaymentHelper.PaymentAvailableTypes?.FirstOrDefault(i =>
                                    i.CustomTypeName.Equals(entry.UniqueKey, StringComparison.OrdinalIgnoreCase));
                            }
                            else
                            {
                                // The same rule applies to UniqueName. For example, a row with
                                // UniqueKey "card" matches a type whose UniqueName is "CARD",
                                // because the comparison is OrdinalIgnoreCase.
                                paymentType = PaymentHelper.PaymentAvailableTypes?.FirstOrDefault(i =>
                                    i.UniqueName.Equals(entry.UniqueKey, StringComparison.OrdinalIgnoreCase));
                            }

                            // If no payment type matched, the binding is still added with a null
                            // CommandParameter, so PaymentShortcutCommand receives null for that
                            // key.
                            var inputBinding = new KeyBinding(
                                mainViewModel.SalesViewModel.PaymentShortcutCommand,
                                ShortCutHelper.GetKeyGesture(entry).Result)
                            {
                                CommandParameter = paymentType
                            };
                            // Each payment row that reaches this point adds exactly one binding. N
                            // such rows give N bindings that share one command and differ only in
                            // gesture and parameter. On a sales-order cart, a "Collection Due" row
                            // skips this branch and falls through to the later ones.
                            inputBindingCollection.Add(inputBinding);
                            continue;
                        }

                        // With considerFilters false, selectCustomer binds on any screen that has
                        // the row. With it true, the caller's filters must list "selectCustomer".
                        // Matching ignores case, so a row named SelectCustomer also binds here.
                        if (entry.Name.Equals("selectCustomer", StringComparison.OrdinalIgnoreCase)
                            && (!considerFilters || filters.Contains("selectCustomer")))
                        {
                            var inputBinding = new KeyBinding(mainViewModel.SalesViewModel.CustomerClickCommand,
                                ShortCutHelper.GetKeyGesture(entry).Result);
                            inputBindingCollection.Add(inputBinding);
                            continue;
                        }

                        // Unlike selectCustomer, this branch also requires CustomerViewViewModel.
                        // Without it the row falls through, and since no later branch tests this
                        // name, the row is dropped.
                        if (entry.Name.Equals("editAssociatedCustomer", StringComparison.OrdinalIgnoreCase)
                            && (!considerFilters || filters.Contains("editAssociatedCustomer"))
                            && mainViewModel?.SalesViewModel?.CustomerViewViewModel != null)
                        {
                            var inputBinding = new KeyBinding(mainViewModel.SalesViewModel.CustomerViewViewModel.CustomerEditCommand,
                                ShortCutHelper.GetKeyGesture(entry).Result);
                            inputBindingCollection.Add(inputBinding);
                            continue;
                        }

                        // Follows the same rule as editAssociatedCustomer: the filter is read only
                        // when considerFilters is true, and a missing customer view drops the row.
                        if (entry.Name.Equals("removeCustomerFromSale", StringComparison.OrdinalIgnoreCase)
                            && (!considerFilters || filters.Contains("removeCustomerFromSale"))
                            && mainViewModel?.SalesViewModel?.CustomerViewViewModel != null)
                        {
                            var inputBinding = new KeyBinding(mainViewModel.SalesViewModel.CustomerViewViewModel.CustomerRemoveCommand,
                                ShortCutHelper.GetKeyGesture(entry).Result);
                            inputBindingCollection.Add(inputBinding);
                            continue;
                        }

                        // Line-item extension rows all share one command, BillGridShortcutCommand,
                        // and the command tells the extensions apart by the extension view model
                        // passed as parameter. Collection-entry search and payment-shortcut
                        // screens are excluded so their keys are not taken by line-item actions.
                        if ((entry.Name.Equals("editItemPrice", StringComparison.OrdinalIgnoreCase)
                            || entry.Name.Equals("editItemQuantity", StringComparison.OrdinalIgnoreCase)
                            || entry.Name.Equals("editPriceListAppliedOnItem", StringComparison.OrdinalIgnoreCase)
                            || entry.Name.Equals("noteOnItem", StringComparison.OrdinalIgnoreCase)
                            || entry.Name.Equals("add", StringComparison.OrdinalIgnoreCase)
                            || entry.Name.Equals("remove", StringComparison.OrdinalIgnoreCase)
                            || entry.Name.Equals("deleteSelectedLineItem", StringComparison.OrdinalIgnoreCase)
                            || entry.Name.Equals("meterOnItem", StringComparison.OrdinalIgnoreCase)
                            || entry.Name.Equals("freeOnItem", StringComparison.OrdinalIgnoreCase)
                            || entry.Name.Equals("returnOnItem", StringComparison.OrdinalIgnoreCase)
                            || entry.Name.Equals("salesPersonOnItem", StringComparison.OrdinalIgnoreCase)
                            || entry.Name.Equals("conversionOnItem", StringComparison.OrdinalIgnoreCase)
                            || entry.Name.Equals("openPriceOnItem", StringComparison.OrdinalIgnoreCase))
                            && entry.IsExtension
                            && mainViewModel?.SalesViewModel?.BillGridCustomizationViewModel != null
                            && !filters.Contains("CollectionEntrySearch") && !filters.Contains("PaymentShortcut"))
                        {
                            // The lookup is by ExtensionModuleName, not Name. When no available
                            // type matches, the parameter is null.
                            var extensionViewModel = mainViewModel.SalesViewModel.BillGridCustomizationViewModel.AvailableTypes.FirstOrDefault(i => i.UniqueName == entry.ExtensionModuleName);
                            // ExtensionModuleName links the row to a bill-grid extension, so rows
                            // with the same Name can point at different extensions. Unlike the
                            // OrdinalIgnoreCase name tests above, this == comparison is
                            // case-sensitive.
                            var inputBinding = new KeyBinding(
                                mainViewModel.SalesViewModel.BillGridShortcutCommand,
                                ShortCutHelper.GetKeyGesture(entry).Result)
                            {
                                CommandParameter = extensionViewModel
                            };
                            // Example: an EditItemPrice row (any case) with IsExtension true binds
                            // here on a screen without the CollectionEntrySearch or
                            // PaymentShortcut filters. On a CollectionEntrySearch screen the same
                            // row falls through, and since no later branch tests that name, it is
                            // dropped.
                            inputBindingCollection.Add(inputBinding);
                            continue;
                        }

                        // This branch is reached only for deleteSelectedLineItem rows that the
                        // line-item branch above did not take, for example non-extension rows or
                        // screens filtered with CollectionEntrySearch.
                        if (entry.Name.Equals("deleteSelectedLineItem", StringComparison.OrdinalIgnoreCase) && filters.Contains("collectionEntryDelete")
                            && mainViewModel?.SalesViewModel?.CollectionEntryViewModel != null)
                        {
                            // The parameter is the entry selected when the bindings are built, not
                            // when the key is pressed. Rebuild the bindings if the selection needs
                            // to be current.
                            var inputBinding = new KeyBinding(
                                 mainViewModel?.SalesViewModel?.CollectionEntryViewModel?.DeleteCloseCommand,
                                ShortCutHelper.GetKeyGesture(entry).Result)
                            {
                                CommandParameter = mainViewModel?.SalesViewModel?.CollectionEntryViewModel?.SelectedCollectionEntrySale
                            };
                            // A deleteSelectedLineItem row that reaches this branch without the
                            // collectionEntryDelete filter is dropped, because no later branch
                            // tests that name.
                            inputBindingCollection.Add(inputBinding);
                            continue;
                        }

                        // This name test is exact and case-sensitive, so a row stored as
                        // EditSelectedLineItem is not matched here. editSelectedLineItem is not in
                        // the line-item name list above, so the CollectionEntrySearch and
                        // PaymentShortcut exclusions do not apply to it.
                        if (entry.Name == "editSelectedLineItem" && mainViewModel?.SalesViewModel?.BillGridCustomizationViewModel != null
                            && (!considerFilters || filters.Contains("editSelectedLineItem")))
                        {
                            var inputBinding = new KeyBinding(
                                mainViewModel?.SalesViewModel?.BillGridCustomizationViewModel?.LineItemCustomizationClickCommand,
                                ShortCutHelper.GetKeyGesture(entry).Result);
                            inputBindingCollection.Add(inputBinding);
                            continue;
                        }

                        // SalesReturnCashDrawer, ReprintCashDrawer, CashDrawer and
                        // SaveSalesCashDrawer each need a filter with their own name, while
                        // PaymentCashDrawer needs none. Each name targets a different view model's
                        // CashDrawerCommand.
                        if (entry.Name == "SalesReturnCashDrawer" && filters.Contains("SalesReturnCashDrawer")
                            && mainViewModel?.SalesViewModel?.SalesReturnViewModel != null)
                        {
                            var inputBinding = new KeyBinding(
                                mainViewModel?.SalesViewModel?.SalesReturnViewModel?.SaleReturnSearchViewModel?.CashDrawerCommand,
                                ShortCutHelper.GetKeyGesture(entry).Result);
                            inputBindingCollection.Add(inputBinding);
                            continue;
                        }

                        // A sales-view search row may already have been taken by the first branch.
                        // Among the remaining search targets, CollectionEntrySearch is tested
                        // first, so it wins over SaleReturnSearch, ReprintSearch and InvoiceSearch
                        // when several of those filters are present.
                        if (entry.Name == "search" && filters.Contains("CollectionEntrySearch")
                            && mainViewModel?.SalesViewModel?.CollectionEntryViewModel != null)
                        {
                            var inputBinding = new KeyBinding(
                                mainViewModel?.SalesViewModel?.CollectionEntryViewModel?.AssignFocusCommand,
                                ShortCutHelper.GetKeyGesture(entry).Result);
                            inputBindingCollection.Add(inputBinding);
                            continue;
                        }

                        // The cash and percentage discount rows use separate commands, but both
                        // resolve their extension by ExtensionModuleName in the same way as the
                        // line-item branch.
                        if (entry.Name.Equals("cashDiscountOnItem", StringComparison.OrdinalIgnoreCase) && entry.IsExtension && mainViewModel?.SalesViewModel?.BillGridCustomizationViewModel != null)
                        {
                            // cashDiscountOnItem and percentageDiscountOnItem are not in the
                            // line-item name list above, so the CollectionEntrySearch and
                            // PaymentShortcut exclusions do not apply to them. They bind whenever
                            // the row is an extension and the bill-grid customization view model
                            // exists.
                            var extensionViewModel = mainViewModel.SalesViewModel.BillGridCustomizationViewModel.AvailableTypes.FirstOrDefault(i => i.UniqueName == entry.ExtensionModuleName);

                            // When no available type has this ExtensionModuleName, the null
                            // extensionViewModel is passed to the command as the parameter.
                            var inputBinding = new KeyBinding(mainViewModel.SalesViewModel.ItemDiscountAmountShortcutCommand,
                                ShortCutHelper.GetKeyGesture(entry).Result)
                            {
                                CommandParameter = extensionViewModel
                            };
                            inputBindingCollection.Add(inputBinding);
                            continue;
                        }

                        if (entry.Name.Equals("percentageDiscountOnItem", StringComparison.OrdinalIgnoreCase) && entry.IsExtension
                            && mainViewModel?.SalesViewModel?.BillGridCustomizationViewModel != null)
                        {
                            // A percentageDiscountOnItem row with IsExtension false, or on a
                            // screen without bill-grid customization, matches no later branch and
                            // is dropped.
                            var extensionViewModel = mainViewModel.SalesViewModel.BillGridCustomizationViewModel.AvailableTypes.FirstOrDefault(i => i.UniqueName == entry.ExtensionModuleName);
                            var inputBinding = new KeyBinding(mainViewModel.SalesViewModel.ItemDiscountPercentageShortcutCommand,
                                ShortCutHelper.GetKeyGesture(entry).Result)

                            {
                                CommandParameter = extensionViewModel
                            };
                            inputBindingCollection.Add(inputBinding);
                            continue;
                        }

                        // Tested after the collection-entry search branch, so a search row with
                        // both CollectionEntrySearch and SaleReturnSearch in the filters goes to
                        // collection entry.
                        if (entry.Name == "search" && filters.Contains("SaleReturnSearch")
                            && mainViewModel?.SalesViewModel?.SalesReturnViewModel != null)
                        {
                            var inputBinding = new KeyBinding(
                                mainViewModel?.SalesViewModel?.SalesReturnViewModel?.SaleReturnSearchViewModel?.AssignFocusCommand,
                                ShortCutHelper.GetKeyGesture(entry).Result);
                            inputBindingCollection.Add(inputBinding);
                            continue;
                        }

                        // ReprintViewModel is checked for null, while ReprintSearchViewModel is
                        // reached through ?., so the command argument is null when that child is
                        // missing.
                        if (entry.Name == "search" && filters.Contains("ReprintSearch")
                            && mainViewModel?.SalesViewModel?.ReprintViewModel != null)
                        {
                            var inputBinding = new KeyBinding(
                                mainViewModel?.SalesViewModel?.ReprintViewModel?.ReprintSearchViewModel?.AssignFocusCommand,
                                ShortCutHelper.GetKeyGesture(entry).Result);
                            inputBindingCollection.Add(inputBinding);
                            continue;
                        }

                        // InvoiceSearch is the last search target. A search row with none of the
                        // search filters, or whose matching view models are all null, matches no
                        // later branch and is dropped.
                        if (entry.Name == "search" && filters.Contains("InvoiceSearch")
                            && mainViewModel?.SalesViewModel?.SalesInvoiceViewModel != null)
                        {
                            var inputBinding = new KeyBinding(
                                mainViewModel?.SalesViewModel?.SalesInvoiceViewModel?.SalesInvoiceSearchViewModel?.AssignFocusCommand,
                                ShortCutHelper.GetKeyGesture(entry).Result);
                            inputBindingCollection.Add(inputBinding);
                            continue;
                        }

                        // Uses the same ReprintSearchViewModel as the reprint search branch above,
                        // but calls its CashDrawerCommand instead of AssignFocusCommand.
                        if (entry.Name == "ReprintCashDrawer" && filters.Contains("ReprintCashDrawer")
                            && mainViewModel?.SalesViewModel?.ReprintViewModel != null)
                        {
                            var inputBinding = new KeyBinding(
                                mainViewModel?.SalesViewModel?.ReprintViewModel?.ReprintSearchViewModel?.CashDrawerCommand,
                                ShortCutHelper.GetKeyGesture(entry).Result);
                            inputBindingCollection.Add(inputBinding);
                            continue;
                        }

                        // The four sales-return rows that follow each need a filter with their own
                        // name, so a screen opts in to each key separately. They all target
                        // commands on the same SalesReturnViewModel.
                        if (entry.Name == "SalesReturnSelectionCart" && filters.Contains("SalesReturnSelectionCart")
                            && mainViewModel?.SalesViewModel?.SalesReturnViewModel != null)
                        {
                            var inputBinding = new KeyBinding(
                                mainViewModel?.SalesViewModel?.SalesReturnViewModel?.AssignFocusCommand,
                                ShortCutHelper.GetKeyGesture(entry).Result);
                            inputBindingCollection.Add(inputBinding);
                            continue;
                        }

                        if (entry.Name == "SalesReturnCheckBoxGridSelectionCart" && filters.Contains("SalesReturnCheckBoxGridSelectionCart")
                            && mainViewModel?.SalesViewModel?.SalesReturnViewModel != null)
                        {
                            var inputBinding = new KeyBinding(
                                mainViewModel?.SalesViewModel?.SalesReturnViewModel?.AssignCheckBoxSalesCartFocusCommand,
                                ShortCutHelper.GetKeyGesture(entry).Result);
                            inputBindingCollection.Add(inputBinding);
                            continue;
                        }

                        // Example: filters ["SalesReturnSelectionSpace"] bind only this row, and
                        // the cart-focus rows above stay unbound even when the database holds
                        // them.
                        if (entry.Name == "SalesReturnSelectionSpace" && filters.Contains("SalesReturnSelectionSpace")
                            && mainViewModel?.SalesViewModel?.SalesReturnViewModel != null)
                        {
                            var inputBinding = new KeyBinding(
                                mainViewModel?.SalesViewModel?.SalesReturnViewModel?.TabCheckCommand,
                                ShortCutHelper.GetKeyGesture(entry).Result);
                            inputBindingCollection.Add(inputBinding);
                            continue;
                        }

                        if (entry.Name == "SalesReturnSubmit" && filters.Contains("SalesReturnSubmit")
                            && mainViewModel?.SalesViewModel?.SalesReturnViewModel != null)
                        {
                            var inputBinding = new KeyBinding(
                                mainViewModel?.SalesViewModel?.SalesReturnViewModel?.SaleReturnSubmitCommand,
                                ShortCutHelper.GetKeyGesture(entry).Result);
                            inputBindingCollection.Add(inputBinding);
                            continue;
                        }

                        // Menu shortcuts all go through MenuAction, and the enum name string
                        // passed as parameter selects which menu opens. Changing an enum member's
                        // name changes which string is sent.
                        if (entry.Name == "salesReturn" && filters.Contains("salesReturn")
                            && mainViewModel?.SettingsBasicViewModel?.MenuViewModel?.MenuLibViewModel != null)
                        {
                            // salesReturn requires MenuLibViewModel itself to be non-null, while
                            // the sessions and menu branches below check only MenuViewModel.
                            var inputBinding = new KeyBinding(
                                mainViewModel?.SettingsBasicViewModel?.MenuViewModel?.MenuLibViewModel?.MenuAction,
                                ShortCutHelper.GetKeyGesture(entry).Result)
                            { CommandParameter = AppSettings.MenuList.SalesReturn.ToString() };
                            inputBindingCollection.Add(inputBinding);
                            continue;
                        }

                        // Unlike salesReturn, this branch and the menu branches below it need no
                        // filter, so they bind on any screen whose rows include them.
                        if (entry.Name == "sessions" && mainViewModel?.SettingsBasicViewModel?.MenuViewModel != null)
                        {
                            // Enum ToString yields the member name, so a sessions row sends the
                            // string "Session" to MenuAction.
                            var inputBinding = new KeyBinding(
                                mainViewModel?.SettingsBasicViewModel?.MenuViewModel?.MenuLibViewModel?.MenuAction,
                                ShortCutHelper.GetKeyGesture(entry).Result)
                            { CommandParameter = AppSettings.MenuList.Session.ToString() };
                            inputBindingCollection.Add(inputBinding);
                            continue;
                        }

                        // The salesReturnProceed filter that enables this key also blocks the
                        // otherPayments and Payments branches above, so on that screen those rows
                        // are not bound to payment commands.
                        if (entry.Name == "salesReturnProceed" && filters.Contains("salesReturnProceed")
                            && mainViewModel?.SalesViewModel?.SalesReturnViewModel?.SalesReturnSelectionViewModel != null)
                        {
                            var inputBinding = new KeyBinding(
                                mainViewModel?.SalesViewModel?.SalesReturnViewModel?.SalesReturnSelectionViewModel?.LoadSaleCartCommand,
                                ShortCutHelper.GetKeyGesture(entry).Result);
                            inputBindingCollection.Add(inputBinding);
                            continue;
                        }

                        // openProfilePanel and openSidePanel, below, need only
                        // SettingsBasicViewModel and read no filter. They use SettingsClickCommand
                        // and MenusettingsClickCommand respectively.
                        if (entry.Name == "openProfilePanel" && mainViewModel?.SettingsBasicViewModel != null)
                        {
                            var inputBinding = new KeyBinding(
                                mainViewModel.SettingsBasicViewModel?.SettingsClickCommand,
                                ShortCutHelper.GetKeyGesture(entry).Result);
                            inputBindingCollection.Add(inputBinding);
                            continue;
                        }

                        if (entry.Name == "openSidePanel" && mainViewModel?.SettingsBasicViewModel != null)
                        {
                            var inputBinding = new KeyBinding(
                                mainViewModel.SettingsBasicViewModel?.MenusettingsClickCommand,
                                ShortCutHelper.GetKeyGesture(entry).Result);
                            inputBindingCollection.Add(inputBinding);
                            continue;
                        }

                        // incrementalSync reads no filter, so it binds on any screen whose rows
                        // include it once the sales view model exists.
                        if (entry.Name == "incrementalSync" && mainViewModel?.SalesViewModel != null)
                        {
                            var inputBinding = new KeyBinding(
                                mainViewModel.SalesViewModel.IncrementalSyncCommand,
                                ShortCutHelper.GetKeyGesture(entry).Result);
                            inputBindingCollection.Add(inputBinding);
                            continue;
                        }

                        // CashDrawer needs both its own filter and the sales view model. Its
                        // command belongs to SalesViewModel itself, not to a child view model.
                        if (entry.Name == "CashDrawer" && filters.Contains("CashDrawer") && mainViewModel?.SalesViewModel != null)
                        {
                            var inputBinding = new KeyBinding(
                                mainViewModel.SalesViewModel.CashDrawerCommand,
                                ShortCutHelper.GetKeyGesture(entry).Result);
                            inputBindingCollection.Add(inputBinding);
                            continue;
                        }

                        // PaymentCashDrawer reads no filter, so it binds on any screen whose rows
                        // include it while a PaymentViewModel exists. Its command belongs to the
                        // payment library's view model.
                        if (entry.Name == "PaymentCashDrawer" && mainViewModel?.SalesViewModel?.PaymentViewModel != null)
                        {
                            var inputBinding = new KeyBinding(
                                mainViewModel.SalesViewModel.PaymentViewModel.PaymentLibraryInstance.PaymentLibViewModel.CashDrawerCommand,
                                ShortCutHelper.GetKeyGesture(entry).Result);
                            inputBindingCollection.Add(inputBinding);
                            continue;
                        }

                        // SaveSalesCashDrawer targets SaveSalesViewModel's drawer command and,
                        // like CashDrawer, needs its own name in the filters.
                        if (entry.Name == "SaveSalesCashDrawer" && filters.Contains("SaveSalesCashDrawer")
                            && mainViewModel?.SalesViewModel?.SaveSalesViewModel != null)
                        {
                            var inputBinding = new KeyBinding(
                                mainViewModel.SalesViewModel.SaveSalesViewModel.CashDrawerCommand,
                                ShortCutHelper.GetKeyGesture(entry).Result);
                            inputBindingCollection.Add(inputBinding);
                            continue;
                        }

                        // A settings row sends "Configuration". The row name and the menu member
                        // name differ, so trace menu shortcuts by the MenuList member, not by the
                        // row name.
                        if (entry.Name == "settings" && mainViewModel?.SettingsBasicViewModel?.MenuViewModel != null)
                        {
                            var inputBinding = new KeyBinding(
                                mainViewModel?.SettingsBasicViewModel?.MenuViewModel?.MenuLibViewModel?.MenuAction,
                                ShortCutHelper.GetKeyGesture(entry).Result)
                            { CommandParameter = AppSettings.MenuList.Configuration.ToString() };
                            inputBindingCollection.Add(inputBinding);
                            continue;
                        }

                        // createOrder and salesOrder both send "SalesOrder", so two rows with
                        // different gestures can open the same menu.
                        if (entry.Name == "createOrder" && mainViewModel?.SettingsBasicViewModel?.MenuViewModel != null)
                        {
                            var inputBinding = new KeyBinding(
                                mainViewModel?.SettingsBasicViewModel?.MenuViewModel?.MenuLibViewModel?.MenuAction,
                                ShortCutHelper.GetKeyGesture(entry).Result)
                            { CommandParameter = AppSettings.MenuList.SalesOrder.ToString() };
                            inputBindingCollection.Add(inputBinding);
                            continue;
                        }

                        // createCollectionEntry and collectionEntry send the same CollectionEntry
                        // parameter, so both keys open the same menu.
                        if (entry.Name == "createCollectionEntry" && mainViewModel?.SettingsBasicViewModel?.MenuViewModel != null)
                        {
                            var inputBinding = new KeyBinding(
                                mainViewModel?.SettingsBasicViewModel?.MenuViewModel?.MenuLibViewModel?.MenuAction,
                                ShortCutHelper.GetKeyGesture(entry).Result)
                            { CommandParameter = AppSettings.MenuList.CollectionEntry.ToString() };
                            inputBindingCollection.Add(inputBinding);
                            continue;
                        }

                        if (entry.Name == "salesOrder" && mainViewModel?.SettingsBasicViewModel?.MenuViewModel != null)
                        {
                            var inputBinding = new KeyBinding(
                                mainViewModel?.SettingsBasicViewModel?.MenuViewModel?.MenuLibViewModel?.MenuAction,
                                ShortCutHelper.GetKeyGesture(entry).Result)
                            { CommandParameter = AppSettings.MenuList.SalesOrder.ToString() };
                            inputBindingCollection.Add(inputBinding);
                            continue;
                        }

                        // generateInvoice sends "Invoice", while invoices below sends
                        // "SaleInvoice", so the two row names open different menu entries.
                        if (entry.Name == "generateInvoice" && mainViewModel?.SettingsBasicViewModel?.MenuViewModel != null)
                        {
                            var inputBinding = new KeyBinding(
                                mainViewModel?.SettingsBasicViewModel?.MenuViewModel?.MenuLibViewModel?.MenuAction,
                                ShortCutHelper.GetKeyGesture(entry).Result)
                            { CommandParameter = AppSettings.MenuList.Invoice.ToString() };
                            inputBindingCollection.Add(inputBinding);
                            continue;
                        }

                        if (entry.Name == "invoices" && mainViewModel?.SettingsBasicViewModel?.MenuViewModel != null)
                        {
                            var inputBinding = new KeyBinding(
                               mainViewModel?.SettingsBasicViewModel?.MenuViewModel?.MenuLibViewModel?.MenuAction,
                               ShortCutHelper.GetKeyGesture(entry).Result)
                            { CommandParameter = AppSettings.MenuList.SaleInvoice.ToString() };
                            inputBindingCollection.Add(inputBinding);
                            continue;
                        }

                        // receipts sends "Receipts". Like the other menu rows here, it binds on
                        // any screen that has the row and a MenuViewModel.
                        if (entry.Name == "receipts" && mainViewModel?.SettingsBasicViewModel?.MenuViewModel != null)
                        {
                            var inputBinding = new KeyBinding(
                                mainViewModel?.SettingsBasicViewModel?.MenuViewModel?.MenuLibViewModel?.MenuAction,
                                ShortCutHelper.GetKeyGesture(entry).Result)
                            { CommandParameter = AppSettings.MenuList.Receipts.ToString() };
                            inputBindingCollection.Add(inputBinding);
                            continue;
                        }

                        if (entry.Name == "collectionEntry" && mainViewModel?.SettingsBasicViewModel?.MenuViewModel != null)
                        {
                            var inputBinding = new KeyBinding(
                                mainViewModel?.SettingsBasicViewModel?.MenuViewModel?.MenuLibViewModel?.MenuAction,
                                ShortCutHelper.GetKeyGesture(entry).Result)
                            { CommandParameter = AppSettings.MenuList.CollectionEntry.ToString() };
                            inputBindingCollection.Add(inputBinding);
                            continue;
                        }

                        // The name test is exact and case-sensitive, so the row must be stored as
                        // "bulkSalesorder". It sends "BulkOrder".
                        if (entry.Name == "bulkSalesorder" && mainViewModel?.SettingsBasicViewModel?.MenuViewModel != null)
                        {
                            var inputBinding = new KeyBinding(
                                mainViewModel?.SettingsBasicViewModel?.MenuViewModel?.MenuLibViewModel?.MenuAction,
                                ShortCutHelper.GetKeyGesture(entry).Result)
                            { CommandParameter = AppSettings.MenuList.BulkOrder.ToString() };
                            inputBindingCollection.Add(inputBinding);
                            continue;
                        }

                        // reports sends "DashBoard" to MenuAction.
                        if (entry.Name == "reports" && mainViewModel?.SettingsBasicViewModel?.MenuViewModel != null)
                        {
                            var inputBinding = new KeyBinding(
                                mainViewModel?.SettingsBasicViewModel?.MenuViewModel?.MenuLibViewModel?.MenuAction,
                                ShortCutHelper.GetKeyGesture(entry).Result)
                            { CommandParameter = AppSettings.MenuList.DashBoard.ToString() };
                            inputBindingCollection.Add(inputBinding);
                            continue;
                        }

                        if (entry.Name == "viewShortcuts" && mainViewModel?.SettingsBasicViewModel?.MenuViewModel != null)
                        {
                            // viewShortcuts goes through HelpMenuAction with the About entry, not
                            // through MenuAction.
                            var inputBinding = new KeyBinding(
                                mainViewModel?.SettingsBasicViewModel?.MenuViewModel?.MenuLibViewModel?.HelpMenuAction,
                                ShortCutHelper.GetKeyGesture(entry).Result)
                            { CommandParameter = AppSettings.HelpMenuList.About.ToString() };
                            inputBindingCollection.Add(inputBinding);
                            continue;
                        }

                        // lastSaleInfo needs its own filter, unlike incrementalSync above and
                        // minimizeApp below, which bind wherever the sales view model exists.
                        if (entry.Name == "lastSaleInfo" && filters.Contains("lastSaleInfo") && mainViewModel?.SalesViewModel != null)
                        {
                            var inputBinding = new KeyBinding(
                                mainViewModel.SalesViewModel.LastSaleInfoCommand,
                                ShortCutHelper.GetKeyGesture(entry).Result);
                            inputBindingCollection.Add(inputBinding);
                            continue;
                        }

                        // minimizeApp reads no filter and needs only SalesViewModel.
                        if (entry.Name == "minimizeApp" && mainViewModel?.SalesViewModel != null)
                        {
                            var inputBinding = new KeyBinding(
                                mainViewModel.SalesViewModel.MinimizeButtonCommand,
                                ShortCutHelper.GetKeyGesture(entry).Result);
                            inputBindingCollection.Add(inputBinding);
                            continue;
                        }

                        // Both rate-history shortcuts also require the ShowRateHistoryShortcut
                        // setting, in addition to a matching filter.
                        if (AppSettings.WebReporter.AppType.ShowRateHistoryShortcut && entry.Name == "rateHistory"
                            && filters.Contains("rateHistory") && mainViewModel?.SalesViewModel?.BillGridCustomizationViewModel != null)
                        {
                            // The gesture here uses ?.Result, while allCustomerRateHistory below
                            // uses .Result directly. With a null task, this branch produces a null
                            // gesture and the next one a NullReferenceException, and either one
                            // ends the loop through the catch.
                            var inputBinding = new KeyBinding(
                                mainViewModel?.SalesViewModel?.BillGridCustomizationViewModel?.SaleHistoryInfoCommand,
                                ShortCutHelper.GetKeyGesture(entry)?.Result);
                            inputBindingCollection.Add(inputBinding);
                            continue;
                        }

                        if (AppSettings.WebReporter.AppType.ShowRateHistoryShortcut && entry.Name == "allCustomerRateHistory"
                            && filters.Contains("allCustomerRateHistory") && mainViewModel?.SalesViewModel?.BillGridCustomizationViewModel != null)
                        {
                            // Example: with ShowRateHistoryShortcut false, both rate-history rows
                            // fall through every branch and are dropped, whatever the filters
                            // hold.
                            var inputBinding = new KeyBinding(
                                mainViewModel?.SalesViewModel?.BillGridCustomizationViewModel?.AllCustomerSaleHistoryInfoCommand,
                                ShortCutHelper.GetKeyGesture(entry).Result);
                            inputBindingCollection.Add(inputBinding);
                            continue;
                        }

                        // ClearCart is routed by filter: collectionEntryClear goes to collection
                        // entry and receiptsClear goes to receipts. If both filters are present,
                        // collection entry wins because it is tested first.
                        if (entry.Name.Equals("ClearCart", StringComparison.OrdinalIgnoreCase) && filters.Contains("collectionEntryClear") && mainViewModel?.SalesViewModel?.CollectionEntryViewModel != null)
                        {
                            // The parameter is the string "Invoice" from MenuList, the same value
                            // generateInvoice sends to MenuAction. It is passed to
                            // ClearReceiptEntries on both the collection-entry and the receipts
                            // view models.
                            var inputbinding = new KeyBinding(
                                mainViewModel?.SalesViewModel?.CollectionEntryViewModel?.ClearReceiptEntries,
                                ShortCutHelper.GetKeyGesture(entry).Result)
                            { CommandParameter = AppSettings.MenuList.Invoice.ToString() };
                            inputBindingCollection.Add(inputbinding);
                            continue;
                        }

                        if (entry.Name.Equals("ClearCart", StringComparison.OrdinalIgnoreCase) && filters.Contains("receiptsClear") && mainViewModel?.SalesViewModel?.ReceiptsViewModel != null)
                        {
                            // Example: filters ["receiptsClear"] send ClearCart to
                            // ReceiptsViewModel. Filters ["collectionEntryClear", "receiptsClear"]
                            // send it to collection entry instead, and no receipts binding is
                            // made.
                            var inputbinding = new KeyBinding(
                                mainViewModel?.SalesViewModel?.ReceiptsViewModel?.ClearReceiptEntries,
                                ShortCutHelper.GetKeyGesture(entry).Result)
                            { CommandParameter = AppSettings.MenuList.Invoice.ToString() };
                            inputBindingCollection.Add(inputbinding);
                            continue;
                        }

                        if (entry.Name == "openSession" && mainViewModel?.SettingsBasicViewModel != null)
                        {
                            // openSession and closeSession check only SettingsBasicViewModel.
                            // Their commands are reached through ?. on MenuViewModel and
                            // MenuLibViewModel.
                            var inputBinding = new KeyBinding(
                                mainViewModel.SettingsBasicViewModel?.MenuViewModel?.MenuLibViewModel?.CreateSessionCommand,
                                ShortCutHelper.GetKeyGesture(entry).Result);
                            inputBindingCollection.Add(inputBinding);
                            continue;
                        }

                        if (entry.Name == "closeSession" && mainViewModel?.SettingsBasicViewModel != null)
                        {
                            var inputBinding = new KeyBinding(
                                mainViewModel.SettingsBasicViewModel?.MenuViewModel?.MenuLibViewModel?.CloseSessionCommand,
                                ShortCutHelper.GetKeyGesture(entry).Result);
                            inputBindingCollection.Add(inputBinding);
                            continue;
                        }

                        // Cash in and cash out share CashOutCommand, and the string parameter
                        // tells them apart. Each is bound only when its configuration flag equals
                        // exactly 1, and a null configuration leaves the key unbound.
                        if (entry.Name == "cashIn" && AppSettings.WebReporter.ConfigurationFactory?.AllowUserCashIn == 1 && mainViewModel?.SettingsBasicViewModel != null)
                        {
                            // Example: with AllowUserCashIn equal to 1, cashIn binds with the
                            // parameter "cashIn". Any other value, or a null configuration, leaves
                            // the row unmatched, and since no later branch tests that name, it is
                            // dropped.
                            var inputBinding = new KeyBinding(
                                mainViewModel.SettingsBasicViewModel?.MenuViewModel?.MenuLibViewModel?.CashOutCommand,
                                ShortCutHelper.GetKeyGesture(entry).Result)
                            {
                                CommandParameter = "cashIn"
                            };
                            inputBindingCollection.Add(inputBinding);
                            continue;
                        }

                        if (entry.Name == "cashOut" && AppSettings.WebReporter.ConfigurationFactory?.AllowUserCashOut == 1 && mainViewModel?.SettingsBasicViewModel != null)
                        {
                            // The cashOut flag is checked independently of the cashIn flag, so
                            // either key can be enabled without the other while both share one
                            // command.
                            var inputBinding = new KeyBinding(
                                mainViewModel.SettingsBasicViewModel?.MenuViewModel?.MenuLibViewModel?.CashOutCommand,
                                ShortCutHelper.GetKeyGesture(entry).Result)
                            {
                                CommandParameter = "cashOut"
                            };
                            inputBindingCollection.Add(inputBinding);
                            continue;
                        }

                        if (entry.Name.Equals("createNew", StringComparison.OrdinalIgnoreCase) && mainViewModel?.SalesViewModel != null)
                        {
                            // createNew, checkout, selectSalesperson and removeSalesperson pass
                            // the HelpMenuList.About enum value itself, boxed, rather than its
                            // name string as the menu branches do.
                            var inputBinding = new KeyBinding(
                                mainViewModel?.SalesViewModel.AddCommand,
                                ShortCutHelper.GetKeyGesture(entry).Result)
                            { CommandParameter = AppSettings.HelpMenuList.About };
                            inputBindingCollection.Add(inputBinding);
                            continue;
                        }

                        if (entry.Name.Equals("checkout", StringComparison.OrdinalIgnoreCase) && mainViewModel?.SalesViewModel != null)
                        {
                            // checkout maps to CartCommand and reads no filter. It binds on any
                            // screen whose rows include it while the sales view model exists.
                            var inputBinding = new KeyBinding(
                                mainViewModel?.SalesViewModel.CartCommand,
                                ShortCutHelper.GetKeyGesture(entry).Result)
                            { CommandParameter = AppSettings.HelpMenuList.About };
                            inputBindingCollection.Add(inputBinding);
                            continue;
                        }

                        if (entry.Name.Equals("selectSalesperson", StringComparison.OrdinalIgnoreCase)
                            && (!considerFilters || filters.Contains("selectSalesperson")) && mainViewModel?.SalesViewModel != null)
                        {
                            // selectSalesperson and removeSalesperson, below, follow the same
                            // considerFilters rule as selectCustomer, plus a check that the sales
                            // view model exists.
                            var inputBinding = new KeyBinding(
                                mainViewModel?.SalesViewModel.SalesManClickCommand,
                                ShortCutHelper.GetKeyGesture(entry).Result)
                            { CommandParameter = AppSettings.HelpMenuList.About };
                            inputBindingCollection.Add(inputBinding);
                            continue;
                        }

                        if (entry.Name.Equals("removeSalesperson", StringComparison.OrdinalIgnoreCase)
                            && (!considerFilters || filters.Contains("removeSalesperson")) && mainViewModel?.SalesViewModel != null)
                        {
                            var inputBinding = new KeyBinding(
                                mainViewModel?.SalesViewModel.RemoveSalesManCommand,
                                ShortCutHelper.GetKeyGesture(entry).Result)
                            { CommandParameter = AppSettings.HelpMenuList.About };
                            inputBindingCollection.Add(inputBinding);
                            continue;
                        }

                        // Order carts reuse the payment library's PayCommand to save the order. As
                        // with otherPayments, it is not bound on the shortcut page.
                        if (entry.Name.Equals("saveOrder", StringComparison.OrdinalIgnoreCase)
                            && mainViewModel?.SalesViewModel != null
                            && (mainViewModel?.SalesViewModel?.CartSegment?.CartType == CartType.SalesOrder) && !isShortcutPage)
                        {
                            // On an Invoice cart, a saveOrder row falls through and is dropped. On
                            // a SalesOrder cart, otherPayments and saveOrder rows both bind to
                            // this same PayCommand.
                            var inputBinding = new KeyBinding(mainViewModel.SalesViewModel.PaymentViewModel.PaymentLibraryInstance.PaymentLibViewModel.PayCommand,
                                ShortCutHelper.GetKeyGesture(entry).Result);
                            inputBindingCollection.Add(inputBinding);
                            continue;
                        }
                    }
                }

                // Reached after every row has been tried. Rows that matched no branch leave no
                // trace in the result.
                return inputBindingCollection;
            }
            catch (Exception)
            {
                // The exception is discarded, so the caller cannot tell a partial collection from
                // a complete one. The collection holds only the bindings made for rows processed
                // before the failure.
                return inputBindingCollection;
            }
        }

        /// <summary>
        /// Reads the stored key text for one shortcut name.
        /// </summary>
        public static string GetKey(Evvevo.POS.Platform.SyncEngine.Helpers.SyncEngine syncEngine, string name)
        {
            // A new repository object is created for each call. The lookup passes only the sync
            // engine and the name, with no view class, unlike GetShortcutEntries.
            return new ShortcutRepositryAccess().GetKey(syncEngine, name);
        }

        /// <summary>
        /// Returns the rows stored for the given view class, with the SalesCart Shift+Down entry
        /// added on top. A new instance of that entry is added on each call, so the list always
        /// holds one more row than the database. The method returns null only when the read itself
        /// returned null, so an empty table still yields the added row.
        /// </summary>
        private static List<Shortcut> GetShortcutEntries(Evvevo.POS.Platform.SyncEngine.Helpers.SyncEngine syncEngine, string classNameSpace, bool isGlobal)
        {
            // Both Results block on the async repository call. The inner one unwraps a nested Task
            // result.
            var filteredDbList = new ShortcutRepositryAccess().GetAllDynamicShortcutsAsync(syncEngine, System.Threading.CancellationToken.None).Result?.Result;

            // A null list here, whether the outer result or the inner one was null, makes the
            // method return null, and GetBindingCollection then binds nothing.
            if (filteredDbList != null)
            {
                // The class name match is exact and case-sensitive, so it must equal the full
                // namespace-qualified view name stored with each row.
                var finalShortcutEntries = filteredDbList.ToList().FindAll(i => i.ClassNameSpace == classNameSpace);
                // Key stores the enum name of Key.Down as text and Shift is set, so this row
                // stands for Shift+Down. It is added after FindAll, so it is not filtered by
                // ClassNameSpace and reaches every view, and it is the last row
                // GetBindingCollection visits.
                finalShortcutEntries.Add(new Shortcut()
                {
                    ShortcutEntryId = 5,
                    Key = Key.Down.ToString(),
                    Shift = true,
                    UniqueKey = "SalesCart",
                    Name = "SalesCart"
                });
                // FindAll builds a new List, so callers can change the returned list without
                // affecting the list the repository returned.
                return finalShortcutEntries;
            }

            // This is the only path that returns null. A successful read with no matching rows
            // still returns a list holding the SalesCart row, while a null read makes
            // GetBindingCollection return an empty collection.
            return null;
        }
    }
}
