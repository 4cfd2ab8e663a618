/*
 * Declares a business location record with address, tax registration and numbering details, plus
 * the RegType value from the models namespace.
 */
using Evvevo.POS.Core.Domain.Models;

namespace Evvevo.POS.Core.Domain.Interfaces
{
   public interface ILocation
    {
        long Id { get; set; }
        string Name { get; set; }
        string Mobile { get; set; }
        string CurrencySymbol { get; set; }
        string Address { get; set; }
        string CountryName { get; set; }
        string State { get; set; }
        /// <summary>
        /// StateCode is a nullable int, so a location may have no state code; IOrganization holds
        /// the same field as a plain int.
        /// </summary>
        int? StateCode { get; set; }
        string City { get; set; }
        string Pin { get; set; }
        string TaxId { get; set; }
        string CstNo { get; set; }
        string GstNo { get; set; }
        string LocalLang { get; set; }
        string Email { get; set; }
        string CompanyId { get; set; }
        long SyncTS { get; set; }
        string TaxType { get; set; }
        /// <summary>
        /// OutletType and GstType are also nullable, so code reading them must handle a missing
        /// value.
        /// </summary>
        int? OutletType { get; set; }
        int? GstType { get; set; }
        string ErpCode { get; set; }
        int ParentLocation { get; set; }
        bool IsUTGST { get; set; }
        RegType GstRegType { get; set; }

        /// <summary>
        /// RegisterId, BillPrefix and OutletId tie the location to a register and its bill
        /// numbering.
        /// </summary>
        int RegisterId { get; set; }
        string BillPrefix { get; set; }
        string UnicodeCompanyName { get; set; }
        long OutletId { get; set; }

        string DealerCode { get; set; }
    }
}
