using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Platform.CommonClient.ViewModel;
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Evvevo.POS.Platform.CommonClient.View
{
    /// <summary>
    /// Interaction logic for JobOrderSelection.xaml
    /// </summary>
    public partial class JobOrderSelection : UserControl
    {        
        /// <summary>
        /// Construct the JobOrderSelection control and bind controls.
        /// </summary>
        /// <param name="model">This instance is of type JobOrderSelectionViewModel</param>
        public JobOrderSelection(JobOrderSelectionViewModel model)
        {
            // The model is attached before InitializeComponent, so a SalesOrderDetails change
            // raised during initialisation would reach the handler before SkuViewGrid exists.
            this.DataContext = model;
            model.PropertyChanged += Model_PropertyChanged;
            InitializeComponent();
        }

        /// <summary>
        /// To set the focus on the Sku View Grid.
        /// </summary>
        public void SetSaleReturnGridFocus()
        {
            try
            {
                DataGrid skuViewGrid = this.SkuViewGrid;
                // A negative SelectedIndex means no row is selected; focus then falls back to the
                // first row.
                var currentFocusIndex = skuViewGrid.SelectedIndex < 0 ? 0 : skuViewGrid.SelectedIndex;
                SetFocusOnGrid(skuViewGrid, currentFocusIndex);
            }
            catch (Exception skuSelectionException)
            {
                // A focus failure is logged rather than thrown, so a grid that is not ready never
                // breaks the caller.
                Log.Error(skuSelectionException, MethodBase.GetCurrentMethod());
            }
        }

        /// <summary>
        /// Refresh the grid and set focus on it when the sales order details change
        /// </summary>
        private void Model_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SalesOrderDetails")
            {
                // Refresh makes the grid re-read the changed details before the row index is used
                // again.
                SkuViewGrid.Items.Refresh();
                SetFocusOnGrid(SkuViewGrid, SkuViewGrid.SelectedIndex < 0 ? 0 : SkuViewGrid.SelectedIndex);
            }
        }

        /// <summary>
        /// To set focus on the grid
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="index"></param>
        private void SetFocusOnGrid(DataGrid grid, int index)
        {
            // Guards against an empty grid or an index past the end; GetItemAt would throw there.
            if (index >= grid.Items.Count)
            {
                return;
            }
            grid.ScrollIntoView(grid.Items.GetItemAt(index));
            grid.SelectionMode = DataGridSelectionMode.Single;
            grid.SelectionUnit = DataGridSelectionUnit.FullRow;
            // Selection mode and unit are forced first so that setting SelectedIndex selects
            // exactly one whole row.
            grid.SelectedIndex = index;
            // The row container can be null if it has not been generated yet, hence the
            // conditional focus move.
            DataGridRow gridRow = (DataGridRow)grid.ItemContainerGenerator.ContainerFromIndex(index);
            gridRow?.MoveFocus(new System.Windows.Input.TraversalRequest(System.Windows.Input.FocusNavigationDirection.Next));
        }
    }
}
