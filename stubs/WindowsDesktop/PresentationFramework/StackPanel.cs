// Stand-in for System.Windows.Controls.StackPanel of WPF's PresentationFramework, for test runs on Linux.
namespace System.Windows.Controls
{
    public class StackPanel : Panel
    {
        public Orientation Orientation { get; set; }
    }
}
