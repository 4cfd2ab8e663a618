// Stand-in for System.Windows.ResizeMode of WPF's PresentationFramework, for test runs on Linux: only the
// type, for the signatures of the message and dialog helpers that the tested code calls.
namespace System.Windows
{
    public enum ResizeMode
    {
    }
}
