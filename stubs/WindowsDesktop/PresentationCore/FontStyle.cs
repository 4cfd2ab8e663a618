// Stand-in for System.Windows.FontStyle of WPF's PresentationCore, for test runs on Linux: 0 normal,
// 1 oblique, 2 italic, as in WPF.
namespace System.Windows
{
    public struct FontStyle
    {
        internal FontStyle(int style)
        {
            Style = style;
        }

        internal int Style { get; }
    }
}
