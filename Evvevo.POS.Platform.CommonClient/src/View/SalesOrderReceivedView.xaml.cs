/*
 * Code-behind for the received-order view. It binds the shared view model and scrolls an outer
 * ScrollViewer itself on mouse wheel.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Evvevo.POS.Platform.CommonClient.ViewModel;

namespace Evvevo.POS.Platform.CommonClient.View
{
    /// <summary>
    /// Interaction logic for SalesOrderReceivedView.xaml
    /// </summary>
    public partial class SalesOrderReceivedView : UserControl
    {
        public SalesOrderReceivedView(SalesOrderViewModel salesOrderViewModel)
        {
            DataContext = salesOrderViewModel;
            InitializeComponent();
        }

        private void DataGrid_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Integer division applies here: one notch down has Delta -120, so the offset grows by
            // 40. The wheel event is not marked handled.
            scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - e.Delta / 3);
        }
    }
}
