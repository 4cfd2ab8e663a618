/*
 * Shows a delivery-type popup bound to a DeliveryTypeViewModel and keeps the view model's
 * DeliveryTypeScrollMargin matched to the vertical scroll bar. The constructor starts the margin
 * at the "PopupRowMargin" application resource. When the scroll viewer loads or scrolls vertically
 * and the AlwaysOnScrollBar config flag is on, the margin becomes "PaymentExtensionScrollAlways"
 * while the bar is visible and "PopupRowMargin" while it is not. On load, keyboard focus goes to
 * DevlieryTypes or DateSelection depending on the ThirdPartyLoginAccess setting.
 */
namespace Evvevo.POS.Platform.SalesCustomization.View
{
    #region NameSpaces

    using Core.Settings;
    using ViewModel;

    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    #endregion NameSpaces

    /// <summary>
    /// Interaction logic for DeliveryType.xaml
    /// </summary>
    public partial class DeliveryType : UserControl
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="DeliveryType"/> class.
        /// </summary>
        /// <param name="deliveryTypeViewModel">For intialization of DeliveryTypeViewModel</param>
        public DeliveryType(DeliveryTypeViewModel deliveryTypeViewModel)
        {
            this.DataContext = deliveryTypeViewModel;
            this.InitializeComponent();

            // The unboxing cast throws if the resource is absent or is not a Thickness, so
            // "PopupRowMargin" must be defined in the application resources.
            deliveryTypeViewModel.DeliveryTypeScrollMargin = (Thickness)Application.Current.Resources["PopupRowMargin"];
        }

        #endregion Constructor

        #region Event Handling

        /// <summary>
        /// Focus to the user control initially
        /// </summary>
        /// <param name="sender">represents soruce of value</param>
        /// <param name="e">represents routed event args</param>
        private void DeliveryType_Loaded(object sender, RoutedEventArgs e)
        {
            this.Focusable = true;
            Keyboard.Focus(this);
            // Focus first goes to the control itself, then to one child chosen by this setting;
            // only one of the two children is ever focused here.
            if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
            {
                DevlieryTypes.Focus();
            }
            else
            {
                DateSelection.Focus();
            }
        }

        private void ScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (this.DataContext is DeliveryTypeViewModel viewModel)
            {
                // Purely horizontal scrolling reports a VerticalChange of zero and leaves the
                // margin as it was.
                if (e.VerticalChange != 0)
                {
                    ScrollViewer scrollViewer = e.OriginalSource as ScrollViewer;
                    if (scrollViewer != null)
                    {
                        // With the flag off, neither branch runs and the margin keeps its last
                        // value.
                        if (Core.Settings.ConfigFileResolver.ConfigInfo.AlwaysOnScrollBar)
                        {
                            // ComputedVerticalScrollBarVisibility is Visible only while the
                            // content overflows the viewport, so the margin follows the bar
                            // appearing and disappearing.
                            if (scrollViewer.ComputedVerticalScrollBarVisibility == Visibility.Visible)
                            {
                                viewModel.DeliveryTypeScrollMargin = (Thickness)Application.Current.Resources["PaymentExtensionScrollAlways"];
                            }
                            else
                            {
                                viewModel.DeliveryTypeScrollMargin = (Thickness)Application.Current.Resources["PopupRowMargin"];
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies the same margin rule once when the scroll viewer first loads, so the margin is
        /// correct before any scrolling happens.
        /// </summary>
        private void ScrollViewer_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.DataContext is DeliveryTypeViewModel viewModel)
            {
                ScrollViewer scrollViewer = e.OriginalSource as ScrollViewer;
                if (scrollViewer != null)
                {
                    if (Core.Settings.ConfigFileResolver.ConfigInfo.AlwaysOnScrollBar)
                    {
                        if (scrollViewer.ComputedVerticalScrollBarVisibility == Visibility.Visible)
                        {
                            viewModel.DeliveryTypeScrollMargin = (Thickness)Application.Current.Resources["PaymentExtensionScrollAlways"];
                        }
                        else
                        {
                            viewModel.DeliveryTypeScrollMargin = (Thickness)Application.Current.Resources["PopupRowMargin"];
                        }
                    }
                }
            }
        }
        #endregion Event Handling
    }
}
