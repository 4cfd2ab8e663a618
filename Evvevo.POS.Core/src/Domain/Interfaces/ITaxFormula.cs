/*
 * Declares a settable tax formula whose Script, Example and timestamps are strings, alongside a
 * long SyncTS.
 */
using System;

namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface ITaxFormula
    {
        int Id { get; set; }
        string Name { get; set; }
        string Type { get; set; }
        string Script { get; set; }
        string Example { get; set; }
        string CreatedAt { get; set; }
        string UpdatedAt { get; set; }
        long SyncTS { get; set; }
    }
}
