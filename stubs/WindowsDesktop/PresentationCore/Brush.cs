// Stand-in for System.Windows.Media.Brush of WPF's PresentationCore, for test runs on Linux.
namespace System.Windows.Media
{
    public abstract class Brush
    {
    }
}
