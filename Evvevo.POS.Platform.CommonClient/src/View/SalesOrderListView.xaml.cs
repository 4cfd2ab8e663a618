/*
 * Code-behind for the sales order list. It copies key state to the view model and opens the
 * focused order on Return. It also pages data as the user scrolls: reaching the bottom while
 * moving down awaits LoadMore, and scrolling up near the top calls LoadNew. A DoubleAnimation that
 * bounces between 30 and 35 is set up in the constructor but not started here.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Platform.CommonClient.ViewModel;

namespace Evvevo.POS.Platform.CommonClient.View
{
    /// <summary>
    /// Interaction logic for SalesOrderListView.xaml
    /// </summary>
    public partial class SalesOrderListView : UserControl
    {
        public SalesOrderListView(SalesOrderViewModel model)
        {
            DataContext = model;
            InitializeComponent();
            // Each iteration goes from 30 to 35 in 0.5 s and back in another 0.5 s. Three
            // iterations make one play last about 3 seconds.
            da.From = 30;
            da.To = 35;
            da.AutoReverse = true;
            da.RepeatBehavior = new RepeatBehavior(3);
            da.Duration = TimeSpan.FromSeconds(0.5);
        }

        /// <summary>
        /// Field initializers run before the constructor body, so da already exists when the
        /// constructor sets it.
        /// </summary>
        private DoubleAnimation da = new DoubleAnimation();

        private void ReprintListView_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            var dataContext = DataContext as SalesOrderViewModel;
            // Modifiers and key are stored for every press before any filtering, so the view model
            // still sees Up and Down when they are swallowed below.
            dataContext.Modifiers = e.KeyboardDevice.Modifiers;
            dataContext.KeyPressed = e.Key;
            // && binds tighter than ||, so Up or Down with any modifier state other than Control
            // alone is marked handled and the ListView does not move its own selection. Control+Up
            // and Control+Down pass through.
            if (e.KeyboardDevice.Modifiers != ModifierKeys.Control && e.Key == Key.Up ||
                e.KeyboardDevice.Modifiers != ModifierKeys.Control && e.Key == Key.Down)
            {
                e.Handled = true;
            }

            // Acts only when keyboard focus is on a row. The row's Content is the bound
            // SalesOrderCommon, which is handed to SaleOrder.
            if (e.Key == Key.Return && Keyboard.FocusedElement != null &&
                Keyboard.FocusedElement is ListViewItem)
            {
                var salesOrderViewModel = DataContext as SalesOrderViewModel;
                var focussedItem = ((ListViewItem)Keyboard.FocusedElement);
                salesOrderViewModel.SaleOrder((SalesOrderCommon)focussedItem.Content);
            }

        }

        private async void OnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            var scrollViewer = e.OriginalSource as ScrollViewer; 
            // Loads more only when no earlier-page load is showing, the view sits at its bottom
            // and the change moved downward. For example, offset 400 with ScrollableHeight 400
            // after a change of +40 qualifies.
            if (((SalesOrderViewModel)DataContext).LoadingPrevious != Visibility.Visible &&
                scrollViewer.VerticalOffset == scrollViewer.ScrollableHeight &&
                e.VerticalChange > 0)
            {
                // The last index is captured before loading so that same row can be refocused
                // afterwards. UpdateLayout forces the new containers to be generated before
                // ContainerFromIndex is asked for one.
                var lastItemIndex = InvoiceListView.Items.Count - 1;
                await ((SalesOrderViewModel)DataContext).LoadMore();
                InvoiceListView.Focus();
                InvoiceListView.UpdateLayout();
                if (lastItemIndex >= 0)
                {
                    var lastItemContainer = InvoiceListView.ItemContainerGenerator.ContainerFromIndex(lastItemIndex) as FrameworkElement;
                    lastItemContainer?.Focus();
                }
            }
            // Scrolling upward to within 20 units of the top asks for newer orders. LoadNew is not
            // awaited.
            if (e.VerticalChange < 0 && scrollViewer.VerticalOffset <= 20)
            {
                ((SalesOrderViewModel)DataContext).LoadNew();
            }
        }
    }
}
