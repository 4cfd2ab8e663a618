// Stand-in for System.Windows.Controls.Image of WPF's PresentationFramework, for test runs on Linux.
using System.Windows.Media;

namespace System.Windows.Controls
{
    public class Image : FrameworkElement
    {
        public ImageSource Source { get; set; }
    }
}
