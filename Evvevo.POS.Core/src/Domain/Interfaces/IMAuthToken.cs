/*
 * Declares an auth token response: status, token, customer id, expiry in seconds-style int and
 * message, and shop name and location.
 */
namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface IMAuthToken
    {
        string Status { get; set; }
        int ExpiredIn { get; set; }
        string ExpiryMessage { get; set; }
        string Token { get; set; }
        string CustomerId { get; set; }
        string ExpiryDate { get; set; }
        string ShopName { get; set; }
        string ShopLocation { get; set; }
    }
}
