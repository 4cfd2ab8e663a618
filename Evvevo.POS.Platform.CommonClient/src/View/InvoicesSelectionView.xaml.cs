/*
 * Shows invoice selection bound to the given sales-order view model, which is set before
 * InitializeComponent so XAML bindings resolve against it at once.
 */
using System.Windows.Controls;
using Evvevo.POS.Platform.CommonClient.ViewModel;

namespace Evvevo.POS.Platform.CommonClient.View
{
    /// <summary>
    /// Interaction logic for InvoicesSelectionView.xaml
    /// </summary>
    public partial class InvoicesSelectionView : UserControl
    {
        public InvoicesSelectionView(SalesOrderViewModel salesOrderViewModel)
        {
            DataContext = salesOrderViewModel;
            InitializeComponent();
        }
    }
}
