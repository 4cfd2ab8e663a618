// Stand-in for System.Windows.UIElement of WPF's PresentationCore, for test runs on Linux: an element
// of a layout tree. There is no layout here, so measuring and arranging change nothing.
namespace System.Windows
{
    public class UIElement
    {
        public void Measure(Size availableSize)
        {
        }

        public void Arrange(Rect finalRect)
        {
        }
    }
}
