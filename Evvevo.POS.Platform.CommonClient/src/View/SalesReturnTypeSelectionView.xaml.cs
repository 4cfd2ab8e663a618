/*
 * Code-behind for the sales-return type selection view. It sets the given view model as
 * DataContext before the XAML loads, so bindings resolve at creation.
 */
using System.Windows;
using System.Windows.Controls;
using Evvevo.POS.Platform.CommonClient.ViewModel;

namespace Evvevo.POS.Platform.CommonClient.View
{
    /// <summary>
    /// Interaction logic for SalesReturnTypeSelectionView.xaml
    /// </summary>
    public partial class SalesReturnTypeSelectionView : UserControl
    {
        public SalesReturnTypeSelectionView(SalesReturnTypeSelectionViewModel salesReturnTypeSelectionViewModel)
        {
            DataContext = salesReturnTypeSelectionViewModel;
            InitializeComponent();
        }
    }
}
