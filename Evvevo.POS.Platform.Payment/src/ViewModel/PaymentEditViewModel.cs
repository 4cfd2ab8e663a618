/*
 * Drives the popup that edits a payment, wrapping the given payment view model as Content and
 * exposing visibility flags for bindings. From the PaymentLibViewModel it decides whether the
 * editor shows as a dialog or inline on the payment page, and sets the popup height to match. The
 * scroll viewer's margin starts at the PopupRowMargin resource. It is chosen again on load and on
 * vertical scrolling, switching to PaymentExtensionScrollAlways when AlwaysOnScrollBar is
 * configured and the content can scroll. OK is allowed only when the base check passes and the
 * wrapped payment model reports its parameters as OK.
 */
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.WPF.Shared.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace Evvevo.POS.Platform.Payment.ViewModel
{
    public class PaymentEditViewModel : OkCancelViewModel<ViewModelBase<PaymentBase>>
    {
        private double expressTenderPopupHeight;
        private Visibility showDialogVisibility;
        private Visibility paymentPageVisibility;
        private Thickness scrollViewerMargin;

        public Visibility IsVirtualKeyBoardRequired { get; set; }
        public Visibility IsPaymentPage { get; set; }
        public Visibility ShowOkCancelInPopup { get; set; }
        /// <summary>
        /// The isEnabled argument is inverted: the default false leaves the view enabled, while
        /// passing true disables it.
        /// </summary>
        public PaymentEditViewModel(PaymentLibViewModel paymentLibViewModel, ViewModelBase<PaymentBase> model, bool isVirtualKeyBoardRequired, bool showOkCancelInPopup = false, bool isEnabled = false)
            : base(model)
        {
            Content = model;
            IsVirtualKeyBoardRequired = isVirtualKeyBoardRequired.ToVisibility();
            ShowOkCancelInPopup = showOkCancelInPopup ? Visibility.Visible : Visibility.Collapsed;
            IsEnabled = !isEnabled;
            // Dialog mode applies when the payment page asks for dialogs or when this is not the
            // payment page at all. Its height comes from the web reporter settings, whereas inline
            // on the payment page the height is fixed at 500.
            if (paymentLibViewModel.ShowDialogInPaymentPage || !paymentLibViewModel.IsPaymentPage)
            {
                ExpressTenderPopupHeight = AppSettings.WebReporter.CalculateScrollHeight();
                ShowDialogVisibility = Visibility.Visible;
                PaymentPageVisibility = Visibility.Collapsed;
            }
            else
            {
                ShowDialogVisibility = Visibility.Collapsed;
                PaymentPageVisibility = Visibility.Visible;
                ExpressTenderPopupHeight = 500;
            }
            // Starting margin; the lookup throws if PopupRowMargin is missing or not a Thickness.
            // The scroll handlers below may replace it later.
            ScrollViewerMargin = (Thickness)System.Windows.Application.Current.Resources["PopupRowMargin"];
        }

        public Thickness ScrollViewerMargin
        {
            get => scrollViewerMargin;
            set
            {
                scrollViewerMargin = value; OnPropertyChanged(nameof(ScrollViewerMargin));
            }
        }

        public void ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Events with no vertical movement, such as horizontal scrolling or other changes that
            // leave the vertical offset alone, keep the current margin.
            if (e.VerticalChange == 0) return;
            // Acts only when the event came from a ScrollViewer; events from other sources are
            // ignored.
            if (e.OriginalSource is ScrollViewer scroller)
            {
                if (ConfigFileResolver.ConfigInfo.AlwaysOnScrollBar)
                {
                    // Any sign of vertical scrollability selects PaymentExtensionScrollAlways:
                    // scrollable height, a viewport smaller than the content, a non-zero offset or
                    // a visible scroll bar.
                    if ((scroller.ScrollableHeight > 0 || scroller.ViewportHeight < scroller.ExtentHeight || scroller.VerticalOffset != 0) || scroller.ComputedVerticalScrollBarVisibility == Visibility.Visible)
                    {
                        ScrollViewerMargin = (Thickness)System.Windows.Application.Current.Resources["PaymentExtensionScrollAlways"];
                    }
                    else
                    {
                        ScrollViewerMargin = (Thickness)System.Windows.Application.Current.Resources["PopupRowMargin"];
                    }
                }
                else
                {
                    ScrollViewerMargin = (Thickness)System.Windows.Application.Current.Resources["PopupRowMargin"];
                }
            }
        }

        /// <summary>
        /// Makes the same margin choice as ScrollChanged but without the vertical-change guard, so
        /// the margin is set as soon as the viewer loads. The two handlers must be kept in step.
        /// </summary>
        public void ScrollViewer_Loaded(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource is ScrollViewer scroller)
            {
                if (ConfigFileResolver.ConfigInfo.AlwaysOnScrollBar)
                {
                    if ((scroller.ScrollableHeight > 0 || scroller.ViewportHeight < scroller.ExtentHeight || scroller.VerticalOffset != 0) || scroller.ComputedVerticalScrollBarVisibility == Visibility.Visible)
                    {
                        ScrollViewerMargin = (Thickness)System.Windows.Application.Current.Resources["PaymentExtensionScrollAlways"];
                    }
                    else
                    {
                        ScrollViewerMargin = (Thickness)System.Windows.Application.Current.Resources["PopupRowMargin"];
                    }
                }
                else
                {
                    ScrollViewerMargin = (Thickness)System.Windows.Application.Current.Resources["PopupRowMargin"];
                }
            }
        }

        public double ExpressTenderPopupHeight
        {
            get => expressTenderPopupHeight; set
            {
                expressTenderPopupHeight = value; OnPropertyChanged(nameof(ExpressTenderPopupHeight));
            }
        }
        public Visibility ShowDialogVisibility
        {
            get => showDialogVisibility; set
            {
                showDialogVisibility = value;
                OnPropertyChanged(nameof(ShowDialogVisibility));
            }
        }
        public Visibility PaymentPageVisibility
        {
            get => paymentPageVisibility; set
            {
                paymentPageVisibility = value;
                OnPropertyChanged(nameof(PaymentPageVisibility));
            }
        }

        public bool IsEnabled { get => isEnabled; set { isEnabled = value; OnPropertyChanged(nameof(IsEnabled)); } }
        /// <summary>
        /// Overwritten by the constructor, so this initial value is never what the view sees.
        /// </summary>
        private bool isEnabled = false;
        protected override bool CanValidate(Window w)
        {
            // Short-circuits, so the payment model's AreParametersOk is called only when the base
            // check passes.
            return base.CanValidate(w) && Content.Model.AreParametersOk();
        }
    }
}
