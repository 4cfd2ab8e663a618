/*
 * Newtonsoft.Json model of a stock transfer document. The header holds the date, type, branch,
 * company, division, location, counter and session identifiers, along with charges, tax totals and
 * rounding. Its item lines are in StockTransferDetails and its tax breakdown is in Taxes. Header
 * totals such as Amount, TotalQuantity and TotalTaxAmount are stored as given, and nothing here
 * recomputes them from the lines. Either list stays null when its key is missing from the JSON, so
 * code that walks the lines must check for that.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Evvevo.POS.CoreHelper.HelperModels
{
    public class StockTransfer
    {
        /// <summary>
        /// Kept as a string, so no date format is parsed or enforced here.
        /// </summary>
        [JsonProperty("date")]
        public string Date { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("branchCode")]
        public int BranchCode { get; set; }

        [JsonProperty("branchName")]
        public string BranchName { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("amount")]
        public double Amount { get; set; }

        [JsonProperty("billDiscountAmount")]
        public double BillDiscountAmount { get; set; }

        [JsonProperty("billDiscountPercent")]
        public double BillDiscountPercent { get; set; }

        /// <summary>
        /// This is a double rather than a count type, so a fractional value from the JSON is kept
        /// as is.
        /// </summary>
        [JsonProperty("noOfItems")]
        public double NoOfItems { get; set; }

        [JsonProperty("userName")]
        public string UserName { get; set; }

        [JsonProperty("companyId")]
        public long CompanyId { get; set; }

        [JsonProperty("divisionId")]
        public int DivisionId { get; set; }

        [JsonProperty("locationId")]
        public long LocationId { get; set; }

        [JsonProperty("counterCode")]
        public string CounterCode { get; set; }

        [JsonProperty("totalQuantity")]
        public double TotalQuantity { get; set; }

        [JsonProperty("narration")]
        public string Narration { get; set; }

        [JsonProperty("deliveryCharge")]
        public double DeliveryCharge { get; set; }

        [JsonProperty("frightCharge")]
        public double FrightCharge { get; set; }

        [JsonProperty("packingCharge")]
        public double PackingCharge { get; set; }

        [JsonProperty("miscAmount")]
        public double MiscAmount { get; set; }

        [JsonProperty("dueDays")]
        public int DueDays { get; set; }

        /// <summary>
        /// The header carries separate SGST, CGST and IGST totals and three cess totals alongside
        /// TotalTaxAmount, and nothing enforces how they relate.
        /// </summary>
        [JsonProperty("sgstAmount")]
        public double SgstAmount { get; set; }

        [JsonProperty("cgstAmount")]
        public double CgstAmount { get; set; }

        [JsonProperty("igstAmount")]
        public double IgstAmount { get; set; }

        [JsonProperty("cessAmount")]
        public double CessAmount { get; set; }

        [JsonProperty("extraCessAmount")]
        public double ExtraCessAmount { get; set; }

        [JsonProperty("calamityCessAmount")]
        public double CalamityCessAmount { get; set; }

        [JsonProperty("taxType")]
        public int TaxType { get; set; }

        [JsonProperty("isExempted")]
        public int IsExempted { get; set; }

        [JsonProperty("otherTaxPerc")]
        public double OtherTaxPerc { get; set; }

        [JsonProperty("otherTaxOpt")]
        public int OtherTaxOpt { get; set; }

        [JsonProperty("sessionId")]
        public long SessionId { get; set; }

        [JsonProperty("totalTaxAmount")]
        public double TotalTaxAmount { get; set; }

        [JsonProperty("advanceAmount")]
        public double AdvanceAmount { get; set; }

        [JsonProperty("roundOffAmount")]
        public double RoundOffAmount { get; set; }

        [JsonProperty("totalAmountWithoutTax")]
        public double TotalAmountWithoutTax { get; set; }

        /// <summary>
        /// Each entry maps one item line, as described by StockTransferDetail.
        /// </summary>
        [JsonProperty("stockTransferDetails")]
        public List<StockTransferDetail> StockTransferDetails { get; set; }

        [JsonProperty("taxes")]
        public List<StockTransferTax> Taxes { get; set; }

        /// <summary>
        /// A string here, while SalesOrderItem holds its job order key as an int.
        /// </summary>
        [JsonProperty("jobOrderPk")]
        public string JobOrderPk { get; set; }

        [JsonProperty("clientUID")]
        public string ClientUID { get; set; }
    }
}
