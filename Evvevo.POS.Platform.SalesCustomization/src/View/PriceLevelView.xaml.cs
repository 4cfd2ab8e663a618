/*
 * Hosts a searchable price-level list: a search box, TextName, above a DataGrid, PriceLevelGrid.
 * The constructor links the view model to this view, disables column sorting, focuses the search
 * box when search is shown, and loads the "search" shortcut from the sync engine. Keyboard
 * handlers move focus between the box and grid. Tab or Down in the box enters the grid, and Up or
 * Shift+Tab on the first row goes back to the box. The shortcut returns focus to the box from
 * anywhere in the control.
 */
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.Platform.SalesCustomization.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Evvevo.POS.Platform.SalesCustomization.View
{
    /// <summary>
    /// Interaction logic for PriceLevelView.xaml
    /// </summary>
    public partial class PriceLevelView : UserControl
    {
        /// <summary>
        /// Stored key and modifier text for the "search" shortcut, compared as strings in
        /// MoveIntoDatagrid.
        /// </summary>
        ShortcutKey shortcutKey;
        public PriceLevelView(PriceLevelViewModel priceLevelViewModel)
        {
            this.DataContext = priceLevelViewModel;
            // Gives the view model a reference back to this view.
            priceLevelViewModel.ContentView = this;
            InitializeComponent();
            PreviewKeyDown += MoveIntoDatagrid;
            PriceLevelGrid.CanUserSortColumns = false;
            if(priceLevelViewModel != null && priceLevelViewModel.ShowPriceListSearch == Visibility.Visible)
            {
                SetFocusOnSearch();
            }
            // Read after InitializeComponent from the view model's sync engine, so the view
            // model's Content must already be set.
            shortcutKey = (new ShortcutRepositry()).GetShortcutKey(priceLevelViewModel.Content.SyncEngine, "search");
        }

        private void SetFocusOnGrid(DataGrid grid, int index)
        {
            // A SelectedIndex of -1, with nothing selected, becomes 0, so entering the grid lands
            // on the first row.
            index = index > 0 ? index : 0;
            grid.SelectionMode = DataGridSelectionMode.Single;
            grid.SelectionUnit = DataGridSelectionUnit.FullRow;
            grid.SelectedIndex = index;

            DataGridRow row = (System.Windows.Controls.DataGridRow)grid.ItemContainerGenerator.ContainerFromIndex(index);
            if (row == null)
            {
                return;
            }
            // Both logical focus within the row's scope and keyboard focus are set, so arrow keys
            // act on this row.
            row.Focusable = true;
            FocusManager.SetFocusedElement(row, row);
            Keyboard.Focus(row);
        }

        public void MoveIntoDatagrid(object sender, KeyEventArgs e)
        {
            // SystemKey holds the real key when Alt is part of the chord, so this matches
            // Alt-based shortcuts. For example, a stored Key "S" with Modifiers "Alt" matches
            // Alt+S.
            if (e.SystemKey.ToString() == shortcutKey.Key && e.KeyboardDevice.Modifiers.ToString() == shortcutKey.Modifiers)
            {
                SetFocusOnSearch();
            }
        }
        public void SetFirstFocusOnGrid()
        {
            DataGrid grid = PriceLevelGrid;
            int index = 0;
            if (grid?.Items?.Count > 0)
            {
                index = index < 0 ? 0 : index;
                grid.ScrollIntoView(grid.Items.GetItemAt(index));
                grid.SelectionMode = DataGridSelectionMode.Single;
                grid.SelectionUnit = DataGridSelectionUnit.FullRow;
                grid.SelectedIndex = index;
            }
        }

        public void SetFocusOnSearch()
        {
            TextName.Focus();
            // After focus moves to the search box, the first selected row is scrolled into view so
            // the current choice stays visible.
            if (PriceLevelGrid.SelectedItems != null && PriceLevelGrid.SelectedItems.Count > 0)
            {
                int selectedIndex = PriceLevelGrid.Items.IndexOf(PriceLevelGrid.SelectedItems[0]);
                PriceLevelGrid.ScrollIntoView(PriceLevelGrid.Items.GetItemAt(selectedIndex));
            }
        }

        private void PriceLevelGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            DataGrid priceLevelGrid = PriceLevelGrid;
            // On the first row, Up or Shift+Tab leaves the grid for the search box and clears the
            // selection.
            if (priceLevelGrid.SelectedIndex == 0 && (e.Key == Key.Up || (e.KeyboardDevice.Modifiers == ModifierKeys.Shift && e.Key == Key.Tab)))
            {
                TextName.Focus();
                priceLevelGrid.SelectedItem = null;
            }
            else if(e.KeyboardDevice.Modifiers == ModifierKeys.Shift && e.Key == Key.Up
                    || e.KeyboardDevice.Modifiers == ModifierKeys.Shift && e.Key == Key.Down
                    || e.KeyboardDevice.Modifiers == ModifierKeys.Control && e.Key == Key.Up
                    || e.KeyboardDevice.Modifiers == ModifierKeys.Control && e.Key == Key.Down)
            {
                e.Handled = true;
            }
        }

        private void TextName_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Tab or Down from the search box enters the grid at the current selection, or at the
            // first row.
            if ((e.Key == Key.Tab || e.Key == Key.Down) && PriceLevelGrid != null)
            {
                DataGrid priceLevelGrid = PriceLevelGrid;
                SetFocusOnGrid(priceLevelGrid, priceLevelGrid.SelectedIndex);
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            DataGrid priceLevelGrid = PriceLevelGrid;
            // The grid starts with no row selected, so SetFocusOnGrid later falls back to row 0.
            priceLevelGrid.SelectedItem = null;
        }
    }
}
