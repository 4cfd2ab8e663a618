/*
 * Shows a product list bound to the given ProductLibViewModel and moves keyboard focus forward
 * from its grid when the grid loads.
 */
using Evvevo.POS.Platform.BillGridCustomization.ViewModel;
using Evvevo.POS.WPF.Shared.Helpers;
using System.ComponentModel.Composition;
using System.Windows.Controls;
using System.Windows.Input;

namespace Evvevo.POS.Platform.BillGridCustomization.View
{
    /// <summary>
    /// Interaction logic for ProductLibView.xaml
    /// </summary>
    public partial class ProductLibView : UserControl
    {
        public ProductLibView(ProductLibViewModel model)
        {
            DataContext = model;
            InitializeComponent();
        }

        private void ProductViewGrid_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Focus moves to the next element in tab order from the grid, so the list can be used
            // from the keyboard without a click.
            DataGrid dataGrid = sender as DataGrid;
            dataGrid.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
        }
    }
}
