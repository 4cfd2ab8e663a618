/*
 * Code-behind for the Salescart DataGrid that links grid editing to the BillGridLibViewModel in
 * DataContext. BeginningEdit raises IsDirectQuantityEdit and records the selected Product as
 * PreviousSelectedBillItem and LiveClone. CellEditEnding lowers the flag and calls
 * OnSelectCartUpdate once per edit, and Enter or Unloaded commit the edit to drive that path.
 * SelectionChanged either opens an edit in the column named by DataGridFocusColumnName or, on a
 * click-focus request, only focuses the row, and IsSetFocusOnClickedItem is reset after each
 * selection.
 */
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Platform.Sales.ViewModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Evvevo.POS.Platform.Sales.View
{
    /// <summary>
    /// Interaction logic for RetailStandardView.xaml
    /// </summary>
    public partial class RetailStandardView : UserControl
    {
        public RetailStandardView()
        {
            InitializeComponent();
        }

        private void DataGrid_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            var billGridLibViewModel = this.DataContext as BillGridLibViewModel;
            if (billGridLibViewModel != null)
            {
                billGridLibViewModel.IsDirectQuantityEdit = true;
                // Both values come from the grid's selected item at the moment the edit starts,
                // before the cell value is written back.
                billGridLibViewModel.Model.BillGridCustomizationViewModel.PreviousSelectedBillItem = Salescart.SelectedItem as Product;
                billGridLibViewModel.Model.BillGridCustomizationViewModel.LiveClone = (Salescart.SelectedItem as Product).ToModel();
            }
        }

        /// <summary>
        /// Clearing the flag before the update means a second CellEditEnding from the same commit
        /// does nothing. During line item customization the flag is left set.
        /// </summary>
        private void DataGrid_CellEditEnding(object sender, System.Windows.Controls.DataGridCellEditEndingEventArgs e)
        {
            var items = this.DataContext as BillGridLibViewModel;
            if (items != null && !items.IsLineItemCustomizationRunning)
            {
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
                // The method scrolls only when the first visual child is a Decorator holding a
                // ScrollViewer. Otherwise it returns silently, as it does for an empty grid.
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
                // The index is stored before the layout pass so the customization view model has
                // it even when no row container is found.
                billGridLibViewModel.Model.BillGridCustomizationViewModel.SelectedItemIndex = Salescart.SelectedIndex;
                (sender as System.Windows.Controls.DataGrid).UpdateLayout();
                if (billGridLibViewModel.Model.BillGridCustomizationViewModel.SetFocusOnDataGrid)
                {
                    System.Windows.Controls.DataGridRow focusedRow = (System.Windows.Controls.DataGridRow)Salescart.ItemContainerGenerator.ContainerFromIndex(this.Salescart.SelectedIndex);
                    if (focusedRow != null)
                    {
                        DataGrid dataGrid = sender as DataGrid;
                        MOveScrollLast(dataGrid);
                        focusedRow.MoveFocus(new System.Windows.Input.TraversalRequest(System.Windows.Input.FocusNavigationDirection.Next));
                        // The column whose SortMemberPath equals DataGridFocusColumnName becomes
                        // the current cell, so BeginEdit opens that column. First needs at least
                        // one matching column and throws InvalidOperationException when none
                        // matches.
                        Salescart.CurrentCell = new DataGridCellInfo(Salescart.SelectedItem, Salescart.Columns.First(i => i.SortMemberPath == billGridLibViewModel.DataGridFocusColumnName));
                        Salescart.BeginEdit();
                        MOveScrollLast(dataGrid);
                    }
                }
                else if (billGridLibViewModel.IsSetFocusOnClickedItem)
                {
                    // The grid selection is aligned with the view model's SelectedBillItem before
                    // its row is looked up. This branch focuses the row without starting an edit.
                    this.Salescart.SelectedItem = billGridLibViewModel.SelectedBillItem;
                    System.Windows.Controls.DataGridRow focusedRow = (System.Windows.Controls.DataGridRow)Salescart.ItemContainerGenerator.ContainerFromIndex(this.Salescart.SelectedIndex);
                    if (focusedRow != null)
                    {
                        DataGrid dataGrid = sender as DataGrid;
                        MOveScrollLast(dataGrid);
                        focusedRow.MoveFocus(new System.Windows.Input.TraversalRequest(System.Windows.Input.FocusNavigationDirection.Next));
                        MOveScrollLast(dataGrid);
                    }
                }
                // The flag is reset on every pass that has a selected item, whichever branch ran,
                // so a click-focus request covers one selection change. SetFocusOnDataGrid is not
                // reset here.
                billGridLibViewModel.IsSetFocusOnClickedItem = false;
            }
        }

        /// <summary>
        /// Enter in a quantity being edited ends the edit, which updates the line (CellEditEnding),
        /// instead of reaching the grid's Enter binding (Manage Cart).
        /// </summary>
        private void Salescart_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return && (this.DataContext as BillGridLibViewModel)?.IsDirectQuantityEdit == true)
            {
                // Handled takes CommitEdit's result, so if the commit fails Enter is not consumed
                // and still reaches the grid. Because PreviewKeyDown tunnels before KeyDown, this
                // runs first.
                e.Handled = Salescart.CommitEdit(DataGridEditingUnit.Row, true);
            }
        }

        private void Salescart_Unloaded(object sender, RoutedEventArgs e)
        {
            DataGrid datagrid = (DataGrid)sender;
            // Committing with true leaves edit mode, so an unfinished quantity edit still reaches
            // CellEditEnding before the grid is gone.
            datagrid.CommitEdit(DataGridEditingUnit.Row, true);
        }
    }
}
