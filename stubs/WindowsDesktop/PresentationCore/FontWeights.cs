// Stand-in for System.Windows.FontWeights of WPF's PresentationCore, for test runs on Linux.
namespace System.Windows
{
    public static class FontWeights
    {
        public static FontWeight Normal => new FontWeight(400);

        public static FontWeight Bold => new FontWeight(700);
    }
}
