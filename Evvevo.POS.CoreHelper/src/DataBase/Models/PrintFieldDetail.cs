/*
 * Holds the print settings for a single field as one SQLite row and one JSON object: position,
 * size, font, text style, barcode, border, fill and number formatting. Each property's column name
 * and JSON key are the same string. The operand rows in PrintFunctionFields belong to this row
 * through Id. SQLiteNetExtensions' cascade read, insert and delete match them on
 * PrintFunctionField.Id, while those rows use FunctionFieldId as their own key. The class holds no
 * logic. Its values come from a JSON payload or a database read, and any key missing from the JSON
 * leaves the type's default of null, 0 or false.
 */
using System.Collections.Generic;
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    /// <summary>
    /// Layout, font, barcode, border and number-format settings for one printed field, with its
    /// computed-field operands as cascading children.
    /// </summary>
    public class PrintFieldDetail : IPrintFieldDetail<PrintFunctionField>
    {
        /// <summary>
        /// Primary key that child PrintFunctionField rows point to through their Id foreign key.
        /// </summary>
        [Column("id")]
        [PrimaryKey]
        [JsonProperty("id")]
        public long Id { get; set; }

        /// <summary>
        /// Plain text column with no index or uniqueness attribute, so two rows may carry the same
        /// name.
        /// </summary>
        [Column("colName")]
        [JsonProperty("colName")]
        public string ColName { get; set; }

        /// <summary>
        /// Kept as free text rather than an enum, so an unexpected value loads without error, and
        /// checking it is left to the code that reads the row.
        /// </summary>
        [Column("colType")]
        [JsonProperty("colType")]
        public string ColType { get; set; }

        [Column("controlWidth")]
        [JsonProperty("controlWidth")]
        public double ControlWidth { get; set; }

        /// <summary>
        /// An integer, unlike the double positions and widths around it, so a fractional point size
        /// cannot be stored here.
        /// </summary>
        [Column("fontSize")]
        [JsonProperty("fontSize")]
        public int FontSize { get; set; }

        [Column("fontName")]
        [JsonProperty("fontName")]
        public string FontName { get; set; }

        /// <summary>
        /// XPosition and YPosition are doubles with no unit or range enforced in this class, so
        /// their meaning is set by whatever layout reads them.
        /// </summary>
        [Column("xPosition")]
        [JsonProperty("xPosition")]
        public double XPosition { get; set; }

        [Column("yPosition")]
        [JsonProperty("yPosition")]
        public double YPosition { get; set; }

        [Column("fieldPosition")]
        [JsonProperty("fieldPosition")]
        public string FieldPosition { get; set; }

        /// <summary>
        /// Has no ForeignKey attribute, so SQLiteNetExtensions does not fill it in during cascades
        /// declared here, and the value comes from whoever builds the row or the JSON.
        /// </summary>
        [Column("profileId")]
        [JsonProperty("profileId")]
        public long ProfileId { get; set; }

        [Column("lineFormat")]
        [JsonProperty("lineFormat")]
        public string LineFormat { get; set; }

        /// <summary>
        /// Nothing in this class updates it, so a save keeps whatever value the caller or the
        /// payload supplied.
        /// </summary>
        [Column("syncTS")]
        [JsonProperty("syncTS")]
        public long SyncTS { get; set; }

        [Column("boxHeight")]
        [JsonProperty("boxHeight")]
        public double BoxHeight { get; set; }

        [Column("boxWidth")]
        [JsonProperty("boxWidth")]
        public double BoxWidth { get; set; }

        /// <summary>
        /// The property name differs from the column and JSON key "hideBasedOnFieldId"; keep both
        /// attribute names when renaming.
        /// </summary>
        [Column("hideBasedOnFieldId")]
        [JsonProperty("hideBasedOnFieldId")]
        public long HidePropertyId { get; set; }

        /// <summary>
        /// An int stored beside the double ControlWidth and BoxWidth; each is its own column, and
        /// nothing here keeps them in step.
        /// </summary>
        [Column("fieldWidth")]
        [JsonProperty("fieldWidth")]
        public int FieldWidth { get; set; }

        [Column("textAlignment")]
        [JsonProperty("textAlignment")]
        public string TextAlignment { get; set; }

        /// <summary>
        /// TextBold, TextItalic and TextUnderLine are independent flags, so any combination can be
        /// stored, and each is false when its JSON key is absent.
        /// </summary>
        [Column("textBold")]
        [JsonProperty("textBold")]
        public bool TextBold { get; set; }

        [Column("textItalic")]
        [JsonProperty("textItalic")]
        public bool TextItalic { get; set; }

        [Column("textUnderLine")]
        [JsonProperty("textUnderLine")]
        public bool TextUnderLine { get; set; }

        [Column("fontColor")]
        [JsonProperty("fontColor")]
        public string FontColor { get; set; }

        [Column("controlHeight")]
        [JsonProperty("controlHeight")]
        public double ControlHeight { get; set; }

        [Column("pageAlignment")]
        [JsonProperty("pageAlignment")]
        public string PageAlignment { get; set; }

        /// <summary>
        /// Defaults to false, so a payload that omits shouldPrint yields a field marked not to
        /// print rather than one that prints.
        /// </summary>
        [Column("shouldPrint")]
        [JsonProperty("shouldPrint")]
        public bool ShouldPrint { get; set; }

        [Column("isBarcodeTextVisible")]
        [JsonProperty("isBarcodeTextVisible")]
        public bool IsBarcodeTextVisible { get; set; }

        [Column("barcodeTextAlignment")]
        [JsonProperty("barcodeTextAlignment")]
        public string BarcodeTextAlignment { get; set; }

        [Column("barcodeTextFontName")]
        [JsonProperty("barcodeTextFontName")]
        public string BarcodeTextFontName { get; set; }

        [Column("barcodeTextFontSize")]
        [JsonProperty("barcodeTextFontSize")]
        public int BarcodeTextFontSize { get; set; }

        [Column("barcodeType")]
        [JsonProperty("barcodeType")]
        public string BarcodeType { get; set; }

        [Column("barcodeBackGroundColor")]
        [JsonProperty("barcodeBackGroundColor")]
        public string BarcodeBackGroundColor { get; set; }

        [Column("barcodeForeGroundColor")]
        [JsonProperty("barcodeForeGroundColor")]
        public string BarcodeForeGroundColor { get; set; }

        [Column("barcodeBackGroundStyle")]
        [JsonProperty("barcodeBackGroundStyle")]
        public string BarcodeBackGroundStyle { get; set; }

        /// <summary>
        /// Barcode sizes are float while the other positions and sizes in this class are double, so
        /// values that cross between them change precision.
        /// </summary>
        [Column("barcodeHeight")]
        [JsonProperty("barcodeHeight")]
        public float BarcodeHeight { get; set; }

        /// <summary>
        /// The barcode settings on either side of this flag are stored whether it is set or not,
        /// and nothing here clears them when it is false.
        /// </summary>
        [Column("isBarcodePrint")]
        [JsonProperty("isBarcodePrint")]
        public bool IsBarcodePrint { get; set; }

        [Column("barcodeWidth")]
        [JsonProperty("barcodeWidth")]
        public float BarcodeWidth { get; set; }

        [Column("barcodeStretch")]
        [JsonProperty("barcodeStretch")]
        public string BarcodeStretch { get; set; }

        /// <summary>
        /// A string rather than a number, so a ratio is kept exactly as sent, and any parsing is
        /// left to the reader.
        /// </summary>
        [Column("wideNarrowRatio")]
        [JsonProperty("wideNarrowRatio")]
        public string WideNarrowRatio { get; set; }

        [Column("barcodeOrientation")]
        [JsonProperty("barcodeOrientation")]
        public string BarcodeOrientation { get; set; }

        [Column("barcodeBorder")]
        [JsonProperty("barcodeBorder")]
        public string BarcodeBorder { get; set; }

        [Column("barcodeQuietZone")]
        [JsonProperty("barcodeQuietZone")]
        public string BarcodeQuietZone { get; set; }

        [Column("unicodeColName")]
        [JsonProperty("unicodeColName")]
        public string UnicodeColName { get; set; }

        /// <summary>
        /// Any image content is held in this single text column, so it travels inline with the row
        /// and inside the same JSON object.
        /// </summary>
        [Column("imageObject")]
        [JsonProperty("imageObject")]
        public string ImageObject { get; set; }

        [Column("borderWidth")]
        [JsonProperty("borderWidth")]
        public int BorderWidth { get; set; }

        [Column("borderStyle")]
        [JsonProperty("borderStyle")]
        public string BorderStyle { get; set; }

        /// <summary>
        /// Stored as an int while BorderStyle is a string, so the two style settings are encoded
        /// differently in both the table and the JSON.
        /// </summary>
        [Column("fillStyle")]
        [JsonProperty("fillStyle")]
        public int FillStyle { get; set; }

        [Column("fillColor")]
        [JsonProperty("fillColor")]
        public string FillColor { get; set; }

        [Column("borderColor")]
        [JsonProperty("borderColor")]
        public string BorderColor { get; set; }

        [Column("textWordWrap")]
        [JsonProperty("textWordWrap")]
        public bool TextWordWrap { get; set; }

        /// <summary>
        /// CommaFormat, NumberFormat and the currency and word flags below are separate columns
        /// that nothing here cross-checks, so one row can hold conflicting number settings.
        /// </summary>
        [Column("commaFormat")]
        [JsonProperty("commaFormat")]
        public string CommaFormat { get; set; }

        [Column("printWithCurrencySymbol")]
        [JsonProperty("printWithCurrencySymbol")]
        public bool PrintWithCurrencySymbol { get; set; }

        [Column("numberFormat")]
        [JsonProperty("numberFormat")]
        public string NumberFormat { get; set; }

        /// <summary>
        /// Cascade read, insert and delete apply only through the SQLiteNetExtensions calls; a
        /// plain read leaves this list null.
        /// </summary>
        [Column("functionalFields")]
        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead | CascadeOperation.CascadeInsert | CascadeOperation.CascadeDelete)]
        [JsonProperty("functionalFields")]
        public List<PrintFunctionField> PrintFunctionFields { get; set; }

        /// <summary>
        /// Stored as "functionFieldArithmetic" while the property is IsFunctionFieldArithmetic;
        /// renaming an attribute breaks saved rows and JSON.
        /// </summary>
        [Column("functionFieldArithmetic")]
        [JsonProperty("functionFieldArithmetic")]
        public bool IsFunctionFieldArithmetic { get; set; }

        /// <summary>
        /// Stored as "functionFieldString" while the property is IsFunctionFieldStringMerge;
        /// renaming an attribute breaks saved rows and JSON.
        /// </summary>
        [Column("functionFieldString")]
        [JsonProperty("functionFieldString")]
        public bool IsFunctionFieldStringMerge { get; set; }

        [Column("isIntlCurrencyFormat")]
        [JsonProperty("isIntlCurrencyFormat")]
        public bool IsIntlCurrencyFormat { get; set; }

        [Column("isNumberToWord")]
        [JsonProperty("isNumberToWord")]
        public bool IsNumberToWord { get; set; }

        /// <summary>
        /// Used together with PaisaWord when IsNumberToWord is set; each is held as a separate
        /// string column.
        /// </summary>
        [Column("rupeesWord")]
        [JsonProperty("rupeesWord")]
        public string RupeesWord { get; set; }

        [Column("paisaWord")]
        [JsonProperty("paisaWord")]
        public string PaisaWord { get; set; }

        /// <summary>
        /// A plain per-field flag that has no link to PrintPageTitle.PageNo and is false when the
        /// JSON omits it.
        /// </summary>
        [Column("isPageNo")]
        [JsonProperty("isPageNo")]
        public bool IsPageNo { get; set; }
    }
}
