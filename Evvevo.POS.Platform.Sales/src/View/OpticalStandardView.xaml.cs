/*
 * Connects the Salescart DataGrid to a BillGridLibViewModel through three MainGrid handlers plus a
 * scrolling helper. Selecting a bill item saves the grid's selected index on the customization
 * view model and, when SetFocusOnDataGrid is true, brings the grid to its last row, focuses into
 * the selected row and begins editing. Beginning an edit sets IsDirectQuantityEdit and stores a
 * LiveClone model copy of the selected Product. Ending a cell edit clears the flag and triggers
 * OnSelectCartUpdate, unless a line-item customization is running.
 */
using Evvevo.POS.CoreHelper.DataBase;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Platform.Sales.ViewModel;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Evvevo.POS.Platform.Sales.View
{
    /// <summary>
    /// Interaction logic for OpticalStandardView.xaml
    /// </summary>
    public partial class OpticalStandardView : UserControl
    {
        public OpticalStandardView()
        {
            InitializeComponent();
        }

        private void MainGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var salesDataContext = this.DataContext as BillGridLibViewModel;
            var dataContext = salesDataContext;
            if (salesDataContext is not null && dataContext.SelectedBillItem is not null)
            {
                // The handlers read Salescart directly for index, container and edit calls, while
                // the scroll helper is passed the sender.
                dataContext.Model.BillGridCustomizationViewModel.SelectedItemIndex = Salescart.SelectedIndex;
                (sender as DataGrid).UpdateLayout();
                if (dataContext.Model.BillGridCustomizationViewModel.SetFocusOnDataGrid)
                {
                    // The preceding UpdateLayout lets the selected row's container be created; if
                    // ContainerFromIndex still returns null, focusing and editing are skipped.
                    DataGridRow dataGridRow = (DataGridRow)Salescart.ItemContainerGenerator.ContainerFromIndex(Salescart.SelectedIndex);
                    if (dataGridRow is not null)
                    {
                        var dataGrid = sender as DataGrid;
                        // The grid scrolls to its end once before focus moves and again after
                        // BeginEdit, so it finishes at the bottom whatever the focus change did to
                        // the position.
                        MOveScrollLast(dataGrid);
                        dataGridRow.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                        Salescart.BeginEdit();
                        MOveScrollLast(dataGrid);
                    }
                }
            }
        }
        private void MainGrid_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            if (this.DataContext is BillGridLibViewModel dataContext)
            {
                dataContext.IsDirectQuantityEdit = true;
                // Taken when editing starts, so LiveClone reflects the line before the new value
                // is committed.
                dataContext.Model.BillGridCustomizationViewModel.LiveClone = (Salescart.SelectedItem as Product).ToModel();
            }
        }

        private void MainGrid_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            var salesDataContext = this.DataContext as BillGridLibViewModel;
            var dataContext = salesDataContext;
            // IsDirectQuantityEdit is set only in the begin-edit handler, so only edits begun in
            // the grid reach OnSelectCartUpdate; during a line-item customization the flag is not
            // cleared.
            if (salesDataContext is not null && !dataContext.IsLineItemCustomizationRunning && dataContext.IsDirectQuantityEdit)
            {
                dataContext.IsDirectQuantityEdit = false;
                dataContext.OnSelectCartUpdate(dataContext.SelectedBillItem);
            }
        }
        /// <summary>
        /// Scrolls to the bottom through the ScrollViewer held by the grid's first visual child
        /// when that child is a Decorator; otherwise, or with zero items, it does nothing.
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
    }
}
