// Stand-in for System.Windows.GridLength of WPF's PresentationFramework, for test runs on Linux.
namespace System.Windows
{
    public struct GridLength
    {
        public GridLength(double pixels)
        {
            Value = pixels;
        }

        public double Value { get; }
    }
}
