// Stand-in for System.Windows.Media.Brushes of WPF's PresentationCore, for test runs on Linux.
namespace System.Windows.Media
{
    public static class Brushes
    {
        public static SolidColorBrush Black => new SolidColorBrush(Color.FromRgb(0, 0, 0));

        public static SolidColorBrush Transparent => new SolidColorBrush(new Color());
    }
}
