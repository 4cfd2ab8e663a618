/*
 * Declares how one field is placed and styled on a print profile: position, size, font, alignment,
 * borders, barcode settings and number formatting. Function fields let one printed field be built
 * from others.
 */
using System.Collections.Generic;

namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface IPrintFieldDetail<F>
        where F : IPrintFunctionField
    {
        long Id { get; set; }
        string ColName { get; set; }
        string ColType { get; set; }
        /// <summary>
        /// ControlWidth and ControlHeight are doubles, while FieldWidth is an int count kept
        /// separately.
        /// </summary>
        double ControlWidth { get; set; }
        int FontSize { get; set; }
        string FontName { get; set; }
        /// <summary>
        /// XPosition and YPosition are doubles; FieldPosition and PageAlignment are strings beside
        /// them.
        /// </summary>
        double XPosition { get; set; }
        double YPosition { get; set; }
        string FieldPosition { get; set; }
        long ProfileId { get; set; }
        string LineFormat { get; set; }
        long SyncTS { get; set; }
        long HidePropertyId { get; set; }
        int FieldWidth { get; set; }
        string TextAlignment { get; set; }
        bool TextBold { get; set; }
        bool TextItalic { get; set; }
        bool TextUnderLine { get; set; }
        string FontColor { get; set; }
        double ControlHeight { get; set; }
        string PageAlignment { get; set; }
        /// <summary>
        /// ShouldPrint lets a field stay in the profile but not print.
        /// </summary>
        bool ShouldPrint { get; set; }
        /// <summary>
        /// The barcode fields from here to BarcodeQuietZone apply when the field prints as a
        /// barcode; BarcodeHeight and BarcodeWidth are floats, while most of the other settings are
        /// strings.
        /// </summary>
        bool IsBarcodeTextVisible { get; set; }
        string BarcodeTextAlignment { get; set; }
        string BarcodeTextFontName { get; set; }
        int BarcodeTextFontSize { get; set; }
        string BarcodeType { get; set; }
        string BarcodeBackGroundColor { get; set; }
        string BarcodeForeGroundColor { get; set; }
        string BarcodeBackGroundStyle { get; set; }
        float BarcodeHeight { get; set; }
        bool IsBarcodePrint { get; set; }
        float BarcodeWidth { get; set; }
        string BarcodeStretch { get; set; }
        string WideNarrowRatio { get; set; }
        string BarcodeOrientation { get; set; }
        string BarcodeBorder { get; set; }
        string BarcodeQuietZone { get; set; }
        string UnicodeColName { get; set; }
        /// <summary>
        /// ImageObject is a string, not bytes.
        /// </summary>
        string ImageObject { get; set; }
        /// <summary>
        /// BorderWidth and FillStyle are ints; the border style and the colors are strings.
        /// </summary>
        int BorderWidth { get; set; }
        string BorderStyle { get; set; }
        int FillStyle { get; set; }
        string FillColor { get; set; }
        string BorderColor { get; set; }
        bool TextWordWrap { get; set; }
        /// <summary>
        /// CommaFormat, NumberFormat and PrintWithCurrencySymbol control how numeric values print.
        /// </summary>
        string CommaFormat { get; set; }
        bool PrintWithCurrencySymbol { get; set; }
        string NumberFormat { get; set; }
        List<F> PrintFunctionFields { get; set; }
        /// <summary>
        /// IsFunctionFieldArithmetic and IsFunctionFieldStringMerge are separate flags for how the
        /// function fields combine.
        /// </summary>
        bool IsFunctionFieldArithmetic { get; set; }
        bool IsFunctionFieldStringMerge { get; set; }
        /// <summary>
        /// IsNumberToWord pairs with RupeesWord and PaisaWord, which supply the unit words.
        /// </summary>
        bool IsNumberToWord { get; set; }
        bool IsIntlCurrencyFormat { get; set; }
        string RupeesWord { get; set; }
        string PaisaWord { get; set; }
        /// <summary>
        /// IsPageNo marks the field as a page number.
        /// </summary>
        bool IsPageNo { get; set; }
    }
}
