/*
 * Wires the cart DataGrid named Salescart to a BillGridLibViewModel so quantities can be edited
 * directly in the grid. When SetFocusOnDataGrid is set, a selection change scrolls the grid,
 * pushes focus into the selected row and starts an edit. The begin-edit handler then raises
 * IsDirectQuantityEdit and keeps a model copy of the selected Product as LiveClone. The
 * cell-edit-ending handler lowers the flag and calls OnSelectCartUpdate, so each update must
 * follow a begin edit that set the flag.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Platform.Sales.ViewModel;
using Evvevo.POS.CoreHelper.DataBase;

namespace Evvevo.POS.Platform.Sales.View
{
    /// <summary>
    /// Interaction logic for LubricantStandardView.xaml
    /// </summary>
    public partial class LubricantStandardView : UserControl
    {
        public LubricantStandardView()
        {
            InitializeComponent();
        }
        private void DataGrid_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            if (this.DataContext is BillGridLibViewModel dataContext)
            {
                dataContext.IsDirectQuantityEdit = true;
                // The copy is taken at the start of the edit, before the cell value changes.
                dataContext.Model.BillGridCustomizationViewModel.LiveClone = (Salescart.SelectedItem as Product).ToModel();
            }
        }
        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var salesDataContext = this.DataContext as BillGridLibViewModel;
            var dataContext = salesDataContext;
            if (salesDataContext is not null && dataContext.SelectedBillItem is not null)
            {
                // The selected index is stored on the customization view model even when the focus
                // step below is skipped.
                dataContext.Model.BillGridCustomizationViewModel.SelectedItemIndex = Salescart.SelectedIndex;
                (sender as DataGrid).UpdateLayout();
                if (dataContext.Model.BillGridCustomizationViewModel.SetFocusOnDataGrid)
                {
                    // UpdateLayout above gives the grid a chance to create the row container; a
                    // null result, such as for a row not yet realized, skips focusing and editing.
                    DataGridRow dataGridRow = (DataGridRow)Salescart.ItemContainerGenerator.ContainerFromIndex(Salescart.SelectedIndex);
                    if (dataGridRow is not null)
                    {
                        var dataGrid = sender as DataGrid;
                        // Scrolling to the end on both sides of BeginEdit keeps the last row in
                        // view after focus and edit mode may have shifted the grid.
                        MOveScrollLast(dataGrid);
                        // Focus moves forward from the row into its content, and BeginEdit then
                        // opens the current cell, which raises the begin-edit handler.
                        dataGridRow.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                        Salescart.BeginEdit();
                        MOveScrollLast(dataGrid);
                    }
                }
            }
        }

        /// <summary>
        /// Reaches the ScrollViewer as the Child of the Decorator that is the grid's first visual
        /// child; with no items or a different template nothing scrolls.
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
        private void DataGrid_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            var salesDataContext = this.DataContext as BillGridLibViewModel;
            var dataContext = salesDataContext;
            // Both checks must pass: while a line-item customization is running the update is
            // skipped and IsDirectQuantityEdit stays true until a later edit ending clears it.
            if (salesDataContext is not null && !dataContext.IsLineItemCustomizationRunning && dataContext.IsDirectQuantityEdit)
            {
                dataContext.IsDirectQuantityEdit = false;
                // The update receives the view model's SelectedBillItem as the line to refresh.
                dataContext.OnSelectCartUpdate(dataContext.SelectedBillItem);
            }
        }
    }
}
