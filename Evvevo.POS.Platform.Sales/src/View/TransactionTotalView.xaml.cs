/*
 * Shows a transaction total in an expander bound to a TotalLibViewModel, like TotalView but with
 * its properties registered under their own names. On load it sets the model's highlight
 * visibility from IsExpandeds, and when IsSnapViews is set it applies snap-view header font sizes
 * from the sales bridge when they are present. A press on the toggle only updates the highlight;
 * nothing is written to configuration, and there is no payment-page sizing.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Evvevo.POS.Platform.Sales.ViewModel;

namespace Evvevo.POS.Platform.Sales.View
{ 
    public partial class TransactionTotalView : UserControl
    {
        /// <summary>
        /// These properties register under names ending in "s" with TransactionTotalView as the owner type.
        /// </summary>
        public static readonly DependencyProperty IsExpandedProperty =
         DependencyProperty.Register("IsExpandeds", typeof(bool), typeof(TransactionTotalView),
         new PropertyMetadata(true));
        /// <summary>
        /// Markup and bindings must use the registered name "IsExpandeds" to reach this value,
        /// since the name of the static field is not what WPF looks up.
        /// </summary>
        public bool IsExpandeds
        {
            get { return (bool)GetValue(IsExpandedProperty); }
            set { SetValue(IsExpandedProperty, value); }
        }

        /// <summary>
        /// The default is Visible, so the toggle shows unless the host hides it.
        /// </summary>
        public static readonly DependencyProperty IsToggleVisibilityProperty =
          DependencyProperty.Register("IsToggleVisibilitys", typeof(Visibility), typeof(TransactionTotalView),
          new PropertyMetadata(Visibility.Visible));
        public Visibility IsToggleVisibilitys
        {
            get { return (Visibility)GetValue(IsToggleVisibilityProperty); }
            set { SetValue(IsToggleVisibilityProperty, value); }
        }

        /// <summary>
        /// The default height is 0 until the host supplies a value.
        /// </summary>
        public static readonly DependencyProperty TotalViewHeightProperty =
         DependencyProperty.Register("TotalViewHeights", typeof(double), typeof(TransactionTotalView),
         new PropertyMetadata(default(double)));
        public double TotalViewHeights
        {
            get { return (double)GetValue(TotalViewHeightProperty); }
            set { SetValue(TotalViewHeightProperty, value); }
        }

        public static readonly DependencyProperty IsSnapViewProperty =
            DependencyProperty.Register("IsSnapViews", typeof(bool), typeof(TransactionTotalView),
            new PropertyMetadata(false));
        public bool IsSnapViews
        {
            get { return (bool)GetValue(IsSnapViewProperty); }
            set { SetValue(IsSnapViewProperty, value); }
        }

        public TransactionTotalView()
        {
            InitializeComponent();
        }
        private void Expander_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Only a press whose OriginalSource is the ToggleButton itself is acted on.
            var orig = e.OriginalSource as FrameworkElement;
            var toggleButton = orig as ToggleButton;

            if (toggleButton?.DataContext is TotalLibViewModel Model)
            {
                // This runs before the toggle flips, so an unchecked toggle that is about to
                // expand gives Visible.
                Model.Model.IsExpanderHighLightOptions = !toggleButton.IsChecked.Value ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.DataContext is TotalLibViewModel totalLibViewModel)
            {
                // The highlight follows the expanded state on load: true gives Visible and false
                // gives Collapsed.
                totalLibViewModel.Model.IsExpanderHighLightOptions = IsExpandeds ? Visibility.Visible : Visibility.Collapsed;
                if (IsSnapViews)
                {
                    // When the bridge has no SnapViewFont, the markup's own font sizes are kept.
                    if(totalLibViewModel.Model.Model.SalesToClientBridge.SnapViewFont != null)
                    {
                        // Keys set on this control's Resources shadow inherited values for its
                        // elements that look them up dynamically.
                        this.Resources["HeaderFontSize"] = totalLibViewModel.Model.Model.SalesToClientBridge.SnapViewFont.HeaderFontSize;
                        this.Resources["SubHeaderFontSize"] = totalLibViewModel.Model.Model.SalesToClientBridge.SnapViewFont.SubHeaderFontSize;
                        this.Resources["LargeHeaderFontSize"] = totalLibViewModel.Model.Model.SalesToClientBridge.SnapViewFont.LargeHeaderFontSize;
                    }                   
                }
            }
        }
    }
}
