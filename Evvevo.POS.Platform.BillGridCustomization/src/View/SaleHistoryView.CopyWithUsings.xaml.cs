/*
 * Sale history view that lets keyboard users move between the customer search box and the history
 * grid. It binds the given SaleHistoryViewModel and listens to PreviewKeyDown. Shift+Down selects
 * the first row and moves focus into it, and F5 returns to the search box while keeping the
 * selected row scrolled into view. The search box is focused at construction only when the view
 * model shows customer search. SetFirstFocusOnGrid separately selects the first row without moving
 * focus.
 */
using Evvevo.POS.Core.Controls;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.CoreHelper.DataBase;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DomainHelper;
using Evvevo.POS.Platform.BillGridCustomization.Extensions;
using Evvevo.POS.Platform.BillGridCustomization.Helper.Converter;
using Evvevo.POS.Platform.BillGridCustomization.Model;
using Evvevo.POS.Platform.BillGridCustomization.ViewModel;
using Evvevo.POS.WPF.Shared.Commands;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;
using NLog;
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Evvevo.POS.Platform.BillGridCustomization.View
{
    /// <summary>
    /// Interaction logic for SaleHistoryView.xaml
    /// </summary>
    public partial class SaleHistoryView : UserControl
    {
        public SaleHistoryView(SaleHistoryViewModel saleHistoryViewModel)
        {
            // InitializeComponent comes first because SetFocusOnSearch below uses the named XAML
            // elements.
            InitializeComponent();
            this.DataContext = saleHistoryViewModel;
            // PreviewKeyDown tunnels, so these keys are seen before the search box or grid handles
            // them. They are not marked handled and still reach the child.
            PreviewKeyDown += MoveIntoDatagrid;
            // With a null view model the comparison is false and focus is left alone.
            if(saleHistoryViewModel?.ShowSearchForCustomerVisibility == Visibility.Visible)
            {
                SetFocusOnSearch();
            }
        }
        public void SetFocusOnSearch()
        {
            CustomerSearch.Focus();
            // Only the first selected item is scrolled into view; with no selection the grid's
            // scroll position is untouched.
            if(SaleHistoryViewGrid.SelectedItems != null && SaleHistoryViewGrid.SelectedItems.Count > 0)
            {
                int selectedindex = SaleHistoryViewGrid.Items.IndexOf(SaleHistoryViewGrid.SelectedItems[0]);
                SaleHistoryViewGrid.ScrollIntoView(SaleHistoryViewGrid.Items.GetItemAt(selectedindex));
            }
        }
        public void MoveIntoDatagrid(object sender, KeyEventArgs e)
        {
            // Modifiers must be exactly Shift, so Ctrl+Shift+Down does not match. F5 is matched
            // whatever modifiers are held.
            if(e.KeyboardDevice.Modifiers == ModifierKeys.Shift && e.Key == Key.Down)
            {
                SetFocusOnGrid(SaleHistoryViewGrid);
            }
            else if(e.Key == Key.F5)
            {
                SetFocusOnSearch();
            }
        }
        public void SetFirstFocusOnGrid()
        {
            DataGrid grid = SaleHistoryViewGrid;
            // A missing or empty grid is left as it is. Otherwise row 0 becomes the single
            // full-row selection while keyboard focus stays where it was.
            if (grid?.Items?.Count > 0)
            {
                var index = 0;
                index = index < 0 ? 0 : index;
                grid.ScrollIntoView(grid.Items.GetItemAt(index));
                grid.SelectionMode = DataGridSelectionMode.Single;
                grid.SelectionUnit = DataGridSelectionUnit.FullRow;
                grid.SelectedIndex = index;
            }

        }

        private void SaleHistoryViewGrid_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            DataGrid dataGrid = sender as DataGrid;
            // Moves focus to the next element in tab order once the grid has loaded.
            dataGrid.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
        }
        private void SetFocusOnGrid(DataGrid grid)
        {
            // Returns when there are no rows, so GetItemAt(0) below never runs on an empty list.
            if (grid?.Items == null || grid.Items.Count == 0)
                return;
            var index = 0;
            grid.SelectedItem = grid.ItemContainerGenerator.ContainerFromIndex(index);
            grid.ScrollIntoView(grid.Items.GetItemAt(index));
            grid.SelectionMode = DataGridSelectionMode.Single;
            grid.SelectionUnit = DataGridSelectionUnit.FullRow;
            grid.SelectedIndex = index;
            // The container is fetched after ScrollIntoView. If row 0 still has no generated
            // container, ContainerFromIndex returns null; the selection changes but focus does not
            // move.
            DataGridRow row = (DataGridRow)grid.ItemContainerGenerator.ContainerFromIndex(index);
            if (row != null)
                row.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
        }
    }
}
