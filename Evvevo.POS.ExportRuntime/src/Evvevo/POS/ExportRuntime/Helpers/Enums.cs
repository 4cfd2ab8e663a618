/*
 * Defines fill and border style choices; BoxControl fills a box only for Solid and hides its
 * border only for Transparent.
 */
namespace Evvevo.POS.ExportRuntime.Helpers
{
    public enum FillStyle
    {
        Solid,
        Transparent,
        HorizontalLine,
        VerticalLine,
        UpWardDiagonal,
        DownWardDiagonal,
        Cross,
        DiagonalCross
    }

    public enum BorderStyle
    {
        Transparent,
        Solid,
        Dash,
        Dot,
        DashDot,
        DashDotDot,
        InsideSolid,
    }
}
