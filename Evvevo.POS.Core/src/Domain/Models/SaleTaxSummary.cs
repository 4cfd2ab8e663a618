namespace Evvevo.POS.Core.Domain.Models
{
    /// <summary>
    /// Sales Tax Summary Model
    /// </summary>
    public class SaleTaxSummary  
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

        /// <summary>
        /// Total Price Without Tax Amount
        /// </summary>
        public double TotalPriceWithoutTax { get; set; }

        /// <summary>
        /// Goods Amount For Single Qty
        /// </summary>
        public double GoodsAmountForSingleQty { get; set; }

        /// <summary>
        /// CGST Percentage
        /// </summary>
        public double CGSTPercentage { get; set; }

        /// <summary>
        /// SGST Percentage
        /// </summary>
        public double SGSTPercentage { get; set; }

        /// <summary>
        /// IGST Percentage
        /// </summary>
        public double IGSTPercentage { get; set; }

        /// <summary>
        /// Goods Amount Price Without TAx
        /// </summary>
        public double GoodsAmountWithoutTax { get; set; }

        /// <summary>
        /// Goods Amount Price With Tax
        /// </summary>
        public double GoodsAmountWithTax { get; set; }
    }
}
