/*
 * Shows a prescription's ingredients in a DataGrid bound to the supplied view model and keeps
 * keyboard focus on that grid. The constructor subscribes to the view model's PropertyChanged
 * before loading the XAML. Whenever Ingredients changes, the grid is refreshed and focus is put
 * back on the previously selected row, or on the first row if none was selected.
 */
using Evvevo.POS.Platform.SalesCustomization.ViewModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Evvevo.POS.WPF.Shared.ViewModel;

namespace Evvevo.POS.Platform.SalesCustomization.View
{
    /// <summary>
    /// Interaction logic for PrescriptionItemView.xaml
    /// </summary>
    public partial class PrescriptionItemView : UserControl
    {
        public PrescriptionItemView(PrescriptionItemViewModel prescriptionItemViewModel)
        {
            this.DataContext = prescriptionItemViewModel;
            // Subscribing here means an Ingredients change triggers a grid refresh and refocus.
            prescriptionItemViewModel.PropertyChanged += Model_PropertyChanged;
            InitializeComponent();
        }

        private void AssemblyViewGrid_Loaded(object sender, RoutedEventArgs e)
        {
            DataGrid grid = (sender as DataGrid);
            // On load, focus moves forward from the grid itself into its first focusable element.
            grid.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
        }

        private void Model_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(PrescriptionItemViewModel.Ingredients))
            {
                AssemblyViewGrid.Items.Refresh();
                // A SelectedIndex of -1 means nothing is selected, so the first row (index 0) is
                // used instead.
                SetFocusOnGrid(this.AssemblyViewGrid, AssemblyViewGrid.SelectedIndex < 0 ? 0 : AssemblyViewGrid.SelectedIndex);
            }
        }

        private void SetFocusOnGrid(DataGrid grid, int index)
        {
            // Covers an empty grid and a stale index past the last row, since GetItemAt would fail
            // for either.
            if (index >= grid.Items.Count)
            {
                return;
            }

            grid.ScrollIntoView(grid.Items.GetItemAt(index));

            // Single full-row selection is forced so that setting SelectedIndex highlights exactly
            // one whole row.
            grid.SelectionMode = DataGridSelectionMode.Single;
            grid.SelectionUnit = DataGridSelectionUnit.FullRow;
            grid.SelectedIndex = index;

            // The row container may not be generated yet, so focus moves only when it exists.
            DataGridRow row = (System.Windows.Controls.DataGridRow)grid.ItemContainerGenerator.ContainerFromIndex(index);
            row?.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
        }
    }
}
