// Stand-in for System.Windows.Controls.Canvas of WPF's PresentationFramework, for test runs on Linux: a
// panel holding its children. Positions are not kept, as nothing is laid out or drawn here.
namespace System.Windows.Controls
{
    public class Canvas : Panel
    {
        public static void SetLeft(UIElement element, double length)
        {
        }

        public static void SetTop(UIElement element, double length)
        {
        }
    }
}
