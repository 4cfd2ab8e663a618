// Stand-in for System.Windows.Media.SolidColorBrush of WPF's PresentationCore, for test runs on Linux.
namespace System.Windows.Media
{
    public sealed class SolidColorBrush : Brush
    {
        public SolidColorBrush(Color color)
        {
            Color = color;
        }

        public Color Color { get; }
    }
}
