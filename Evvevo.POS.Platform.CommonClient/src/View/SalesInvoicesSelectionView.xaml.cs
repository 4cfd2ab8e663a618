/*
 * Hosts the sales invoice selection view, bound to the view model passed in before the XAML is
 * built.
 */
using Evvevo.POS.Platform.CommonClient.ViewModel;
using System.Windows.Controls;

namespace Evvevo.POS.Platform.CommonClient.View
{
    public partial class SalesInvoicesSelectionView : UserControl
    {
        public SalesInvoicesSelectionView(SalesInvoiceViewModel salesOrderViewModel)
        {
            DataContext = salesOrderViewModel;
            InitializeComponent();
        }
    }
}
