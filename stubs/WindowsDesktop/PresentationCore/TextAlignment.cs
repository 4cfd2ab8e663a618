// Stand-in for System.Windows.TextAlignment of WPF's PresentationCore, for test runs on Linux.
namespace System.Windows
{
    public enum TextAlignment
    {
        Left,
        Right,
        Center,
        Justify
    }
}
