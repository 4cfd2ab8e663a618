// Stand-in for System.Windows.Documents.FlowDocument of WPF's PresentationFramework, for test runs on Linux.
namespace System.Windows.Documents
{
    /// <summary>
    /// Named in signatures (the client bridge's print preview), and built by the print layout (ExportRuntime):
    /// its page size and its blocks, with no pagination.
    /// </summary>
    public class FlowDocument : FrameworkContentElement
    {
        public Thickness PagePadding { get; set; }

        public double PageWidth { get; set; } = double.NaN;

        public double PageHeight { get; set; } = double.NaN;

        public BlockCollection Blocks { get; } = new BlockCollection();
    }
}
