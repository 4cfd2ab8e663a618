/*
 * Code-behind for a selection control that takes its view model as data context before its markup
 * loads, and passes mouse-wheel input from the bill area on to a named ScrollViewer.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Evvevo.POS.Platform.CommonClient.ViewModel;

namespace Evvevo.POS.Platform.CommonClient.View
{
    /// <summary>
    /// Interaction logic for SOCommonSelectionView.xaml
    /// </summary>
    public partial class SOCommonSelectionView : UserControl
    {
        public SOCommonSelectionView(SOCommonSelectionViewModel model)
        {
            DataContext = model;
            InitializeComponent();
        }

        private void BillView_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // A new event carrying the same device, timestamp and delta is raised on the
            // ScrollViewer so that it scrolls. The original event is not marked handled.
            var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = MouseWheelEvent;
            ScrollViewer.RaiseEvent(eventArg);
        }
    }
}
