/*
 * Code-behind for the touch sales cart, and its DataContext must be a SalesCustomizationViewModel.
 * Key presses raise the view model's FlyoutSettingClose flag. Wheel events over the SKU grid are
 * re-raised on the ScrollViewer element. Scroll changes report whether a vertical scroll bar
 * shows, so the view model can set the remove button margin.
 */
using Evvevo.POS.Platform.SalesCustomization.ViewModel;
using Evvevo.POS.WPF.Shared.Controls;
using Evvevo.POS.WPF.Shared.Helpers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Evvevo.POS.Platform.SalesCustomization.View
{
    /// <summary>
    /// Interaction logic for SalesCartTouchCustomization.xaml
    /// </summary>
    public partial class SalesCartTouchCustomization : UserControl
    {
        public SalesCartTouchCustomization()
        {
            InitializeComponent();
            // The preview event tunnels down from this control, so it sees a key before any child
            // does.
            PreviewKeyDown += new KeyEventHandler(CloseOnEscape);
        }
        public void CloseOnEscape(object sender, KeyEventArgs e)
        {
            SalesCustomizationViewModel customizeModel = DataContext as SalesCustomizationViewModel;
            // Any key except Tab, Return or a Shift-only combination sets the flag: A or Escape
            // sets it, while Shift+A or Tab does not. Another DataContext type leaves
            // customizeModel null, and the assignment then throws.
            if (e.KeyboardDevice.Modifiers != ModifierKeys.Shift && e.Key != System.Windows.Input.Key.Tab && e.Key != System.Windows.Input.Key.Return
                && e.Key != System.Windows.Input.Key.Tab)
            {
                // if Flyout open and FlyoutSettings close
                customizeModel.FlyoutSettingClose = true;
            }
        }

        private void SkuViewGrid_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // A fresh wheel event raised on the ScrollViewer element makes it scroll even when the
            // grid would take the wheel. The original event is not marked handled.
            MouseWheelEventArgs mouseWheelEventIn = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            mouseWheelEventIn.RoutedEvent = MouseWheelEvent;
            this.ScrollViewer.RaiseEvent(mouseWheelEventIn);
        }

        private ScrollViewer GetScrollViewer(DependencyObject depObj)
        {
            // Depth-first search that checks the element itself first and returns the first
            // ScrollViewer found, or null if there is none.
            if (depObj is ScrollViewer)
            {
                return depObj as ScrollViewer;
            }
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
            {
                var child = VisualTreeHelper.GetChild(depObj, i);
                var result = GetScrollViewer(child);
                if (result != null)
                {
                    return result;
                }
            }
            return null;
        }

        private void ScrollViewer_ScrollChanged(object sender, System.Windows.Controls.ScrollChangedEventArgs e)
        {
            if (DataContext is SalesCustomizationViewModel salesCustomizationViewModel)
            {
                if (salesCustomizationViewModel != null)
                {
                    var currentScrollViewer = GetScrollViewer(ScrollViewer);
                    if (currentScrollViewer != null)
                    {
                        var isScroll = currentScrollViewer.ComputedVerticalScrollBarVisibility == Visibility.Visible;
                        salesCustomizationViewModel.SetRemoveButtonMargin(isScroll);
                    }
                }
            }
        }
    }
}
