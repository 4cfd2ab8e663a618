/*
 * Shows a reprint selection bound to a ReprintSelectionViewModel, which is also kept in a public
 * property, and passes mouse wheel turns over a BillView up to the enclosing scroll presenter.
 */
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Platform.CommonClient.ViewModel;
using Evvevo.POS.Platform.Sales.View;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Evvevo.POS.Platform.CommonClient.View
{
    /// <summary>
    /// Interaction logic for ReprintSelection.xaml
    /// </summary>
    public partial class ReprintSelection : UserControl
    {
        /// <summary>
        /// Holds the same instance as DataContext and is set once by the constructor.
        /// </summary>
        public ReprintSelectionViewModel ReprintSelectionViewModel { get; set; }

        public ReprintSelection(ReprintSelectionViewModel model)
        {
            this.DataContext = model;
            this.ReprintSelectionViewModel = model;
            this.InitializeComponent();
        }

        private void BillView_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = UIElement.MouseWheelEvent;
            BillView billView = sender as BillView;
            if (billView != null)
            {
                // Walks up exactly three visual parents, from BillView to Grid to Grid to
                // ScrollContentPresenter; if any step is missing or of another type, the wheel
                // event is dropped and nothing scrolls. The markup must keep this nesting for the
                // forwarding to work.
                Grid billViewGrid = VisualTreeHelper.GetParent(billView) as Grid;
                if (billViewGrid != null)
                {
                    Grid gridScrollViewer = VisualTreeHelper.GetParent(billViewGrid) as Grid;
                    if (gridScrollViewer != null)
                    {
                        ScrollContentPresenter myScrollContentPresenter = VisualTreeHelper.GetParent(gridScrollViewer) as ScrollContentPresenter;
                        if (myScrollContentPresenter != null)
                        {
                            myScrollContentPresenter.RaiseEvent(eventArg);
                        }
                    }
                }
            }
        }

    }
}
