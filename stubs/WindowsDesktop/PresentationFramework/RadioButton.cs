// Stand-in for System.Windows.Controls.RadioButton of WPF's PresentationFramework, for test runs on Linux:
// only the type, so that the bill-grid customizations can name it with typeof.
namespace System.Windows.Controls
{
    public class RadioButton
    {
    }
}
