/*
 * Declares a settable prefix definition with an int TotalWidth and an unconstrained list of F
 * elements; the list property is named ITransactionPrefixFields, though its type is List<F>.
 */
using System;
using System.Collections.Generic;

namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface ITransactionPrefixes<F>
    {
        long Id { get; set; }
        string Type { get; set; }
        int TotalWidth { get; set; }
        string Status { get; set; }
        string CompanyCode { get; set; }
        long LocationId { get; set; }
        long SyncTS { get; set; }
        List<F> ITransactionPrefixFields { get; set; }
    }
}
