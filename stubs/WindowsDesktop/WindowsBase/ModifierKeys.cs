// Stand-in for System.Windows.Input.ModifierKeys of WPF's WindowsBase, for test runs on Linux.
namespace System.Windows.Input
{
    [Flags]
    public enum ModifierKeys
    {
        None = 0
    }
}
