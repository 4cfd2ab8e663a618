/*
 * Lists sales invoices bound to a SalesInvoiceViewModel and turns keys and scrolling into calls on
 * that model. Each key press is recorded on the model, arrow keys are kept from moving the list,
 * and Return opens the focused sale. Scrolling down to the bottom loads older items and then puts
 * focus back on the row that was last before loading, while scrolling up near the top asks for
 * newer ones.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Evvevo.POS.Platform.CommonClient.ViewModel;
using System.Windows.Media.Animation;
using Evvevo.POS.CoreHelper.DataBase.Models;

namespace Evvevo.POS.Platform.CommonClient.View
{
    /// <summary>
    /// Interaction logic for SalesInvoiceListView.xaml
    /// </summary>
    public partial class SalesInvoiceListView : UserControl
    {
        /// <summary>
        /// The constructor sets this to run from 30 to 35 and back, 0.5 s each way, three times, so
        /// a full run lasts 3 seconds.
        /// </summary>
        readonly DoubleAnimation da = new DoubleAnimation();

        public SalesInvoiceListView(SalesInvoiceViewModel model)
        {
            DataContext = model;
            InitializeComponent();
            da.From = 30d;
            da.To = 35d;
            da.AutoReverse = true;
            da.RepeatBehavior = new RepeatBehavior(3);
            da.Duration = new System.Windows.Duration(TimeSpan.FromSeconds(0.5));
        }

        private void ReprintListView_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            var model = this.DataContext as SalesInvoiceViewModel;
            model.Modifiers = e.KeyboardDevice.Modifiers;
            model.KeyPressed = e.Key;
            // Up or Down with any modifier state other than exactly Control is swallowed so the
            // list does not move its own selection, while Ctrl+Up and Ctrl+Down pass through.
            if ((e.KeyboardDevice.Modifiers != ModifierKeys.Control && e.Key == Key.Up) ||
                (e.KeyboardDevice.Modifiers != ModifierKeys.Control && e.Key == Key.Down))
            {
                e.Handled = true;
            }
            if (e.Key == Key.Return && Keyboard.FocusedElement != null && Keyboard.FocusedElement is ListViewItem)
            {
                var viewModel = this.DataContext as SalesInvoiceViewModel;
                var focusItem = (ListViewItem)Keyboard.FocusedElement;
                viewModel.Sale((Sale)focusItem.Content);
            }
        }

        private async void OnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewer scrollView = e.OriginalSource as ScrollViewer;

            var viewModel = this.DataContext as SalesInvoiceViewModel;
            // Older items are fetched only when no page load is running, the view sits at the very
            // bottom, and the user was scrolling down.
            if (viewModel.LoadingPrevious != Visibility.Visible &&
                scrollView.VerticalOffset == scrollView.ScrollableHeight &&
                e.VerticalChange > 0)
            {
                // The index is taken before loading so that, with 50 rows, row 49 gets focus again
                // once LoadMore finishes; UpdateLayout first generates the row containers that
                // ContainerFromIndex needs.
                var lastItemIndex = InvoiceListView.Items.Count - 1;
                await viewModel.LoadMore();
                InvoiceListView.Focus();
                InvoiceListView.UpdateLayout();
                if (lastItemIndex >= 0)
                {
                    var lastItemContainer = InvoiceListView.ItemContainerGenerator.ContainerFromIndex(lastItemIndex) as FrameworkElement;
                    if (lastItemContainer != null)
                    {
                        lastItemContainer.Focus();
                    }
                }
            }
            if ((e.VerticalChange < 0) && (scrollView.VerticalOffset <= 20))
            {
                viewModel.LoadNew();
            }
        }
    }
}
