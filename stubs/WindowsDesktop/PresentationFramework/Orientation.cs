// Stand-in for System.Windows.Controls.Orientation of WPF's PresentationFramework, for test runs on Linux.
namespace System.Windows.Controls
{
    public enum Orientation
    {
        Horizontal,
        Vertical
    }
}
