/*
 * Declares the organization record: contact details, address, tax numbers, print messages,
 * vertical and plan, and flags for UTGST and invoice limits.
 */
namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface IOrganization
    {
        long Id { get; set; }
        string Name { get; set; }
        string Mobile { get; set; }
        string Email { get; set; }
        /// <summary>
        /// FinancialYearStart and FinancialYearEnd are strings, so no date type limits their format
        /// here.
        /// </summary>
        string FinancialYearStart { get; set; }
        string FinancialYearEnd { get; set; }
        string CurrencySymbol { get; set; }
        string Address { get; set; }
        string CountryName { get; set; }
        string State { get; set; }
        /// <summary>
        /// StateCode is a plain int here, while ILocation holds it as a nullable int.
        /// </summary>
        int StateCode { get; set; }
        string City { get; set; }
        string Pin { get; set; }
        string Fax { get; set; }
        string CompanyId { get; set; }
        string TaxId { get; set; }
        string Web { get; set; }
        string CstNo { get; set; }
        /// <summary>
        /// Each of DrugNo, BillPrintMsg and Narration has a matching Add-prefixed field beside it.
        /// </summary>
        string DrugNo { get; set; }
        string AddDrugNo { get; set; }
        string BillPrintMsg { get; set; }
        string AddBillPrintMsg { get; set; }
        string Narration { get; set; }
        string AddNarration { get; set; }
        string CinNo { get; set; }
        string TaxType { get; set; }
        string GstNo { get; set; }
        string CompanyCode { get; set; }
        string VerticalName { get; set; }
        int VerticalId { get; set; }
        long SyncTS { get; set; }
        /// <summary>
        /// CalamityCessStartDate and DateFormat are strings too.
        /// </summary>
        string CalamityCessStartDate { get; set; }
        string ServiceAuthKey { get; set; }
        bool IsUTGST { get; set; }
        string Address2 { get; set; }
        string DateFormat { get; set; }
        string PlanName { get; set; }
        bool IsInvoiceRestricted { get; set; }
    }
}
