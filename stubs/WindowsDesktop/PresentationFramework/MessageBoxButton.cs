// Stand-in for System.Windows.MessageBoxButton of WPF's PresentationFramework, for test runs on Linux.
namespace System.Windows
{
    public enum MessageBoxButton
    {
        OK = 0
    }
}
