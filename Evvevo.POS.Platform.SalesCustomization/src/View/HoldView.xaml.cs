/*
 * Shows a searchable grid, HoldViewGrid, bound to a HoldViewModel and moves keyboard focus between
 * the search box TextName and that grid. The constructor registers the view as the model's
 * ContentView and hooks MoveIntoDatagrid to PreviewKeyDown. It focuses the search box when
 * ShowHoldSearch is Visible and loads the "search" shortcut from ShortcutRepositry. Pressing that
 * shortcut anywhere in the control returns focus to the search box. Tab or Down in the search box
 * moves into the grid at its selected row, and Up or Shift+Tab on the first row goes back. Shift
 * or Control with Up or Down is swallowed inside the grid.
 */
using Evvevo.POS.CoreHelper.DataBase.Models;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Evvevo.POS.Platform.SalesCustomization.View
{
    public partial class HoldView : UserControl
    {
        /// <summary>
        /// Loaded once in the constructor and then compared against every key press by
        /// MoveIntoDatagrid.
        /// </summary>
        private ShortcutKey shortcutKey;
        #region  Constructor

        public HoldView(Platform.SalesCustomization.ViewModel.HoldViewModel model)
        {
            this.DataContext = model;
            model.ContentView = this;
            this.InitializeComponent();
            // PreviewKeyDown tunnels, so the shortcut is seen here before any child control can
            // handle the key.
            this.PreviewKeyDown += new KeyEventHandler(MoveIntoDatagrid);

            if (model?.ShowHoldSearch == Visibility.Visible)
            {
                this.SetFocusOnSearch();
            }
            this.shortcutKey = (new Evvevo.POS.DataAccess.DBAccess.DataAccess.ShortcutRepositry()).GetShortcutKey(model.Content.SyncEngine, "search");
        }

        #endregion End of Constructor

        #region Event Handling

        /// <summary>
        /// With at least one item, this scrolls to row 0 and selects it as a single full row. Focus
        /// then moves to the next element in tab order after the grid.
        /// </summary>
        private void HoldViewGrid_Loaded(object sender, RoutedEventArgs e)
        {
            var grid = sender as DataGrid;
            if (grid != null)
            {
                int index = 0;
                if (grid.Items.Count > 0)
                {
                    index = index < 0 ? 0 : index;
                    grid.ScrollIntoView(grid.Items.GetItemAt(index));
                    grid.SelectionMode = DataGridSelectionMode.Single;
                    grid.SelectionUnit = DataGridSelectionUnit.FullRow;
                    grid.SelectedIndex = index;
                }
                grid.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
        }

        private void DataGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Delete makes the grid the focused element of its window's focus scope.
            if (e.Key == Key.Delete)
            {
                DataGrid parentDataGrid = (DataGrid)sender;
                var window = Window.GetWindow(parentDataGrid);
                FocusManager.SetFocusedElement(window, parentDataGrid);
            }

            var grid = HoldViewGrid;

            // The key is not marked handled, so it still reaches the grid after focus moves to the
            // search box.
            if (grid.SelectedIndex == 0 && (e.Key == Key.Up || (e.KeyboardDevice.Modifiers == ModifierKeys.Shift && e.Key == Key.Tab)))
            {
                this.TextName.Focus();
            }
            else if ((e.KeyboardDevice.Modifiers == ModifierKeys.Shift && e.Key == Key.Up)
           || (e.KeyboardDevice.Modifiers == ModifierKeys.Shift && e.Key == Key.Down)
           || (e.KeyboardDevice.Modifiers == ModifierKeys.Control && e.Key == Key.Up)
           || (e.KeyboardDevice.Modifiers == ModifierKeys.Control && e.Key == Key.Down))
            {
                // Handling these combinations stops the grid from extending the selection or
                // moving with modified arrow keys.
                e.Handled = true;
            }
        }

        private void SetFocusOnGrid(DataGrid grid, int index)
        {
            // Negative values, such as -1 when nothing is selected, become row 0.
            index = index > 0 ? index : 0;
            grid.SelectionMode = DataGridSelectionMode.Single;
            grid.SelectionUnit = DataGridSelectionUnit.FullRow;
            grid.SelectedIndex = index;
            DataGridRow row = (DataGridRow)grid.ItemContainerGenerator.ContainerFromIndex(index);
            // ContainerFromIndex returns null for a row that has not been generated, for example
            // one virtualized out of view or in an empty grid. In that case the selection is set
            // but focus does not move.
            if (row == null)
            {
                return;
            }

            row.Focusable = true;
            FocusManager.SetFocusedElement(row, row);
            Keyboard.Focus(row);
        }

        public void MoveIntoDatagrid(object sender, KeyEventArgs e)
        {
            // SystemKey holds the key only for system presses such as Alt combinations, so the
            // stored Key and Modifiers must match the enum names that ToString produces.
            if (e.SystemKey.ToString() == this.shortcutKey.Key && e.KeyboardDevice.Modifiers.ToString() == this.shortcutKey.Modifiers)
            {
                this.SetFocusOnSearch();
            }
        }

        /// <summary>
        /// Selects and scrolls to the first row without moving keyboard focus.
        /// </summary>
        public void SetFirstFocusOnGrid()
        {
            DataGrid grid = this.HoldViewGrid;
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
            this.TextName.Focus();
            // Keeps the currently selected row in view after focus moves to the search box.
            if (this.HoldViewGrid.SelectedItems != null && this.HoldViewGrid.SelectedItems.Count > 0)
            {
                int index = this.HoldViewGrid.Items.IndexOf(this.HoldViewGrid.SelectedItems[0]);
                this.HoldViewGrid.ScrollIntoView(this.HoldViewGrid.Items.GetItemAt(index));
            }
        }

        private void TextName_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Tab || e.Key == Key.Down)
            {
                var grid = this.HoldViewGrid;

                // With no selection, SelectedIndex is -1, which SetFocusOnGrid turns into row 0.
                this.SetFocusOnGrid(grid, grid.SelectedIndex);
            }
        }

        #endregion Event Handling
    }
}
