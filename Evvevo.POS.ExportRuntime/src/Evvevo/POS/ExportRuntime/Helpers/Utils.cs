/*
 * Static helpers here turn print-profile settings, stored as strings and flags, into rendering
 * values for both the WPF path and the GDI+ path: fonts, alignments, brushes, wrapping and number
 * formats. ShouldHideProperty is the one helper that reads field values. It goes through
 * PropValueFinder.GetPropValueFinder, so the hide decision sees the same resolved value that would
 * be printed. The number-format helpers each recognise the same four "#0" profile formats and
 * differ in how they treat anything else. The members share no state, but StringWtihCurrency reads
 * the process-wide configuration on every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Media;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;

namespace Evvevo.POS.ExportRuntime.Helpers;

public static class Utils
{
    /// <summary>
    /// A field is hidden only when it points to another field of type Field whose value is empty,
    /// "0" or "0.00"; any other hide target never hides it.
    /// </summary>
    public static bool ShouldHideProperty(PrintFieldDetail printFieldDetail, List<PrintFieldDetail> printFieldDetails,
        PrintModel printModel)
    {
        // This stays false throughout, so the only true result is the early return inside the
        // checks.
        bool isHide = false;
        // A HidePropertyId of 0 means the field has no hide target. A null field also never hides.
        if (printFieldDetail != null && printFieldDetail.HidePropertyId != 0)
        {
            // The target is the first field with a matching Id, so duplicate Ids resolve to the
            // earliest one. The list must not be null once a target Id is set, because
            // FirstOrDefault throws on a null source.
            var hideProperty = printFieldDetails.FirstOrDefault(i => i.Id == printFieldDetail.HidePropertyId);
            if (hideProperty != null)
            {
                var colType = EnumHelper.ParseEnum<ColumnType>(hideProperty.ColType);
                // The test is against ColumnType.Value, so label, line, image and page-number
                // targets never hide the field.
                if (colType == ColumnType.Value)
                {
                    // The target is resolved without an endObj, and a null result becomes empty
                    // text, which hides the field. The matches below are ordinal and exact, so
                    // "0.0", " 0" or "0.000" leave the field visible.
                    var colValue = PropValueFinder.GetPropValueFinder(hideProperty, printModel)?.ToString() ?? string.Empty;
                    if (string.IsNullOrEmpty(colValue) || colValue.Equals("0", StringComparison.Ordinal) ||
                        colValue.Equals("0.00", StringComparison.Ordinal))
                    {
                        return true;
                    }
                }
            }
        }
        return isHide;
    }

    /// <summary>
    /// Returns false only for 56 mm roll paper; a null profile counts as needing height.
    /// </summary>
    public static bool ShouldSetHeight(PrintProfileDetail printProfileDetail)
    {
        if (printProfileDetail != null)
        {
            // FormName holds the paper name and is parsed to PaperType again on every call.
            PaperType paperType = EnumHelper.ParseEnum<PaperType>(printProfileDetail.FormName);
            return paperType !=  PaperType.Roll56Mm;

        }
        return true;
    }

    public static PaperType GetPaperType(PrintProfileDetail printProfileDetail)
    {
        // A null profile falls back to 56 mm roll paper.
        if (printProfileDetail != null)
        {
            return EnumHelper.ParseEnum<PaperType>(printProfileDetail.FormName);
        }

        return PaperType.Roll56Mm;
    }

    /// <summary>
    /// These map plain boolean profile flags onto their WPF style values.
    /// </summary>
    public static FontWeight GetFontWeight(bool fontWeight)
    {
        if (fontWeight)
        {
            return FontWeights.Bold;
        }
        else
        {
            return FontWeights.Normal;
        }
    }

    public static FontStyle GetFontStyle(bool fontStyle)
    {
        if (fontStyle)
        {
            return FontStyles.Italic;
        }
        else
        {
            return FontStyles.Normal;
        }
    }

    public static TextDecorationCollection GetTextDecorations(bool textUnderline)
    {
        // When there is no underline, an empty collection is returned rather than null, so callers
        // can assign the result straight to a TextDecorations property.
        return textUnderline ? TextDecorations.Underline : new TextDecorationCollection();
    }

    /// <summary>
    /// An unknown or empty alignment falls back to Left instead of throwing.
    /// </summary>
    public static TextAlignment GetTextAlignment(string textAlignment)
    {
        try
        {
            return EnumHelper.ParseEnum<TextAlignment>(textAlignment);
        }
        catch
        {
            return TextAlignment.Left;
        }
    }

    public static FontFamily GetFontFamily(string fontName)
    {
        // A null or empty name falls back to Arial. "Akarathi" is matched exactly and
        // case-sensitively and swapped for the family name "Akarathi Plain". Any other name is
        // passed through unchanged.
        if (string.IsNullOrEmpty(fontName))
        {
            return new FontFamily("arial");
        }
        else if (fontName.Equals("Akarathi"))
        {
            return new FontFamily("Akarathi Plain");
        }
        else
        {
            return new FontFamily(fontName);
        }
    }

    /// <summary>
    /// Bold, italic and underline are combined from the flags; underline on its own stays Regular
    /// because no branch handles it.
    /// </summary>
    public static System.Drawing.Font GetDrawingFontFamily(string fontName, double size, bool isBold = false,
        bool isItalic = false, bool isUnderline = false)
    {

        // Regular is the starting point, and the branches are checked from most flags to fewest,
        // so the first match wins. For example, bold and italic without underline reach the third
        // branch.
        System.Drawing.FontStyle fontStyles = System.Drawing.FontStyle.Regular;

        if (isBold && isUnderline && isItalic)
        {
            fontStyles = System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic | System.Drawing.FontStyle.Underline;
        }
        else if (isBold && isUnderline)
        {
            fontStyles = System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline;
        }
        else if (isBold && isItalic)
        {
            fontStyles = System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic;
        }
        else if (isUnderline && isItalic)
        {
            fontStyles = System.Drawing.FontStyle.Italic | System.Drawing.FontStyle.Underline;
        }
        else if (isBold)
        {
            fontStyles = System.Drawing.FontStyle.Bold;
        }
        else if (isItalic)
        {
            fontStyles = System.Drawing.FontStyle.Italic;
        }

        // The fallback and Akarathi fonts use the default GDI+ font unit, while a named font uses
        // Point explicitly.
        if (string.IsNullOrEmpty(fontName))
        {
            return new System.Drawing.Font("arial", (float)size, fontStyles);
        }
        else if (fontName.Equals("Akarathi"))
        {
            return new System.Drawing.Font("Akarathi Plain", (float)size, fontStyles);
        }
        else
        {
            return new System.Drawing.Font(fontName, (float)size, fontStyles, System.Drawing.GraphicsUnit.Point);
        }
    }

    public static System.Drawing.StringFormat GetDrawingStringFormat(string textAlignment, bool TextWordWrap)
    {
        // A new StringFormat is created on each call and handed to the caller, who owns it.
        System.Drawing.StringFormat format = new System.Drawing.StringFormat();

        // Unrecognised alignments leave the StringFormat at its default alignment.
        switch (EnumHelper.ParseEnum<TextAlignment>(textAlignment))
        {
            // Left, Right and Center map to Near, Far and Center. These are the only alignments
            // handled here.
            case TextAlignment.Left:
                format.Alignment = System.Drawing.StringAlignment.Near;
                break;
            case TextAlignment.Right:
                format.Alignment = System.Drawing.StringAlignment.Far;
                break;
            case TextAlignment.Center:
                format.Alignment = System.Drawing.StringAlignment.Center;
                break;
        }

        // With wrapping off, NoWrap replaces the whole FormatFlags value rather than adding to it.
        // With wrapping on, the flags keep their defaults.
        if (!TextWordWrap)
        {
            format.FormatFlags = System.Drawing.StringFormatFlags.NoWrap;
        }

        // No trimming is applied, so overlong text is not shortened with an ellipsis.
        format.Trimming = System.Drawing.StringTrimming.None;

        return format;
    }

    /// <summary>
    /// This is a plain narrowing cast, so a value beyond float range becomes infinity rather than
    /// throwing.
    /// </summary>
    public static float ToSingle(double value)
    {
        return (float)value;
    }

    /// <summary>
    /// The colour is stored as a packed integer; on a little-endian platform, byte 2 becomes red
    /// and byte 0 becomes blue. A value that does not parse gives transparent for fills and black
    /// otherwise.
    /// </summary>
    public static SolidColorBrush GetBrushes(string value, bool isFillCall = false)
    {
        try
        {
            int val = 0;
            // Parsing uses the current culture and accepts negative numbers. For example, 16711680
            // gives the bytes 0, 0, 255, 0, so the colour is pure red, while 255 gives pure blue.
            bool isSuccess = int.TryParse(value, out val);
            if (isSuccess)
            {
                var bytes = BitConverter.GetBytes(val);
                // FromRgb makes the colour fully opaque, and byte 3 of the integer is ignored.
                Color clr = Color.FromRgb(bytes[2], bytes[1], bytes[0]);
                return new SolidColorBrush(clr);
            }
            // Null, empty or non-integer text, such as "#FF0000", reaches this fallback without
            // any logging.
            return isFillCall ? Brushes.Transparent : Brushes.Black;
        }
        catch (Exception ex)
        {
            var exception = ExceptionHandler.Exception(ex, ex.Message, ErrorGuideText.None, ErrorGuideLink.None, ErrorMailToLink.None, InternalExceptionType.BusinessLogic, ErrorCode.NumberFormatterException, ExceptionType.ERROR, true);
            Log.Error(exception, MethodBase.GetCurrentMethod());
            // Errors are logged, and the caller still gets the same fallback as for unparsable
            // text.
            return isFillCall ? Brushes.Transparent : Brushes.Black;
        }
    }

    /// <summary>
    /// The GDI+ version of GetBrushes uses the same byte order and the same fallbacks.
    /// </summary>
    public static System.Drawing.Brush GetDrawingBrushes(string value, bool isFillCall = false)
    {
        try
        {
            int val = 0;
            bool isSuccess = int.TryParse(value, out val);
            if (isSuccess)
            {
                var bytes = BitConverter.GetBytes(val);
                // FromArgb with three arguments is the RGB overload, so alpha is 255 and byte 3 is
                // dropped, just as in the WPF version.
                System.Drawing.Color clr = System.Drawing.Color.FromArgb(bytes[2], bytes[1], bytes[0]);
                return new System.Drawing.SolidBrush(clr);
            }
            // Only the parsed case creates a new SolidBrush. The fallbacks return predefined
            // System.Drawing brushes.
            return isFillCall ? System.Drawing.Brushes.Transparent : System.Drawing.Brushes.Black;
        }
        catch (Exception ex)
        {
            var exception = ExceptionHandler.Exception(ex, ex.Message, ErrorGuideText.None, ErrorGuideLink.None, ErrorMailToLink.None, InternalExceptionType.BusinessLogic, ErrorCode.NumberFormatterException, ExceptionType.ERROR, true);
            Log.Error(exception, MethodBase.GetCurrentMethod());
            return isFillCall ? System.Drawing.Brushes.Transparent : System.Drawing.Brushes.Black;
        }
    }

    public static TextWrapping GetTextWrapping(bool value)
    {
        if (value)
        {
            return TextWrapping.Wrap;
        }
        else
        {
            return TextWrapping.NoWrap;
        }
    }

    /// <summary>
    /// Formats with invariant culture so the decimal point is always "."; "#0" truncates, so 2.9
    /// prints as "2" and -2.9 as "-2".
    /// </summary>
    public static string GetFormatedValue(this double value, string numberFormat)
    {
        string valueToInsert;
        try
        {
            switch (numberFormat)
            {
                case "#0":
                    // Without Truncate, the "0" format would round 2.9 up to "3".
                    valueToInsert = Math.Truncate(value).ToString("0", System.Globalization.CultureInfo.InvariantCulture);
                    break;
                case "#0.00":
                    // These fixed-decimal formats round and add no group separators. For example,
                    // 1234.999 becomes "1235.00", unlike the N formats from the string overload,
                    // which would add a separator.
                    valueToInsert = value.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
                    break;
                case "#0.000":
                    valueToInsert = value.ToString("0.000", System.Globalization.CultureInfo.InvariantCulture);
                    break;
                case "#0.0000":
                    valueToInsert = value.ToString("0.0000", System.Globalization.CultureInfo.InvariantCulture);
                    break;
                default:
                    // Any other format string prints the plain invariant text of the number, so
                    // 1234.5 gives "1234.5".
                    valueToInsert = value.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    break;
            }
        }
        catch (Exception ex)
        {
            var exception = ExceptionHandler.Exception(ex, ex.Message, ErrorGuideText.None, ErrorGuideLink.None, ErrorMailToLink.None, InternalExceptionType.BusinessLogic, ErrorCode.NumberFormatterException, ExceptionType.ERROR, true);
            Log.Error(exception, MethodBase.GetCurrentMethod());
            valueToInsert = value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        return valueToInsert;
    }

    /// <summary>
    /// Converts a profile number format into a composite format string; "#0" maps to N, which uses
    /// the culture's default decimals, not zero.
    /// </summary>
    public static string GetFormatedValue(this string numberFormat)
    {
        string valueToInsert;
        try
        {
            switch (numberFormat)
            {
                case "#0":
                    // N formats follow the current culture and insert group separators. Under
                    // en-US, for example, 1234.5 with N2 prints as "1,234.50".
                    valueToInsert = "{0:N}";
                    break;
                case "#0.00":
                    valueToInsert = "{0:N2}";
                    break;
                case "#0.000":
                    valueToInsert = "{0:N3}";
                    break;
                case "#0.0000":
                    valueToInsert = "{0:N4}";
                    break;
                default:
                    // An unknown or null format also gets N, which matches the treatment of "#0".
                    valueToInsert = "{0:N}";
                    break;
            }
        }
        catch (Exception ex)
        {
            var exception = ExceptionHandler.Exception(ex, ex.Message, ErrorGuideText.None, ErrorGuideLink.None, ErrorMailToLink.None, InternalExceptionType.BusinessLogic, ErrorCode.NumberFormatterException, ExceptionType.ERROR, true);
            Log.Error(exception, MethodBase.GetCurrentMethod());
            valueToInsert = "{0:N}";
        }

        return valueToInsert;
    }
    /// <summary>
    /// Unknown formats count as zero decimals.
    /// </summary>
    public static int GetDecimalPlaces(this string numberFormat)
    {
        int val;
        try
        {
            switch (numberFormat)
            {
                // "#0" and unknown formats both return 0, so callers cannot tell them apart from
                // the result.
                case "#0":
                    val = 0;
                    break;
                case "#0.00":
                    val = 2;
                    break;
                case "#0.000":
                    val = 3;
                    break;
                case "#0.0000":
                    val = 4;
                    break;
                default:
                    val = 0;
                    break;
            }
        }
        catch (Exception ex)
        {
            var exception = ExceptionHandler.Exception(ex, ex.Message, ErrorGuideText.None, ErrorGuideLink.None, ErrorMailToLink.None, InternalExceptionType.BusinessLogic, ErrorCode.NumberFormatterException, ExceptionType.ERROR, true);
            Log.Error(exception, MethodBase.GetCurrentMethod());
            val = 0;
        }

        return val;
    }

    /// <summary>
    /// For Arabic, the currency text is reversed and placed after the value; for other languages,
    /// it goes before the value unchanged.
    /// </summary>
    public static string StringWtihCurrency(this string value)
    {
        string valueToInsert = value;
        // The language and currency are read from the shared configuration on every call, so a
        // configuration change takes effect on the next call.
        if (ConfigFileResolver.ConfigInfo.Language == Language.Arabic)
        {
            // The currency's characters are reversed one by one. With a currency "ABC" and a value
            // "12.00", this gives "12.00CBA".
            valueToInsert = value + new string(ConfigFileResolver.ConfigInfo.Currency.Reverse().ToArray());
        }
        else
        {
            // With a currency "$", the value "12.00" becomes "$12.00". A null value concatenates
            // as empty, leaving only the currency.
            valueToInsert = ConfigFileResolver.ConfigInfo.Currency + value;
        }

        return valueToInsert;
    }
}
