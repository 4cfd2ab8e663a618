/*
 * Code-behind for the Salescart DataGrid that passes grid editing events to the
 * BillGridLibViewModel in DataContext. BeginningEdit raises IsDirectQuantityEdit and captures a
 * LiveClone of the selected Product. CellEditEnding lowers the flag and sends SelectedBillItem to
 * OnSelectCartUpdate, and Unloaded commits any open row edit so that path still runs.
 * SelectionChanged records the selected index and, while SetFocusOnDataGrid is set, scrolls,
 * focuses the row and opens an edit. Each handler does nothing when DataContext is not a
 * BillGridLibViewModel.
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
    /// Interaction logic for PharmacyStandardView.xaml
    /// </summary>
    public partial class PharmacyStandardView : UserControl
    {
        public PharmacyStandardView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The update runs once per edit because the flag set in DataGrid_BeginningEdit is cleared
        /// before OnSelectCartUpdate, so a later CellEditEnding for the same commit finds it false.
        /// While line item customization is running nothing happens here, and the flag stays set.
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
        private void DataGrid_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            BillGridLibViewModel billGridLibViewModel = this.DataContext as BillGridLibViewModel;
            if (billGridLibViewModel != null)
            {
                billGridLibViewModel.IsDirectQuantityEdit = true;
                // LiveClone is taken from the selected Product as editing starts, before the
                // edited cell value is written back.
                billGridLibViewModel.Model.BillGridCustomizationViewModel.LiveClone = (Salescart.SelectedItem as Product).ToModel();
            }
        }
        public void MOveScrollLast(System.Windows.Controls.DataGrid Salescart)
        {
            if (Salescart != null && Salescart.Items.Count > 0)
            {
                // The grid template's first visual child is expected to be a Decorator that wraps
                // the ScrollViewer. If either cast fails, the method returns without scrolling.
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
                    // ContainerFromIndex gives null for SelectedIndex -1 or for a row without a
                    // container, and then no focus or edit happens.
                    System.Windows.Controls.DataGridRow focusedRow = (System.Windows.Controls.DataGridRow)Salescart.ItemContainerGenerator.ContainerFromIndex(this.Salescart.SelectedIndex);
                    if (focusedRow != null)
                    {
                        DataGrid dataGrid = sender as DataGrid;
                        MOveScrollLast(dataGrid);
                        // Moving focus Next from the row lands inside it, so BeginEdit acts on
                        // that cell. Scrolling to the end is repeated afterwards so the view
                        // finishes at the last row.
                        focusedRow.MoveFocus(new System.Windows.Input.TraversalRequest(System.Windows.Input.FocusNavigationDirection.Next));
                        Salescart.BeginEdit();
                        MOveScrollLast(dataGrid);
                    }
                }
            }
        }

        private void Salescart_Unloaded(object sender, RoutedEventArgs e)
        {
            DataGrid datagrid = (DataGrid)sender;
            // Passing true leaves edit mode after committing, so a pending quantity edit reaches
            // CellEditEnding and OnSelectCartUpdate before the grid leaves the tree.
            datagrid.CommitEdit(DataGridEditingUnit.Row, true);
        }
    }
}
