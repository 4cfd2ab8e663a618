/*
 * Shows sales-invoice selection bound to its view model and passes wheel scrolling from the bill
 * list on to the outer scroll viewer.
 */
using System.Windows.Controls;
using Evvevo.POS.Platform.CommonClient.ViewModel;
using System.Windows.Input;

namespace Evvevo.POS.Platform.CommonClient.View
{
    /// <summary>
    /// Interaction logic for SIInvoiceSelectionView.xaml
    /// </summary>
    public partial class SIInvoiceSelectionView : UserControl
    {
        public SIInvoiceSelectionView(SalesInvoiceSelectionViewModel model)
        {
            DataContext = model;
            InitializeComponent();
        }
        private void BillView_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Copies device, timestamp and delta into a new MouseWheel event raised on
            // ScrollViewer, so wheel turns over the bill list scroll the outer viewer.
            var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
            {
                RoutedEvent = MouseWheelEvent
            };
            ScrollViewer.RaiseEvent(eventArg);
        }
    }
}
