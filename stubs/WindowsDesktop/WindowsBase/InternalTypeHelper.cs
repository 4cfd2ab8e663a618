// Stand-in for System.Windows.Markup.InternalTypeHelper of WPF's WindowsBase, for test runs on Linux: only the
// type, the base of the XAML compiler's GeneratedInternalTypeHelper, so that plug-in assemblies with XAML load
// when ExtensionResolver reads their types.
namespace System.Windows.Markup
{
    public abstract class InternalTypeHelper
    {
    }
}
