/*
 * Code-behind for a touch Salescart DataGrid that passes editing events to the
 * BillGridLibViewModel in DataContext. BeginningEdit raises IsDirectQuantityEdit. CellEditEnding
 * restores SelectedBillItem from CloneBillItem and, unless line item customization is running,
 * clears the flag and calls OnSelectCartUpdate. SelectionChanged opens an edit on the selected row
 * once per SetFocusOnDataGrid request.
 */
using Evvevo.POS.Platform.Sales.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace Evvevo.POS.Platform.Sales.View
{
    public partial class PharmacyTouchView : UserControl
    {
        public PharmacyTouchView()
        {
            InitializeComponent();
        }

        private void DataGrid_CellEditEnding(object sender, System.Windows.Controls.DataGridCellEditEndingEventArgs e)
        {
            var billGridLibViewModel = this.DataContext as BillGridLibViewModel;
            if (billGridLibViewModel != null)
            {
                // SelectedBillItem is replaced with CloneBillItem on every cell edit end, even
                // during customization. This happens before the update, so OnSelectCartUpdate
                // receives the clone.
                billGridLibViewModel.SelectedBillItem = billGridLibViewModel.CloneBillItem;
                if (!billGridLibViewModel.IsLineItemCustomizationRunning)
                {
                    // The flag is cleared without being tested, so every cell edit end outside
                    // customization triggers an update.
                    billGridLibViewModel.IsDirectQuantityEdit = false;
                    billGridLibViewModel.OnSelectCartUpdate(billGridLibViewModel.SelectedBillItem);
                }
            }
        }
        private void DataGrid_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            var billGridLibViewModel = this.DataContext as BillGridLibViewModel;
            if (billGridLibViewModel != null)
            {
                billGridLibViewModel.IsDirectQuantityEdit = true;
            }
        }
        private void DataGrid_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            var billGridLibViewModel = this.DataContext as BillGridLibViewModel;
            if (billGridLibViewModel != null && billGridLibViewModel.SelectedBillItem != null)
            {
                (sender as System.Windows.Controls.DataGrid).UpdateLayout();
                if (billGridLibViewModel.Model.BillGridCustomizationViewModel.SetFocusOnDataGrid)
                {
                    // UpdateLayout above lets this lookup find the row. A null container, for
                    // example at SelectedIndex -1, skips the focus and the edit.
                    System.Windows.Controls.DataGridRow focusedRow = (System.Windows.Controls.DataGridRow)Salescart.ItemContainerGenerator.ContainerFromIndex(this.Salescart.SelectedIndex);
                    if (focusedRow != null)
                    {
                        focusedRow.MoveFocus(new System.Windows.Input.TraversalRequest(System.Windows.Input.FocusNavigationDirection.Next));
                        Salescart.BeginEdit();
                    }
                    // The request is cleared even when no row was found, so later selection
                    // changes do not reopen an edit until SetFocusOnDataGrid is set again.
                    billGridLibViewModel.Model.BillGridCustomizationViewModel.SetFocusOnDataGrid = false;
                }
            }
        }
    }
}
