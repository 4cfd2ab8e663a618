/*
 * Declares a local install's registration record, joining contact details, system IP and counter
 * name with an InstalledAsType value.
 */
using Evvevo.POS.Core.Domain.Models;

namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface ILocalRegistration
    {
        string CustomerId { get; set; }
        string MobileNumber { get; set; }
        string EmailId { get; set; }
        string SystemIp { get; set; }
        /// <summary>
        /// PortNumber has only a getter here, so callers can read it but not assign it through this
        /// interface.
        /// </summary>
        string PortNumber { get; }
        string Product { get; set; }
        InstalledAsType InstallationType { get; set; }
        string Environment { get; set; }
        string CounterName { get; set; }
    }
}
