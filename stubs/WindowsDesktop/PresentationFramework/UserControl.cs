// Stand-in for System.Windows.Controls.UserControl of WPF's PresentationFramework, for test runs on
// Linux: only the type, for the signature of ShowWindowHelper.ShowLoadingWindow.
namespace System.Windows.Controls
{
    public class UserControl
    {
    }
}
