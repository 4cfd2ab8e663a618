/*
 * Shows a reprint selection bound to a ReprintSOCommonSelectionViewModel and forwards mouse wheel
 * turns over a BillView to the enclosing ScrollContentPresenter, so the outer list scrolls.
 */
using Evvevo.POS.Platform.CommonClient.Helpers;
using Evvevo.POS.Platform.CommonClient.ViewModel;
using Evvevo.POS.Platform.Sales.View;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Evvevo.POS.Platform.CommonClient.View
{
    /// <summary>
    /// Interaction logic for ReprintSelectionSOCommon.xaml
    /// </summary>
    public partial class ReprintSelectionSOCommon : UserControl
    {
        public ReprintSelectionSOCommon(ReprintSOCommonSelectionViewModel model)
        {
            this.DataContext = model;
            this.InitializeComponent();
        }

        private void BillView_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = UIElement.MouseWheelEvent;
            BillView billView = sender as BillView;
            if(billView != null)
            {
                // Climbs three visual parents, from BillView to Grid to Grid to
                // ScrollContentPresenter. A null or differently typed parent at any step stops the
                // walk, and the wheel event is never raised, so changing that nesting in the
                // markup would silently stop the forwarding.
                Grid billViewGrid = VisualTreeHelper.GetParent(billView) as Grid;
                if( billViewGrid != null)
                {
                    Grid gridScrollViewer = VisualTreeHelper.GetParent(billViewGrid) as Grid;
                    if(gridScrollViewer != null)
                    {
                        ScrollContentPresenter myScrollContentPresenter = VisualTreeHelper.GetParent(gridScrollViewer) as ScrollContentPresenter;
                        if(myScrollContentPresenter != null)
                        {
                            myScrollContentPresenter.RaiseEvent(eventArg);
                        }
                    }
                }
            }
        }
    }
}
