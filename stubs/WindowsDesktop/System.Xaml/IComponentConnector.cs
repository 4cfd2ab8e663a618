// Stand-in for System.Windows.Markup.IComponentConnector of WPF's System.Xaml, for test runs on Linux:
// the interface that the views compiled from XAML implement, so that their types load.
namespace System.Windows.Markup
{
    public interface IComponentConnector
    {
        void Connect(int connectionId, object target);

        void InitializeComponent();
    }
}
