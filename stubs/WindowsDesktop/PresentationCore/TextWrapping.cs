// Stand-in for System.Windows.TextWrapping of WPF's PresentationCore, for test runs on Linux.
namespace System.Windows
{
    public enum TextWrapping
    {
        WrapWithOverflow,
        NoWrap,
        Wrap
    }
}
