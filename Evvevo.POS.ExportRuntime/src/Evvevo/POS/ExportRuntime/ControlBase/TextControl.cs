/*
 * Formats a field's content with number formats, comma grouping and currency, then renders it.
 * GetLabel returns a WPF TextBlock placed on a Canvas. WriteString draws the text with GDI+ into a
 * layout rectangle and returns the measured height. The two methods apply the formatting options
 * in different orders and with different precedence.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.ExportRuntime.Helpers;
using System.Globalization;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Domain.Models;

namespace Evvevo.POS.ExportRuntime.ControlBase
{
    public static class TextControl
    {
        public static TextBlock GetLabel(PrintFieldDetail fieldDetail, double adjustedHeight, double fontSize, string content, double pixelValue, bool isSetTop = true)
        {
            // isFormat holds when NumberFormat is set and is not "None" in any letter case;
            // isComma holds when CommaFormat is set and is not the NONE description.
            var isFormat = !string.IsNullOrEmpty(fieldDetail.NumberFormat) && !"None".Equals(fieldDetail.NumberFormat, StringComparison.OrdinalIgnoreCase);
            var isComma = !string.IsNullOrEmpty(fieldDetail.CommaFormat) && !fieldDetail.CommaFormat.Equals(EnumHelper.GetDescription(CommaFormatType.NONE), StringComparison.OrdinalIgnoreCase);
            // Non-numeric content, or numeric content with no option set, passes through
            // unchanged.
            if (DoubleHelper.IsNumeric(content) && ((fieldDetail.PrintWithCurrencySymbol) || isFormat || isComma))
            {
                // "N" uses the culture's default decimal count. Example: 1234567.5 under an en-US
                // culture becomes "1,234,567.50".
                var format = "{0:N}";
                if (isFormat && !string.IsNullOrEmpty(fieldDetail.NumberFormat) && !"None".Equals(fieldDetail.NumberFormat, StringComparison.OrdinalIgnoreCase))
                {
                    format = Helpers.Utils.GetFormatedValue(fieldDetail.NumberFormat);
                }

                // The en-IN culture groups digits as three and then pairs. Example: 1234567.5
                // becomes "12,34,567.50".
                if (isComma && fieldDetail.CommaFormat.Equals(EnumHelper.GetDescription(CommaFormatType.INDIANFORMAT), StringComparison.OrdinalIgnoreCase))
                {
                    content = string.Format(CultureInfo.GetCultureInfo("en-IN"), format, DoubleHelper.ConvertDouble(content));
                }
                else if (isComma && fieldDetail.CommaFormat.Equals(EnumHelper.GetDescription(CommaFormatType.INTLFORMAT), StringComparison.OrdinalIgnoreCase))
                {
                    // No culture is given, so this uses the current thread culture's grouping.
                    content = string.Format(format, DoubleHelper.ConvertDouble(content));
                }
                else if (isFormat)
                {
                    var value = DoubleHelper.ConvertDouble(content);
                    content = Helpers.Utils.GetFormatedValue(value, fieldDetail.NumberFormat);
                }

                // The currency symbol is added last, to text that has already been formatted.
                if (fieldDetail.PrintWithCurrencySymbol)
                {
                    content = Helpers.Utils.StringWtihCurrency(content);
                }
            }

            var controlBlock = new TextBlock
            {
                TextTrimming = TextTrimming.None,
                FontSize = fontSize + 3,
                Foreground = Utils.GetBrushes(fieldDetail.FontColor, false),
                FontWeight = Utils.GetFontWeight(fieldDetail.TextBold),
                FontFamily = Utils.GetFontFamily(fieldDetail.FontName),
                Width = fieldDetail.ControlWidth * pixelValue,
                Text = content,
                TextAlignment = Utils.GetTextAlignment(fieldDetail.TextAlignment),
                FontStyle = Utils.GetFontStyle(fieldDetail.TextItalic),
                TextWrapping = Utils.GetTextWrapping(fieldDetail.TextWordWrap),
            };
            if (fieldDetail.TextUnderLine)
            {
                controlBlock.TextDecorations = Utils.GetTextDecorations(fieldDetail.TextUnderLine);
            }
            Canvas.SetLeft(controlBlock, (fieldDetail.XPosition) * pixelValue);
            if (isSetTop)
            {
                Canvas.SetTop(controlBlock, (fieldDetail.YPosition - adjustedHeight) * pixelValue);
            }

            return controlBlock;
        }

        public static double WriteString(PrintFieldDetail fieldDetail, double adjustedHeight, double fontSize, string content, double pixelValue, double detailCurrentRowTop, Graphics graphics = null, double additionalLeft = 0.0)
        {
            // In WriteString comma grouping runs first. The numeric check below then runs again on
            // content as changed here.
            if (DoubleHelper.IsNumeric(content) && !string.IsNullOrEmpty(fieldDetail.CommaFormat) && !fieldDetail.CommaFormat.Equals(EnumHelper.GetDescription(CommaFormatType.NONE), StringComparison.OrdinalIgnoreCase))
            {
                if (fieldDetail.CommaFormat.Equals(EnumHelper.GetDescription(CommaFormatType.INDIANFORMAT), StringComparison.OrdinalIgnoreCase))
                {
                    content = string.Format(CultureInfo.GetCultureInfo("en-IN"), "{0:N}", DoubleHelper.ConvertDouble(content));
                }
                else if (fieldDetail.CommaFormat.Equals(EnumHelper.GetDescription(CommaFormatType.INTLFORMAT), StringComparison.OrdinalIgnoreCase))
                {
                    content = string.Format("{0:N}", DoubleHelper.ConvertDouble(content));
                }
            }
            if (DoubleHelper.IsNumeric(content) && (fieldDetail.PrintWithCurrencySymbol || (!string.IsNullOrEmpty(fieldDetail.NumberFormat) && !"None".Equals(fieldDetail.NumberFormat, StringComparison.OrdinalIgnoreCase))))
            {
                var value = DoubleHelper.ConvertDouble(content);
                // Currency takes precedence over NumberFormat here, and is built from the parsed
                // value rather than the grouped text.
                if (fieldDetail.PrintWithCurrencySymbol)
                {
                    content = DoubleHelper.RoundedStringWithCurrency(value);
                }
                else
                {
                    content = Helpers.Utils.GetFormatedValue(value, fieldDetail.NumberFormat);
                }
            }

            double additionalHeight;
            // The padding is 30% of the font size, added to ControlWidth before scaling. Example:
            // ControlWidth 40, fontSize 10 and pixelValue 3.7795 give (40 + 3) × 3.7795 ≈ 162.5
            // units of width.
            var extraWidth = fontSize * 0.3;
            var layout = new RectangleF();
            using (var font = Helpers.Utils.GetDrawingFontFamily(fieldDetail.FontName, fontSize, fieldDetail.TextBold, fieldDetail.TextItalic, fieldDetail.TextUnderLine))
            {
                layout.X = Helpers.Utils.ToSingle(fieldDetail.XPosition * pixelValue) + Helpers.Utils.ToSingle(additionalLeft * pixelValue);
                layout.Y = detailCurrentRowTop != 0 ? (float)detailCurrentRowTop : Helpers.Utils.ToSingle((fieldDetail.YPosition - adjustedHeight) * pixelValue);
                layout.Width = Helpers.Utils.ToSingle((fieldDetail.ControlWidth + extraWidth) * pixelValue);
                // graphics must be supplied despite its null default, because it is dereferenced
                // here. Measuring at the layout width returns the height of the text after
                // wrapping.
                layout.Height = graphics.MeasureString(content, font, System.Convert.ToInt32((fieldDetail.ControlWidth + extraWidth) * pixelValue), Helpers.Utils.GetDrawingStringFormat(fieldDetail.TextAlignment, fieldDetail.TextWordWrap)).Height;
                additionalHeight = layout.Height;

                graphics.DrawString(content, font, SystemBrushes.WindowText, layout, Helpers.Utils.GetDrawingStringFormat(fieldDetail.TextAlignment, fieldDetail.TextWordWrap));
            }

            // Returns the measured text height, so the caller knows how much vertical space the
            // drawn string took.
            return additionalHeight;
        }
    }
}
