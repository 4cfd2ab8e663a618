// Stand-in for System.Windows.Media.Imaging.BitmapImage of WPF's PresentationCore, for test runs on Linux.
namespace System.Windows.Media.Imaging
{
    public class BitmapImage
    {
    }
}
