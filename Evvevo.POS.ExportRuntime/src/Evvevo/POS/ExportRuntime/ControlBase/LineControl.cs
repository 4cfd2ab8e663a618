/*
 * Draws a field's separator line in one of three ways. With a Graphics it calls GDI+ DrawLine and
 * returns null. Without one it returns a TextBlock filled with a repeated character.
 * GetVerticalLine and GethorizontalLine instead build WPF Line shapes from the field's box
 * dimensions.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Controls;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.ExportRuntime.Helpers;
using Line = System.Windows.Shapes.Line;

namespace Evvevo.POS.ExportRuntime.ControlBase
{
    public static class LineControl
    {
        public static TextBlock GetLine(PrintFieldDetail fieldDetail, double fontSize, string lineformat, double adjustedHeight, double pixelValue, double detailCurrentRowTop, Graphics graphics = null,double pageWidth=0.0)
        {
            TextBlock lineblock = null;
            if (graphics != null)
            {
                // Clips the right end to pageWidth. With the default pageWidth of 0 and a positive
                // field end, rightEnd becomes 0.
                var rightEnd = pageWidth < ((fieldDetail.XPosition + fieldDetail.ControlWidth) * pixelValue) ? pageWidth : ((fieldDetail.XPosition + fieldDetail.ControlWidth) * pixelValue);
                // A nonzero detailCurrentRowTop overrides the field's own position; zero falls
                // back to YPosition minus adjustedHeight, scaled.
                var y1 = detailCurrentRowTop != 0 ? (float)detailCurrentRowTop : Helpers.Utils.ToSingle((fieldDetail.YPosition - adjustedHeight) * pixelValue);
                // The line is drawn 13 units below that top.
                y1 += 13;
                float[] dashvalues = { 1,2,1,1};
                Pen blackPen = new Pen(Color.Black, 1);
                if (!string.IsNullOrEmpty(lineformat))
                {
                    // GetDashStyle compares the whole lineformat string, so only the exact strings
                    // "-", "_" and "." change the pen.
                    blackPen.DashStyle = GetDashStyle(lineformat);
                }
                    
                graphics.DrawLine(blackPen, Utils.ToSingle(fieldDetail.XPosition * pixelValue), y1, (float)rightEnd, y1);

            }
            else
            {
                lineblock = new TextBlock { Width = fieldDetail.ControlWidth * pixelValue };

                var length = Convert.ToInt32(lineblock.Width);
                // The character count equals the width in units. Example: ControlWidth 50 × 3.7795
                // = 188.98, which rounds to 189 copies of lineformat's first character, or '-'
                // when lineformat is empty.
                var listValue = new string(string.IsNullOrEmpty(lineformat) ? '-' : lineformat[0], length);
                lineblock.FontSize = fontSize;
                lineblock.Foreground = System.Windows.Media.Brushes.Black;
                lineblock.FontWeight = Utils.GetFontWeight(fieldDetail.TextBold);
                lineblock.FontFamily = Utils.GetFontFamily(fieldDetail.FontName);
                lineblock.Text = listValue;
                lineblock.TextTrimming = System.Windows.TextTrimming.None;
                Canvas.SetTop(lineblock, (fieldDetail.YPosition - adjustedHeight) * pixelValue);
                Canvas.SetLeft(lineblock, fieldDetail.XPosition * pixelValue);

            }
            return lineblock;

        }

        private static DashStyle GetDashStyle(string lineformat)
        {
            // Any other string, including one longer than a single character, keeps the line
            // solid.
            var style = DashStyle.Solid;
            switch (lineformat)
            {
                case "-":
                case "_":
                    style = DashStyle.Dash;
                    break;
                case ".":
                    style = DashStyle.Dot;
                    break;
            }
            return style;

        }

        public static Line GetVerticalLine(PrintFieldDetail fieldDetail, double pixel)
        {
            var x1 = fieldDetail.XPosition * pixel;
            var y1 = (fieldDetail.YPosition) * pixel;
            var x2 = (fieldDetail.XPosition) * pixel;
            // y2 is BoxHeight scaled, not YPosition plus BoxHeight. With YPosition 5 and BoxHeight
            // 40, the line runs from 5 to 40 in scaled units.
            var y2 = (fieldDetail.BoxHeight) * pixel;
            return GetLine(x1, y1, x2, y2, fieldDetail.BorderColor, fieldDetail.BorderWidth);
        }

        public static Line GethorizontalLine(PrintFieldDetail fieldDetail, double pixel, double adjustedHeight = 0)
        {
            var x1 = fieldDetail.XPosition * pixel;
            var y1 = (fieldDetail.YPosition - adjustedHeight) * pixel;
            // x2 is BoxWidth scaled as an end coordinate, not XPosition plus BoxWidth.
            var x2 = (fieldDetail.BoxWidth) * pixel;
            var y2 = (fieldDetail.YPosition - adjustedHeight) * pixel;
            return GetLine(x1, y1, x2, y2, fieldDetail.BorderColor, fieldDetail.BorderWidth);
        }

        /// <summary>
        /// No Canvas position is set, so the coordinates take effect relative to the Line's own
        /// origin, which is the canvas origin unless the caller moves it.
        /// </summary>
        internal static Line GetLine(double x1, double y1, double x2, double y2, string color, int width)
        {
            var line = new Line
            {
                X1 = x1,
                Y1 = y1,
                X2 = x2,
                Y2 = y2,
                StrokeThickness = width,
                Stroke = Utils.GetBrushes(color, false)
            };
            return line;
        }
    }
}
