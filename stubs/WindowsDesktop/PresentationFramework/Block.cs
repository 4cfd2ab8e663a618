// Stand-in for System.Windows.Documents.Block of WPF's PresentationFramework, for test runs on Linux.
namespace System.Windows.Documents
{
    public abstract class Block : FrameworkContentElement
    {
        public Thickness Margin { get; set; }
    }
}
