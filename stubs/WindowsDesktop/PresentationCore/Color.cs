// Stand-in for System.Windows.Media.Color of WPF's PresentationCore, for test runs on Linux.
namespace System.Windows.Media
{
    public struct Color
    {
        public byte A { get; set; }

        public byte R { get; set; }

        public byte G { get; set; }

        public byte B { get; set; }

        /// <summary>
        /// An opaque colour, as in WPF.
        /// </summary>
        public static Color FromRgb(byte r, byte g, byte b)
        {
            return new Color { A = 255, R = r, G = g, B = b };
        }
    }
}
