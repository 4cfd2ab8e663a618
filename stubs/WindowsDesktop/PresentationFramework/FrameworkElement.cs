// Stand-in for System.Windows.FrameworkElement of WPF's PresentationFramework, for test runs on Linux.
namespace System.Windows
{
    public class FrameworkElement : UIElement
    {
        public string Name { get; set; }

        public double Width { get; set; } = double.NaN;

        public double Height { get; set; } = double.NaN;

        public Thickness Margin { get; set; }

        /// <summary>
        /// Always 0: nothing is laid out here.
        /// </summary>
        public double ActualHeight => 0;
    }
}
