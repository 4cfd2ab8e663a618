/*
 * Code-behind for the print selection view, bound to a PrintSelectionViewModel.
 */
using Evvevo.POS.Platform.Configurations.ViewModel;
using System.Windows.Controls;

namespace Evvevo.POS.Platform.Configurations.View
{
    /// <summary>
    /// Interaction logic for PrintSelectionView.xaml
    /// </summary>
    public partial class PrintSelectionView : UserControl
    {
        public PrintSelectionView(PrintSelectionViewModel model)
        {
            // The data context is assigned before InitializeComponent, so bindings resolve while
            // the XAML loads.
            DataContext = model;
            InitializeComponent();
        }
    }
}
