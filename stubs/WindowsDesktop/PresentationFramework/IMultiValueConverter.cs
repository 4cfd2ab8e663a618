// Stand-in for System.Windows.Data.IMultiValueConverter of WPF's PresentationFramework, for test runs on Linux:
// only the type, so that plug-in assemblies holding converters load when ExtensionResolver reads their types.
namespace System.Windows.Data
{
    public interface IMultiValueConverter
    {
    }
}
