/*
 * Declares a settable salesman record with a long UserId, a double RepCommision beside a string
 * CommissionType, status and email strings, and a long SyncTS stamp.
 */
using System;

namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface ISalesMan
    {
        long UserId { get; set; }
        string Name { get; set; }
        double RepCommision { get; set; }
        string Version { get; set; }
        string Status { get; set; }
        string Email { get; set; }
        int CompanyId { get; set; }
        string CommissionType { get; set; }
        long SyncTS { get; set; }
        string Password { get; set; }
    }
}
