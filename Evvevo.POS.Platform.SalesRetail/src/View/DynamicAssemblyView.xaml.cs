/*
 * Code-behind for the WPF control that lists a dynamic assembly's ingredients in AssemblyViewGrid.
 * The constructor binds the view model, adds keyboard shortcuts from the mediator and subscribes
 * to the view model's PropertyChanged before building the XAML. Each "Ingredients" notification
 * redraws the grid, then selects and focuses the current row, or row 0 when none is selected. When
 * the grid loads, it moves focus into itself.
 */
using Evvevo.POS.Platform.SalesRetail.Helpers;
using Evvevo.POS.Platform.SalesRetail.Helper;
using Evvevo.POS.Platform.SalesRetail.ViewModel;
using System.Windows.Controls;
using System.Windows.Input;
using Evvevo.POS.Platform.Sales.ViewModel;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.WPF.Shared.ViewModel;
using Evvevo.POS.DomainHelper;
using System;


namespace Evvevo.POS.Platform.SalesRetail.View
{
    /// <summary>
    /// Interaction logic for DynamicAssemblyView.xaml
    /// </summary>
    public partial class DynamicAssemblyView : UserControl
    {
        public DynamicAssemblyView(DynamicAssemblyViewModel dynamicAssemblyViewModel, RetailSalesMediater mainViewModel)
        {
            DataContext = dynamicAssemblyViewModel;
            // Shortcut bindings looked up under this view's name go into the control's
            // InputBindings, so they fire while keyboard focus is anywhere inside the control.
            InputBindings.AddRange(ShortcutBindings.GetBindingCollection(mainViewModel, "Evvevo.POS.Platform.Sales.View.DynamicAssembly.DynamicAssemblyView",true,new System.Collections.Generic.List<string> {"DynamicAssemblySpaceSelection" }));           
            // The handler reads AssemblyViewGrid, which InitializeComponent creates, so
            // Ingredients must not change before the constructor finishes.
            dynamicAssemblyViewModel.PropertyChanged += Model_PropertyChanged;
            InitializeComponent();
        }
       
        private void AssemblyViewGrid_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            DataGrid dataGrid = sender as DataGrid;
            // Moving focus Next from the grid puts keyboard focus on a focusable element inside
            // it, so key presses reach the grid as soon as it loads.
            dataGrid.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
        }
        private void Model_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The view model raises "Ingredients" both when the collection is replaced and when
            // checkboxes change through SelectAll or the tab command, so Refresh is what redraws
            // the check marks.
            if (e.PropertyName == "Ingredients")
            {
                AssemblyViewGrid.Items.Refresh();
                // The count check keeps GetItemAt in SetFocusOnGrid from throwing. For example,
                // SelectedIndex -1 after a new list focuses row 0, and SelectedIndex 3 keeps row
                // 3.
                if (AssemblyViewGrid.Items.Count > 0)
                    SetFocusOnGrid(AssemblyViewGrid, AssemblyViewGrid.SelectedIndex < 0 ? 0 : AssemblyViewGrid.SelectedIndex);
            }
        }

        /// <summary>
        /// The caller must pass an index inside Items; an empty grid throws from GetItemAt. A row
        /// not yet generated makes ContainerFromIndex return null, and focus then stays where it is.
        /// </summary>
        private void SetFocusOnGrid(DataGrid grid, int index)
        {
            grid.ScrollIntoView(grid.Items.GetItemAt(index));
            // Single full-row selection makes assigning SelectedIndex select exactly one whole
            // row.
            grid.SelectionMode = DataGridSelectionMode.Single;
            grid.SelectionUnit = DataGridSelectionUnit.FullRow;
            grid.SelectedIndex = index;
            DataGridRow dataGridRow = (DataGridRow)grid.ItemContainerGenerator.ContainerFromIndex(index);
            dataGridRow?.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
        }
    }
}
