/*
 * Builds an in-memory table of default keyboard shortcuts. Each ShortcutEntry ties a view's full
 * type name (ClassNameSpace) and an action Name to one Shortcut, which holds a key name and
 * optional Shift, Ctrl or Alt flags. GetAllShortcuts writes every entry with literal values, adds
 * them to one new list in a fixed order and returns that list inside an OperationResult. Nothing
 * is read from storage, and each call builds a fresh list. Extension entries also carry
 * ExtensionName and ExtensionModuleName, so several entries can share one Name, as the seven
 * Payments modules under Client.View do. Any exception is logged and returned in the result's
 * InternalException rather than thrown.
 */
namespace Evvevo.POS.DataAccess.BusinessAccess
{
    using Evvevo.POS.CoreHelper.DataBase.Models;

    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Threading.Tasks;

    using Core.Common;
    using Core.Exceptions;
    using System.Windows.Input;

    // This class contains method that builds the default shortcuts.
    public class ShortcutCreater
    {
        /// <summary>
        /// This method gets all default shortcuts.
        /// </summary>
        /// <returns>Returns shortcut entries if success or the internal exception if not.</returns>
        public virtual async Task<OperationResult<List<ShortcutEntry>>> GetAllShortcuts()
        {
            // Created before the try so that the catch block can return the same object. On
            // success its Result holds the list built below; on failure its InternalException is
            // set.
            OperationResult<List<ShortcutEntry>> shortcutEntryList = new OperationResult<List<ShortcutEntry>>();

            // Nothing inside is awaited, so the whole list is built synchronously and the returned
            // task is already complete when the caller receives it.
            try
            {
                // The list starts with the SalesView search entry through a collection
                // initializer, and every later entry is appended with Add. The list order is
                // therefore the order of the statements below, not the order of the Ids.
                var shortcutEntries = new List<ShortcutEntry>
                    {
                        new ShortcutEntry
                            {
                                // Every entry in this method repeats its own Id in
                                // Shortcut.ShortcutEntryId, here 1 and 1, and no Id appears twice
                                // in the list. A new entry needs an unused Id and the same number
                                // in its Shortcut. Key.F5.ToString() stores the enum member's
                                // name, "F5", rather than its number; every key below uses this
                                // form, such as "Down", "OemPlus" or "Escape".
                                Id = 1,
                                ClassNameSpace = "Evvevo.POS.Client.View.SalesView",
                                Name = "search",
                                Shortcut = new Shortcut
                                    {
                                        ShortcutEntryId = 1,
                                        Key = Key.F5.ToString()
                                    }
                            }
                    };

                // This entry and the payment entries below share ClassNameSpace
                // "Evvevo.POS.Client.View" with IsGlobal true. Their plain keys are all different
                // from one another: F2, F3, F4, F6, F7, F8, F9, F10 and F12.
                var exitShortcutEntry = new ShortcutEntry
                {
                    Id = 2,
                    ClassNameSpace = "Evvevo.POS.Client.View",
                    Name = "exitApp",
                    IsGlobal = true,
                    Shortcut = new Shortcut
                    {
                        ShortcutEntryId = 2,
                        Key = Key.F12.ToString()
                    }
                };
                // Exit is bound to plain F12 with no modifier, and no other entry in the list uses
                // F12 in any form.
                shortcutEntries.Add(exitShortcutEntry);

                // Tender takes plain F6 at the Client.View level. SalesView uses F6 only with
                // Shift (Conversion) or Ctrl (recallBill), and SalesReturnView has its own plain
                // F6 for SalesReturnSubmit.
                var tenderShortcutEntry = new ShortcutEntry
                {
                    Id = 3,
                    ClassNameSpace = "Evvevo.POS.Client.View",
                    Name = "Tender",
                    IsGlobal = true,
                    Shortcut = new Shortcut
                    {
                        ShortcutEntryId = 3,
                        Key = Key.F6.ToString()
                    }
                };
                shortcutEntries.Add(tenderShortcutEntry);

                // First of the seven Payments extension entries for Client.View. All of them share
                // Name and ExtensionName "Payments" and differ only in ExtensionModuleName and
                // key. Name alone therefore does not pick out one entry here, but Name together
                // with ExtensionModuleName does.
                var cashPaymentsShortcut = new ShortcutEntry
                {
                    Id = 4,
                    ClassNameSpace = "Evvevo.POS.Client.View",
                    Name = "Payments",
                    IsGlobal = true,
                    IsExtension = true,
                    ExtensionName = "Payments",
                    ExtensionModuleName = "Cash",
                    Shortcut = new Shortcut
                    {
                        ShortcutEntryId = 4,
                        Key = Key.F2.ToString()
                    }
                };
                // The Ids of this Payments group are not contiguous (4, 13, 34 to 37 and 40), so
                // neither Id order nor Id range shows which entries belong together.
                shortcutEntries.Add(cashPaymentsShortcut);

                // Card uses plain F3. Within Client.View, F3 appears only here, while SalesView
                // uses Shift+F3 for the grid Discount module and Ctrl+F3 for BillDiscount.
                var cardPaymentsShortcut = new ShortcutEntry
                {
                    Id = 13,
                    ClassNameSpace = "Evvevo.POS.Client.View",
                    Name = "Payments",
                    IsGlobal = true,
                    IsExtension = true,
                    ExtensionName = "Payments",
                    ExtensionModuleName = "Card",
                    Shortcut = new Shortcut
                    {
                        ShortcutEntryId = 13,
                        Key = Key.F3.ToString()
                    }
                };
                shortcutEntries.Add(cardPaymentsShortcut);

                // Module names can contain spaces, as "Credit Sale" and "Due Bill" do.
                // CollectionEntryView repeats the same strings exactly, so changing one here
                // leaves the two groups different unless the other is changed too.
                var creditSalePaymentsShortcut = new ShortcutEntry
                {
                    Id = 34,
                    ClassNameSpace = "Evvevo.POS.Client.View",
                    Name = "Payments",
                    IsGlobal = true,
                    IsExtension = true,
                    ExtensionName = "Payments",
                    ExtensionModuleName = "Credit Sale",
                    Shortcut = new Shortcut
                    {
                        ShortcutEntryId = 34,
                        Key = Key.F7.ToString()
                    }
                };
                shortcutEntries.Add(creditSalePaymentsShortcut);

                // Due Bill on F9. CollectionEntryView pairs the same module with the same key at
                // Id 46.
                var dueBillPaymentsShortcut = new ShortcutEntry
                {
                    Id = 35,
                    ClassNameSpace = "Evvevo.POS.Client.View",
                    Name = "Payments",
                    IsGlobal = true,
                    IsExtension = true,
                    ExtensionName = "Payments",
                    ExtensionModuleName = "Due Bill",
                    Shortcut = new Shortcut
                    {
                        ShortcutEntryId = 35,
                        Key = Key.F9.ToString()
                    }
                };
                shortcutEntries.Add(dueBillPaymentsShortcut);

                // Loyalty on F10, matched in CollectionEntryView by Id 47 with the same key.
                var loyaltyPaymentsShortcut = new ShortcutEntry
                {
                    Id = 36,
                    ClassNameSpace = "Evvevo.POS.Client.View",
                    Name = "Payments",
                    IsGlobal = true,
                    IsExtension = true,
                    ExtensionName = "Payments",
                    ExtensionModuleName = "Loyalty",
                    Shortcut = new Shortcut
                    {
                        ShortcutEntryId = 36,
                        Key = Key.F10.ToString()
                    }
                };
                shortcutEntries.Add(loyaltyPaymentsShortcut);

                // The RRN module name is used exactly as written here and again at Id 48. Its key,
                // F8, is the same in both groups.
                var rrnPaymentsShortcut = new ShortcutEntry
                {
                    Id = 37,
                    ClassNameSpace = "Evvevo.POS.Client.View",
                    Name = "Payments",
                    IsGlobal = true,
                    IsExtension = true,
                    ExtensionName = "Payments",
                    ExtensionModuleName = "RRN",
                    Shortcut = new Shortcut
                    {
                        ShortcutEntryId = 37,
                        Key = Key.F8.ToString()
                    }
                };
                shortcutEntries.Add(rrnPaymentsShortcut);

                // After Wallet takes F4, the plain keys from F2 to F12 that this Client.View group
                // does not use are F5 and F11. SalesView uses those for search and Customer.
                var walletPaymentsShortcut = new ShortcutEntry
                {
                    Id = 40,
                    ClassNameSpace = "Evvevo.POS.Client.View",
                    Name = "Payments",
                    IsGlobal = true,
                    IsExtension = true,
                    ExtensionName = "Payments",
                    ExtensionModuleName = "Wallet",
                    Shortcut = new Shortcut
                    {
                        ShortcutEntryId = 40,
                        Key = Key.F4.ToString()
                    }
                };
                shortcutEntries.Add(walletPaymentsShortcut);


                // Shift+Down is the cart key in SalesView. SalesReturnView, MatrixView and
                // SerialView use the same combination, each under its own ClassNameSpace, so these
                // four entries differ by view rather than by key.
                var cartShortcutEntry = new ShortcutEntry
                                        {
                        Id = 5,
                        ClassNameSpace = "Evvevo.POS.Client.View.SalesView",
                        Name = "SalesCart",
                        Shortcut =
                            new Shortcut
                                {
                                    ShortcutEntryId = 5,
                                    Key = Key.Down.ToString(),
                                    Shift = true
                                }
                };
                shortcutEntries.Add(cartShortcutEntry);

                // The BillGridCustomizations extension entries start here. All of them sit in
                // SalesView, with Name equal to ExtensionName, and the module name picks the grid
                // action. Delete uses the plain Delete key.
                var deleteRow = new ShortcutEntry
                {
                    Id = 6,
                    ClassNameSpace = "Evvevo.POS.Client.View.SalesView",
                    Name = "BillGridCustomizations",
                    IsExtension = true,
                    ExtensionName = "BillGridCustomizations",
                    ExtensionModuleName = "Delete",
                    Shortcut = new Shortcut
                    {
                        ShortcutEntryId = 6,
                        Key = Key.Delete.ToString()
                    }
                };
                shortcutEntries.Add(deleteRow);

                // Add has two entries: this one for OemPlus with Shift, and Id 10 for the
                // number-pad Add key. Both keys lead to the same module, so a module name is not
                // unique within this group.
                var plusShortcut = new ShortcutEntry
                {
                    Id = 8,
                    ClassNameSpace = "Evvevo.POS.Client.View.SalesView",
                    Name = "BillGridCustomizations",
                    IsExtension = true,
                    ExtensionName = "BillGridCustomizations",
                    ExtensionModuleName = "Add",
                    Shortcut = new Shortcut
                    {
                        ShortcutEntryId = 8,
                        Key = Key.OemPlus.ToString(),
                        Shift = true
                    }
                };
                shortcutEntries.Add(plusShortcut);

                // OemMinus is bound without Shift, unlike OemPlus above. Id 11 gives Remove a
                // second key on the number pad (Subtract).
                var minusShortcut = new ShortcutEntry
                {
                    Id = 9,
                    ClassNameSpace = "Evvevo.POS.Client.View.SalesView",
                    Name = "BillGridCustomizations",
                    IsExtension = true,
                    ExtensionName = "BillGridCustomizations",
                    ExtensionModuleName = "Remove",
                    Shortcut = new Shortcut
                    {
                        ShortcutEntryId = 9,
                        Key = Key.OemMinus.ToString()
                    }
                };
                shortcutEntries.Add(minusShortcut);

                // Key.Add is the number-pad plus key, a separate Key member from OemPlus, and it
                // is bound here without a modifier.
                var plusShortcutNumPad = new ShortcutEntry
                {
                    Id = 10,
                    ClassNameSpace = "Evvevo.POS.Client.View.SalesView",
                    Name = "BillGridCustomizations",
                    IsExtension = true,
                    ExtensionName = "BillGridCustomizations",
                    ExtensionModuleName = "Add",

                    Shortcut = new Shortcut
                    {
                        ShortcutEntryId = 10,
                        Key = Key.Add.ToString()
                    }
                };
                shortcutEntries.Add(plusShortcutNumPad);

                // Number-pad minus, the second key for Remove. It has no modifier, like its
                // OemMinus partner.
                var minusShortcutNumPad = new ShortcutEntry
                {
                    Id = 11,
                    ClassNameSpace = "Evvevo.POS.Client.View.SalesView",
                    Name = "BillGridCustomizations",
                    IsExtension = true,
                    ExtensionName = "BillGridCustomizations",
                    ExtensionModuleName = "Remove",

                    Shortcut = new Shortcut
                    {
                        ShortcutEntryId = 11,
                        Key = Key.Subtract.ToString()
                    }
                };
                shortcutEntries.Add(minusShortcutNumPad);

                // Four grid editing modules pair Shift with a function key: Discount Shift+F3,
                // Price Shift+F4, Quantity Shift+F5 and Conversion Shift+F6. The plain F3 to F6
                // keys and Ctrl+F3, Ctrl+F5 and Ctrl+F6 belong to other entries.
                var billGridDiscount = new ShortcutEntry
                {
                    Id = 30,
                    ClassNameSpace = "Evvevo.POS.Client.View.SalesView",
                    Name = "BillGridCustomizations",
                    IsExtension = true,
                    ExtensionName = "BillGridCustomizations",
                    ExtensionModuleName = "Discount",
                    Shortcut = new Shortcut
                        {
                            ShortcutEntryId = 30,
                            Key = Key.F3.ToString(),
                            Shift = true
                        }
                };
                shortcutEntries.Add(billGridDiscount);

                // Quantity takes Shift+F5. Plain F5 in the same view is search, and Ctrl+F5 is
                // holdBill.
                var billGridQuantity = new ShortcutEntry
                {
                    Id = 31,
                    ClassNameSpace = "Evvevo.POS.Client.View.SalesView",
                    Name = "BillGridCustomizations",
                    IsExtension = true,
                    ExtensionName = "BillGridCustomizations",
                    ExtensionModuleName = "Quantity",
                    Shortcut = new Shortcut
                    {
                        ShortcutEntryId = 31,
                        Key = Key.F5.ToString(),
                        Shift = true
                    }
                };
                shortcutEntries.Add(billGridQuantity);

                // Conversion takes Shift+F6. Ctrl+F6 in SalesView is recallBill, and plain F6 is
                // the Client.View Tender key.
                var billGridConversion = new ShortcutEntry
                {
                    Id = 32,
                    ClassNameSpace = "Evvevo.POS.Client.View.SalesView",
                    Name = "BillGridCustomizations",
                    IsExtension = true,
                    ExtensionName = "BillGridCustomizations",
                    ExtensionModuleName = "Conversion",
                    Shortcut = new Shortcut
                    {
                        ShortcutEntryId = 32,
                        Key = Key.F6.ToString(),
                        Shift = true
                    }
                };
                shortcutEntries.Add(billGridConversion);

                // Price takes Shift+F4, which places it next to the plain F4 Wallet payment key of
                // Client.View.
                var billGridPrice = new ShortcutEntry
                {
                    Id = 33,
                    ClassNameSpace = "Evvevo.POS.Client.View.SalesView",
                    Name = "BillGridCustomizations",
                    IsExtension = true,
                    ExtensionName = "BillGridCustomizations",
                    ExtensionModuleName = "Price",
                    Shortcut = new Shortcut
                        {
                            ShortcutEntryId = 33,
                            Key = Key.F4.ToString(),
                            Shift = true
                        }
                };
                shortcutEntries.Add(billGridPrice);

                // Customer in SalesView uses plain F11. ReceiptsView has its own Customer entry on
                // the same key at Id 41.
                var customer = new ShortcutEntry
                {
                    Id = 7,
                    ClassNameSpace = "Evvevo.POS.Client.View.SalesView",
                    Name = "Customer",
                    Shortcut = new Shortcut
                    {
                        ShortcutEntryId = 7,
                        Key = Key.F11.ToString()
                    }
                };
                shortcutEntries.Add(customer);

                // SalesReturnView uses plain F5 for its search, and so do MatrixView, SerialView
                // and ReprintView. SalesView is the only view that also binds Ctrl+F5.
                var shortcutEntry = new ShortcutEntry
                {
                    Id = 12,
                    ClassNameSpace = "Evvevo.POS.Client.View.SalesReturnView",
                    Name = "SaleReturnSearch",
                    Shortcut = new Shortcut { ShortcutEntryId = 12, Key = Key.F5.ToString() }
                };
                shortcutEntries.Add(shortcutEntry);

                // Shift+F2 cash drawer entries appear in five views: SalesReturnView here,
                // ReprintView (56), SalesView (54), SaveSales (59) and PaymentView (58). Each one
                // has a distinct Name.
                var salesReturnCashDrawerShortcut = new ShortcutEntry
                {
                   Id = 55,
                    ClassNameSpace = "Evvevo.POS.Client.View.SalesReturnView",
                    Name = "SalesReturnCashDrawer",
                    Shortcut = new Shortcut { ShortcutEntryId = 55, Key = Key.F2.ToString(), Shift = true }
                };
                shortcutEntries.Add(salesReturnCashDrawerShortcut);

                // SalesReturnView's Shift+Down entry. Its Name differs from the SalesView cart
                // entry, so the two stay apart by Name as well as by ClassNameSpace.
                var selectionCartShortcutEntry = new ShortcutEntry
                {
                    Id = 14,
                    ClassNameSpace = "Evvevo.POS.Client.View.SalesReturnView",
                    Name = "SalesReturnSelectionCart",
                    Shortcut = new Shortcut
                    {
                        ShortcutEntryId = 14,
                        Key = Key.Down.ToString(),
                        Shift = true
                    }
                };
                shortcutEntries.Add(selectionCartShortcutEntry);
                // Result receives the shortcutEntries reference here and again at two later
                // points. The last assignment follows salesReturnProceed, and entries added after
                // it go into the same list object. If an exception occurs after this point, the
                // catch block returns the object with Result already set.
                shortcutEntryList.Result = shortcutEntries;

                // Plain Space is used here in SalesReturnView. DynamicAssemblyView also binds
                // plain Space (Id 24) under its own ClassNameSpace.
                var selectionSpaceShortcutEntry = new ShortcutEntry
                {
                    Id = 15,
                    ClassNameSpace = "Evvevo.POS.Client.View.SalesReturnView",
                    Name = "SalesReturnSelectionSpace",
                    Shortcut = new Shortcut { ShortcutEntryId = 15, Key = Key.Space.ToString() }
                };
                shortcutEntries.Add(selectionSpaceShortcutEntry);

                // SalesReturnSubmit on plain F6, the only F6 binding under the SalesReturnView
                // ClassNameSpace.
                var SRPreviewShortcut = new ShortcutEntry
                {
                    Id = 16,
                    ClassNameSpace = "Evvevo.POS.Client.View.SalesReturnView",
                    Name = "SalesReturnSubmit",
                    Shortcut = new Shortcut { ShortcutEntryId = 16, Key = Key.F6.ToString() }
                };
                shortcutEntries.Add(SRPreviewShortcut);

                // MatrixView sits under a Platform.Sales namespace rather than Client.View.
                // ClassNameSpace holds the full dotted name, including that segment.
                var matrixSearchShortcut = new ShortcutEntry
                {
                    Id = 17,
                    ClassNameSpace = "Evvevo.POS.Platform.Sales.View.MatrixView",
                    Name = "MatrixSearch",
                    Shortcut = new Shortcut { ShortcutEntryId = 17, Key = Key.F5.ToString() }
                };
                shortcutEntries.Add(matrixSearchShortcut);

                // MatrixView's second and last entry: the same Shift+Down key as the SalesView
                // cart, under a different Name.
                var matrixCartShortcut = new ShortcutEntry
                {
                    Id = 18,
                    ClassNameSpace = "Evvevo.POS.Platform.Sales.View.MatrixView",
                    Name = "MatrixCartFocus",
                    Shortcut =
                        new Shortcut
                        {
                            ShortcutEntryId = 18,
                            Key = Key.Down.ToString(),
                            Shift = true
                        }
                };
                shortcutEntries.Add(matrixCartShortcut);

                // The BillDiscount view uses Alt with a letter, P here and A for cashDiscount. The
                // only other Alt bindings are checkStatus (Alt+F2) and the two rate history
                // entries (Alt+H and Alt+J). This ClassNameSpace is separate from the SalesView
                // entry whose Name is BillDiscount (Id 27, Ctrl+F3).
                var percentDiscountShortcut = new ShortcutEntry
                {
                    Id = 19,
                    ClassNameSpace = "Evvevo.POS.Platform.SalesCustomization.View.BillDiscount",
                    Name = "percentageDiscount",
                    Shortcut = new Shortcut
                    {
                        ShortcutEntryId = 19,
                        Key = Key.P.ToString(), Alt = true
                    }
                };
                shortcutEntries.Add(percentDiscountShortcut);

                // Alt+A for cashDiscount. The flag is set on its own line but means the same as
                // the inline Alt = true above.
                var cashDiscountShortcut = new ShortcutEntry
                {
                    Id = 20,
                    ClassNameSpace = "Evvevo.POS.Platform.SalesCustomization.View.BillDiscount",
                    Name = "cashDiscount",
                    Shortcut = new Shortcut
                    {
                        ShortcutEntryId = 20,
                        Key = Key.A.ToString(),
                        Alt = true
                    }
                };
                shortcutEntries.Add(cashDiscountShortcut);

                // SerialView pairs plain F5 search with Shift+Down focus, the same two keys
                // MatrixView uses for its search and cart focus.
                var serialSearch = new ShortcutEntry
                {
                    Id = 21,
                    ClassNameSpace = "Evvevo.POS.Platform.Sales.View.SerialView",
                    Name = "SerialViewSearch",
                    Shortcut = new Shortcut
                    {
                        ShortcutEntryId = 21,
                        Key = Key.F5.ToString()
                    }
                };
                shortcutEntries.Add(serialSearch);

                // The Shift+Down focus entry for SerialView, the last of the four Shift+Down
                // entries in the list.
                var serialFocus = new ShortcutEntry
                {
                    Id = 22,
                    ClassNameSpace = "Evvevo.POS.Platform.Sales.View.SerialView",
                    Name = "SerialViewFocus",
                    Shortcut = new Shortcut
                                   {
                                       ShortcutEntryId = 22,
                                       Key = Key.Down.ToString(),
                                       Shift = true
                                   }
                };
                shortcutEntries.Add(serialFocus);

                // ReprintView has plain F5 search and a Shift+F2 cash drawer entry (Id 56), the
                // same pair of keys SalesReturnView uses.
                var reprintSearchShortcut = new ShortcutEntry
                {
                    Id = 23,
                    ClassNameSpace = "Evvevo.POS.Client.View.ReprintView",
                    Name = "ReprintSearch",
                    Shortcut = new Shortcut
                    {
                        ShortcutEntryId = 23,
                        Key = Key.F5.ToString()
                    }
                };
                shortcutEntries.Add(reprintSearchShortcut);

                var reprintCashDrawerShortcut = new ShortcutEntry
                {
                   Id = 56,
                    ClassNameSpace = "Evvevo.POS.Client.View.ReprintView",
                    Name = "ReprintCashDrawer",
                    Shortcut = new Shortcut { ShortcutEntryId = 56, Key = Key.F2.ToString(), Shift = true }
                };
                shortcutEntries.Add(reprintCashDrawerShortcut);

                // DynamicAssemblyView has only this one entry, plain Space under its long nested
                // ClassNameSpace.
                var dynamicAssemblyItemShortCut = new ShortcutEntry
                {
                    Id = 24,
                    ClassNameSpace = "Evvevo.POS.Platform.Sales.View.DynamicAssembly.DynamicAssemblyView",
                    Name = "DynamicAssemblySpaceSelection",
                    Shortcut = new Shortcut { ShortcutEntryId = 24, Key = Key.Space.ToString() }
                };
                shortcutEntries.Add(dynamicAssemblyItemShortCut);

                // The SalesView Ctrl group is F5 holdBill, F6 recallBill, F3 BillDiscount, F7
                // ClearCart, R salesReturn and, later, L lastSaleInfo (Id 60). Each Ctrl
                // combination appears only once in SalesView.
                var holdBillShortcut = new ShortcutEntry
                {
                    Id = 25,
                    ClassNameSpace = "Evvevo.POS.Client.View.SalesView",
                    Name = "holdBill",
                    Shortcut = new Shortcut { ShortcutEntryId = 25, Key = Key.F5.ToString(), Ctrl = true }
                };
                shortcutEntries.Add(holdBillShortcut);

                // Ctrl+F6 recallBill sits next to Ctrl+F5 holdBill. Plain F6 and Shift+F6 belong
                // to Tender and Conversion.
                var recallBillShortcut = new ShortcutEntry
                {
                    Id = 26,
                    ClassNameSpace = "Evvevo.POS.Client.View.SalesView",
                    Name = "recallBill",
                    Shortcut = new Shortcut { ShortcutEntryId = 26, Key = Key.F6.ToString(), Ctrl = true }
                };
                shortcutEntries.Add(recallBillShortcut);

                // Ctrl+F3 BillDiscount. Shift+F3 in the same view is the grid Discount module.
                var billDiscountShortcut = new ShortcutEntry
                {
                    Id = 27,
                    ClassNameSpace = "Evvevo.POS.Client.View.SalesView",
                    Name = "BillDiscount",
                    Shortcut = new Shortcut { ShortcutEntryId = 27, Key = Key.F3.ToString(), Ctrl = true }
                };
                shortcutEntries.Add(billDiscountShortcut);

                // Ctrl+F7 ClearCart. Plain F7 is the Credit Sale payment key at the Client.View
                // level.
                var billClearShortcut = new ShortcutEntry
                {
                    Id = 28,
                    ClassNameSpace = "Evvevo.POS.Client.View.SalesView",
                    Name = "ClearCart",
                    Shortcut = new Shortcut { ShortcutEntryId = 28, Key = Key.F7.ToString(), Ctrl = true }
                };
                shortcutEntries.Add(billClearShortcut);

                // Ctrl+R for salesReturn. The other letter shortcut with Ctrl, Ctrl+P, belongs to
                // SalesReturnSelection (Id 38).
                var salesReturnShortcut = new ShortcutEntry
                {
                    Id = 29,
                    ClassNameSpace = "Evvevo.POS.Client.View.SalesView",
                    Name = "salesReturn",
                    Shortcut = new Shortcut { ShortcutEntryId = 29, Key = Key.R.ToString(), Ctrl = true }
                };
                shortcutEntries.Add(salesReturnShortcut);
                // Second assignment of the same list to Result. Entries appended after it still go
                // into shortcutEntries.
                shortcutEntryList.Result = shortcutEntries;

                // Shift+Right appears only here. The Shift+Down entry of SalesReturnView (Id 14)
                // has a different Name and key.
                var selectionCartRetainShortcutEntry = new ShortcutEntry
                {
                    Id = 39,
                    ClassNameSpace = "Evvevo.POS.Client.View.SalesReturnView",
                    Name = "SalesReturnCheckBoxGridSelectionCart",
                    Shortcut = new Shortcut
                                   {
                                       ShortcutEntryId = 39,
                                       Key = Key.Right.ToString(),
                                       Shift = true
                                   }
                };
                shortcutEntries.Add(selectionCartRetainShortcutEntry);

                // SalesReturnSelection is a ClassNameSpace of its own, distinct from
                // SalesReturnView. It holds only this Ctrl+P entry, so its Id (38) is added after
                // Id 39.
                var salesReturnProceed = new ShortcutEntry
                {
                    Id = 38,
                    ClassNameSpace = "Evvevo.POS.Client.View.SalesReturnSelection",
                    Name = "salesReturnProceed",
                    Shortcut =
                        new Shortcut { ShortcutEntryId = 38, Key = Key.P.ToString(), Ctrl = true }
                };
                shortcutEntries.Add(salesReturnProceed);
                // Final assignment of Result. Every entry from receiptsCustomer onward is added
                // after it, into the same list object.
                shortcutEntryList.Result = shortcutEntries;

                // ReceiptsView has two entries: Customer on F11, and one Payments Cash extension
                // on F2 with IsGlobal true (Id 52).
                var receiptsCustomer = new ShortcutEntry
                {
                    Id = 41,
                    ClassNameSpace = "Evvevo.POS.Client.View.ReceiptsView",
                    Name = "Customer",
                    Shortcut = new Shortcut
                    {
                        ShortcutEntryId = 41,
                        Key = Key.F11.ToString()
                    }
                };
                shortcutEntries.Add(receiptsCustomer);

                // Only the Cash payment module is given to ReceiptsView. Its key and module name
                // match the Client.View Cash entry (Id 4).
                var receiptsCashPaymentsShortcut = new ShortcutEntry
                {
                    Id = 52,
                    ClassNameSpace = "Evvevo.POS.Client.View.ReceiptsView",
                    Name = "Payments",
                    IsGlobal = true,
                    IsExtension = true,
                    ExtensionName = "Payments",
                    ExtensionModuleName = "Cash",
                    Shortcut = new Shortcut
                    {
                        ShortcutEntryId = 52,
                        Key = Key.F2.ToString()
                    }
                };
                shortcutEntries.Add(receiptsCashPaymentsShortcut);

                // IntegratedPaymentQRView uses Alt+F2 for checkStatus and plain Escape for
                // CancelTransaction (Id 43). The other payment integration view uses Escape for
                // CancelTransaction as well (Id 53).
                var checkStatus = new ShortcutEntry
                {
                    Id = 42,
                    ClassNameSpace = "Evvevo.POS.Platform.Payment.View.IntegratedPaymentQRView",
                    Name = "checkStatus",
                    Shortcut = new Shortcut
                    {
                        ShortcutEntryId = 42,
                        Key = Key.F2.ToString(),
                        Alt = true
                    }
                };
                shortcutEntries.Add(checkStatus);

                // CollectionEntryView repeats the seven Client.View payment modules with the same
                // keys: Cash F2, Card F3, Wallet F4, Credit Sale F7, RRN F8, Due Bill F9 and
                // Loyalty F10. It sets IsGlobal to false on each of them, while its Tender entry
                // (Id 50) has IsGlobal true.
                var cashPaymentsShortcutCollection = new ShortcutEntry
                {
                    Id = 51,
                    ClassNameSpace = "Evvevo.POS.Client.View.CollectionEntryView",
                    Name = "Payments",
                    IsGlobal = false,
                    IsExtension = true,
                    ExtensionName = "Payments",
                    ExtensionModuleName = "Cash",
                    Shortcut = new Shortcut
                    {
                        ShortcutEntryId = 51,
                        Key = Key.F2.ToString()
                    }
                };
                shortcutEntries.Add(cashPaymentsShortcutCollection);

                // Ids 44 to 49 run in order for this view's payment modules, while Cash took 51
                // above and Tender takes 50 below.
                var cardPaymentsCollectionShortcut = new ShortcutEntry
                {
                    Id = 44,
                    ClassNameSpace = "Evvevo.POS.Client.View.CollectionEntryView",
                    Name = "Payments",
                    IsGlobal = false,
                    IsExtension = true,
                    ExtensionName = "Payments",
                    ExtensionModuleName = "Card",
                    Shortcut = new Shortcut
                    {
                        ShortcutEntryId = 44,
                        Key = Key.F3.ToString()
                    }
                };
                shortcutEntries.Add(cardPaymentsCollectionShortcut);

                // Credit Sale on F7 for CollectionEntryView. The module string has to match the
                // Client.View entry character for character, space included, for the two groups to
                // line up.
                var creaditSalePaymentsCollectionShortcut = new ShortcutEntry
                {
                    Id = 45,
                    ClassNameSpace = "Evvevo.POS.Client.View.CollectionEntryView",
                    Name = "Payments",
                    IsGlobal = false,
                    IsExtension = true,
                    ExtensionName = "Payments",
                    ExtensionModuleName = "Credit Sale",
                    Shortcut = new Shortcut
                    {
                        ShortcutEntryId = 45,
                        Key = Key.F7.ToString()
                    }
                };
                shortcutEntries.Add(creaditSalePaymentsCollectionShortcut);

                // Due Bill on F9, the same pairing as Id 35.
                var dueBillPaymentsCollectionShortcut = new ShortcutEntry
                {
                    Id = 46,
                    ClassNameSpace = "Evvevo.POS.Client.View.CollectionEntryView",
                    Name = "Payments",
                    IsGlobal = false,
                    IsExtension = true,
                    ExtensionName = "Payments",
                    ExtensionModuleName = "Due Bill",
                    Shortcut = new Shortcut
                    {
                        ShortcutEntryId = 46,
                        Key = Key.F9.ToString()
                    }
                };
                shortcutEntries.Add(dueBillPaymentsCollectionShortcut);

                // Loyalty on F10, the same pairing as Id 36.
                var loyaltyPaymentsCollectionShortcut = new ShortcutEntry
                {
                    Id = 47,
                    ClassNameSpace = "Evvevo.POS.Client.View.CollectionEntryView",
                    Name = "Payments",
                    IsGlobal = false,
                    IsExtension = true,
                    ExtensionName = "Payments",
                    ExtensionModuleName = "Loyalty",
                    Shortcut = new Shortcut
                    {
                        ShortcutEntryId = 47,
                        Key = Key.F10.ToString()
                    }
                };
                shortcutEntries.Add(loyaltyPaymentsCollectionShortcut);

                // RRN on F8, the same pairing as Id 37.
                var rrnPaymentsCollectionShortcut = new ShortcutEntry
                {
                    Id = 48,
                    ClassNameSpace = "Evvevo.POS.Client.View.CollectionEntryView",
                    Name = "Payments",
                    IsGlobal = false,
                    IsExtension = true,
                    ExtensionName = "Payments",
                    ExtensionModuleName = "RRN",
                    Shortcut = new Shortcut
                    {
                        ShortcutEntryId = 48,
                        Key = Key.F8.ToString()
                    }
                };
                shortcutEntries.Add(rrnPaymentsCollectionShortcut);

                // Wallet on F4, the last payment module of this view, matching Id 40.
                var walletPaymentsCollectionShortcut = new ShortcutEntry
                {
                    Id = 49,
                    ClassNameSpace = "Evvevo.POS.Client.View.CollectionEntryView",
                    Name = "Payments",
                    IsGlobal = false,
                    IsExtension = true,
                    ExtensionName = "Payments",
                    ExtensionModuleName = "Wallet",
                    Shortcut = new Shortcut
                    {
                        ShortcutEntryId = 49,
                        Key = Key.F4.ToString()
                    }
                };
                shortcutEntries.Add(walletPaymentsCollectionShortcut);

                // CancelTransaction on plain Escape for IntegratedPaymentQRView, the view that
                // also holds checkStatus at Id 42.
                var checkTransactionStatusShortcut = new ShortcutEntry
                {
                    Id = 43,
                    ClassNameSpace = "Evvevo.POS.Platform.Payment.View.IntegratedPaymentQRView",
                    Name = "CancelTransaction",
                    Shortcut = new Shortcut
                    {
                        ShortcutEntryId = 43,
                        Key = Key.Escape.ToString()
                    }
                };
                shortcutEntries.Add(checkTransactionStatusShortcut);

                // Tender in CollectionEntryView copies the Client.View Tender entry, plain F6 with
                // IsGlobal true. This view's payment entries have IsGlobal false.
                var tenderShortcutEntryCollection = new ShortcutEntry
                {
                    Id = 50,
                    ClassNameSpace = "Evvevo.POS.Client.View.CollectionEntryView",
                    Name = "Tender",
                    IsGlobal = true,
                    Shortcut = new Shortcut
                    {
                        ShortcutEntryId = 50,
                        Key = Key.F6.ToString()
                    }
                };
                shortcutEntries.Add(tenderShortcutEntryCollection);

                // The same Name and key as Id 43, but under the other payment integration view's
                // ClassNameSpace, so each of the two views has its own Escape entry.
                var checkTransactionStatusPayu = new ShortcutEntry
                {
                    Id = 53,
                    ClassNameSpace = "Evvevo.POS.Platform.Payment.View.PayuIntegrationView",
                    Name = "CancelTransaction",
                    Shortcut = new Shortcut
                    {
                        ShortcutEntryId = 53,
                        Key = Key.Escape.ToString()
                    }
                };
                shortcutEntries.Add(checkTransactionStatusPayu);
                // SalesView's cash drawer on Shift+F2. No other SalesView entry uses F2; the
                // Client.View Cash payment uses plain F2.
                var cashDrawerShortcut = new ShortcutEntry
                {
                    Id = 54,
                    ClassNameSpace = "Evvevo.POS.Client.View.SalesView",
                    Name = "CashDrawer",
                    Shortcut = new Shortcut
                    {
                        ShortcutEntryId = 54,
                        Key = Key.F2.ToString(),
                        Shift = true
                    }
                };
                shortcutEntries.Add(cashDrawerShortcut);

                // SaveSales sits under a Platform.CommonClient namespace. Like the rest of the
                // cash drawer entries, it uses Shift+F2.
                var saveSalesCashDrawerShortcut = new ShortcutEntry
                {
                   Id = 59,
                    ClassNameSpace = "Evvevo.POS.Platform.CommonClient.View.SaveSales",
                    Name = "SaveSalesCashDrawer",
                    Shortcut = new Shortcut { ShortcutEntryId = 59, Key = Key.F2.ToString(), Shift = true }
                };
                shortcutEntries.Add(saveSalesCashDrawerShortcut);

                // PaymentView's cash drawer is the only Shift+F2 entry with IsGlobal set to true.
                var paymentViewCashDrawerShortcut = new ShortcutEntry
                {
                    Id = 58,
                    ClassNameSpace = "Evvevo.POS.Client.View.PaymentView",
                    Name = "PaymentCashDrawer",
                    IsGlobal = true,
                    Shortcut = new Shortcut { ShortcutEntryId = 58, Key = Key.F2.ToString(), Shift = true }
                };
                shortcutEntries.Add(paymentViewCashDrawerShortcut);

                // Ctrl+L for lastSaleInfo completes the SalesView Ctrl group.
                var lastSale = new ShortcutEntry
                {
                    Id = 60,
                    ClassNameSpace = "Evvevo.POS.Client.View.SalesView",
                    Name = "lastSaleInfo",
                    Shortcut = new Shortcut { ShortcutEntryId = 60, Key = Key.L.ToString(), Ctrl = true }
                };
                shortcutEntries.Add(lastSale);

                // The two rate history entries are the only SalesView entries with IsGlobal true.
                // They use Alt+H and Alt+J.
                var customerRateHistory = new ShortcutEntry
                {
                    Id = 61,
                    ClassNameSpace = "Evvevo.POS.Client.View.SalesView",
                    Name = "rateHistory",
                    IsGlobal = true,
                    Shortcut = new Shortcut { ShortcutEntryId = 61, Key = Key.H.ToString(), Alt = true }
                };
                shortcutEntries.Add(customerRateHistory);

                var allCustomerRateHistory = new ShortcutEntry
                {
                    Id = 62,
                    ClassNameSpace = "Evvevo.POS.Client.View.SalesView",
                    Name = "allCustomerRateHistory",
                    IsGlobal = true,
                    Shortcut = new Shortcut { ShortcutEntryId = 62, Key = Key.J.ToString(), Alt = true }
                };
                shortcutEntries.Add(allCustomerRateHistory);


                // Returns the OperationResult created at the top, with Result referring to the
                // 61-entry list. This method does not set InternalException on this path.
                return shortcutEntryList;
            }
            catch (Exception ex)
            {
                // Wraps the caught exception. The four empty strings and the flag values are
                // passed as they stand, and the wrapped object is both logged and returned.
                var internalException = ExceptionHandler.Exception(
                    ex,
                    string.Empty,
                    string.Empty,
                    string.Empty,
                    string.Empty,
                    InternalExceptionType.Application,
                    ErrorCode.Generic,
                    ExceptionType.ERROR,
                    true);
                // MethodBase.GetCurrentMethod() passes reflection information about the running
                // method, so the log entry is tied to where the failure happened.
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                // If the failure came after Result was first assigned, the returned object holds a
                // partly filled list in Result as well as this InternalException. A caller
                // therefore cannot treat a null Result as the only sign of failure.
                shortcutEntryList.InternalException = internalException;
                // The exception is not rethrown, so the task completes normally with the error
                // recorded in the result.
                return shortcutEntryList;
            }
        }
    }
}
