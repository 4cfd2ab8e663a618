using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Platform.Sales.ViewModel;

namespace Evvevo.POS.Platform.Sales.View.SalesCart
{ 
    public partial class RestaurantStandardView : UserControl
    {
        /// <summary>
        /// The restaurant's bill grid, joined to the bill grid view model as the other verticals'
        /// standard views are.
        /// </summary>
        public RestaurantStandardView()
        {
            InitializeComponent();
        }

        private void DataGrid_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            // A direct quantity edit: the line before the change is kept for the update to
            // compare with.
            if (this.DataContext is BillGridLibViewModel dataContext)
            {
                dataContext.IsDirectQuantityEdit = true;
                dataContext.Model.BillGridCustomizationViewModel.LiveClone = (Salescart.SelectedItem as Product).ToModel();
            }
        }

        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var dataContext = this.DataContext as BillGridLibViewModel;
            if (dataContext is not null && dataContext.SelectedBillItem is not null)
            {
                dataContext.Model.BillGridCustomizationViewModel.SelectedItemIndex = Salescart.SelectedIndex;
                (sender as DataGrid).UpdateLayout();
                if (dataContext.Model.BillGridCustomizationViewModel.SetFocusOnDataGrid)
                {
                    DataGridRow dataGridRow = (DataGridRow)Salescart.ItemContainerGenerator.ContainerFromIndex(Salescart.SelectedIndex);
                    if (dataGridRow is not null)
                    {
                        var dataGrid = sender as DataGrid;
                        MOveScrollLast(dataGrid);
                        dataGridRow.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                        Salescart.CurrentCell = new DataGridCellInfo(Salescart.SelectedItem, Salescart.Columns.First(i => i.SortMemberPath == dataContext.DataGridFocusColumnName));
                        Salescart.BeginEdit();
                        MOveScrollLast(dataGrid);
                    }
                }
            }
        }

        public void MOveScrollLast(DataGrid g)
        {
            if (g is not null && g.Items.Count > 0)
            {
                var border = VisualTreeHelper.GetChild(g, 0) as Decorator;
                if (border?.Child is ScrollViewer scrollViewer)
                {
                    scrollViewer.ScrollToEnd();
                }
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
                e.Handled = Salescart.CommitEdit(DataGridEditingUnit.Row, true);
            }
        }

        private void DataGrid_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            var dataContext = this.DataContext as BillGridLibViewModel;
            // One cart update per edit started in the grid, none while line-item customization
            // runs.
            if (dataContext is not null && !dataContext.IsLineItemCustomizationRunning && dataContext.IsDirectQuantityEdit)
            {
                dataContext.IsDirectQuantityEdit = false;
                dataContext.OnSelectCartUpdate(dataContext.SelectedBillItem);
            }
        }
    }
}
