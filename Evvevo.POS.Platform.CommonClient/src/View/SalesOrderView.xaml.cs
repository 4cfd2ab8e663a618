/*
 * Code-behind for the main sales order screen. The constructor attaches shortcut bindings from two
 * shortcut sets, hooks its own key handler and reads the configured search shortcut before loading
 * the markup. Each key press is first recorded on the view model. Control+Left focuses the
 * selected list row, and Shift+Down or Shift+Up step through the orders. Escape or Delete clears
 * an active search, and the search shortcut refocuses the search box. Loading and OnFocus both
 * take keyboard focus and pass focus on to the search view model.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Evvevo.POS.Platform.CommonClient.Helpers;
using Evvevo.POS.Platform.CommonClient.ViewModel;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using System.Collections.Generic;

namespace Evvevo.POS.Platform.CommonClient.View
{
    /// <summary>
    /// Interaction logic for SalesOrderView.xaml
    /// </summary>
    public partial class SalesOrderView : UserControl
    {
        /// <summary>
        /// Key and modifier names of the "search" shortcut, compared as strings in CloseOnEscape.
        /// </summary>
        private ShortcutKey shortcutKey;
        public SalesOrderView(SalesOrderViewModel salesOrderViewModel)
        {
            this.DataContext = salesOrderViewModel;
            // Each call adds the bindings that ShortcutBindings builds for the named view and list
            // of shortcut names. The two calls differ in the view name, the list and the flag
            // right after the list.
            this.InputBindings.AddRange(ShortcutBindings.GetBindingCollection(salesOrderViewModel.Model.Model,
                "Evvevo.POS.Client.View.CollectionEntryView", false,
                new System.Collections.Generic.List<string>() {
            "Customer",
            "Payments",
            "Tender",
            "ClearCart",
            "CashDrawer",
            "viewShortcuts"
        }, false, false));

            this.InputBindings.AddRange(ShortcutBindings.GetBindingCollection(salesOrderViewModel.Model.Model,
                "Evvevo.POS.Client.View.SalesView", false,
                new System.Collections.Generic.List<string>() {
                "ReprintSearch",
            "settings",
            "viewShortcuts",
            "ReprintCashDrawer"
               }, true, false));
            // Runs on every preview key-down of this control, in addition to the input bindings
            // added above.
            this.PreviewKeyDown += CloseOnEscape;
            // Read once at construction, so this instance keeps the shortcut as it was then.
            shortcutKey = new ShortcutRepositry().GetShortcutKey(salesOrderViewModel.Model.Model.SyncHelper.SyncEngine, "search");
            InitializeComponent();
        }

        public void SalesOrderViewLoaded(object sender, RoutedEventArgs e)
        {
            this.Focusable = true;
            Keyboard.Focus(this);
            if (this.DataContext != null && this.DataContext is SalesOrderViewModel salesInvoice)
            {
                salesInvoice.SalesOrderSearchViewModel?.Focus();
                // The search popup takes the order list's rendered width, which is set by layout
                // before Loaded.
                salesInvoice.SalesOrderSearchViewModel.PopupWidth = AllOrderListView.ActualWidth;
            }
        }

        public void OnFocus()
        {
            this.Focusable = true;
            Keyboard.Focus(this);
            if (this.DataContext != null && this.DataContext is SalesOrderViewModel salesInvoice)
            {
                salesInvoice.SalesOrderSearchViewModel?.Focus();
            }
        }

        public void CloseOnEscape(object sender, KeyEventArgs e)
        {
            SalesOrderViewModel salesInvoice = this.DataContext as SalesOrderViewModel;
            // Stored before any branch, so the view model gets every key even when no branch below
            // matches.
            salesInvoice.Modifiers = e.KeyboardDevice.Modifiers;
            salesInvoice.KeyPressed = e.Key;
            // Control+Left moves focus into the list row at the list's current SelectedIndex.
            if (salesInvoice?.SalesOrderItems != null && e.KeyboardDevice.Modifiers == ModifierKeys.Control && e.Key == Key.Left)
            {
                var items = salesInvoice.SalesListContent as SalesOrderListView;
                var index = items.InvoiceListView.SelectedIndex;
                ListBoxItem lbi = (ListBoxItem)items.InvoiceListView.ItemContainerGenerator.ContainerFromIndex(index);
                lbi?.Focus();
            }
            else if ((e.KeyboardDevice.Modifiers == ModifierKeys.Shift && e.Key == Key.Down))
            {
                IEnumerable<SalesOrderCommon> allInvoice = salesInvoice.SalesOrderItems;
                // FindIndex gives -1 when no order matches the selection, so Shift+Down then picks
                // index 0. From the last order it wraps to the first: with 5 orders and the
                // selection at 4, 4+1 is not below 5, so FirstOrDefault is chosen.
                int index = allInvoice.ToList().FindIndex(a => a.Id == salesInvoice?.SelectedOrder?.Id);
                if (index + 1 < allInvoice.Count())
                {
                    salesInvoice.SaleOrder(allInvoice.ElementAt(index + 1));
                }
                else
                {
                    salesInvoice.SaleOrder(allInvoice.FirstOrDefault());
                }
                // Focus goes back to the search box, and the list scrolls to its SelectedItem so
                // the chosen row is visible.
                OnFocus();
                var items = salesInvoice.SalesListContent as SalesOrderListView;
                items.InvoiceListView.ScrollIntoView(items.InvoiceListView.SelectedItem);
            }
            else if ((e.KeyboardDevice.Modifiers == ModifierKeys.Shift && e.Key == Key.Up))
            {
                IEnumerable<SalesOrderCommon> allInvoice = salesInvoice.SalesOrderItems;
                int index = allInvoice.ToList().FindIndex(a => a.Id == salesInvoice.SelectedOrder?.Id);
                // Shift+Up stops at the first order instead of wrapping. With no match the index
                // is -1 and the selection stays as it is.
                if (index - 1 >= 0)
                {
                    salesInvoice.SaleOrder(allInvoice.ElementAt(index - 1));
                }
                OnFocus();
                var items = salesInvoice.SalesListContent as SalesOrderListView;
                items.InvoiceListView.ScrollIntoView(items.InvoiceListView.SelectedItem);
            }
            else if (salesInvoice.SalesOrderSearchViewModel != null && salesInvoice.SalesOrderSearchViewModel.ShowSearchResetButton==Visibility.Visible && (e.Key == Key.Escape || e.Key == Key.Delete))
            {
                salesInvoice.SalesOrderSearchViewModel.ResetSearch();
            }
            else if (e.SystemKey.ToString() == shortcutKey.Key && e.KeyboardDevice.Modifiers.ToString() == shortcutKey.Modifiers)
            {
                OnFocus();
            }
        }
    }
}
