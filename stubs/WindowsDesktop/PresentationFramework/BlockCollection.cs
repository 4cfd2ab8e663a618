// Stand-in for System.Windows.Documents.BlockCollection of WPF's PresentationFramework, for test runs on Linux.
namespace System.Windows.Documents
{
    public class BlockCollection : TextElementCollection<Block>
    {
    }
}
