/*
 * Declares a short location record: country, state and city, along with vertical and app version
 * strings.
 */
namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface ILocationDetail
    {
        string Country { get; set; }
        string StateName { get; set; }
        string City { get; set; }
        string Vertical { get; set; }
        string AppVersion { get; set; }
    }
}
