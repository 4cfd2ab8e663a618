/*
 * Declares an outlet's location details: contact, address, logo URL and GST number.
 */
namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface IOutletLocationDetails
    {
        long Id { get; set; }
        string Name { get; set; }
        string Mobile { get; set; }
        string Address { get; set; }
        string City { get; set; }
        string Email { get; set; }
        string State { get; set; }
        int StateCode { get; set; }
        string CountryName { get; set; }
        string Pin { get; set; }
        long SyncTS { get; set; }
        string LogoUrl { get; set; }
        /// <summary>
        /// CompanyId and WarehouseId are longs here, while ILocation holds CompanyId as a string.
        /// </summary>
        long CompanyId { get; set; }
        long WarehouseId { get; set; }
        string GstNo { get; set; }

    }
}
