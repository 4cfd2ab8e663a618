/*
 * Shows the receipts grid for a ReceiptsViewModel and keeps one row selected and focused whenever
 * the model reports that OutstandingBills changed. The constructor subscribes to PropertyChanged,
 * and the handler refreshes the grid and then calls SetFocusOnGrid. SetFocusOnGrid either selects
 * a row and moves focus into it or, when no bills remain, replaces the model's Content with an
 * empty-state view. On load, the grid's rows take the DisableRowStyle resource when the model's
 * IsSaveSalesView flag is set.
 */
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Platform.CommonClient.ViewModel;
using Evvevo.POS.WPF.Shared.Helpers;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Evvevo.POS.CoreHelper.HelperModels;
using System.ComponentModel;
using System.Reflection;

namespace Evvevo.POS.Platform.CommonClient.View
{
    /// <summary>
    /// Interaction logic for ReceiptsSelectionView.xaml
    /// </summary>
    public partial class ReceiptsSelectionView : UserControl
    {
        public ReceiptsSelectionView(ReceiptsViewModel model)
        {
            // DataContext is assigned before InitializeComponent, so the markup's bindings see the
            // model from the start.
            DataContext = model;
            model.PropertyChanged += Model_PropertyChanged;
            InitializeComponent();      
        }

        private void Model_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "OutstandingBills")
            {
                try
                {
                    // Any exception from refreshing the items is discarded, so the focus step
                    // below still runs.
                    Receipts.Items.Refresh();
                }
                catch { }
                // A SelectedIndex of -1 (nothing selected) is passed as 0, so the first row gets
                // selected.
                SetFocusOnGrid(this.Receipts, this.Receipts.SelectedIndex < 0 ? 0 : this.Receipts.SelectedIndex);
            }
        }

        public void SetFocusOnGrid(DataGrid grid, int index)
        {
            ReceiptsViewModel vmodel;
            if (this.DataContext != null && (vmodel = this.DataContext as ReceiptsViewModel) != null)
            {
                // With no outstanding bills, the else branch swaps in ReceiptsSelectionEmpty
                // instead of touching the grid.
                if (vmodel.OutstandingBills.Count() > 0)
                {
                    // The layout is updated first so row containers exist before
                    // ContainerFromIndex is asked for the row.
                    grid.UpdateLayout();
                    index = index > 0 ? index : 0;
                    grid.ScrollIntoView(grid.Items.GetItemAt(index));
                    grid.SelectionMode = DataGridSelectionMode.Single;
                    grid.SelectionUnit = DataGridSelectionUnit.FullRow;
                    grid.SelectedIndex = index;
                    // The current cell goes to the seventh column (index 6) of the selected row,
                    // and the check below puts it back there if moving focus lands on a column
                    // that is not a DataGridNumberColumn.
                    grid.CurrentCell = new DataGridCellInfo(grid.Items[grid.SelectedIndex], grid.Columns[6]);
                    DataGridRow row_next = (DataGridRow)grid.ItemContainerGenerator.ContainerFromIndex(index);
                    row_next.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    if (grid.CurrentCell.Column.GetType() != typeof(DataGridNumberColumn))
                    {
                        grid.CurrentCell = new DataGridCellInfo(grid.Items[grid.SelectedIndex], grid.Columns[6]);
                    }
                }
                else
                {
                    vmodel.Content = new ReceiptsSelectionEmpty(vmodel);
                }
            }
        }

        private void SkuViewGrid_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = UIElement.MouseWheelEvent;
        }

        private void Receipts_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                ReceiptsViewModel viewModel = this.DataContext as ReceiptsViewModel;
                if (VisualTreeHelper.GetChildrenCount(Receipts) != 0 && viewModel.Model.IsSaveSalesView && this.DataContext != null)
                {
                    Receipts.RowStyle = (Style)Application.Current.Resources["DisableRowStyle"];
                }
            }
            catch (Exception ex)
            {
                InternalException IntEx = ExceptionHandler.Exception(ex);
                Log.Error(IntEx, MethodBase.GetCurrentMethod());
            }
        }

    }
}
