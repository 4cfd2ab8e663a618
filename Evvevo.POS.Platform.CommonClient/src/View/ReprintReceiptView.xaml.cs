/*
 * Shows a reprint receipt view bound to a ReprintReceiptViewModel and forwards mouse wheel turns
 * from an inner grid to the control's ScrollViewer.
 */
using Evvevo.POS.Platform.CommonClient.Helpers;
using Evvevo.POS.Platform.CommonClient.ViewModel;
using Evvevo.POS.WPF.Shared.Helpers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Evvevo.POS.Platform.CommonClient.View
{
    /// <summary>
    /// Interaction logic for ReprintReceiptView.xaml
    /// </summary>
    public partial class ReprintReceiptView : UserControl
    {
        public ReprintReceiptView(ReprintReceiptViewModel model)
        {
            this.DataContext = model;
            this.InitializeComponent();
        }
        private void SkuViewGrid_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = UIElement.MouseWheelEvent;
            // The wheel delta is raised again as a MouseWheel event on the named ScrollViewer, so
            // scrolling over the grid scrolls the outer viewer.
            this.ScrollViewer.RaiseEvent(eventArg);
        }
    }
}
