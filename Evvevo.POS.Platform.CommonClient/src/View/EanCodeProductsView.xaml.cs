/*
 * Shows the EAN code product list bound to the given view model, and moves keyboard focus into the
 * grid as soon as the grid loads.
 */
using Evvevo.POS.Platform.CommonClient.ViewModel;
using Evvevo.POS.WPF.Shared.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace Evvevo.POS.Platform.CommonClient.View
{
    /// <summary>
    /// Interaction logic for EanCodeProductsView.xaml
    /// </summary>
    public partial class EanCodeProductsView : UserControl
    {
        public EanCodeProductsView(EanCodeProductsViewModel eanCodeProductsViewModel)
        {
            DataContext = eanCodeProductsViewModel;
            InitializeComponent();
        }
        private void EanCodelGrid_Loaded(object sender, RoutedEventArgs e)
        {
            // Expects to be wired to a DataGrid's Loaded event; moving focus Next puts the
            // keyboard on the grid's first focusable element.
            DataGrid dataGrid = sender as DataGrid;
            dataGrid.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
        }

    }
}
