// Stand-in for System.Windows.Documents.FlowDocument of WPF's PresentationFramework, for test runs on Linux.
namespace System.Windows.Documents
{
    /// <summary>
    /// Only named in signatures (the client bridge's print preview); never built in a test.
    /// </summary>
    public class FlowDocument
    {
    }
}
