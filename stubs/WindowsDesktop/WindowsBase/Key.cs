// Stand-in for System.Windows.Input.Key of WPF's WindowsBase, for test runs on Linux.
namespace System.Windows.Input
{
    public enum Key
    {
        None
    }
}
