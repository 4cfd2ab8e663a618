/*
 * Declares a settable store connection profile: customer and user, shop, internet and intranet
 * URLs, server name and system IP, vertical type, a live flag, licence and install details, and
 * int Id and RegisterId. AppExpiryDate is a string, so comparing expiry dates needs parsing first.
 */
namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface IStoreUrl
    {
        string CustomerId { get; set; }
        string UserName { get; set; }
        string UserType { get; set; }
        string ShopName { get; set; }
        string ShopLocation { get; set; }
        string InternetUrl { get; set; }
        string IntranetUrl { get; set; }
        string ServerName { get; set; }
        string SystemIp { get; set; }
        string VerticalType { get; set; }
        bool IsLive { get; set; }
        string WelcomeMessage { get; set; }
        string InstallId { get; set; }
        string AppExpiryDate { get; set; }
        string AppLicenseType { get; set; }
        int Id { get; set; }
        int RegisterId { get; set; }
    }
}
