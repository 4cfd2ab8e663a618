namespace Evvevo.POS.Core.Domain.Models
{
    /// <summary>
    /// Sales Tax Summary Model
    /// </summary>
    public class TotalSaleTaxSummary
    {
        /// <summary>
        /// Tax Type
        /// </summary>
        public string TaxType { get; set; }

        /// <summary>
        /// Total Tax Amount
        /// </summary>
        public double TotalTaxAmount { get; set; }

        /// <summary>
        /// Total CGST Amount
        /// </summary>
        public double TotalCGSTAmount { get; set; }

        /// <summary>
        /// Total SGST Amount
        /// </summary>
        public double TotalSGSTAmount { get; set; }

        /// <summary>
        /// Total IGST Amount
        /// </summary>
        public double TotalIGSTAmount { get; set; }

        /// <summary>
        /// Total Calamity Cess Amount
        /// </summary>
        public double TotalCalamityCessAmount { get; set; }

        /// <summary>
        /// Total Cess Amount
        /// </summary>
        public double TotalCessAmount { get; set; }

        /// <summary>
        /// Total Tax Precentage
        /// </summary>
        public double TotalTaxPercentage { get; set; }

    }
}
