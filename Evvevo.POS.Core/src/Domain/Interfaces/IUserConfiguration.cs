/*
 * Declares a settable per-user configuration entry whose value is held as a string in ConfigValue,
 * with a string Lov, group details and a PasswordRequired flag.
 */
using System;

namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface IUserConfiguration
    {
        long Id { get; set; }
        string Name { get; set; }
        string TagId { get; set; }
        int GroupId { get; set; }
        string GroupName { get; set; }
        long SyncTS { get; set; }
        string Type { get; set; }
        string ConfigValue { get; set; }
        string Lov { get; set; }
        long UserId { get; set; }
        bool PasswordRequired { get; set; }

    }
}
