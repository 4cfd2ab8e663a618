/*
 * Declares a settable payment line linked to a bill through a long BillId, with a string Type, a
 * double Amount, reference and note strings, and a long LedgerCode.
 */
using System;

namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface ISalePayment
    {
        string ClientUID { get; set; }
        int AutoId { get; set; }
        long Id { get; set; }
        long BillId { get; set; }
        string Type { get; set; }
        double Amount { get; set; }
        string ReferenceId { get; set; }
        string Note { get; set; }
        string TxnId { get; set; }
        long LedgerCode { get; set; }
        int AutoIncId { get; set; }
    }
}
