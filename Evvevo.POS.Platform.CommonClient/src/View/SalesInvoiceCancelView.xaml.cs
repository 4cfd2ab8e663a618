/*
 * Hosts the sales invoice cancel screen. DataContext is set after the XAML is built, unlike most
 * sibling views.
 */
using Evvevo.POS.Platform.CommonClient.ViewModel;
using System.Windows.Controls;

namespace Evvevo.POS.Platform.CommonClient.View
{
    /// <summary>
    /// Interaction logic for SalesInvoiceCancelView.xaml
    /// </summary>
    public partial class SalesInvoiceCancelView : UserControl
    {
        public SalesInvoiceCancelView(SalesInvoiceViewModel salesOrderViewModel)
        {
            InitializeComponent();
            this.DataContext = salesOrderViewModel;
        }
    }
}
