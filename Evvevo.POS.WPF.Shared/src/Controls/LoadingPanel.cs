using System.Windows;
using System.Windows.Controls;

namespace Evvevo.POS.WPF.Shared.Controls
{
    /// <summary>
    /// Overlay with a running progress bar and Message, shown over a view while it loads.
    /// </summary>
    public class LoadingPanel : Control
    {
        public static readonly DependencyProperty MessageProperty =
            DependencyProperty.Register(nameof(Message), typeof(string), typeof(LoadingPanel), new PropertyMetadata(null));

        static LoadingPanel()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(LoadingPanel), new FrameworkPropertyMetadata(typeof(LoadingPanel)));
        }

        public string Message
        {
            get { return (string)GetValue(MessageProperty); }
            set { SetValue(MessageProperty, value); }
        }
    }
}
