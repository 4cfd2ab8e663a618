/*
 * Hosts the reprint screen bound to a ReprintViewModel, registers keyboard shortcuts from the
 * shared bindings, and routes previewed key presses through CloseOnEscape. On load it refreshes
 * the header logo and then calls OnFocus, which takes keyboard focus and asks the search view
 * model to focus. CloseOnEscape records every key on the view model. It then handles Ctrl+Left,
 * moves the selected sale with Shift+Down and Shift+Up, swallows other Up and Down presses, and
 * resets the search on Escape or Delete.
 */
using System.Windows.Controls;
using System.Windows.Input;
using Evvevo.POS.Platform.CommonClient.ViewModel;
using System.Linq;
using Evvevo.POS.CoreHelper.DataBase.Models;
using System.Collections.Generic;
using Evvevo.POS.Platform.CommonClient.Helpers;
using System.Windows;

namespace Evvevo.POS.Platform.CommonClient.View
{
    /// <summary>
    /// Interaction logic for ReprintView.xaml
    /// </summary>

    public partial class ReprintView : UserControl
    {
        /// <summary>
        /// Not assigned by the constructor; the handlers below read the view model from DataContext
        /// instead.
        /// </summary>
        public ReprintViewModel ReprintViewModel { get; set; }

        public ReprintView(ReprintViewModel reprintViewModel)
        {
            this.DataContext = reprintViewModel;
            // Bindings are built from the SalesView entry, with the four listed command names and
            // false passed to GetBindingCollection. The collection is filled before
            // InitializeComponent builds the layout.
            this.InputBindings.AddRange(ShortcutBindings.GetBindingCollection(reprintViewModel.Model.Model, "Evvevo.POS.Client.View.SalesView", false, new List<string> { "ReprintSearch", "settings", "viewShortcuts", "ReprintCashDrawer" }));
            InitializeComponent();

            PreviewKeyDown += this.CloseOnEscape;
        }

        public void ReprintViewLoaded(object sender, RoutedEventArgs e)
        {

            ReprintViewModel viewModel;
            // Skips the logo refresh when the data context is not a ReprintViewModel or has no
            // Model, but focus is still taken either way.
            if (DataContext != null && (viewModel = DataContext as ReprintViewModel) != null && viewModel.Model != null)
            {
                viewModel.Model.SetHeaderLogo();
            }
            this.OnFocus();
        }

        public void OnFocus()
        {
            // Keyboard.Focus only moves focus to an element that is focusable.
            Focusable = true;
            Keyboard.Focus(this);
            ReprintViewModel viewModel;
            if (DataContext != null && (viewModel = DataContext as ReprintViewModel) != null)
            {
                // If there is no search view model, focus stays on this control.
                viewModel.ReprintSearchViewModel?.Focus();
            }
        }

        public void CloseOnEscape(object sender, KeyEventArgs e)
        {
            ReprintViewModel viewModel = DataContext as ReprintViewModel;
            // The key and modifiers are stored before any branch, so the view model sees every
            // previewed key, including keys that are handled below.
            viewModel.Modifiers = e.KeyboardDevice.Modifiers;
            viewModel.KeyPressed = e.Key;
            if (viewModel?.ReprintModeContent != null && e.KeyboardDevice.Modifiers == ModifierKeys.Control && e.Key == Key.Left)
            {
                // Ctrl+Left only acts when the mode content is a SalesasSOMode. It focuses the
                // container of the row selected in its list, and does nothing when that row has no
                // generated container.
                var mode = viewModel.ReprintModeContent as SalesasSOMode;
                if (mode != null)
                {
                    int selectedIndex = mode.ReprintListView.SelectedIndex;
                    ListBoxItem item = (ListBoxItem)mode.ReprintListView.ItemContainerGenerator.ContainerFromIndex(selectedIndex);
                    item?.Focus();
                }
            }

            else if (e.KeyboardDevice.Modifiers == ModifierKeys.Shift && e.Key == Key.Down)
            {
                var saleList = viewModel.SalesItems.Cast<Sale>();
                // FindIndex returns -1 when no sale matches the selected ClientUID, so the first
                // sale is chosen. For example, with three sales and index 2 selected, 3 < 3 fails,
                // so the selection wraps to the first sale; an empty list passes null to Sale.
                var index = saleList.ToList().FindIndex(a => a.ClientUID == viewModel?.SelectedSale?.ClientUID);
                if (index + 1 < saleList.Count())
                {
                    viewModel.Sale(saleList.ElementAt(index + 1));
                }
                else
                {
                    viewModel.Sale(saleList.FirstOrDefault());
                }
                OnFocus();
            }
            else if (e.KeyboardDevice.Modifiers == ModifierKeys.Shift && e.Key == Key.Up)
            {
                var saleList = viewModel.SalesItems.Cast<Sale>();
                var index = saleList.ToList().FindIndex(a => a.ClientUID == viewModel.SelectedSale?.ClientUID);
                // No wraparound here: at index 0, or with no match (-1), the selection stays as it
                // is, while from index 2 it moves to index 1.
                if (index - 1 >= 0)
                {
                    viewModel.Sale(saleList.ElementAt(index - 1));
                }
                OnFocus();
            }
            else if ((e.KeyboardDevice.Modifiers != ModifierKeys.Control && e.Key == Key.Up )
                || ( e.KeyboardDevice.Modifiers != ModifierKeys.Control && e.Key == Key.Down) )
            {
                e.Handled = true;
            }
            else if (viewModel.ReprintSearchViewModel != null && viewModel.ReprintSearchViewModel.ShowSearchResetButton &&
                (e.Key == Key.Escape || e.Key == Key.Delete))
            {
                viewModel.ReprintSearchViewModel.ResetSearch();
            }

        }
    }
}
