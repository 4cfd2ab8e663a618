// Stand-in for System.Windows.Documents.BlockUIContainer of WPF's PresentationFramework, for test runs on Linux.
namespace System.Windows.Documents
{
    public class BlockUIContainer : Block
    {
        public UIElement Child { get; set; }
    }
}
