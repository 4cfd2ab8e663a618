// Stand-in for System.Windows.Controls.TextBox of WPF's PresentationFramework, for test runs on Linux:
// only the type, so that controls deriving from it (NumericUpDown) can be named with typeof.
namespace System.Windows.Controls
{
    public class TextBox
    {
    }
}
