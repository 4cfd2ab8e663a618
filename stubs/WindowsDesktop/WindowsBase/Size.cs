// Stand-in for System.Windows.Size of WPF's WindowsBase, for test runs on Linux: only the type, for the
// UIElement.Measure calls of the print layout (ExportRuntime), which measures against an empty size.
namespace System.Windows
{
    public struct Size
    {
    }
}
