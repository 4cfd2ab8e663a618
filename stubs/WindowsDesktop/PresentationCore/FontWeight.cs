// Stand-in for System.Windows.FontWeight of WPF's PresentationCore, for test runs on Linux: the weight
// as its OpenType number (400 normal, 700 bold).
namespace System.Windows
{
    public struct FontWeight
    {
        internal FontWeight(int weight)
        {
            Weight = weight;
        }

        internal int Weight { get; }
    }
}
