// Stand-in for System.Windows.Rect of WPF's WindowsBase, for test runs on Linux: only the type, for the
// UIElement.Arrange calls of the print layout (ExportRuntime), which arranges in an empty rectangle.
namespace System.Windows
{
    public struct Rect
    {
    }
}
