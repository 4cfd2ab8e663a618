// Stand-in for System.Windows.Controls.Panel of WPF's PresentationFramework, for test runs on Linux.
namespace System.Windows.Controls
{
    public abstract class Panel : FrameworkElement
    {
        public UIElementCollection Children { get; } = new UIElementCollection();
    }
}
