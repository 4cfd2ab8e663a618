/*
 * Holds the single shared constant Pixel, a double scale factor.
 */
namespace Evvevo.POS.ExportRuntime.Helpers
{
    public static class ConstValues
    {
        public const double Pixel = 3.7795275591;
    }
}
