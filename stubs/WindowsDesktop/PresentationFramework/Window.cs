// Stand-in for System.Windows.Window of WPF's PresentationFramework, for test runs on Linux: only the
// type, for the loading windows that the tested code holds in variables.
namespace System.Windows
{
    public class Window
    {
    }
}
