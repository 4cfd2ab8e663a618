using System.Windows.Controls;
using System.Windows.Input;

using Evvevo.POS.Platform.Sales.ViewModel;
using Evvevo.POS.WPF.Shared.ViewModel;
using System.ComponentModel;

namespace Evvevo.POS.Platform.Sales.View
{
    /// <summary>
    /// Offerlibview
    /// </summary>
    public partial class OfferLibView : UserControl
    {
        #region "Constructor"

        /// <summary>
        /// Initializes a new instance of the <see cref="OfferLibView"/> class.
        /// </summary>
        /// <param name="model">The model.</param>
        public OfferLibView(OfferLibViewModel model)
        {
            //Initializing data context
            DataContext = model;

            // Subscribing before InitializeComponent means a change to OfferDetails during load
            // already refreshes the grid.
            model.PropertyChanged += Model_PropertyChanged;
            InitializeComponent();
        }

        private void Model_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if(e.PropertyName == "OfferDetails")            {
                // The items are refreshed so that replaced offer details show up, and the
                // selection is then kept or reset to the first row.
                SkuViewGrid.Items.Refresh();
                SetFocusOnGrid(SkuViewGrid, SkuViewGrid.SelectedIndex<0?0: SkuViewGrid.SelectedIndex);
            }
        }
        #endregion

        #region "Events"
        /// <summary>
        /// Handles the Loaded event of the OfferViewGrid control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void OfferViewGrid_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            var grid = sender as DataGrid;

            // A negative selection becomes row 0, so the first offer gets focus when the list
            // loads.
            SetFocusOnGrid(grid, grid.SelectedIndex < 0 ? 0 : grid.SelectedIndex);
        }

        /// <summary>
        /// Sets the focus on grid.
        /// </summary>
        /// <param name="grid">The grid.</param>
        /// <param name="index">The index.</param>
        private void SetFocusOnGrid(DataGrid grid, int index)
        {
            // An index past the end, including 0 on an empty list, returns early, because
            // GetItemAt would throw.
            if (index >= grid.Items.Count)
            {
                return;
            }

            grid.ScrollIntoView(grid.Items.GetItemAt(index));
            grid.SelectionMode = DataGridSelectionMode.Single;
            grid.SelectionUnit = DataGridSelectionUnit.FullRow;

            grid.SelectedIndex = index;

            var row = (DataGridRow)grid.ItemContainerGenerator.ContainerFromIndex(index);

            if (row != null)
            {
                row.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
        }
        #endregion
    }
}
