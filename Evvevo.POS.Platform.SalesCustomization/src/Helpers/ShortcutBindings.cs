/*
 * Turns stored shortcut rows into WPF key bindings for the sales screen. GetBindingCollection asks
 * GetShortcutEntries for the rows saved under one class namespace. It then walks them in
 * repository order and maps each recognised name to a command on the sales view model, building
 * each gesture by blocking on ShortCutHelper.GetKeyGesture. The repository and gesture calls both
 * run synchronously on the calling thread. The filters list gates only some names: the discount,
 * hold, recall, clear-cart and cash-drawer shortcuts need their name in it, while the rest bind
 * whenever they are stored.
 */
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using System.Threading;
using Evvevo.POS.Core.Settings;

namespace Evvevo.POS.Platform.SalesCustomization.Helpers
{
    /// <summary>
    /// Builds WPF key bindings for the sales screen from the stored shortcut table, wiring each
    /// known shortcut name to a command on the given view model.
    /// </summary>
    public static class ShortcutBindings
    {
        /// <summary>
        /// Never returns null and never throws. Any failure yields whatever bindings were added
        /// before it, possibly none, so a bad entry late in the list still leaves the earlier
        /// shortcuts working.
        /// </summary>
        public static InputBindingCollection GetBindingCollection(ViewModel.SalesCustomizationViewModel salesCustomizationViewModel,
            string classNameSpace, bool isGlobal, List<string> filters)
        {
            // Created before the try so the catch can return the bindings already added when a
            // later entry throws.
            InputBindingCollection inputBindingCollection = new InputBindingCollection();
            try
            {
                // A null view model throws here and ends up in the catch, giving an empty
                // collection. Entries are already limited to classNameSpace, so only branches
                // whose namespace check matches can fire.
                List<Shortcut> shortcutEntries = GetShortcutEntries(salesCustomizationViewModel.SyncEngine, classNameSpace, isGlobal);
                // Null means the repository returned nothing, and the caller gets an empty
                // collection rather than null.
                if (shortcutEntries != null)
                {
                    // The branches form one else-if chain, so each entry yields at most one
                    // binding, from the first branch that matches. An entry whose name matches no
                    // branch is skipped.
                    foreach (Shortcut shortcutEntry in shortcutEntries)
                    {
                        // Inside the BillDiscount view the two discount shortcuts switch the
                        // discount type directly instead of going through BillDiscountCommand. The
                        // name and filter comparisons here are exact and case-sensitive.
                        if (shortcutEntry.Name == "percentageDiscount" && filters.Contains("percentageDiscount")
                            && shortcutEntry.ClassNameSpace == "Evvevo.POS.Platform.SalesCustomization.View.BillDiscount"
                            && salesCustomizationViewModel?.BillDiscountViewModel != null)
                        {
                            // The gesture is read by blocking on the task's Result, so a faulted
                            // task rethrows here as an AggregateException. A null command or
                            // gesture makes the KeyBinding constructor throw. Either way the catch
                            // stops the loop, so the entries after this one get no binding either.
                            KeyBinding binding = new KeyBinding(salesCustomizationViewModel?.BillDiscountViewModel?.SwitchDiscountPercenatgeCommand,
                                ShortCutHelper.GetKeyGesture(shortcutEntry).Result);
                            // Nothing checks for duplicates, so two stored entries with the same
                            // name each add a binding, and both fire the same command.
                            inputBindingCollection.Add(binding);
                        }
                        else if (shortcutEntry.Name == "cashDiscount" && filters.Contains("cashDiscount")
                            && shortcutEntry.ClassNameSpace == "Evvevo.POS.Platform.SalesCustomization.View.BillDiscount"
                             && salesCustomizationViewModel?.BillDiscountViewModel != null)
                        {
                            // Mirrors the branch above for the cash discount, bound to the amount
                            // switch command with no parameter.
                            KeyBinding binding = new KeyBinding(salesCustomizationViewModel?.BillDiscountViewModel?.SwitchDiscountAmountCommand,
                                ShortCutHelper.GetKeyGesture(shortcutEntry).Result);
                            inputBindingCollection.Add(binding);
                        }
                        else if (shortcutEntry.Name == "percentageDiscount" && filters.Contains("percentageDiscount")
                            && (AppSettings.WebReporter.ConfigurationFactory.AllowedUserBillDiscountMode == 0
                            || AppSettings.WebReporter.ConfigurationFactory.AllowedUserBillDiscountMode == 1)
                            && shortcutEntry.ClassNameSpace == "Evvevo.POS.Client.View.SalesView"
                            && salesCustomizationViewModel?.BillDiscountViewModel != null)
                        {
                            // Gated by AllowedUserBillDiscountMode. With 0, both this branch and
                            // the cash one below can fire; with 1, only this one; with 2, only the
                            // cash one; with any other value, neither. So under mode 2 a stored
                            // percentageDiscount entry on SalesView binds nothing.
                            KeyBinding binding = new KeyBinding(salesCustomizationViewModel?.BillDiscountCommand,
                                ShortCutHelper.GetKeyGesture(shortcutEntry).Result)
                            { CommandParameter = "percentageDiscount" };
                            inputBindingCollection.Add(binding);
                        }
                        else if (shortcutEntry.Name == "cashDiscount" && filters.Contains("cashDiscount")
                            && (AppSettings.WebReporter.ConfigurationFactory.AllowedUserBillDiscountMode == 0
                            || AppSettings.WebReporter.ConfigurationFactory.AllowedUserBillDiscountMode == 2)
                            && shortcutEntry.ClassNameSpace == "Evvevo.POS.Client.View.SalesView"
                             && salesCustomizationViewModel?.BillDiscountViewModel != null)
                        {
                            // Same command as the percentage branch, with only the
                            // CommandParameter differing, here "cashDiscount".
                            KeyBinding binding = new KeyBinding(salesCustomizationViewModel?.BillDiscountCommand,
                                ShortCutHelper.GetKeyGesture(shortcutEntry).Result)
                            { CommandParameter = "cashDiscount" };
                            inputBindingCollection.Add(binding);
                        }
                        else if (shortcutEntry.Name.Equals("holdBill", StringComparison.OrdinalIgnoreCase) && filters.Contains("holdBill")
                               && salesCustomizationViewModel != null)
                        {
                            // Reached when the entry's name equals holdBill ignoring case, but the
                            // filters lookup is exact, so an entry stored as HoldBill binds only
                            // if filters holds holdBill. From this branch on names are compared
                            // with Equals, so an entry with a null Name that gets this far throws,
                            // and the catch ends the build.
                            KeyBinding binding = new KeyBinding(salesCustomizationViewModel?.HoldSaleCommand,
                                ShortCutHelper.GetKeyGesture(shortcutEntry).Result);
                            inputBindingCollection.Add(binding);
                        }
                        else if (shortcutEntry.Name.Equals("recallBill", StringComparison.OrdinalIgnoreCase) && filters.Contains("recallBill")
                            && salesCustomizationViewModel != null)
                        {
                            // Same pattern as hold bill: the name match ignores case, while the
                            // filter entry must be spelled exactly recallBill.
                            KeyBinding binding = new KeyBinding(salesCustomizationViewModel?.ReCallBillCommand,
                                ShortCutHelper.GetKeyGesture(shortcutEntry).Result);
                            inputBindingCollection.Add(binding);
                        }
                        else if (shortcutEntry.Name.Equals("ClearCart", StringComparison.OrdinalIgnoreCase) && filters.Contains("ClearCart")
                            && salesCustomizationViewModel != null)
                        {
                            // The ClearCart shortcut fires NewSaleCommand and needs a filter entry
                            // spelled exactly ClearCart.
                            KeyBinding binding = new KeyBinding(salesCustomizationViewModel?.NewSaleCommand,
                                ShortCutHelper.GetKeyGesture(shortcutEntry).Result);
                            inputBindingCollection.Add(binding);
                        }
                        else if (shortcutEntry.Name.Equals("priceList", StringComparison.OrdinalIgnoreCase)
                            && salesCustomizationViewModel != null)
                        {
                            // From here on, every branch except CashDrawer ignores filters, so an
                            // empty filters list still binds price list and the other ungated
                            // shortcuts when they are stored for this namespace.
                            KeyBinding binding = new KeyBinding(salesCustomizationViewModel?.PriceLevelCommand,
                           ShortCutHelper.GetKeyGesture(shortcutEntry).Result);
                            inputBindingCollection.Add(binding);
                        }
                        else if (shortcutEntry.Name.Equals("deliveryOptions", StringComparison.OrdinalIgnoreCase)
                            && salesCustomizationViewModel != null)
                        {
                            KeyBinding binding = new KeyBinding(salesCustomizationViewModel?.DeliveryBillCommand,
                                ShortCutHelper.GetKeyGesture(shortcutEntry).Result);
                            inputBindingCollection.Add(binding);
                        }
                        else if (shortcutEntry.Name == "CashDrawer" && filters.Contains("CashDrawer")
                            && salesCustomizationViewModel != null)
                        {
                            // CashDrawer is matched with ==, so unlike the names around it the
                            // stored name must match case exactly. For example, an entry named
                            // cashDrawer binds nothing.
                            KeyBinding binding = new KeyBinding(salesCustomizationViewModel?.CashDrawerCommand,
                                ShortCutHelper.GetKeyGesture(shortcutEntry).Result);
                            inputBindingCollection.Add(binding);
                        }
                        else if (shortcutEntry.Name.Equals("billRemarks", StringComparison.OrdinalIgnoreCase)
                            && salesCustomizationViewModel != null)
                        {
                            KeyBinding binding = new KeyBinding(salesCustomizationViewModel?.BillRemarksCommand,
                                ShortCutHelper.GetKeyGesture(shortcutEntry).Result);
                            inputBindingCollection.Add(binding);
                        }
                        else if (shortcutEntry.Name.Equals("otherCharges", StringComparison.OrdinalIgnoreCase)
                            && salesCustomizationViewModel != null)
                        {
                            // otherCharges, loadSO, billDate, doNumber and manualBillNo all follow
                            // the same shape: a case-insensitive name match and a command with no
                            // parameter.
                            KeyBinding binding = new KeyBinding(salesCustomizationViewModel?.OtherChargesCommand,
                                ShortCutHelper.GetKeyGesture(shortcutEntry).Result);
                            inputBindingCollection.Add(binding);
                        }
                        else if (shortcutEntry.Name.Equals("loadSO", StringComparison.OrdinalIgnoreCase)
                            && salesCustomizationViewModel != null)
                        {
                            KeyBinding binding = new KeyBinding(salesCustomizationViewModel?.LoadSalesOrderCommand,
                                ShortCutHelper.GetKeyGesture(shortcutEntry).Result);
                            inputBindingCollection.Add(binding);
                        }
                        else if (shortcutEntry.Name.Equals("billDate", StringComparison.OrdinalIgnoreCase)
                            && salesCustomizationViewModel != null)
                        {
                            // Like the other ungated names, this match ignores case, so an entry
                            // named BILLDATE binds too.
                            KeyBinding binding = new KeyBinding(salesCustomizationViewModel?.BackDatedBillCommand,
                                ShortCutHelper.GetKeyGesture(shortcutEntry).Result);
                            inputBindingCollection.Add(binding);
                        }
                        else if (shortcutEntry.Name.Equals("doNumber", StringComparison.OrdinalIgnoreCase)
                            && salesCustomizationViewModel != null)
                        {
                            KeyBinding binding = new KeyBinding(salesCustomizationViewModel?.DONumberCommand,
                                ShortCutHelper.GetKeyGesture(shortcutEntry).Result);
                            inputBindingCollection.Add(binding);
                        }
                        else if (shortcutEntry.Name.Equals("manualBillNo", StringComparison.OrdinalIgnoreCase)
                            && salesCustomizationViewModel != null)
                        {
                            // The view model null checks in these later branches never fail in
                            // practice. A null view model already threw at the repository call
                            // before the loop, so each of these branches depends only on the
                            // entry's name.
                            KeyBinding binding = new KeyBinding(salesCustomizationViewModel?.ManualBillCommand,
                                ShortCutHelper.GetKeyGesture(shortcutEntry).Result);
                            inputBindingCollection.Add(binding);
                        }
                    }
                }
                // Reached after every entry is processed. The collection is empty when no stored
                // name matched a branch.
                return inputBindingCollection;
            }
            catch
            {
                // Every exception type is swallowed, including failures of the repository call, so
                // a database error looks to the caller the same as having no shortcuts stored.
                return inputBindingCollection;
            }
        }

        /// <summary>
        /// Returns the entries stored for exactly this class namespace, compared ordinally. It
        /// returns null when the repository yields no result and an empty list when nothing
        /// matches.
        /// </summary>
        private static List<Shortcut> GetShortcutEntries(SyncEngine.Helpers.SyncEngine syncEngine, string classNameSpace, bool isGlobal)
        {
            // A new repository object is made on each call, so every GetBindingCollection call
            // goes back to the repository with no caching here.
            ShortcutRepositry shortcutRepositry = new ShortcutRepositryAccess();
            // Blocks on the async repository call. The outer Result unwraps the task and the inner
            // Result is read only when the task's value is not null.
            var result = shortcutRepositry.GetAllDynamicShortcutsAsync(syncEngine, CancellationToken.None).Result?.Result;
            if (result != null)
            {
                // Copied into a list for FindAll. The repository's entry order is kept, and that
                // order decides the order in which bindings are added.
                List<Shortcut> shortcutEntries = result.ToList();
                // A classNameSpace that differs only in case finds nothing, and a null
                // classNameSpace matches only entries whose ClassNameSpace is also null.
                return shortcutEntries.FindAll(i => i.ClassNameSpace == classNameSpace);
            }
            // Null here is distinct from an empty match, but GetBindingCollection treats both as
            // no bindings.
            return null;
        }
    }
}
