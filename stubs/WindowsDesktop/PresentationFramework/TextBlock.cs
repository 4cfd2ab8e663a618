// Stand-in for System.Windows.Controls.TextBlock of WPF's PresentationFramework, for test runs on Linux:
// the text and the text settings it was given.
using System.Windows.Media;

namespace System.Windows.Controls
{
    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; } = string.Empty;

        public double FontSize { get; set; }

        public FontFamily FontFamily { get; set; }

        public FontWeight FontWeight { get; set; }

        public FontStyle FontStyle { get; set; }

        public Brush Foreground { get; set; }

        public TextAlignment TextAlignment { get; set; }

        public TextWrapping TextWrapping { get; set; }

        public TextTrimming TextTrimming { get; set; }

        public TextDecorationCollection TextDecorations { get; set; }

        public Thickness Padding { get; set; }
    }
}
