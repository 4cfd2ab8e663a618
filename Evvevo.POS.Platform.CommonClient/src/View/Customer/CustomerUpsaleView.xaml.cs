/*
 * Code-behind for the upsale screen that keeps the assembly grid in step with its
 * CustomerUpsaleViewModel. When the view model reports an UpsaleProduct change, the grid re-reads
 * its items and, if any exist, the current row (or the first row when none is selected) is
 * scrolled to, selected as a full row and given focus.
 */
using Evvevo.POS.Platform.CommonClient.ViewModel;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Evvevo.POS.Platform.CommonClient.View.Customer
{
    public partial class CustomerUpsaleView : UserControl
    {
        public CustomerUpsaleView(CustomerUpsaleViewModel customerUpsaleViewModel)
        {
            InitializeComponent();
            DataContext = customerUpsaleViewModel;
            // The view listens to the same view model it uses as DataContext, so property changes
            // drive the grid refresh below.
            customerUpsaleViewModel.PropertyChanged += new PropertyChangedEventHandler(Model_PropertyChanged);
        }

        private void AssemblyViewGrid_Loaded(object sender, RoutedEventArgs e)
        {
            DataGrid grid = sender as DataGrid;
            grid.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
        }

        private void Model_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only UpsaleProduct notifications do any work; every other property change is
            // ignored.
            if (e.PropertyName == nameof(CustomerUpsaleViewModel.UpsaleProduct))
            {
                AssemblyViewGrid.Items.Refresh();
                // SelectedIndex is -1 when nothing is selected, so -1 becomes 0, while a selection
                // at 3 stays 3; the count check keeps index 0 valid.
                if (AssemblyViewGrid.Items.Count > 0)
                    SetFocusOnGrid(AssemblyViewGrid, AssemblyViewGrid.SelectedIndex < 0 ? 0 : AssemblyViewGrid.SelectedIndex);
            }
        }

        /// <summary>
        /// Expects a valid index; an empty grid makes GetItemAt throw. Focus is not moved when the
        /// row is not yet generated.
        /// </summary>
        private void SetFocusOnGrid(DataGrid grid, int index)
        {
            // The row is scrolled into view first, so its container is more likely to exist when
            // looked up below.
            grid.ScrollIntoView(grid.Items.GetItemAt(index));
            // Selection is forced to single full-row mode before SelectedIndex is set, whatever
            // mode the grid had.
            grid.SelectionMode = DataGridSelectionMode.Single;
            grid.SelectionUnit = DataGridSelectionUnit.FullRow;
            grid.SelectedIndex = index;
            DataGridRow row = (DataGridRow)grid.ItemContainerGenerator.ContainerFromIndex(index);
            row?.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
        }
    }
}
