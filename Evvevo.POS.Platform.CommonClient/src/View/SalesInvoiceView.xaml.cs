/*
 * Hosts the sales-invoice screen, with its invoice list and search model driven through a
 * SalesInvoiceViewModel. The constructor registers shortcut groups and loads the stored search
 * shortcut. Every key press passes through CloseOnEscape, which records it on the model and then
 * handles list navigation, search reset and the search shortcut. Shift+Up and Shift+Down move the
 * selected sale through SalesItems, then pull focus back to this control and the search model and
 * scroll the list to the new selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Evvevo.POS.Platform.CommonClient.Helpers;
using Evvevo.POS.Platform.CommonClient.ViewModel;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;

namespace Evvevo.POS.Platform.CommonClient.View
{
    /// <summary>
    /// Interaction logic for SalesInvoiceView.xaml
    /// </summary>
    public partial class SalesInvoiceView : UserControl
    {
        /// <summary>
        /// Loaded once from the sync engine's shortcut store; CloseOnEscape compares each key press
        /// against it to refocus the search.
        /// </summary>
        ShortcutKey shortcutKey;

        private bool isFocused = false;

        public SalesInvoiceView(SalesInvoiceViewModel salesInvoiceViewModel)
        {
            DataContext = salesInvoiceViewModel;
            this.InputBindings.AddRange(ShortcutBindings.GetBindingCollection(salesInvoiceViewModel.Model.Model, "Evvevo.POS.Client.View.CollectionEntryView", false, new List<string> { "Customer", "Payments", "Tender", "ClearCart", "CashDrawer", "viewShortcuts", "invoices", "generateInvoice", "salesOrder", "createOrder", "createNew" }));
            this.InputBindings.AddRange(ShortcutBindings.GetBindingCollection(salesInvoiceViewModel.Model.Model, "Evvevo.POS.Client.View.SalesView", false, new List<string> { "InvoiceSearch", "settings", "viewShortcuts", "ReprintCashDrawer" }, true));
            this.PreviewKeyDown += CloseOnEscape;
            shortcutKey = new ShortcutRepositry().GetShortcutKey(salesInvoiceViewModel.Model.Model.SyncHelper.SyncEngine, "search");
            InitializeComponent();
        }

        public void SalesInvoiceViewLoaded(object sender, RoutedEventArgs e)
        {
            Focusable = true;
            Keyboard.Focus(this);

            // The search popup is sized to the list's rendered width, which is only known after
            // layout, so this happens on Loaded rather than in the constructor.
            if (DataContext != null && DataContext is SalesInvoiceViewModel viewModel)
            {
                viewModel.SalesInvoiceSearchViewModel?.Focus();
                viewModel.SalesInvoiceSearchViewModel.PopupWidth = AllInvoiceListView.ActualWidth;

            }
        }

        /// <summary>
        /// Runs the same focus steps as on load but does not resize the popup; keyboard navigation
        /// calls it so focus leaves the list and returns to the search.
        /// </summary>
        public void OnFocus()
        {
            Focusable = true;
            Keyboard.Focus(this);

            if (DataContext != null && DataContext is SalesInvoiceViewModel viewModel)
            {
                viewModel.SalesInvoiceSearchViewModel?.Focus();
            }
        }

        public void CloseOnEscape(object sender, KeyEventArgs e)
        {
            var salesInvoice = this.DataContext as SalesInvoiceViewModel;
            salesInvoice.Modifiers = e.KeyboardDevice.Modifiers;
            salesInvoice.KeyPressed = e.Key;
            // Branches are tried in order and only the first match runs; Ctrl+Left moves keyboard
            // focus to the list row that is already selected without changing the selection.
            if (salesInvoice?.SalesItems != null && e.KeyboardDevice.Modifiers == ModifierKeys.Control && e.Key == Key.Left)
            {
                var ReprintListContent = (salesInvoice.SalesListContent as SalesInvoiceListView);
                var Selecteditem = ReprintListContent.InvoiceListView.SelectedIndex;
                var listBoxItem = (ListBoxItem)ReprintListContent.InvoiceListView.ItemContainerGenerator.ContainerFromIndex(Selecteditem);
                listBoxItem?.Focus();
            }
            else if (e.KeyboardDevice.Modifiers == ModifierKeys.Shift && e.Key == Key.Down)
            {
                var model = salesInvoice.SalesItems;
                // FindIndex gives -1 when nothing matches, so with no selected sale Shift+Down
                // picks index 0; on the last of 5 items, 4+1 is not below 5 and the selection
                // wraps to the first.
                var selectedIndex = model.ToList().FindIndex(a => a.SaleId == salesInvoice?.SelectedSale?.SaleId);
                if (selectedIndex + 1 < model.Count())
                {
                    salesInvoice.Sale(model.ElementAt(selectedIndex + 1));
                }
                else
                {
                    salesInvoice.Sale(model.FirstOrDefault());
                }
                OnFocus();
                var ReprintListContent = (salesInvoice.SalesListContent as SalesInvoiceListView);
                ReprintListContent.InvoiceListView.ScrollIntoView(ReprintListContent.InvoiceListView.SelectedItem);
            }
            else if (e.KeyboardDevice.Modifiers == ModifierKeys.Shift && e.Key == Key.Up)
            {
                var model = salesInvoice.SalesItems;
                var selectedIndex = model.ToList().FindIndex(a => a.SaleId == (salesInvoice.SelectedSale?.SaleId));
                // Unlike Shift+Down there is no wrap: at index 0, or with no match (-1), no new
                // sale is selected.
                if (selectedIndex - 1 >= 0)
                {
                    salesInvoice.Sale(model.ElementAt(selectedIndex - 1));
                }
                OnFocus();
                var ReprintListContent = (salesInvoice.SalesListContent as SalesInvoiceListView);
                ReprintListContent.InvoiceListView.ScrollIntoView(ReprintListContent.InvoiceListView.SelectedItem);
            }
            else if (salesInvoice.SalesInvoiceSearchViewModel != null && salesInvoice.SalesInvoiceSearchViewModel.ShowSearchResetButton != Visibility.Visible && (e.Key == Key.Escape || e.Key == Key.Delete))
            {
                salesInvoice.SalesInvoiceSearchViewModel.ResetSearch();
            }
            else if (e.SystemKey.ToString() == shortcutKey.Key && e.KeyboardDevice.Modifiers.ToString() == shortcutKey.Modifiers)
            {
                OnFocus();
            }
        }

        private void TabButton_GotFocus(object sender, RoutedEventArgs e)
        {
            isFocused = (e.Source as FrameworkElement).IsFocused;
        }
    }
}
