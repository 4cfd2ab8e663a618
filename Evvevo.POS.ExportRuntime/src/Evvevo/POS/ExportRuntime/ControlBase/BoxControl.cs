/*
 * Builds a WPF Border that draws a print field's box. Its size comes from the box dimensions times
 * the pixel factor. Its fill and border brushes are chosen from the field's style values. It is
 * then placed on a Canvas at the field's scaled position.
 */
#region NAMESPACES
using System.Windows.Controls;
using System.Windows.Media;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.ExportRuntime.Helpers;
using Evvevo.POS.Core.Helpers;
#endregion


namespace Evvevo.POS.ExportRuntime.ControlBase
{
    public static class BoxControl
    {
        public static Border GetBox(PrintFieldDetail fieldDetail, double pixel)
        {
            // A scaled height or width of zero falls back to BorderWidth, so an empty box still
            // shows as a thin strip. Example: BoxHeight 0 and BorderWidth 2 give Height 2.
            var box = new Border
            {
                Height = fieldDetail.BoxHeight * pixel == 0 ? fieldDetail.BorderWidth : fieldDetail.BoxHeight * pixel,
                Width = fieldDetail.BoxWidth * pixel == 0 ? fieldDetail.BorderWidth : fieldDetail.BoxWidth * pixel,
                BorderBrush = GetBorderColor(fieldDetail),
                BorderThickness = new System.Windows.Thickness(fieldDetail.BorderWidth),
                Background = GetFillColor(fieldDetail)
            };
            Canvas.SetLeft(box, (fieldDetail.XPosition) * pixel);
            Canvas.SetTop(box, (fieldDetail.YPosition) * pixel);
            return box;
        }


        private static SolidColorBrush GetFillColor(PrintFieldDetail fieldDetail)
        {
            // Only Solid gets a FillColor brush; Transparent and each hatch style all end up
            // transparent.
            var fillColor = EnumHelper.ParseInt<FillStyle>(fieldDetail.FillStyle);

            switch (fillColor)
            {
                case FillStyle.Solid:
                    return Utils.GetBrushes(fieldDetail.FillColor, true);
            }
            return Brushes.Transparent;
        }

        private static SolidColorBrush GetBorderColor(PrintFieldDetail fieldDetail)
        {
            // Only Transparent hides the border. Dash, dot and inside styles all draw with a plain
            // BorderColor brush.
            var borderStyle = EnumHelper.ParseEnum<BorderStyle>(fieldDetail.BorderStyle);

            switch (borderStyle)
            {
                case BorderStyle.Transparent:
                    return Brushes.Transparent;
            }
            return Utils.GetBrushes(fieldDetail.BorderColor, false);            
        }
    }
}
