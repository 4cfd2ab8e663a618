// Stand-in for System.Windows.FontStyles of WPF's PresentationCore, for test runs on Linux.
namespace System.Windows
{
    public static class FontStyles
    {
        public static FontStyle Normal => new FontStyle(0);

        public static FontStyle Italic => new FontStyle(2);
    }
}
