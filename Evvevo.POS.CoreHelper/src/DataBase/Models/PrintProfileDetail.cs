/*
 * Stores a print layout profile in SQLite and reads it from JSON. A profile holds the paper size,
 * the top position and height of each band (page header, header, detail, footer, page footer), a
 * show flag per band, the tax summary box geometry and currency wording. Page titles hang off the
 * profile as a one-to-many child list handled by SQLiteNetExtensions. The class implements
 * IPrintProfileDetail over PrintPageTitle.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;
using System.Collections.Generic;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public class PrintProfileDetail : IPrintProfileDetail<PrintPageTitle>
    {
        /// <summary>
        /// ProfileCode is the key and is not auto-incremented, so its value comes from the incoming
        /// data, and two profiles with the same code collide.
        /// </summary>
        [PrimaryKey]
        [Column("profileCode"), JsonProperty("profileCode")]
        public long ProfileCode { get; set; }

        [Column("profileType"), JsonProperty("profileType")]
        public string ProfileType { get; set; }

        /// <summary>
        /// Sizes and positions are plain doubles with no unit or range checks here; each layout
        /// number is 0 when the JSON omits it.
        /// </summary>
        [Column("paperWidth"), JsonProperty("paperWidth")]
        public double PaperWidth { get; set; }

        [Column("paperHeight"), JsonProperty("paperHeight")]
        public double PaperHeight { get; set; }

        [Column("headerWidth"), JsonProperty("headerWidth")]
        public double HeaderWidth { get; set; }

        [Column("headerHeight"), JsonProperty("headerHeight")]
        public double HeaderHeight { get; set; }

        [Column("footerHeight"), JsonProperty("footerHeight")]
        public double FooterHeight { get; set; }

        [Column("taxSummaryTop"), JsonProperty("taxSummaryTop")]
        public double TaxSummaryTop { get; set; }

        [Column("taxSummaryHeight"), JsonProperty("taxSummaryHeight")]
        public double TaxSummaryHeight { get; set; }

        [Column("taxSummaryWidth"), JsonProperty("taxSummaryWidth")]
        public double TaxSummaryWidth { get; set; }

        [Column("taxSummaryLeft"), JsonProperty("taxSummaryLeft")]
        public double TaxSummaryLeft { get; set; }

        [Column("syncTS"), JsonProperty("syncTS")]
        public long SyncTS { get; set; }

        [Column("profileName"), JsonProperty("profileName")]
        public string ProfileName { get; set; }

        [Column("formName"), JsonProperty("formName")]
        public string FormName { get; set; }

        [Column("printPageHeader"), JsonProperty("printPageHeader")]
        public string PrintPageHeader { get; set; }

        [Column("pageHeaderHeight"), JsonProperty("pageHeaderHeight")]
        public double PageHeaderHeight { get; set; }

        [Column("pageFooterHeight"), JsonProperty("pageFooterHeight")]
        public double PageFooterHeight { get; set; }

        [Column("pageHeaderHeightTop"), JsonProperty("pageHeaderHeightTop")]
        public double PageHeaderHeightTop { get; set; }

        [Column("headerHeightTop"), JsonProperty("headerHeightTop")]
        public double HeaderHeightTop { get; set; }

        [Column("detailHeightTop"), JsonProperty("detailHeightTop")]
        public double DetailHeightTop { get; set; }

        [Column("detailHeight"), JsonProperty("detailHeight")]
        public double DetailHeight { get; set; }

        [Column("footerHeightTop"), JsonProperty("footerHeightTop")]
        public double FooterHeightTop { get; set; }

        [Column("pageFooterHeightTop"), JsonProperty("pageFooterHeightTop")]
        public double PageFooterHeightTop { get; set; }

        [Column("showPageHeader"), JsonProperty("showPageHeader")]
        public bool ShowPageHeader { get; set; }

        [Column("showHeader"), JsonProperty("showHeader")]
        public bool ShowHeader { get; set; }

        [Column("showDetail"), JsonProperty("showDetail")]
        public bool ShowDetail { get; set; }

        [Column("showPageFooter"), JsonProperty("showPageFooter")]
        public bool ShowPageFooter { get; set; }

        [Column("showFooter"), JsonProperty("showFooter")]
        public bool ShowFooter { get; set; }

        [Column("eachRowDetailHeight"), JsonProperty("eachRowDetailHeight")]
        public double EachRowDetailHeight { get; set; }

        [Column("isLocalLanguageEnabled"), JsonProperty("isLocalLanguageEnabled")]
        public bool IsLocalLanguageEnabled { get; set; }

        [Column("isMultiProfilePrint"), JsonProperty("isMultiProfilePrint")]
        public bool IsMultiProfilePrint { get; set; }

        [Column("profileCodes"), JsonProperty("profileCodes")]
        public string ProfileCodes { get; set; }

        /// <summary>
        /// The property name differs from its column and JSON key isValueBasedPrint, so queries
        /// written against the table have to use isValueBasedPrint, not IsValueBasedPrintEnabled.
        /// </summary>
        [Column("isValueBasedPrint"), JsonProperty("isValueBasedPrint")]
        public bool IsValueBasedPrintEnabled { get; set; }

        [Column("isItemGroupingEnabled"), JsonProperty("isItemGroupingEnabled")]
        public bool IsItemGroupingEnabled { get; set; }

        /// <summary>
        /// The OneToMany attribute makes SQLite-net skip this property as a column, so the Column
        /// name has no effect on storage. The titles are saved and loaded only through
        /// SQLiteNetExtensions' WithChildren calls, and cascade All carries reads, inserts and
        /// deletes through to them. A plain Insert leaves the titles unsaved, and a plain Get
        /// leaves the list null.
        /// </summary>
        [Column("pageTitles"), OneToMany(CascadeOperations = CascadeOperation.All), JsonProperty("pageTitles")]
        public List<PrintPageTitle> PrintPageTitle { get; set; }

        [Column("currencyName"), JsonProperty("currencyName")]
        public string CurrencyName { get; set; }

        [Column("currencyUnitName"), JsonProperty("currencyUnitName")]
        public string CurrencyUnitName { get; set; }
        /// <summary>
        /// Stays 1 when an object is built in code or when the JSON omits numberOfCopies, since
        /// Newtonsoft only sets keys present in the payload.
        /// </summary>
        [Column("numberOfCopies"), JsonProperty("numberOfCopies")]
        public int NumberOfCopies { get; set; } = 1;
    }
}
