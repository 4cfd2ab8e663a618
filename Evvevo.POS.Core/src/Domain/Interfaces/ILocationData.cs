/*
 * Declares a location lookup result: a status string, a country code and name, a state, a city and
 * an IP.
 */
namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface ILocationData
    {
        string Status { get; set; }
        string CountryCode { get; set; }
        string Country { get; set; }
        string StateName { get; set; }
        string City { get; set; }
        string Ip { get; set; }
    }
}
