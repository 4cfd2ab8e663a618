/*
 * Hosts the payment-received view, bound to the selection view model passed in before its XAML is
 * built.
 */
using Evvevo.POS.Platform.CommonClient.ViewModel;
using System.Windows.Controls;

namespace Evvevo.POS.Platform.CommonClient.View
{
    public partial class SalesInvoicePaymentReceived : UserControl
    {
        public SalesInvoicePaymentReceived(SalesInvoiceSelectionViewModel salesInvoiceViewModel)
        {
            DataContext = salesInvoiceViewModel;
            InitializeComponent();
        }
    }
}
