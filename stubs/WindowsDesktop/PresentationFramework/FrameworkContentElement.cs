// Stand-in for System.Windows.FrameworkContentElement of WPF's PresentationFramework, for test runs on Linux.
namespace System.Windows
{
    public class FrameworkContentElement
    {
        public string Name { get; set; }
    }
}
