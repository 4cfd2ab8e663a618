/*
 * Declares a settable bill-level tax entry with double Amount and Value, a string Type and a long
 * TaxGroupPk. Percentage is an int, so it cannot hold a fractional rate.
 */
using System;

namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface ISaleTax
    {
        string ClientUID { get; set; }
        int AutoId { get; set; }
        long Id { get; set; }
        double Amount { get; set; }
        string Type { get; set; }
        double Value { get; set; }
        int AutoIncId { get; set; }
        long TaxGroupPk { get; set; }
        int Percentage { get; set; }
    }
}
