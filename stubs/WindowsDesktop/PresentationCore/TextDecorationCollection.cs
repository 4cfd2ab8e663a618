// Stand-in for System.Windows.TextDecorationCollection of WPF's PresentationCore, for test runs on Linux:
// only the type, for TextBlock.TextDecorations.
namespace System.Windows
{
    public sealed class TextDecorationCollection
    {
    }
}
