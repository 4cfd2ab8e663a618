// Stand-in for System.Windows.MessageBoxImage of WPF's PresentationFramework, for test runs on Linux.
namespace System.Windows
{
    public enum MessageBoxImage
    {
        None = 0,
        Information = 64
    }
}
