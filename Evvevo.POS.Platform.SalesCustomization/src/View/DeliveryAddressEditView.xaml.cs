/*
 * Code-behind for the delivery address editor. It sets the view model's
 * DeliveryAddressScrollMargin to a right margin of 18 when the always-on scroll bar setting is
 * true and the vertical scroll bar is visible. The Loaded and ScrollChanged handlers run the same
 * check, so the margin is set whether the bar shows at first load or appears later. Neither
 * handler resets the margin.
 */
using Evvevo.POS.Core.Settings;
using Evvevo.POS.Platform.SalesCustomization.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace Evvevo.POS.Platform.SalesCustomization.View
{
    /// <summary>
    /// Interaction logic for DeliveryAddressEditView.xaml
    /// </summary>
    public partial class DeliveryAddressEditView : UserControl
    {
        /// <summary>
        /// With this constructor the DataContext stays unset, so both scroll handlers do nothing.
        /// </summary>
        public DeliveryAddressEditView()
        {
            this.InitializeComponent();
        }
        public DeliveryAddressEditView(DeliveryAddressEditViewModel deliveryAddressEditViewModel)
        {
            this.DataContext = deliveryAddressEditViewModel;
            InitializeComponent();
        }
        private void ScrollViewer_ScrollChanged(object sender, System.Windows.Controls.ScrollChangedEventArgs e)
        {
            if (DataContext is DeliveryAddressEditViewModel deliveryAddressEditViewModel)
            {
                // Only vertical movement counts; purely horizontal scrolling leaves the margin
                // alone.
                if (e.VerticalChange != 0 && e.OriginalSource is ScrollViewer scrollViewer)
                {
                    // Any setting value other than true skips the margin change.
                    if (ConfigFileResolver.ConfigInfo.AlwaysOnScrollBar == true)
                    {
                        if (scrollViewer.ComputedVerticalScrollBarVisibility == Visibility.Visible)
                        {
                            deliveryAddressEditViewModel.DeliveryAddressScrollMargin = new Thickness(0, 0, 18, 0);
                        }
                    }
                }
            }
        }

        private void ScrollViewer_Loaded(object sender, RoutedEventArgs e)
        {
            if (DataContext is DeliveryAddressEditViewModel deliveryAddressEditViewModel)
            {
                if (e.OriginalSource is ScrollViewer scrollViewer)
                {
                    if (ConfigFileResolver.ConfigInfo.AlwaysOnScrollBar == true)
                    {
                        if (scrollViewer.ComputedVerticalScrollBarVisibility == Visibility.Visible)
                        {
                            deliveryAddressEditViewModel.DeliveryAddressScrollMargin = new Thickness(0, 0, 18, 0);
                        }
                    }

                }
            }
        }
    }
}
