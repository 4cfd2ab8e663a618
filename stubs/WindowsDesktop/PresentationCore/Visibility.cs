// Stand-in for System.Windows.Visibility of WPF's PresentationCore, for test runs on Linux.
namespace System.Windows
{
    public enum Visibility
    {
        Visible,
        Hidden,
        Collapsed
    }
}
