/*
 * Holds one accounts print profile: page size, the top and height of each printed section with a
 * flag to show it, the tax summary box, currency names and copy count. One object serves both as a
 * SQLite row keyed by profileCode and as JSON with matching names. It carries its page titles as a
 * child list that SQLiteNetExtensions reads, inserts and deletes along with the profile. It
 * implements IPrintProfileDetail with AccountsPrintPageTitle as its title type.
 */
using System.Collections.Generic;
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;


namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public class AccountsPrintProfileDetail : IPrintProfileDetail<AccountsPrintPageTitle>
    {
        /// <summary>
        /// Primary key, so there is one row per profileCode; a plain insert of a second profile
        /// with the same code fails.
        /// </summary>
        [Column("profileCode")]
        [PrimaryKey]
        [JsonProperty("profileCode")]
        public long ProfileCode { get; set; }

        [Column("profileType")]
        [JsonProperty("profileType")]
        public string ProfileType { get; set; }

        [Column("paperWidth")]
        [JsonProperty("paperWidth")]
        public double PaperWidth { get; set; }

        [Column("paperHeight")]
        [JsonProperty("paperHeight")]
        public double PaperHeight { get; set; }

        [Column("headerWidth")]
        [JsonProperty("headerWidth")]
        public double HeaderWidth { get; set; }

        [Column("headerHeight")]
        [JsonProperty("headerHeight")]
        public double HeaderHeight { get; set; }

        [Column("footerHeight")]
        [JsonProperty("footerHeight")]
        public double FooterHeight { get; set; }

        /// <summary>
        /// The tax summary is placed by its own top, left, width and height, separate from the Top
        /// and Height pairs of the sections.
        /// </summary>
        [Column("taxSummaryTop")]
        [JsonProperty("taxSummaryTop")]
        public double TaxSummaryTop { get; set; }

        [Column("taxSummaryHeight")]
        [JsonProperty("taxSummaryHeight")]
        public double TaxSummaryHeight { get; set; }

        [Column("taxSummaryWidth")]
        [JsonProperty("taxSummaryWidth")]
        public double TaxSummaryWidth { get; set; }

        [Column("taxSummaryLeft")]
        [JsonProperty("taxSummaryLeft")]
        public double TaxSummaryLeft { get; set; }

        [Column("syncTS")]
        [JsonProperty("syncTS")]
        public long SyncTS { get; set; }

        [Column("profileName")]
        [JsonProperty("profileName")]
        public string ProfileName { get; set; }

        [Column("formName")]
        [JsonProperty("formName")]
        public string FormName { get; set; }

        [Column("printPageHeader")]
        [JsonProperty("printPageHeader")]
        public string PrintPageHeader { get; set; }

        [Column("pageHeaderHeight")]
        [JsonProperty("pageHeaderHeight")]
        public double PageHeaderHeight { get; set; }

        [Column("pageFooterHeight")]
        [JsonProperty("pageFooterHeight")]
        public double PageFooterHeight { get; set; }

        /// <summary>
        /// Each section has a Top and a Height value here and a Show flag further down; no code
        /// here checks that they line up or fit within PaperHeight.
        /// </summary>
        [Column("pageHeaderHeightTop")]
        [JsonProperty("pageHeaderHeightTop")]
        public double PageHeaderHeightTop { get; set; }

        [Column("headerHeightTop")]
        [JsonProperty("headerHeightTop")]
        public double HeaderHeightTop { get; set; }

        [Column("detailHeightTop")]
        [JsonProperty("detailHeightTop")]
        public double DetailHeightTop { get; set; }

        [Column("detailHeight")]
        [JsonProperty("detailHeight")]
        public double DetailHeight { get; set; }

        [Column("footerHeightTop")]
        [JsonProperty("footerHeightTop")]
        public double FooterHeightTop { get; set; }

        [Column("pageFooterHeightTop")]
        [JsonProperty("pageFooterHeightTop")]
        public double PageFooterHeightTop { get; set; }

        [Column("showPageHeader")]
        [JsonProperty("showPageHeader")]
        public bool ShowPageHeader { get; set; }

        [Column("showHeader")]
        [JsonProperty("showHeader")]
        public bool ShowHeader { get; set; }

        [Column("showDetail")]
        [JsonProperty("showDetail")]
        public bool ShowDetail { get; set; }

        [Column("showPageFooter")]
        [JsonProperty("showPageFooter")]
        public bool ShowPageFooter { get; set; }

        [Column("showFooter")]
        [JsonProperty("showFooter")]
        public bool ShowFooter { get; set; }

        /// <summary>
        /// This is kept separate from DetailHeight, and nothing in this type relates the two.
        /// </summary>
        [Column("eachRowDetailHeight")]
        [JsonProperty("eachRowDetailHeight")]
        public double EachRowDetailHeight { get; set; }

        [Column("isLocalLanguageEnabled")]
        [JsonProperty("isLocalLanguageEnabled")]
        public bool IsLocalLanguageEnabled { get; set; }

        [Column("isMultiProfilePrint")]
        [JsonProperty("isMultiProfilePrint")]
        public bool IsMultiProfilePrint { get; set; }

        /// <summary>
        /// This is kept as one string column rather than as a relation; its format is left to the
        /// code that fills it.
        /// </summary>
        [Column("profileCodes")]
        [JsonProperty("profileCodes")]
        public string ProfileCodes { get; set; }

        /// <summary>
        /// The property name differs from its column and JSON key isValueBasedPrint; the strings,
        /// not the property name, must match stored data and payloads.
        /// </summary>
        [Column("isValueBasedPrint")]
        [JsonProperty("isValueBasedPrint")]
        public bool IsValueBasedPrintEnabled { get; set; }

        [Column("isItemGroupingEnabled")]
        [JsonProperty("isItemGroupingEnabled")]
        public bool IsItemGroupingEnabled { get; set; }

        /// <summary>
        /// OneToMany marks this list as a relationship, which SQLite-net does not store as a
        /// column, so pageTitles only names the JSON key; the cascade flags let the WithChildren
        /// methods read, insert and delete the titles together with the profile.
        /// </summary>
        [Column("pageTitles")]
        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead | CascadeOperation.CascadeInsert | CascadeOperation.CascadeDelete)]
        [JsonProperty("pageTitles")]
        public List<AccountsPrintPageTitle> PrintPageTitle { get; set; }

        [Column("currencyName")]
        [JsonProperty("currencyName")]
        public string CurrencyName { get; set; }

        [Column("currencyUnitName")]
        [JsonProperty("currencyUnitName")]
        public string CurrencyUnitName { get; set; }

        /// <summary>
        /// Defaults to 1 for new objects and for JSON that lacks numberOfCopies; a payload with
        /// numberOfCopies set to 0 still sets 0.
        /// </summary>
        [Column("numberOfCopies")]
        [JsonProperty("numberOfCopies")]
        public int NumberOfCopies { get; set; } = 1;
    }
}
