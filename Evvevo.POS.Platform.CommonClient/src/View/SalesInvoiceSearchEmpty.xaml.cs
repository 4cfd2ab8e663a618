/*
 * Shows the empty result of an invoice search, bound to the given SalesInvoiceViewModel, which is
 * set before InitializeComponent so bindings resolve against it.
 */
using System.Windows.Controls;
using Evvevo.POS.Platform.CommonClient.ViewModel;

namespace Evvevo.POS.Platform.CommonClient.View
{
    /// <summary>
    /// Interaction logic for SalesInvoiceSearchEmpty.xaml
    /// </summary>
    public partial class SalesInvoiceSearchEmpty : UserControl
    {
        public SalesInvoiceSearchEmpty(SalesInvoiceViewModel salesOrderViewModel)
        {
            DataContext = salesOrderViewModel;
            InitializeComponent();
        }
    }
}
