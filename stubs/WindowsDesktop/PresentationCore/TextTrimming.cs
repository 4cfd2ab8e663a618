// Stand-in for System.Windows.TextTrimming of WPF's PresentationCore, for test runs on Linux.
namespace System.Windows
{
    public enum TextTrimming
    {
        None,
        CharacterEllipsis,
        WordEllipsis
    }
}
