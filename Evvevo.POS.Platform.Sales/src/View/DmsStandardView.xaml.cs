/*
 * Handles selection, editing and unloading for the cart DataGrid named Salescart, whose data
 * context is a BillGridLibViewModel. Starting an edit sets IsDirectQuantityEdit and stores a model
 * copy of the selected Product as LiveClone; ending a cell edit clears that flag and asks the view
 * model to update the selected bill item. A selection change records the selected index and, when
 * SetFocusOnDataGrid is on, scrolls, moves focus into the row and opens an edit, which in turn
 * runs the begin-edit handler. Unloading commits any open row edit so the end-of-edit path still
 * runs.
 */
using Evvevo.POS.CoreHelper.DataBase;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Platform.Sales.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Evvevo.POS.Platform.Sales.View
{
    /// <summary>
    /// Interaction logic for DmsStandardView.xaml
    /// </summary>
    public partial class DmsStandardView : UserControl
    {
        public DmsStandardView()
        {
            InitializeComponent();
        }
        private void DataGrid_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            if (this.DataContext is BillGridLibViewModel dataContext)
            {
                dataContext.IsDirectQuantityEdit = true;
                // BeginningEdit fires before any value changes, so LiveClone holds the line as it
                // was when editing started.
                dataContext.Model.BillGridCustomizationViewModel.LiveClone = (Salescart.SelectedItem as Product).ToModel();
            }
        }
        private void DataGrid_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            var salesDataContext = this.DataContext as BillGridLibViewModel;
            var dataContext = salesDataContext;
            // Only edits opened through BeginningEdit cause an update. While a line-item
            // customization runs the flag is left set, so a later cell edit ending updates even
            // without a new BeginningEdit.
            if (salesDataContext is not null && !dataContext.IsLineItemCustomizationRunning && dataContext.IsDirectQuantityEdit)
            {
                dataContext.IsDirectQuantityEdit = false;
                dataContext.OnSelectCartUpdate(dataContext.SelectedBillItem);
            }
        }
        /// <summary>
        /// Expects the grid's first visual child to be a Decorator whose Child is the ScrollViewer
        /// and scrolls that to the bottom; an empty grid or any other template shape leaves the
        /// position unchanged.
        /// </summary>
        public void MOveScrollLast(DataGrid g)
        {
            if (g is not null && g.Items.Count > 0)
            {
                var border = VisualTreeHelper.GetChild(g, 0) as Decorator;
                if (border is not null)
                {
                    var scrollViewer = border.Child as ScrollViewer;
                    if (scrollViewer is not null)
                    {
                        scrollViewer.ScrollToEnd();
                    }
                }
            }
        }
        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var salesDataContext = this.DataContext as BillGridLibViewModel;
            var dataContext = salesDataContext;
            if (salesDataContext is not null && dataContext.SelectedBillItem is not null)
            {
                dataContext.Model.BillGridCustomizationViewModel.SelectedItemIndex = Salescart.SelectedIndex;
                (sender as DataGrid).UpdateLayout();
                if (dataContext.Model.BillGridCustomizationViewModel.SetFocusOnDataGrid)
                {
                    // The layout pass just above lets the row container be generated; if the row
                    // still has no container, for example when it is virtualized off screen, no
                    // focus move or edit happens.
                    DataGridRow dataGridRow = (DataGridRow)Salescart.ItemContainerGenerator.ContainerFromIndex(Salescart.SelectedIndex);
                    if (dataGridRow is not null)
                    {
                        var dataGrid = sender as DataGrid;
                        // Scrolling runs before and after opening the edit so the grid ends at its
                        // last row even if focusing and editing moved it; it follows the end of
                        // the list, not the selected row.
                        MOveScrollLast(dataGrid);
                        dataGridRow.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                        Salescart.BeginEdit();
                        MOveScrollLast(dataGrid);
                    }
                }
            }
        }
        private void Salescart_Unloaded(object sender, RoutedEventArgs e)
        {
            // Committing the row on unload raises the end-of-edit events, so a pending quantity
            // edit reaches OnSelectCartUpdate before the grid goes away.
            DataGrid dg = (DataGrid)sender;
            dg.CommitEdit(DataGridEditingUnit.Row, true);
        }
    }
}
