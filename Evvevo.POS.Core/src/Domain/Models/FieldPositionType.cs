/*
 * Names where a field is placed in a report layout: header, footer, detail, border and tax-summary
 * areas at page or report level. Values are explicit, and 18 is unused.
 */
namespace Evvevo.POS.Core.Domain.Models
{
    /// <summary>
    /// Values are explicit, so new positions must take new numbers rather than reuse old ones.
    /// </summary>
    public enum FieldPositionType
    {
        /// <summary>
        /// ReportHeader is 0 and is the default. None is 20, so an unset value does not mean no
        /// position.
        /// </summary>
        ReportHeader = 0,
        PageHeader = 1,
        ReportHeaderBox = 2,
        PageHeaderBox = 3,
        ReportFooter = 4,
        PageFooter = 5,
        ReportFooterBox = 6,
        PageFooterBox = 7,
        Detail = 8,
        PageBorderHorizontalLine = 9,
        PageBorderVerticalLine = 10,
        PageBorderBox = 11,
        PageFooterTaxSummary = 12,
        TaxSummary = 13,
        ReportFooterTaxSummary = 14,
        HeaderFooterBorder = 15,
        ReportHeaderBorder = 16,
        Above_Column = 17,
        Left = 19,
        None = 20,
        PageFooterOnReport = 21,
        PostDetails = 22,
        PostHeader = 23,
        PreDetails = 24,
        PreHeader = 25,
        ReportFooterOnPage = 26,
        SubHeader = 27
    }
}
