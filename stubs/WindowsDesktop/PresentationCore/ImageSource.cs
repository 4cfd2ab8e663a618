// Stand-in for System.Windows.Media.ImageSource of WPF's PresentationCore, for test runs on Linux: only
// the type, for Image.Source.
namespace System.Windows.Media
{
    public abstract class ImageSource
    {
    }
}
