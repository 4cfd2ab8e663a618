/*
 * Declares a settable tax with both a double Value and a double Percentage, int FormulaId and
 * GroupId, an IsDeleted flag and a long SyncTS.
 */
using System;

namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface ITax
    {
        int Id { get; set; }
        string Name { get; set; }
        double Value { get; set; }
        string Type { get; set; }
        string Status { get; set; }
        int FormulaId { get; set; }
        double Percentage { get; set; }
        int GroupId { get; set; }
        bool IsDeleted { get; set; }
        long SyncTS { get; set; }
    }
}
