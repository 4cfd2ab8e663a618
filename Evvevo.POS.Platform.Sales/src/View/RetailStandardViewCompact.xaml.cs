/*
 * Code-behind for the compact Salescart DataGrid that passes editing to the BillGridLibViewModel
 * in DataContext. BeginningEdit raises IsDirectQuantityEdit and records the selected Product as
 * PreviousSelectedBillItem and LiveClone. CellEditEnding clears the flag and calls
 * OnSelectCartUpdate once per edit, and Unloaded commits an open row edit so that update still
 * happens. SelectionChanged stores the selected index and, while SetFocusOnDataGrid is set,
 * scrolls to the end, focuses the row and begins an edit.
 */
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Platform.Sales.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Evvevo.POS.Platform.Sales.View
{
    /// <summary>
    /// Interaction logic for RetailStandardViewCompact.xaml
    /// </summary>
    public partial class RetailStandardViewCompact : UserControl
    {
        public RetailStandardViewCompact()
        {
            InitializeComponent();
        }

        private void DataGrid_Unloaded(object sender, RoutedEventArgs e)
        {
            DataGrid datagrid = (DataGrid)sender;
            // Passing true commits and leaves edit mode, so a pending quantity edit runs through
            // CellEditEnding before the grid is removed.
            datagrid.CommitEdit(DataGridEditingUnit.Row, true);
        }
        private void DataGrid_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            BillGridLibViewModel billGridLibViewModel = this.DataContext as BillGridLibViewModel;
            if (billGridLibViewModel != null)
            {
                billGridLibViewModel.IsDirectQuantityEdit = true;
                billGridLibViewModel.Model.BillGridCustomizationViewModel.PreviousSelectedBillItem = Salescart.SelectedItem as Product;
                // Both values are read from the grid's selected item as editing starts, before the
                // cell value is written back.
                billGridLibViewModel.Model.BillGridCustomizationViewModel.LiveClone = (Salescart.SelectedItem as Product).ToModel();
            }
        }
        private void DataGrid_CellEditEnding(object sender, System.Windows.Controls.DataGridCellEditEndingEventArgs e)
        {
            var items = this.DataContext as BillGridLibViewModel;
            if (items != null && !items.IsLineItemCustomizationRunning)
            {
                // The flag check makes the update run once per edit started by
                // DataGrid_BeginningEdit. While customization is running the flag stays set.
                if (items.IsDirectQuantityEdit)
                {
                    items.IsDirectQuantityEdit = false;
                    items.OnSelectCartUpdate(items.SelectedBillItem);
                }
            }
        }
        public void MOveScrollLast(System.Windows.Controls.DataGrid Salescart)
        {
            if (Salescart != null && Salescart.Items.Count > 0)
            {
                // Scrolling happens only when the template's first child is a Decorator whose
                // Child is a ScrollViewer. Otherwise the method returns silently.
                var border = VisualTreeHelper.GetChild(Salescart, 0) as Decorator;
                if (border != null)
                {
                    var scrollViewer = border.Child as ScrollViewer;
                    if (scrollViewer != null)
                    {
                        scrollViewer.ScrollToEnd();
                    }
                }
            }
        }
        private void DataGrid_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            var billGridLibViewModel = this.DataContext as BillGridLibViewModel;
            if (billGridLibViewModel != null && billGridLibViewModel.SelectedBillItem != null)
            {
                billGridLibViewModel.Model.BillGridCustomizationViewModel.SelectedItemIndex = Salescart.SelectedIndex;
                (sender as System.Windows.Controls.DataGrid).UpdateLayout();
                if (billGridLibViewModel.Model.BillGridCustomizationViewModel.SetFocusOnDataGrid)
                {
                    System.Windows.Controls.DataGridRow focusedRow = (System.Windows.Controls.DataGridRow)Salescart.ItemContainerGenerator.ContainerFromIndex(this.Salescart.SelectedIndex);
                    if (focusedRow != null)
                    {
                        DataGrid dataGrid = sender as DataGrid;
                        MOveScrollLast(dataGrid);
                        // Focus moved Next from the row lands in one of its cells, so BeginEdit
                        // opens that cell. SetFocusOnDataGrid is not cleared here, so each later
                        // selection repeats this while it stays set.
                        focusedRow.MoveFocus(new System.Windows.Input.TraversalRequest(System.Windows.Input.FocusNavigationDirection.Next));
                        Salescart.BeginEdit();
                        MOveScrollLast(dataGrid);
                    }
                }
            }
        }
    }
}
