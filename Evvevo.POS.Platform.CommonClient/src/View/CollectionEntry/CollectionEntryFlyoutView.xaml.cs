/*
 * Code-behind for a user control that closes its flyout on Escape and passes mouse-wheel scrolling
 * from nested controls up to an enclosing ScrollContentPresenter. Escape works through the
 * CollectionEntryViewModel held in DataContext: it flips that model's open and close flags, asks
 * it to refocus, then marks the named flyout element closed. Each wheel handler copies the
 * incoming event and raises the copy on the presenter found exactly three visual-tree levels above
 * the sender.
 */
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls;
using Evvevo.POS.Platform.CommonClient.ViewModel;

namespace Evvevo.POS.Platform.CommonClient.View.CollectionEntry
{
    public partial class CollectionEntryFlyoutView : UserControl
    {
        public CollectionEntryFlyoutView()
        {
            InitializeComponent();
            // PreviewKeyDown tunnels from the root down, so Escape reaches this handler before any
            // child control inside the flyout can handle it.
            this.PreviewKeyDown += new KeyEventHandler(CloseOnEscape);
        }
        public void CloseOnEscape(object sender, KeyEventArgs e)
        {
            CollectionEntryViewModel collectionEntryViewModel = this.DataContext as CollectionEntryViewModel;
            // Only Escape closes the flyout; the data context must be
            // a CollectionEntryViewModel or this throws.
            if (e.Key == Key.Escape)
            {
                // The view model flags and refocus are done first, and the flyout element itself
                // is closed last.
                collectionEntryViewModel.FlyoutSettingClose = true;
                collectionEntryViewModel.FlyoutSettingOpen = false;
                collectionEntryViewModel.OnFocus();
                flyout.IsClose = true;
            }
        }
        private void BillView_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // A new args object carries the same device, timestamp and delta, so the original
            // preview event is left as it was and keeps routing, since it is never marked handled.
            MouseWheelEventArgs eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = MouseWheelEvent;
            // The parent chain must be ReprintBillGrid, Grid, Grid, ScrollContentPresenter; with
            // any other shape, nothing is raised and the scroll is dropped.
            if (sender is Sales.View.ReprintBillGrid billView)
            {
                if (VisualTreeHelper.GetParent(billView) is Grid grid)
                {
                    if (VisualTreeHelper.GetParent(grid) is Grid mainGrid)
                    {
                        if (VisualTreeHelper.GetParent(mainGrid) is ScrollContentPresenter scroll)
                        {
                            scroll.RaiseEvent(eventArg);
                        }
                    }
                }
            }
        }
        private void OverViewControl_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            MouseWheelEventArgs eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = MouseWheelEvent;
            // Here the chain must be OverViewControl, StackPanel, Grid, ScrollContentPresenter,
            // checked one level at a time.
            if (sender is WPF.Shared.Controls.OverViewControl overViewControl)
            {
                if (VisualTreeHelper.GetParent(overViewControl) is StackPanel stackPanel)
                {
                    if (VisualTreeHelper.GetParent(stackPanel) is Grid grid)
                    {
                        if (VisualTreeHelper.GetParent(grid) is ScrollContentPresenter scroll)
                        {
                            scroll.RaiseEvent(eventArg);
                        }
                    }
                }
            }
        }
    }
}
