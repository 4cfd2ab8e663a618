using System.Windows;
using System.Windows.Controls;

namespace Evvevo.POS.WPF.Shared.Controls
{
    /// <summary>
    /// TextBox that shows Watermark while its text is empty.
    /// </summary>
    public class WatermarkTextBox : TextBox
    {
        /// <summary>
        /// Typed object, so it can hold text or any other content. The default null shows nothing.
        /// </summary>
        public static readonly DependencyProperty WatermarkProperty =
            DependencyProperty.Register(nameof(Watermark), typeof(object), typeof(WatermarkTextBox), new PropertyMetadata(null));

        static WatermarkTextBox()
        {
            // Showing the watermark is left to the default style of this type.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(WatermarkTextBox), new FrameworkPropertyMetadata(typeof(WatermarkTextBox)));
        }

        public object Watermark
        {
            get { return GetValue(WatermarkProperty); }
            set { SetValue(WatermarkProperty, value); }
        }
    }
}
