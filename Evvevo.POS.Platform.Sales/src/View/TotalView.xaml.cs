/*
 * Shows the sale total inside an expander with a collapse toggle, bound to a TotalLibViewModel. On
 * load it sets the model's highlight visibility from IsExpanded. When IsSnapView is set, it also
 * applies snap-view font sizes from the sales bridge. Last, it picks the payment-page or regular
 * font size and margin, clearing the model's PaymentPageTotal flag. Clicking the toggle updates
 * the highlight and writes the collapsed state to the configuration file, under a touch key or a
 * standard key chosen by the configured view.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.Platform.Sales.ViewModel;

namespace Evvevo.POS.Platform.Sales.View
{ 
    public partial class TotalView : UserControl
    {
        /// <summary>
        /// The default is true, so the total starts expanded unless the host sets this property to
        /// false.
        /// </summary>
        public static readonly DependencyProperty IsExpandedProperty =
         DependencyProperty.Register("IsExpanded", typeof(bool), typeof(TotalView),
         new PropertyMetadata(true));
        public bool IsExpanded
        {
            get { return (bool)GetValue(IsExpandedProperty); }
            set { SetValue(IsExpandedProperty, value); }
        }

        public static readonly DependencyProperty IsToggleVisibilityProperty =
          DependencyProperty.Register("IsToggleVisibility", typeof(Visibility), typeof(TotalView),
          new PropertyMetadata(Visibility.Visible));
        public Visibility IsToggleVisibility
        {
            get { return (Visibility)GetValue(IsToggleVisibilityProperty); }
            set { SetValue(IsToggleVisibilityProperty, value); }
        }

        public static readonly DependencyProperty TotalViewHeightProperty =
         DependencyProperty.Register("TotalViewHeight", typeof(double), typeof(TotalView),
         new PropertyMetadata(default(double)));
        public double TotalViewHeight
        {
            get { return (double)GetValue(TotalViewHeightProperty); }
            set { SetValue(TotalViewHeightProperty, value); }
        }

        public static readonly DependencyProperty IsSnapViewProperty =
            DependencyProperty.Register("IsSnapView", typeof(bool), typeof(TotalView),
            new PropertyMetadata(false));
        public bool IsSnapView
        {
            get { return (bool)GetValue(IsSnapViewProperty); }
            set { SetValue(IsSnapViewProperty, value); }
        }
        public static readonly DependencyProperty PaymentPageTotalFontsizeProperty =
          DependencyProperty.Register("PaymentPageTotalFontsize", typeof(double), typeof(TotalView),
          new PropertyMetadata(default(double)));
        public double PaymentPageTotalFontsize
        {
            get { return (double)GetValue(PaymentPageTotalFontsizeProperty); }
            set { SetValue(PaymentPageTotalFontsizeProperty, value); }
        }
        /// <summary>
        /// Unlike the dependency properties above, this is a plain property with no change
        /// notification. It gets its value only in Loaded.
        /// </summary>
        public Thickness PaymentPageTotalViewerMargin
        {
            get; set;
        }
        public TotalView()
        {
            InitializeComponent();
        }
        private void Expander_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Only a press whose OriginalSource is the ToggleButton itself counts; a press that
            // lands on any other element is ignored.
            var orig = e.OriginalSource as FrameworkElement;
            var toggleButton = orig as ToggleButton;
            if (toggleButton?.DataContext is TotalLibViewModel Model)
            {
                // The preview handler runs before the toggle flips, so IsChecked still holds the
                // state from before the press. For example, an unchecked toggle gives Visible,
                // matching the expanded state that Loaded maps to Visible.
                Model.Model.IsExpanderHighLightOptions = !toggleButton.IsChecked.Value ? Visibility.Visible : Visibility.Collapsed;
                if(ConfigFileResolver.ConfigInfo.View == Evvevo.POS.Core.Settings.View.Touch)
                {
                    // Touch view stores the inverse of the IsChecked value read before the press,
                    // with null counting as true. An unchecked toggle, for example, stores true.
                    ConfigFileResolver.ConfigInfo.IsTouchSaleSummaryCollapse = (toggleButton.IsChecked == null) ? true : !toggleButton.IsChecked.Value;
                }
                else
                {
                    // Standard view stores the IsChecked value as read, with null counting as
                    // false. An unchecked toggle, for example, stores false.
                    ConfigFileResolver.ConfigInfo.IsStandardsalesSummaryCollapse = (toggleButton.IsChecked == null) ? false : toggleButton.IsChecked.Value;
                }
                // The configuration file is written again on every qualifying press.
                ConfigFileResolver.WriteConfigurationFile();
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.DataContext is TotalLibViewModel totalLibViewModel)
            {
                totalLibViewModel.Model.IsExpanderHighLightOptions = IsExpanded ? Visibility.Visible : Visibility.Collapsed;
                if (IsSnapView)
                {
                    // Without a SnapViewFont, the font sizes defined in the control's markup stay
                    // as they are.
                    if (totalLibViewModel.Model.Model.SalesToClientBridge.SnapViewFont != null)
                    {
                        // Keys set on this control's own Resources shadow inherited values for its
                        // elements that look them up dynamically.
                        this.Resources["HeaderFontSize"] = totalLibViewModel.Model.Model.SalesToClientBridge.SnapViewFont.HeaderFontSize;
                        this.Resources["SubHeaderFontSize"] = totalLibViewModel.Model.Model.SalesToClientBridge.SnapViewFont.SubHeaderFontSize;
                        this.Resources["LargeHeaderFontSize"] = totalLibViewModel.Model.Model.SalesToClientBridge.SnapViewFont.LargeHeaderFontSize;
                    }
                }
                if (totalLibViewModel.PaymentPageTotal)
                {
                    PaymentPageTotalFontsize = 17;
                    // Clearing the flag makes the payment-page sizing apply to a single load.
                    totalLibViewModel.PaymentPageTotal = false;
                    // The payment-page layout uses a top margin of 0, while the regular layout
                    // below uses a top margin of 4.
                    PaymentPageTotalViewerMargin = new Thickness(5, 0, 0, 0);
                }
                else
                {
                    PaymentPageTotalFontsize = 24;
                    PaymentPageTotalViewerMargin = new Thickness(5, 4, 0, 0);
                }
            }
        }
    }
}
