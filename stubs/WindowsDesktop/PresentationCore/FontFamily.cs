// Stand-in for System.Windows.Media.FontFamily of WPF's PresentationCore, for test runs on Linux: the
// family by name.
namespace System.Windows.Media
{
    public class FontFamily
    {
        public FontFamily(string familyName)
        {
            Source = familyName;
        }

        public string Source { get; }
    }
}
