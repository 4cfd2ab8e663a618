/*
 * Declares namespace-level enums for serial framing, a streamed, continuous or manual mode,
 * snap-view font, print target, UI language, view, theme, app type and about-menu items. Only View
 * sets explicit values, so the other enums number from 0 in declaration order, and inserting a
 * member shifts every number after it. Display text comes from Description or
 * LocalizedDescription. XmlEnum fixes the names XmlSerializer writes for View, Theme and the first
 * two AppType members.
 */
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Properties;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Evvevo.POS.Core.Settings
{
    /// <summary>
    /// Description holds the bit count as text, while the value is an ordinal: DataBitsValue8 is 3.
    /// </summary>
    public enum DataBit
    {
        [Description("5")]
        DataBitsValue5,

        [Description("6")]
        DataBitsValue6,

        [Description("7")]
        DataBitsValue7,

        [Description("8")]
        DataBitsValue8
    }

    public enum Parity
    {
        [Description("NoParity")]
        NoParity,

        [Description("OddParity")]
        OddParity,

        [Description("EvenParity")]
        EvenParity,

        [Description("MarkParity")]
        MarkParity,

        [Description("SpaceParity")]
        SpaceParity
    }

    public enum StopBit
    {
        [Description("1")]
        OneStopBit,

        /// <summary>
        /// Description is "1.5", so parsing it needs a decimal type, not an integer.
        /// </summary>
        [Description("1.5")]
        OnePointFiveStopBits,

        [Description("2")]
        TwoStopBits
    }

    public enum Mode
    {
        [Description("Streamed")]
        Streamed,

        [Description("Continuous")]
        Continuous,

        [Description("Manual")]
        Manual
    }

    public enum SnapViewFontType
    {
        [LocalizedDescription("SnapViewFontType_Regular", typeof(Resources), "Regular")]
        Regular,

        [LocalizedDescription("SnapViewFontType_Medium", typeof(Resources), "Medium")]
        Medium,

        [LocalizedDescription("SnapViewFontType_Large", typeof(Resources), "Large")]
        Large
    }

    public enum TargetPrinter
    {

        [Description("Local")]
        Local,

        [Description("Server")]
        Server,

        [Description("Both")]
        Both,
    }

    /// <summary>
    /// Each Description pairs the English name with the native name in brackets; values run from 0
    /// for English to 16 for Russian.
    /// </summary>
    public enum Language
    {
        [Description("English")]
        English,

        [Description("Hindi [हिंदी]")]
        Hindi,

        [Description("Tamil [தமிழ்]")]
        Tamil,

        [Description("Telugu [తెలుగు]")]
        Telugu,

        [Description("Kannada [ಕನ್ನಡ]")]
        Kannada,

        [Description("Malayalam [മലയാളം]")]
        Malayalam,

        [Description("Marathi [मराठी]")]
        Marathi,

        [Description("Punjabi [ਪੰਜਾਬੀ]")]
        Punjabi,

        [Description("Bengali [বাংলা]")]
        Bengali,

        [Description("Gujarati [ગુજરાતી]")]
        Gujarati,

        [Description("Arabic [عربى]")]
        Arabic,

        [Description("Urdu [اردو]")]
        Urdu,

        [Description("Portuguese [Português]")]
        Portuguese,

        [Description("French [français]")]
        French,

        [Description("Spanish [Española]")]
        Spanish,

        [Description("Azerbaijani [Azərbaycan]")]
        Azerbaijani,

        [Description("Russian [Русский]")]
        Russian,
    }

    public enum View
    {
        [LocalizedDescription("View_Standard", typeof(Resources), "Standard")]
        [XmlEnum(Name ="Standard")]
        Standard = 0,

        [LocalizedDescription("View_Touch", typeof(Resources), "Touch")]
        [XmlEnum(Name = "Touch")]
        Touch = 1
    }

    public enum Theme
    {
        [LocalizedDescription("Theme_Light", typeof(Resources), "Light")]
        [XmlEnum(Name = "Light")]
        Light,

        [LocalizedDescription("Theme_Dark", typeof(Resources), "Dark")]
        [XmlEnum(Name = "Dark")]
        Dark
    }

    /// <summary>
    /// Only EVVEVO and EVDEZA carry XmlEnum; the rest serialize under their member names, which
    /// XmlSerializer uses by default, so the text is the same either way.
    /// </summary>
    public enum AppType
    {
        [XmlEnum(Name = "EVVEVO")]
        EVVEVO,

        [XmlEnum(Name = "EVDEZA")]
        EVDEZA,
        Backoffice,
        Desktop,
        OCBackOffice
    }

    /// <summary>
    /// A plain enum with no attributes, so it has no display text of its own.
    /// </summary>
    public enum AboutMenu
    {
        WebSite,
        Mail,
        PhoneNumber,
        TermsOfService,
        PrivacyPolicy,
        Logs,
        RegisterErrorDetails,
        UnderMaintenance
    }

}
